/*
 * Describes one field of a report or load file format as a mutable record: its name, position,
 * length and DbType, plus an optional control string and value. Every property is a plain
 * read-write wrapper over its field, so a format can be built by the constructor and adjusted
 * afterwards.
 */
using System.Data;

namespace Quatevia.ArcanhBase.Domaine
{
    /// <summary>
    /// Champ d'un format de fichier de rapport ou de chargement
    /// </summary>
    public class ChampFormat:IChampFormat
    {
        #region Membres
        private string _nom;
        private int _position;
        private int _longueur;
        private DbType _typedonnees;
        private string _controle;
        private object _valeur;
        #endregion

        #region Accesseurs

        public string Nom
        {
            get { return _nom; }
            set { _nom = value; }
        }
        public int Position
        {
            get { return _position; }
            set { _position = value; }
        }
        public int Longueur
        {
            get { return _longueur; }
            set { _longueur = value; }
        }

        public DbType TypeDonnees
        {
            get { return _typedonnees; }
            set { _typedonnees = value; }
        }

        public string Controle
        {
            get { return _controle; }
            set { _controle = value; }
        }

        public object Valeur
        {
            get { return _valeur; }
            set { _valeur = value; }
        }
        #endregion

        #region Constructeurs
        /// <summary>
        /// Value and control may be omitted and then stay null; no argument is checked, so a
        /// negative position or a zero length is stored as given.
        /// </summary>
        public ChampFormat(string nom, int position, int longueur,DbType typedonnees, object valeur = null,string controle = null)
        {
            _nom = nom;
            _position = position;
            _typedonnees = typedonnees;
            _longueur = longueur;
            _controle = controle;
            _valeur = valeur;
        }
        #endregion
    }
}
