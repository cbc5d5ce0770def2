/*
 * Plugs the SAMT métiers service into the generic section-entry screen, with the fixed code root
 * "93272" and its title. The base screen calls these members while it loads, validates, saves,
 * deletes, imports and prints sections.
 */
using System.Collections.Generic;
using System.Data;
using Quatevia.Arcanh.Domaine;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service.ImportFichier;

namespace Quatevia.Arcanh
{
    /// <summary>
    /// Ergonomie de gestion des SAMT métiers de rééducation / réadaptation (SSR), sur le service SAMTMetierSrv
    /// </summary>
    public class ucSAMTMetier : ucSASaisie<SAMTMetier>
    {
        /// <summary>
        /// This single service instance serves every override below.
        /// </summary>
        private SAMTMetierSrv _saSrv = new SAMTMetierSrv();

        /// <summary>
        /// Constructeur (appelé par le menu)
        /// </summary>
        public ucSAMTMetier()
            : base("93272", "SAMT métiers de rééducation réadaptation SSR")
        {
        }

        #region Service
        /// <summary>
        /// Once this many sections are saved, the base screen refuses to save a new one.
        /// </summary>
        protected override int NbMaxSA { get { return SAMTMetierSrv.NB_MAX_SA; } }
        protected override QuateviaList<SAMTMetier> ObtenirLesSA() { return _saSrv.ObtenirLesSAMTMetiers(); }
        protected override List<LibelleOfficiel> ObtenirLibellesSA() { return _saSrv.ObtenirLibellesSA(); }
        protected override void EnregistrerSA(SAMTMetier sa) { _saSrv.Enregistrer(sa); }
        /// <summary>
        /// After a new section (Id -1) is saved, this value becomes its Id.
        /// </summary>
        protected override long DerniereSequence() { return _saSrv.DerniereSequence(); }
        protected override void SupprimerParId(long id) { _saSrv.SupprimerParId(id); }
        protected override dsControle ImporterSA(string fichier, bool ecraser) { return _saSrv.ImporterSAMT(fichier, ecraser); }
        protected override DataSet TransformerEnDataSet(QuateviaList<SAMTMetier> liste) { return _saSrv.TransformerEnDataSet(liste); }
        /// <summary>
        /// "SAMTM" names the printed data table, its .html file and the IHM\SAMTM.xslt layout.
        /// </summary>
        protected override string TableImpression { get { return "SAMTM"; } }
        #endregion
    }
}
