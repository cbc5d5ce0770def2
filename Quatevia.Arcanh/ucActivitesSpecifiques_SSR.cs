using System.Collections.Generic;

using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;

namespace Quatevia.Arcanh
{
    /// <summary>
	/// Ergonomie de gestion des activités spécifiques SSR
    /// </summary>
    public class ucActivitesSpecifiques_SSR : ucSAListCheckBox
	{
		#region CONSTRUCTORS
		/// <summary>
        /// Constructeur
		/// </summary>
        public ucActivitesSpecifiques_SSR()
            : base(SABAseSrv.TypeTableSAListe.ActSpecSSR, "Activités spécifiques SSR")
        {
            this.TexteMessageInfo = "Il faut paramétrer toutes les activités spécifiques de votre établissement. Une colonne vous informe du traitement de chacune d’entre elle dans le classeur.";
            this.BoutonImporterDispo = true;
            this.TrierSelectionEnPremier = true;
        }
		#endregion

        /// <summary>
        /// Etablissement SSR hors ENC SSR : seul "HORSMCO" est proposé
        /// </summary>
        protected override List<LibelleOfficiel> ObtenirLibelleOfficielAAfficher()
        {
            return LibelleOfficielSrv.ListeActSpeSSRFiltre(Etat.Etablissement);
        }
	}
}
