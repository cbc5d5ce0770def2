/*
 * Sets up the generic check-box list for the PSY specific activities table. The base receives the
 * table type and title, then import is enabled, selected items are sorted first and the info text
 * is set.
 */
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;

namespace Quatevia.Arcanh
{
    /// <summary>
	/// Ergonomie de gestion des activités spécifiques PSY
    /// </summary>
    public class ucActivitesSpecifiques_PSY : ucSAListCheckBox
	{
		#region CONSTRUCTORS
		/// <summary>
        /// Constructeur
		/// </summary>
        public ucActivitesSpecifiques_PSY()
            : base(SABAseSrv.TypeTableSAListe.ActSpecPSY, "Activités spécifiques PSY")
        {
            this.TexteMessageInfo = "Il faut paramétrer toutes les activités spécifiques de votre établissement.";
            this.BoutonImporterDispo = true;
            this.TrierSelectionEnPremier = true;
        }
		#endregion
	}
}
