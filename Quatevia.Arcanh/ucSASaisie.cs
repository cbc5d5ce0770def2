using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service.ImportFichier;
using Quatevia.Outils.Forms;

namespace Quatevia.Arcanh
{
    /// <summary>
    /// Ecran commun des sections saisies sur un code officiel (SAC MCO, SAMT métiers, SA intervenants), sur le modèle de
    /// ucSAMT et ucSA_Std : grille des sections de l'établissement ; saisie du code (racine fixe + code, bulle des codes
    /// officiels), du suffixe, du libellé et des choix propres à l'écran ; Ajouter, Supprimer, Valider, Annuler, Importer,
    /// Imprimer. Les contrôles sont construits ici ; chaque écran donne son service et ses choix.
    /// </summary>
    public abstract class ucSASaisie<T> : cadreBase where T : SABase, new()
    {
        #region déclarations

        private QuateviaList<T> _listeSA = new QuateviaList<T>();
        private List<DataGridViewColumn> _colonnesRecherche = new List<DataGridViewColumn>();
        private bool _validating;

        private Label lblTitre = new Label { Dock = DockStyle.Top, Height = 34, TextAlign = ContentAlignment.MiddleLeft, Font = new Font("Tahoma", 11F, FontStyle.Bold | FontStyle.Underline), ForeColor = SystemColors.ControlText };
        private GroupBox gbSA = new GroupBox { Text = "Saisie des sections", Bounds = new Rectangle(3, 312, 761, 222) };
        private DataGridView grSA = new DataGridView
        {
            Name = "grSA", Bounds = new Rectangle(8, 20, 738, 200), AutoGenerateColumns = false, ReadOnly = true, MultiSelect = false,
            AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false, RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, BackgroundColor = Color.Lavender
        };
        protected TextBox tbRacine = new TextBox { ReadOnly = true, Enabled = false };
        protected LookupEdit edCodeSA = new LookupEdit { Name = "edCodeSA", MaxLength = 10, BalloonSize = new Size(600, 200) };
        protected TextBox edSuffixe = new TextBox { Name = "edSuffixe", MaxLength = 2 };
        private TextBox edLibelleSaisi = new TextBox { Name = "edLibelleSaisi", MaxLength = 150 };
        private TextBox edLibelleOfficiel = new TextBox { ReadOnly = true, TabStop = false, BackColor = Color.Lavender };
        private Label lblInfoBulle = new Label { Text = "*", Visible = false, AutoSize = true };

        #endregion

        #region Service de l'écran

        protected abstract int NbMaxSA { get; }
        protected abstract QuateviaList<T> ObtenirLesSA();
        protected abstract List<LibelleOfficiel> ObtenirLibellesSA();
        protected abstract void EnregistrerSA(T sa);
        protected abstract long DerniereSequence();
        protected abstract void SupprimerParId(long id);
        protected abstract dsControle ImporterSA(string fichier, bool ecraser);
        /// <summary>
        /// Données imprimées ; la table TableImpression est mise en page par IHM\&lt;TableImpression&gt;.xslt
        /// </summary>
        protected abstract DataSet TransformerEnDataSet(QuateviaList<T> liste);
        protected abstract string TableImpression { get; }

        #endregion

        #region Choix propres à l'écran

        /// <summary>
        /// Place les choix de l'écran (groupes de boutons) dans le panneau de saisie et ses colonnes dans la grille
        /// </summary>
        protected virtual void CreerChoix(Panel panneau) { }
        /// <summary>
        /// Affiche les choix de la section (null : section nouvelle)
        /// </summary>
        protected virtual void AfficherChoix(T sa) { }
        protected virtual bool VerifierChoix() { return true; }
        protected virtual void LireChoix(T sa) { }

        protected virtual string ControlerSuffixe(string suffixe)
        {
            return UtilsSrv.ControlerSuffixe(suffixe) ? string.Empty : "Suffixe invalide : valeur possible entre 01 et 99 si non vide";
        }

        #endregion

        #region Méthodes de formulaire

