/*
 * Maps each SA of the current establishment's year N-1 to one SA of year N, saves those mappings
 * and checks them. ChargerEcran fills the combo column from ListeNouveauCodesSA, indexed by
 * display text in _nouveauxCodes. It then adds one grid row per N-1 SA with its saved or same-code
 * match. EnregistrerSaisie turns the chosen texts back into CorrespAANA records through that same
 * dictionary, so it depends on a prior ChargerEcran. ControlerCorrespSaisie works without the grid
 * and re-reads year N SA through ObtenirCodesSA, which both years rely on and which returns
 * nothing in this base class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;

namespace Quatevia.ArcanhBase.IHM
{
    /// <summary>
    /// Correspondance des SA de l'année N-1 (AA) vers celles de l'année N (NA) de l'établissement courant.
    /// Les SA proposées sont celles que l'écran dérivé place dans ListeNouveauCodesSA lors de ChargerEcran ;
    /// les SA de N-1 sont celles que l'écran dérivé donne par ObtenirCodesSA pour l'établissement de même Finess de l'année N-1.
    /// </summary>
    public class ucCorrespSABase : cadreBase
    {
        #region ** Attributs

        private TranscodageSrv _transcoSrv = new TranscodageSrv();
        /// <summary>
        /// The combo cell holds only the display text, so saving uses this map to recover the
        /// chosen SA.
        /// </summary>
        private Dictionary<string, SABase> _nouveauxCodes = new Dictionary<string, SABase>();
        private Label lblTitre;
        private DataGridView grCorresp;
        private DataGridViewComboBoxColumn colSA_NA;
        private Button btValider;
        private Button btAnnuler;

        #endregion

        /// <summary>
        /// SA de l'année N proposées en correspondance, remplies par l'écran dérivé
        /// </summary>
        public List<SABase> ListeNouveauCodesSA { get; set; }

        /// <summary>
        /// Année N : celle de l'établissement courant, à défaut celle de l'application
        /// </summary>
        private static int AnneeNA
        {
            // Read at construction for the title and headers, so they keep that year. For example,
            // 2024 gives "SA 2023" and "SA 2024".
            get { return Etat.Etablissement == null ? Etat.Annee : Etat.Etablissement.Annee; }
        }

        #region ** Constructeur

        public ucCorrespSABase()
        {
            // taille posée avant l'ajout des contrôles ancrés, dont les marges en dépendent
            this.Size = new Size(835, 600);
            this.lblTitre = new Label() { Dock = DockStyle.Top, Height = 31, Font = new Font("Tahoma", 11F, FontStyle.Bold | FontStyle.Underline), Text = "Correspondance des SA " + (AnneeNA - 1) + " - " + AnneeNA };
            // EditOnEnter opens the combo editor on the first click into a cell.
            this.grCorresp = new DataGridView() { Location = new Point(0, 45), Size = new Size(800, 500), AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, EditMode = DataGridViewEditMode.EditOnEnter, BackgroundColor = Color.Lavender, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom };
            this.grCorresp.Columns.Add(new DataGridViewTextBoxColumn() { HeaderText = "SA " + (AnneeNA - 1), ReadOnly = true, Width = 100 });
            this.grCorresp.Columns.Add(new DataGridViewTextBoxColumn() { HeaderText = "Libellé", ReadOnly = true, Width = 250 });
            this.grCorresp.Columns.Add(new DataGridViewTextBoxColumn() { HeaderText = "Type", ReadOnly = true, Width = 70 });
            // Fourth column (index 3), which EnregistrerSaisie reads as Cells[3].
            this.colSA_NA = new DataGridViewComboBoxColumn() { HeaderText = "SA " + AnneeNA, Width = 360, FlatStyle = FlatStyle.Flat };
            this.grCorresp.Columns.Add(this.colSA_NA);
            this.btValider = new Button() { Text = "&Valider", Location = new Point(290, 555), Size = new Size(75, 23), ForeColor = Color.MidnightBlue, Anchor = AnchorStyles.Bottom };
            this.btAnnuler = new Button() { Text = "&Annuler", Location = new Point(440, 555), Size = new Size(75, 23), ForeColor = Color.MidnightBlue, Anchor = AnchorStyles.Bottom };
            this.btValider.Click += btValider_Click;
            this.btAnnuler.Click += btAnnuler_Click;
            // Commits a combo choice as soon as it is made, so the cell value, and the
            // CellValueChanged handler setting ModifEnCours, do not wait until the cell is left.
            this.grCorresp.CurrentCellDirtyStateChanged += (s, e) => this.grCorresp.CommitEdit(DataGridViewDataErrorContexts.Commit);
            this.Controls.AddRange(new Control[] { this.grCorresp, this.btValider, this.btAnnuler, this.lblTitre });
            this.Text = this.lblTitre.Text;
            this.Load += ucCorrespSABase_Load;
            // Called after the controls are added; earlier, the grid would not be hooked for
            // change tracking.
            GererEtatModif(this);
        }

        #endregion

        #region ** Evénements

        private void ucCorrespSABase_Load(object sender, EventArgs e)
        {
            try
            {
                ChargerEcran();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        private void btValider_Click(object sender, EventArgs e)
        {
            EnregistrerSaisie();
        }

        private void btAnnuler_Click(object sender, EventArgs e)
        {
            // Cancelling reloads from storage, dropping unsaved choices and resetting
            // ModifEnCours.
            ChargerEcran();
        }

        #endregion

        #region ** Chargement et enregistrement

        /// <summary>
        /// Une ligne par SA de N-1, avec la SA de N enregistrée ou, à défaut, celle de même code
        /// </summary>
        public override void ChargerEcran()
        {
            try
            {
                List<SABase> nouveaux = ListeNouveauCodesSA ?? new List<SABase>();
                List<SABase> anciens = ObtenirAnciensCodesSA();

                _nouveauxCodes.Clear();
                this.colSA_NA.Items.Clear();
                // The leading empty item lets a row be left without a year N SA.
                this.colSA_NA.Items.Add("");
                foreach (SABase sa in nouveaux)
                {
                    // When two SA share a display text, the first one wins. Adding it again would
                    // make Dictionary.Add throw.
                    if (_nouveauxCodes.ContainsKey(sa.CodeSA_Type_Affichage)) continue;
                    _nouveauxCodes.Add(sa.CodeSA_Type_Affichage, sa);
                    this.colSA_NA.Items.Add(sa.CodeSA_Type_Affichage);
                }

                // With no current establishment there are no saved mappings, so every row falls
                // back to the same-code match.
                List<CorrespAANA> corresps = Etat.Etablissement == null ? new List<CorrespAANA>() : _transcoSrv.ObtenirLesCorrespAANA(Etat.Etablissement);
                this.grCorresp.Rows.Clear();
                foreach (SABase ancien in anciens)
                {
                    CorrespAANA corresp = corresps.Find(c => c.CodeSA_AA == ancien.CodeSASaisi && c.TypeSA_AA == ancien.TypeSA);
                    SABase choix = null;
                    foreach (SABase sa in _nouveauxCodes.Values)
                    {
                        // With a saved mapping, the year N SA whose root and suffix equal the
                        // stored ones is chosen; otherwise, the one with the same entered code. If
                        // a saved target is no longer offered, the cell stays empty and there is
                        // no same-code fallback.
                        if (corresp != null ? sa.RacineSA == corresp.CodeSA_NA && sa.SuffixeSaisi == corresp.SuffixeSA_NA : sa.CodeSASaisi == ancien.CodeSASaisi)
                        {
                            choix = sa;
                            break;
                        }
                    }
                    int index = this.grCorresp.Rows.Add(ancien.CodeSASaisi, ancien.LibelleSaisi, ancien.TypeSA.ToString(), choix == null ? "" : choix.CodeSA_Type_Affichage);
                    // The row keeps its N-1 SA so saving can read its code, label and type.
                    this.grCorresp.Rows[index].Tag = ancien;
                }
                Etat.ModifEnCours = false;
            }
            catch (Exception ex)
            {
                TraiterErreur(ex, "ChargerEcran");
            }
        }

        /// <summary>
        /// Remplace les correspondances enregistrées par celles de l'écran
        /// </summary>
        public override bool EnregistrerSaisie()
        {
            try
            {
                // Pushes any pending combo edit into the cell before the rows are read.
                this.grCorresp.EndEdit();
                List<CorrespAANA> corresps = new List<CorrespAANA>();
                foreach (DataGridViewRow ligne in this.grCorresp.Rows)
                {
                    SABase ancien = (SABase)ligne.Tag;
                    SABase choix;
                    // Convert.ToString(null) gives "". Rows left empty, or holding text not in the
                    // map, produce no record.
                    if (!_nouveauxCodes.TryGetValue(Convert.ToString(ligne.Cells[3].Value), out choix)) continue;

                    // CorrespAuto marks a choice equal to the same-code default.
                    corresps.Add(new CorrespAANA()
                    {
                        IdEtab = Etat.Etablissement.Id,
                        CodeSA_AA = ancien.CodeSASaisi,
                        LibelleSA_AA = ancien.LibelleSaisi,
                        TypeSA_AA = ancien.TypeSA,
                        CodeSA_NA = choix.RacineSA,
                        SuffixeSA_NA = choix.SuffixeSaisi,
                        LibelleSA_NA = choix.LibelleSaisi,
                        CorrespAuto = choix.CodeSASaisi == ancien.CodeSASaisi
                    });
                }
                _transcoSrv.EnregistrerCorrespAANA(Etat.Etablissement, corresps);
                Etat.ModifEnCours = false;

                // For example, 12 rows with 9 records gives "3 SA de 2023 restent sans
                // correspondance"; with exactly 1, the singular "reste" is used.
                int nbSansCorresp = this.grCorresp.Rows.Count - corresps.Count;
                MessageEnc.MesssageToolTip(string.Empty, "Données enregistrées avec succès" + (nbSansCorresp == 0 ? "" : "\n " + nbSansCorresp + " SA de " + (AnneeNA - 1) + (nbSansCorresp > 1 ? " restent" : " reste") + " sans correspondance"), this.btValider);
                return true;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
                return false;
            }
        }

        #endregion

        #region ** Contrôle

        /// <summary>
        /// Contrôle que chaque SA de N-1 a une correspondance vers une SA de N existante. Une liste vide est remplie des
        /// correspondances enregistrées. Renvoie une table ERREUR avec une ligne par SA sans correspondance.
        /// </summary>
        public DataSet ControlerCorrespSaisie(ref List<CorrespAANA> corresps)
        {
            dsControle ds = new dsControle();
            // Without an establishment, an empty DataSet is returned, with no errors.
            if (Etat.Etablissement == null) return ds;

            // Through ref, a null or empty list is replaced by the saved mappings, and the caller
            // receives them.
            if (corresps == null || corresps.Count == 0)
                corresps = _transcoSrv.ObtenirLesCorrespAANA(Etat.Etablissement);

            List<SABase> nouveaux = ObtenirCodesSA(Etat.Etablissement.Id);
            int ligne = 0;
            foreach (SABase ancien in ObtenirAnciensCodesSA())
            {
                // 1-based position of the N-1 SA, passed along with its error.
                ligne++;
                // A mapping counts only if its year N target still exists, so a stale mapping is
                // reported like a missing one.
                if (!corresps.Exists(c => c.CodeSA_AA == ancien.CodeSASaisi && c.TypeSA_AA == ancien.TypeSA && nouveaux.Exists(sa => sa.RacineSA == c.CodeSA_NA && sa.SuffixeSaisi == c.SuffixeSA_NA)))
                    new ControlerSrv().AjouterErreurDsControl(ref ds, "CORRESP_SA", "Correspondance des SA",
                        "La SA " + ancien.CodeSASaisi + " (" + ancien.LibelleSaisi + ") de " + (AnneeNA - 1) + " n'a pas de correspondance en " + AnneeNA, true, ligne);
            }
            return ds;
        }

        /// <summary>
        /// SA de l'établissement d'Id donné ; l'écran de base n'en connaît aucune, l'écran dérivé les lit de ses services
        /// </summary>
        public virtual List<SABase> ObtenirCodesSA(long idEtab)
        {
            // Left as is, both years are empty: the grid has no rows and the check reports
            // nothing.
            return new List<SABase>();
        }

        /// <summary>
        /// SA de l'établissement de même Finess en N-1
        /// </summary>
        private List<SABase> ObtenirAnciensCodesSA()
        {
            // -1 from the service means there is no N-1 establishment, which gives an empty list.
            long idAA = Etat.Etablissement == null ? -1 : _transcoSrv.ObtenirIdEtablissementAA(Etat.Etablissement);
            return idAA == -1 ? new List<SABase>() : ObtenirCodesSA(idAA);
        }

        #endregion
    }
}
