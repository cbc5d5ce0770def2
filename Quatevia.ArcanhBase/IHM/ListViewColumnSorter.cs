using System.Collections;
using System.Windows.Forms;

namespace Quatevia.ArcanhBase.IHM
{
    /// <summary>
    /// Tri des lignes d'une ListView sur le texte d'une colonne (sans tenir compte de la casse)
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        #region ** Propriétés

        /// <summary>
        /// Index de la colonne triée
        /// </summary>
        public int SortColumn { get; set; }

        /// <summary>
        /// Sens du tri ; None ne trie pas
        /// </summary>
        public SortOrder Order { get; set; } = SortOrder.None;

        #endregion

        public int Compare(object x, object y)
        {
            if (Order == SortOrder.None) return 0;

            int resultat = CaseInsensitiveComparer.Default.Compare(Texte((ListViewItem)x), Texte((ListViewItem)y));
            return Order == SortOrder.Ascending ? resultat : -resultat;
        }

        private string Texte(ListViewItem item)
        {
            return SortColumn < item.SubItems.Count ? item.SubItems[SortColumn].Text : "";
        }
    }
}
