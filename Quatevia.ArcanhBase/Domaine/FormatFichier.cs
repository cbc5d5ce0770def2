#region Using
using System.Collections.Generic;

using Quatevia.ArcanhBase.Common;
#endregion

namespace Quatevia.ArcanhBase.Domaine
{
    /// <summary>
    /// Format d'un fichier généré
    /// permet de connaître la position des différentes informations à générer
    /// </summary>
    public class FormatFichier:IFormatFichier
    {
        #region Membres
        /// <summary>
        /// Starts as an empty list, but the setter accepts null.
        /// </summary>
        private List<IChampFormat> _champsFormat = new List<IChampFormat>();
        #endregion
        #region Accesseurs
        /// <summary>
        /// Ordered field definitions used to place each piece of data in the generated file.
        /// </summary>
        public List<IChampFormat> ChampsFormat
        {
            get { return _champsFormat; }
            set { _champsFormat = value; }
        }
        #endregion

    }
}
