/*
 * Editing screen for HAD intervenant SAs built on the ucSASaisie base. The service overrides send
 * their calls to one SAIntervenantSrv instance. The choice overrides add two radio groups,
 * intervenant type and stay follow-up. Both values are stored as 1-based positions in their button
 * arrays, and Choix, AfficherChoix and LireChoix convert between button index and stored value the
 * same way. VerifierChoix applies the full-code check and the rules that link type and follow-up.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Quatevia.Arcanh.Domaine;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service.ImportFichier;

namespace Quatevia.Arcanh
{
    /// <summary>
    /// Ergonomie de gestion des SA intervenants HAD, de leur type de personnel et de leur suivi au séjour,
    /// sur le service SAIntervenantSrv (mêmes contrôles que son import)
    /// </summary>
    public class ucSAIntervenants : ucSASaisie<SAIntervenant>
    {
        #region déclarations
        private SAIntervenantSrv _saSrv = new SAIntervenantSrv();
        // type d'intervenant 1, 2, 3 ; suivi au séjour 1, 2 : dans l'ordre des boutons
        private RadioButton[] rbType =
        {
            new RadioButton { Name = "rbSalarie", Text = "Personnel salarié" },
            new RadioButton { Name = "rbExterieur", Text = "Personnel extérieur hors intérim" },
            new RadioButton { Name = "rbInterim", Text = "Personnel intérimaire" }
        };
        private RadioButton[] rbSuivi =
        {
            new RadioButton { Name = "rbMinutes", Text = "Suivi des minutes" },
            new RadioButton { Name = "rbMontants", Text = "Suivi des montants" }
        };
        #endregion

        /// <summary>
        /// Constructeur (appelé par le menu)
        /// </summary>
        public ucSAIntervenants()
            : base("93531", "SA intervenants HAD")
        {
        }

        #region Service
        protected override int NbMaxSA { get { return SAIntervenantSrv.NB_MAX_SA; } }
        protected override QuateviaList<SAIntervenant> ObtenirLesSA() { return _saSrv.ObtenirLesSAIntervenants(); }
        protected override List<LibelleOfficiel> ObtenirLibellesSA() { return _saSrv.ObtenirLibellesSA(); }
        protected override void EnregistrerSA(SAIntervenant sa) { _saSrv.Enregistrer(sa); }
        protected override long DerniereSequence() { return _saSrv.DerniereSequence(); }
        protected override void SupprimerParId(long id) { _saSrv.SupprimerParId(id); }
        protected override dsControle ImporterSA(string fichier, bool ecraser) { return _saSrv.ImporterSAIntervenant(fichier, ecraser, false); }
        protected override DataSet TransformerEnDataSet(QuateviaList<SAIntervenant> liste) { return _saSrv.TransformerEnDataSet(liste); }
        protected override string TableImpression { get { return "SA_INTERV"; } }
        #endregion

        #region Type d'intervenant et suivi au séjour
        protected override void CreerChoix(Panel panneau)
        {
            Groupe(panneau, "Type d'intervenant", 6, 330, rbType);
            Groupe(panneau, "Suivi au séjour", 350, 250, rbSuivi);
        }

        protected override void AfficherChoix(SAIntervenant sa)
        {
            // With a null SA every button ends up unchecked. Otherwise button i is checked when
            // the stored value equals i + 1; for example, TypeIntervenant 3 checks rbInterim.
            for (int i = 0; i < rbType.Length; i++)
                rbType[i].Checked = sa != null && sa.TypeIntervenant == i + 1;
            for (int i = 0; i < rbSuivi.Length; i++)
                rbSuivi[i].Checked = sa != null && sa.SuiviSejour == i + 1;
        }

        private static int? Choix(RadioButton[] boutons)
        {
            // Example: with rbInterim checked the index is 2 and the method returns 3; with no
            // button checked the index is -1 and it returns null.
            int i = System.Array.FindIndex(boutons, b => b.Checked);
            return i < 0 ? (int?)null : i + 1;
        }

        /// <summary>
        /// Suffixe numérique de 2 caractères au plus (contrôle CC03 de l'import)
        /// </summary>
        protected override string ControlerSuffixe(string suffixe)
        {
            int valeur;
            // An empty suffix passes; otherwise the suffix must have at most two characters that
            // int.TryParse accepts. Examples: "7" and "12" return an empty string, while "123" and
            // "AB" return the message.
            return suffixe.Length == 0 || (suffixe.Length <= 2 && int.TryParse(suffixe, out valeur)) ? string.Empty : "Suffixe SA invalide";
        }

        /// <summary>
        /// Contrôles CC04, CC07 à CC10 de l'import
        /// </summary>
        protected override bool VerifierChoix()
        {
            int? type = Choix(rbType), suivi = Choix(rbSuivi);
            // The racine, code and suffix are joined after trimming the code and suffix, and the
            // full code is compared with the one refused value; this check runs before the
            // required-field checks.
            if (tbRacine.Text + edCodeSA.Text.Trim() + edSuffixe.Text.Trim() == "935310204")
                return Refuser("Code SA non autorisé car spécifique aux médecins intervenants en HAD hors comptabilité d'exploitation.", edSuffixe);
            // When a group has nothing chosen, Refuser is given the first button of that group as
            // the control to point at.
            if (type == null)
                return Refuser("Le type d'intervenant est obligatoire", rbType[0]);
            if (suivi == null)
                return Refuser("Le type de suivi au séjour est obligatoire", rbSuivi[0]);
            // Type 3 has no constraint on follow-up. Example: type 1 with follow-up 2 is refused
            // on rbSuivi[0], and type 3 with follow-up 1 or 2 passes.
            if (type == 1 && suivi != 1)
                return Refuser("Type de suivi au séjour égal à 1 pour les personnels salariés", rbSuivi[0]);
            if (type == 2 && suivi != 2)
                return Refuser("Type de suivi au séjour égal à 2 pour les personnels extérieurs hors intérim", rbSuivi[1]);
            return true;
        }

        protected override void LireChoix(SAIntervenant sa)
        {
            // Each value is null when its group has no button checked.
            sa.TypeIntervenant = Choix(rbType);
            sa.SuiviSejour = Choix(rbSuivi);
        }
        #endregion
    }
}