        protected ucSASaisie(string racine, string titre)
        {
            try
            {
                Text = titre;
                lblTitre.Text = titre;
                Size = new Size(801, 610);
                ForeColor = Color.MidnightBlue;

                GroupBox gbListe = new GroupBox { Text = " Liste des sections paramétrées", Bounds = new Rectangle(3, 38, 761, 268) };
                gbListe.Controls.Add(grSA);
                Bouton(gbListe, "&Ajouter", 177, 232, () => Ajouter());
                Bouton(gbListe, "&Supprimer", 301, 232, () => Supprimer());
                Bouton(gbListe, "&Importer", 439, 232, ChoisirFichierImport);
                Bouton(gbListe, "Im&primer", 671, 232, Imprimer);

                tbRacine.Text = racine;
                Libelle(gbSA, "Code SA", 11, 22);
                Placer(gbSA, tbRacine, 96, 19, 8 * racine.Length + 6);
                Placer(gbSA, edCodeSA, tbRacine.Right, 19, 60);
                Libelle(gbSA, "Suffixe interne", 11, 49);
                Placer(gbSA, edSuffixe, 96, 46, 48);
                Libelle(gbSA, "Libellé officiel", 222, 22);
                Placer(gbSA, edLibelleOfficiel, 312, 19, 434);
                Libelle(gbSA, "Libellé saisi", 222, 49);
                Placer(gbSA, edLibelleSaisi, 312, 46, 434);
                Panel pnChoix = Placer(gbSA, new Panel(), 8, 76, 745, 100);
                Bouton(gbSA, "&Valider", 252, 186, Valider);
                Bouton(gbSA, "A&nnuler", 425, 186, Annuler);
                Placer(gbSA, lblInfoBulle, 340, 191, 13);
                Controls.AddRange(new Control[] { gbSA, gbListe, lblTitre });

                AjouterColonne("Code SA", "CodeSASaisi", 12);
                AjouterColonne("Libellé", "LibelleSaisi", 0);
                foreach (string[] c in new[] { new[] { "Code SA", "Code", "80" }, new[] { "Libellé", "Libelle", "485" } })
                    _colonnesRecherche.Add(new DataGridViewTextBoxColumn { HeaderText = c[0], DataPropertyName = c[1], Width = int.Parse(c[2]), SortMode = DataGridViewColumnSortMode.NotSortable });

                grSA.SelectionChanged += grSA_SelectionChanged;
                grSA.RowValidating += grSA_RowValidating;
                edCodeSA.RequireData += edCodeSA_RequireData;
                edCodeSA.RequireSelection += edCodeSA_RequireSelection;
                edCodeSA.Validating += edCodeSA_Validating;
                edCodeSA.KeyPress += edCodeSA_KeyPress;

                CreerChoix(pnChoix);
                GererEtatModif(this);
                ChargerEcran();
                // Le remplissage de l'écran n'est pas une saisie
                Etat.ModifEnCours = false;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Chargement de l'écran : les sections de l'établissement courant
        /// </summary>
        public override void ChargerEcran()
        {
            try
            {
                if (Etat.Etablissement != null)
                    ChargerListeSA();
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Relit les sections, triées par code ; sans section, une ligne nouvelle attend la saisie
        /// </summary>
        private void ChargerListeSA()
        {
            _listeSA = new QuateviaList<T>();
            foreach (T sa in ObtenirLesSA().OrderBy(s => s.CodeSASaisi, StringComparer.Ordinal))
                _listeSA.Add(sa);
            grSA.DataSource = null;
            grSA.DataSource = _listeSA;
            if (_listeSA.Count > 0)
                grSA.CurrentCell = grSA.Rows[0].Cells[0];
            else
                Ajouter();
            AfficherSA();
        }

        #endregion

        #region Construction des contrôles

        private static C Placer<C>(Control parent, C controle, int x, int y, int largeur, int hauteur = 21) where C : Control
        {
            controle.Bounds = new Rectangle(x, y, largeur, hauteur);
            parent.Controls.Add(controle);
            return controle;
        }

        private static void Libelle(Control parent, string texte, int x, int y)
        {
            parent.Controls.Add(new Label { Text = texte, AutoSize = true, Location = new Point(x, y) });
        }

        /// <summary>
        /// Bouton dont l'action affiche ses erreurs
        /// </summary>
        private void Bouton(Control parent, string texte, int x, int y, Action action)
        {
            Placer(parent, new Button { Text = texte, UseVisualStyleBackColor = true }, x, y, 75, 23).Click += delegate
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    AfficherErreur(ex);
                }
            };
        }

        /// <summary>
        /// Colonne de la grille ; la largeur est un pourcentage de celle de la grille (0 : la place qui reste)
        /// </summary>
        protected void AjouterColonne(string titre, string propriete, int pourcent)
        {
            DataGridViewTextBoxColumn colonne = new DataGridViewTextBoxColumn { HeaderText = titre, DataPropertyName = propriete };
            if (pourcent == 0)
                colonne.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            else
                colonne.Width = grSA.Width * pourcent / 100;
            grSA.Columns.Add(colonne);
        }

        /// <summary>
        /// Groupe de boutons d'option (un choix), placé dans le panneau de saisie
        /// </summary>
        protected static void Groupe(Panel panneau, string titre, int x, int largeur, params RadioButton[] choix)
        {
            GroupBox groupe = Placer(panneau, new GroupBox { Text = titre }, x, 0, largeur, 25 + 23 * choix.Length);
            for (int i = 0; i < choix.Length; i++)
                Placer(groupe, choix[i], 15, 18 + 23 * i, largeur - 25);
        }

        #endregion

        #region Evènements

        /// <summary>
        /// Clic sur Valider : enregistre la section courante
        /// </summary>
        private void Valider()
        {
            if (EnregistrerSaisie())
                MessageEnc.MesssageToolTip(string.Empty, "Données enregistrées avec succès", lblInfoBulle);
        }

        /// <summary>
        /// Clic sur Annuler : une ligne jamais enregistrée est retirée, une section enregistrée est réaffichée
        /// </summary>
        private void Annuler()
        {
            if (SACourante != null && SACourante.Id == -1)
                Supprimer();
            else
                AfficherSA();
        }

        /// <summary>
        /// Clic sur Importer : choix du fichier ; avec des sections enregistrées, elles sont effacées ("Oui") ou gardées ("Non")
        /// </summary>
        private void ChoisirFichierImport()
        {
            OpenFileDialog dlgOpen = new OpenFileDialog();
            if (dlgOpen.ShowDialog(this) != DialogResult.OK)
                return;
            DialogResult resConfirm = DialogResult.No;
            if (_listeSA.Any(s => s.Id != -1))
                resConfirm = MessageBox.Show("Voulez vous effacer les sections déjà saisies ou les ajouter ?\n\"Oui\" pour effacer, \"Non\" pour ajouter.", "Import", MessageBoxButtons.YesNoCancel);
            if (resConfirm != DialogResult.Cancel)
                Importer(dlgOpen.FileName, resConfirm == DialogResult.Yes);
        }

        /// <summary>
        /// Clic sur Imprimer : les sections enregistrées, mises en page par IHM\&lt;TableImpression&gt;.xslt
        /// </summary>
        public override void Imprimer()
        {
            QuateviaList<T> liste = new QuateviaList<T>();
            foreach (T sa in _listeSA.Where(s => s.Id != -1))
                liste.Add(sa);
            new frmReportView
            {
                TitreFenetre = "Liste des " + Text,
                ModuleRapport = frmReportView.Module.Personnalise,
                Nomfichierhtml = TableImpression + ".html",
                RepertoireTravail = Etat.CheminEtablissement + "\\",
                NomfichierXsltPerso = Application.StartupPath + "\\IHM\\" + TableImpression + ".xslt",
                DataSetXml = TransformerEnDataSet(liste),
                NomDataTable = TableImpression
            }.ShowDialog();
        }

        private void grSA_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_validating)
                    AfficherSA();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Changement de ligne par l'utilisateur avec une saisie en cours : elle est enregistrée s'il le veut
        /// (la ligne reste courante si la saisie est refusée)
        /// </summary>
        private void grSA_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (_validating || !Visible || !grSA.Focused || !Etat.ModifEnCours)
                return;
            _validating = true;
            try
            {
                if (MessageEnc.MessageAsk("Confirmation", "Voulez vous enregistrer la saisie en cours ?"))
                    e.Cancel = !EnregistrerSaisie();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
            finally
            {
                _validating = false;
            }
        }

        private void edCodeSA_KeyPress(object sender, KeyPressEventArgs e)
        {
            // que des chiffres ; Entrée ne passe pas au contrôle
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
                e.Handled = true;
            else if (e.KeyChar == '\r')
                e.KeyChar = '\0';
        }

        private void edCodeSA_RequireData(object sender, LookupEditRequireDataEventArgs e)
        {
            try
            {
                if (!_validating)
                {
                    string debut = tbRacine.Text + edCodeSA.Text;
                    e.Datasource = ObtenirLibellesSA().Where(l => l.Code.StartsWith(debut)).ToList();
                    e.Columns = _colonnesRecherche;
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        private void edCodeSA_RequireSelection(object sender, LookupEditRequireSelectionEventArgs e)
        {
            try
            {
                if (e.Grid.CurrentRow == null)
                    return;
                // le code officiel comprend la racine, qui est ôtée
                edCodeSA.Text = e.Grid.CurrentRow.Cells[0].Value.ToString().Remove(0, tbRacine.Text.Length);
                edCodeSA_Validating(sender, new CancelEventArgs());
                e.SelectedValue = null;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Code officiel saisi : son libellé est affiché et devient le libellé saisi si celui-ci est vide ou si le code a changé
        /// </summary>
        private void edCodeSA_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                LibelleOfficiel lo = RechercherLibelleOfficiel();
                if (lo != null && SACourante != null)
                {
                    edLibelleOfficiel.Text = lo.Libelle;
                    if (string.IsNullOrEmpty(SACourante.LibelleSaisi) || SACourante.RacineSA != lo.Code)
                        edLibelleSaisi.Text = lo.Libelle;
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        #endregion

        #region Méthodes

        private T SACourante
        {
            get { return grSA.CurrentRow == null || grSA.CurrentRow.Index >= _listeSA.Count ? null : _listeSA[grSA.CurrentRow.Index]; }
        }

        private LibelleOfficiel RechercherLibelleOfficiel()
        {
            string code = tbRacine.Text + edCodeSA.Text.Trim();
            return ObtenirLibellesSA().Find(l => l.Code == code);
        }

        /// <summary>
        /// Affiche la section de la ligne courante (champs vides pour une section nouvelle)
        /// </summary>
        private void AfficherSA()
        {
            T sa = SACourante;
            _validating = true;
            try
            {
                bool nouvelle = sa == null || sa.Id == -1;
                // le code enregistré est la racine suivie de la partie saisie
                edCodeSA.Text = nouvelle ? "" : sa.RacineSA.StartsWith(tbRacine.Text) ? sa.RacineSA.Substring(tbRacine.Text.Length) : sa.RacineSA;
                edSuffixe.Text = nouvelle ? "" : sa.SuffixeSaisi;
                edLibelleSaisi.Text = nouvelle ? "" : sa.LibelleSaisi;
                LibelleOfficiel lo = nouvelle ? null : RechercherLibelleOfficiel();
                edLibelleOfficiel.Text = lo == null ? "" : lo.Libelle;
                gbSA.Text = nouvelle ? "Saisie des sections" : "SA : " + sa.CodeSASaisi;
                AfficherChoix(nouvelle ? null : sa);
                Etat.ModifEnCours = false;
            }
            finally
            {
                _validating = false;
            }
        }

        /// <summary>
        /// Refus d'une saisie : le message s'affiche en bulle sur le contrôle fautif
        /// </summary>
        protected bool Refuser(string message, Control controle)
        {
            MessageEnc.MesssageToolTip(string.Empty, message, controle);
            return false;
        }

        /// <summary>
        /// Code officiel, suffixe, pas de doublon, nombre maximal pour une section nouvelle, libellé, puis choix de l'écran
        /// </summary>
        public override bool VerifierSaisie()
        {
            try
            {
                T sa = SACourante;
                if (sa == null)
                    return false;
                if (edCodeSA.Text.Trim().Length == 0)
                    return Refuser("Le code SA est manquant", edCodeSA);
                if (RechercherLibelleOfficiel() == null)
                    return Refuser("Le code SA est invalide", edCodeSA);
                string erreurSuffixe = ControlerSuffixe(edSuffixe.Text.Trim());
                if (erreurSuffixe != string.Empty)
                    return Refuser(erreurSuffixe, edSuffixe);
                string code = tbRacine.Text + edCodeSA.Text.Trim() + edSuffixe.Text.Trim();
                if (_listeSA.Any(s => s != sa && s.CodeSASaisi == code))
                    return Refuser("Cette section existe déjà", edCodeSA);
                if (sa.Id == -1 && _listeSA.Count(s => s.Id != -1) >= NbMaxSA)
                {
                    MessageEnc.MessageInfo("Ajout impossible", "Vous avez déjà saisi " + NbMaxSA + " sections, vous ne pouvez plus en ajouter.");
                    return false;
                }
                if (edLibelleSaisi.Text.Trim().Length == 0)
                    return Refuser("Le libellé saisi est obligatoire", edLibelleSaisi);
                return VerifierChoix();
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "VerifierSaisie");
            }
        }

        /// <summary>
        /// Enregistre la section courante (rien à faire sans ligne courante)
        /// </summary>
        public override bool EnregistrerSaisie()
        {
            try
            {
                T sa = SACourante;
                if (sa == null)
                    return true;
                if (!VerifierSaisie())
                    return false;
                // une section enregistrée dont le code change perd ses données du classeur
                if (sa.Id != -1 && (tbRacine.Text + edCodeSA.Text.Trim() != sa.RacineSA || edSuffixe.Text.Trim() != sa.SuffixeSaisi)
                    && !MessageEnc.MessageAsk("Modification du code SA", "La modification du code SA entrainera la perte de ses données déjà saisies dans le classeur.\nVoulez-vous continuer ?"))
                    return false;

                sa.IdEtab = Etat.Etablissement.Id;
                sa.RacineSA = tbRacine.Text + edCodeSA.Text.Trim();
                sa.SuffixeSaisi = edSuffixe.Text.Trim();
                sa.LibelleSaisi = edLibelleSaisi.Text.Trim();
                LireChoix(sa);
                EnregistrerSA(sa);
                // une section nouvelle prend l'Id que la base lui a donné
                if (sa.Id == -1)
                    sa.Id = DerniereSequence();

                _listeSA.ResetItem(_listeSA.IndexOf(sa));
                gbSA.Text = "SA : " + sa.CodeSASaisi;
                Etat.ModifEnCours = false;
                return true;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "EnregistrerSaisie");
            }
        }

        /// <summary>
        /// Ajoute une ligne nouvelle après avoir enregistré la saisie en cours (une seule ligne nouvelle à la fois)
        /// </summary>
        public override bool Ajouter()
        {
            try
            {
                if (_listeSA.Any(s => s.Id == -1) || !EnregistrerSaisie())
                    return false;
                _listeSA.Add(new T());
                grSA.CurrentCell = grSA.Rows[grSA.Rows.Count - 1].Cells[0];
                AfficherSA();
                edCodeSA.Focus();
                return true;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Ajouter");
            }
        }

        /// <summary>
        /// Supprime la section courante (après confirmation si elle est enregistrée)
        /// </summary>
        public override bool Supprimer()
        {
            try
            {
                T sa = SACourante;
                if (sa == null)
                    return false;
                if (sa.Id != -1)
                {
                    if (!MessageEnc.MessageAsk(Text, "Etes vous certain de vouloir supprimer cette section ?"))
                        return false;
                    SupprimerParId(sa.Id);
                }
                _listeSA.Remove(sa);
                if (_listeSA.Count == 0)
                    Ajouter();
                AfficherSA();
                return true;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Supprimer");
            }
        }

        /// <summary>
        /// Importe le fichier (en effaçant d'abord les sections si demandé), montre le résultat et le rapport
        /// des erreurs, puis relit les sections
        /// </summary>
        public void Importer(string fichier, bool ecraser)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                dsControle resultImport = ImporterSA(fichier, ecraser);
                if (resultImport.ERREUR.Rows.Count == 0)
                    MessageEnc.MessageInfo("Information", "Import réussi sans erreur");
                else
                {
                    // seules les erreurs bloquantes font échouer l'import
                    MessageEnc.MessageInfo("Information", resultImport.NombreErreurBloquante > 0 ? "Echec de l'import (voir rapport d'erreur)" : "Import réussi avec erreurs non bloquantes");
                    new frmReportView
                    {
                        ModuleRapport = frmReportView.Module.Erreur,
                        RepertoireTravail = Etat.CheminEtablissement + "\\",
                        DataSetXml = resultImport,
                        Nomfichierhtml = "ErreurImport" + typeof(T).Name + ".html",
                        NomDataTable = "ERREUR",
                        TitreFenetre = "Résultat de l'import des " + Text
                    }.ShowDialog();
                }
                ChargerListeSA();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion
    }
}
