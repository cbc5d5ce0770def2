/*
 * Editing screen for MCO hospitalisation sections built on the generic ucSASaisie base. The
 * service overrides send reading, saving, deleting, import and numbering to one SAC_MCOSrv
 * instance. The choice overrides add the hospitalisation type as a grid column and as a pair of
 * radio buttons. They load a section into the buttons, require one of the buttons and write the
 * choice back.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Quatevia.Arcanh.Domaine;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;

namespace Quatevia.Arcanh
{
    /// <summary>
    /// Ergonomie de gestion des sections d'hospitalisation MCO (SAC) et de leur type d'hospitalisation, sur le service SAC_MCOSrv
    /// </summary>
    public class ucSAC_MCO : ucSASaisie<SAC_MCO>
    {
        #region déclarations
        private SAC_MCOSrv _saSrv = new SAC_MCOSrv();
        private RadioButton rbComplete = new RadioButton { Name = "rbComplete", Text = "Hospitalisation complète" };
        private RadioButton rbPartielle = new RadioButton { Name = "rbPartielle", Text = "Hospitalisation partielle" };
        #endregion

        /// <summary>
        /// Constructeur (appelé par le menu)
        /// </summary>
        public ucSAC_MCO()
            : base("931", "Sections d'hospitalisations MCO")
        {
        }

        #region Service
        protected override int NbMaxSA { get { return SAC_MCOSrv.NB_MAX_SA; } }
        protected override QuateviaList<SAC_MCO> ObtenirLesSA() { return _saSrv.ObtenirLesSAC(); }
        protected override List<LibelleOfficiel> ObtenirLibellesSA() { return _saSrv.ObtenirLibellesSA(); }
        protected override void EnregistrerSA(SAC_MCO sa) { _saSrv.Enregistrer(sa); }
        protected override long DerniereSequence() { return _saSrv.DerniereSequence(); }
        protected override void SupprimerParId(long id) { _saSrv.SupprimerParId(id); }
        /// <summary>
        /// The third argument is passed as false here; the overwrite flag comes from the caller.
        /// </summary>
        protected override dsControle ImporterSA(string fichier, bool ecraser) { return _saSrv.ImporterSAC(fichier, ecraser, false); }
        protected override string TableImpression { get { return "SAC_STD"; } }

        /// <summary>
        /// Liste des sections standard (IHM\SAC_STD.xslt) : le titre et le suffixe dans la table PAGE
        /// </summary>
        protected override DataSet TransformerEnDataSet(QuateviaList<SAC_MCO> liste)
        {
            // The service builds the section rows. A single PAGE row is then added, with a title
            // built from this control's Text and the suffix flag set to the string "true".
            dsSA ds = _saSrv.TransformerEnDataSet(liste);
            dsSA.PAGERow page = ds.PAGE.NewPAGERow();
            page.TitrePage = "Liste des " + Text;
            page.AvecSuffixe = "true";
            ds.PAGE.Rows.Add(page);
            return ds;
        }
        #endregion

        #region Type d'hospitalisation
        protected override void CreerChoix(Panel panneau)
        {
            AjouterColonne("Type d'hospitalisation", "TypeHospitLibelle", 27);
            Groupe(panneau, "Type d'hospitalisation", 6, 300, rbComplete, rbPartielle);
        }

        protected override void AfficherChoix(SAC_MCO sa)
        {
            // A null section unchecks both buttons, so nothing is preselected.
            rbComplete.Checked = sa != null && sa.TypeHospit == SAC_MCO.EnumTypeHospit.Complete;
            rbPartielle.Checked = sa != null && sa.TypeHospit == SAC_MCO.EnumTypeHospit.Partielle;
        }

        protected override bool VerifierChoix()
        {
            // Refuser is reached only when neither button is checked, and it is given rbComplete
            // as the control to point at.
            return rbComplete.Checked || rbPartielle.Checked || Refuser("Le type d'hospitalisation est obligatoire", rbComplete);
        }

        protected override void LireChoix(SAC_MCO sa)
        {
            // Anything but Complete maps to Partielle; with neither button checked it would also
            // store Partielle, which is the case VerifierChoix refuses.
            sa.TypeHospit = rbComplete.Checked ? SAC_MCO.EnumTypeHospit.Complete : SAC_MCO.EnumTypeHospit.Partielle;
        }
        #endregion
    }
}
