/*
 * Maintains the list of sections (SABase records) of the selected establishment for one section
 * type, which comes from the SA_Std_Srv passed to the constructor. The grid grSAC is bound to
 * _listeSA, which is loaded from the service. Selecting a row copies that record into the edit
 * fields through AfficherSAC. Valider, Ajouter and leaving a row send the fields back through
 * VerifierSaisie and then EnregistrerSaisie, which updates the list entry and saves it. A code is
 * the fixed prefix in tbRacine plus the typed part in edCodeSA, checked against the service's
 * official label list. The _validating flag mutes the grid and lookup handlers while the code
 * itself fills fields; import and print go through the service and frmReportView.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;
using System.IO;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Common;
using Quatevia.Outils.Forms;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service.ImportFichier;

namespace Quatevia.Arcanh
{
    /// <summary>
    /// UserControl salles autonomes / salle individuelles
    /// </summary>
    public class ucSA_Std : cadreBase
    {
        #region déclarations

        /// <summary>
        /// The two column definitions built once in InitialiserColonnes and handed to the edCodeSA
        /// lookup balloon in edCodeSA_RequireData; they are never added to grSAC itself.
        /// </summary>
        private System.Collections.Generic.List<DataGridViewColumn> _colonnesRecherche = new System.Collections.Generic.List<DataGridViewColumn>();
        /// <summary>
        /// The grid's DataSource; every handler reads the entry at grSAC.CurrentRow.Index, so grid
        /// rows and list entries are assumed to line up one to one.
        /// </summary>
        protected QuateviaList<SABase> _listeSA; // les salles autonomes
        /// <summary>
        /// True while AfficherSAC fills the fields and while grSAC_RowValidating runs; while set,
        /// RowValidating does not run again and edCodeSA_RequireData supplies no lookup data.
        /// </summary>
        private bool _validating;
        /// <summary>
        /// Copied from the service; picks the prefix and layout in the constructor and names the
        /// printed HTML file.
        /// </summary>
        private SABase.enumTypeSA _typeSAstd;
        private SA_Std_Srv _saSrv;

        #endregion

        #region Méthodes de formulaire

        /// <summary>
        /// Constructeur par défaut pour designer
        /// </summary>
        public ucSA_Std()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which sets AutoScaleMode.Font, so this control is
            // not rescaled. This constructor sets no service, so _saSrv stays null.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }

        /// <summary>
        /// Constructeur
        /// </summary>
        public ucSA_Std(SA_Std_Srv saSrv)
            : base()
        {
            try
            {
                InitializeComponent();

                // Extra pixels for the prefix box when the grid is at least 800 px wide. For
                // example, a SAC_PSY control on such a grid gets a prefix box 30 + 9 = 39 px wide.
                int largeurPlus = 0; //Pour les écrans normaux

                if (grSAC.Width >= 800) //pour les écrans wide, on load un peu plus de caractère par type de sa.
                    largeurPlus = 9;

                _typeSAstd = saSrv.TypeSA_Std;
                _saSrv = saSrv;

                // Each branch sets the prefix text and width, the maximum length of the typed
                // part, and the title, then moves edCodeSA flush against the prefix box. With the
                // designer X of 84 and width 30, edCodeSA moves to X = 114. Any other type keeps
                // the designer values.
                if (_typeSAstd == SABase.enumTypeSA.SAC_PSY)
                {
                    tbRacine.Text = "9344";
                    tbRacine.Width = 30+largeurPlus;
                    edCodeSA.MaxLength = 10;

                    edCodeSA.Location = new System.Drawing.Point(tbRacine.Location.X + tbRacine.Width, edCodeSA.Location.Y);

                    edSuffixe.MaxLength = _saSrv.SuffixeCarMax;
                    this.Text = "Sections d'hospitalisations PSY";

                }
                else if (_typeSAstd == SABase.enumTypeSA.SAMBU_PSY)
                {
                    tbRacine.Text = "9347";
                    tbRacine.Width = 30 + largeurPlus;
                    edCodeSA.MaxLength = 10;
                    edCodeSA.Location = new System.Drawing.Point(tbRacine.Location.X + tbRacine.Width, edCodeSA.Location.Y);

                    edSuffixe.MaxLength = _saSrv.SuffixeCarMax;

                    this.Text = "Sections ambulatoire PSY";
                }
                else if (_typeSAstd == SABase.enumTypeSA.SAC_SSR)
                {
                    tbRacine.Text = "934";
                    tbRacine.Width = 24 + largeurPlus;
                    edCodeSA.MaxLength = 17;

                    edCodeSA.Location = new System.Drawing.Point(tbRacine.Location.X + tbRacine.Width, edCodeSA.Location.Y);

                    edSuffixe.MaxLength = _saSrv.SuffixeCarMax;
                    this.Text = "Sections d'hospitalisations SSR";

                    
                }
                else if (_typeSAstd == SABase.enumTypeSA.SAMT_PRR)
                {
                    this.Text = "SAMT Plateaux techniques SSR";
                    tbRacine.Text = "93271";
                    tbRacine.Width = 35 + largeurPlus;
                    edCodeSA.MaxLength = 15;
                    edCodeSA.Location = new System.Drawing.Point(tbRacine.Location.X + tbRacine.Width, edCodeSA.Location.Y);

                    // For this type the suffix field and its label are hidden, so the user cannot
                    // type a suffix.
                    edSuffixe.MaxLength = 0;
                    edSuffixe.Visible = false;
                    lblSuffixe.Visible = false;
                }

                GererEtatModif(this);
                // The title label copies the Text chosen in the branch above, so it must follow
                // the type selection.
                lblTitre.Text = this.Text;
                ToolTip _tooltip = new ToolTip();
                ChargerEcran();
                // Cleared after the first load so the control starts with no pending change.
                Etat.ModifEnCours = false;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

       

        /// <summary>
        /// Charge les datagridviews avec les données tirées des etablissements sélectionnés
        /// </summary>
        public override void ChargerEcran()
        {
            try
            {
                // Columns are built only while the grid has none, so calling ChargerEcran again
                // does not duplicate them.
                InitialiserColonnes();        // initialise les colonnes (au premier chargement de l'écran
                if (Etat.Etablissement != null && Etat.Etablissement != null)
                    ChargerListeSAC();
                
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Re-reads the sections of the current establishment from the service and rebinds the
        /// grid. A non-empty list is sorted ascending on the first column (Code SA) and its first
        /// row is selected. An empty list gets a blank row through Ajouter, so the form always has
        /// a row to edit.
        /// </summary>
        private void ChargerListeSAC()
        {
            try
            {
                _listeSA = _saSrv.ObtenirLesSAStd(Etat.Etablissement.Id);
                // Only the columns from InitialiserColonnes are shown. They are matched to SABase
                // properties by DataPropertyName.
                grSAC.AutoGenerateColumns = false;
                grSAC.DataSource = _listeSA;
                if (_listeSA.Count > 0)
                {
                    grSAC.Sort(grSAC.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
                    grSAC.CurrentCell = grSAC.Rows[0].Cells[0];
                }
                else
                    Ajouter();
            }
            catch (Exception ex)
            {
                TraiterErreur(ex, "ChargerListeSAC");
            }
        }


        /// <summary>
        /// Initialise les colonnes de la datagrid 
        /// </summary>
        private void InitialiserColonnes()
        {
            try
            {
                if (grSAC.Columns.Count == 0)
                {
                    // configure les colonnes de la grille
                    DataGridViewTextBoxColumn colonne = new DataGridViewTextBoxColumn();
                    colonne.HeaderText = "Code SA";
                    colonne.DataPropertyName = "CodeSASaisi";
                    // Widths are percentages of the grid width, rounded by Convert.ToInt16, plus
                    // 1. With the designer width of 738, this column is 92.25 → 92 + 1 = 93 px and
                    // the next is 624.348 → 624 + 1 = 625 px.
                    colonne.Width = Convert.ToInt16((grSAC.Width * 12.5) / 100.0) + 1;
                    colonne.SortMode = DataGridViewColumnSortMode.Automatic;
                    grSAC.Columns.Add(colonne);

                    colonne = new DataGridViewTextBoxColumn();
                    colonne.HeaderText = "Libellé";
                    colonne.DataPropertyName = "LibelleSaisi";
                    colonne.Width = Convert.ToInt16((grSAC.Width * 84.6) / 100.0) + 1;
                    colonne.SortMode = DataGridViewColumnSortMode.Automatic;
                    grSAC.Columns.Add(colonne);

                    // Widened so the 80 + 485 px lookup columns below fit in the balloon.
                    edCodeSA.BalloonSize = new System.Drawing.Size(600, 200);

                    // These two columns are kept for the edCodeSA lookup list and are not
                    // sortable.
                    colonne = new DataGridViewTextBoxColumn();
                    colonne.HeaderText = "Code SA";
                    colonne.DataPropertyName = "CODE";
                    colonne.Width = 80;
                    colonne.SortMode = DataGridViewColumnSortMode.NotSortable;

                    DataGridViewTextBoxColumn colonne2 = new DataGridViewTextBoxColumn();
                    colonne2.HeaderText = "Libellé";
                    colonne2.DataPropertyName = "LIBELLE";
                    colonne2.Width = 485;
                    colonne2.SortMode = DataGridViewColumnSortMode.NotSortable;

                    _colonnesRecherche.Add(colonne);
                    _colonnesRecherche.Add(colonne2);

                }
            }
            catch (Exception ex)
            {
                TraiterErreur(ex, "InitialiserColonnes");
            }
        }


        #endregion

        #region Evènements

        /// <summary>
        /// Evènement sur le clic du bouton valider
        /// </summary>
        private void btValider_Click(object sender, EventArgs e)
        {
            try
            {
                // A failed save leaves the pending-change flag set and shows no confirmation.
                if (EnregistrerSaisie())
                {
                    Etat.ModifEnCours = false;
                    MessageEnc.MesssageToolTip(string.Empty, "Données enregistrées avec succès", lblInfoBulle);
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Evènement sur le clic du bouton Annuler
        /// </summary>
        private void btAnnuler_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty first cell marks an unsaved row. Cancelling such a row discards it
                // through Supprimer without asking. A stored row gets its fields reloaded from the
                // list entry, which drops the edits.
                if (grSAC.CurrentRow != null)
                {
                    if (grSAC.CurrentRow.Cells[0].Value.ToString() != String.Empty)
                    {
                        AfficherSAC();//on affiche les données initiales
                    }
                    else
                    {
                        Supprimer();// on appele la sub supression
                    }

                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }


        /// <summary>
        /// Evènement sur le clic du bouton Ajouter
        /// </summary>
        private void btAjouter_Click(object sender, EventArgs e)
        {
            try
            {
                // The current input must save first; a validation failure stops the add.
                if (EnregistrerSaisie())
                    Ajouter();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }
        
        /// <summary>
        /// Evènement sur le clic du bouton Supprimer
        /// </summary>
        private void btSupprimer_Click(object sender, EventArgs e)
        {
            try
            {
                Supprimer();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Evénement sur le clic du bouton Importer
        /// </summary>
        private void btImporter_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // An unsaved blank row is discarded before the file dialog opens, even if the dialog
            // is then cancelled.
            if (grSAC.CurrentRow != null)
                if (grSAC.CurrentRow.Cells[0].Value.ToString() == String.Empty)
                    Supprimer();
            try
            {

                dsControle resultImport = null;
                OpenFileDialog dlgOpen = new OpenFileDialog();
                // Cancelling the dialog returns; the finally block still restores the cursor.
                if (dlgOpen.ShowDialog(this) != DialogResult.OK)
                    return;

                // The question is asked only when the grid has rows. With an empty grid,
                // resConfirm stays No and the import appends (second argument false). Yes clears
                // existing sections first, and Cancel aborts.
                DialogResult resConfirm = DialogResult.No;
                if(grSAC.Rows.Count>0)
                    resConfirm = MessageBox.Show("Voulez vous effacer les sections déjà saisies ou les ajouter ?\n\"Oui\" pour effacer, \"Non\" pour ajouter.", "Import", MessageBoxButtons.YesNoCancel);

                if (resConfirm == DialogResult.Cancel)
                    return;


                if (resConfirm == DialogResult.Yes)
                    resultImport = _saSrv.ImporterSA(dlgOpen.FileName, true, false);
                else
                    resultImport = _saSrv.ImporterSA(dlgOpen.FileName, false, false);

                //Importer le fichier et effacer préalablement toute les données (d'établissemnt) si on
                //a répondu à la confirmation.

                int cptErreur =0 ;

                // Counts the ERREUR rows flagged as blocking.
                foreach (dsControle.ERREURRow row in resultImport.Tables["ERREUR"].Rows)
                {   
                    if (row.Bloquant)
                        cptErreur++;
                }

                // There are three outcomes. No error rows gives a plain success message. Only
                // non-blocking rows gives success with warnings plus a report. Any blocking row
                // gives a failure message plus a report. The report is written as
                // ErreurImportSA.html in the establishment folder, shown modally, and disposed by
                // the using block.
                if(resultImport.Tables["ERREUR"].Rows.Count>0)
                {
                    if (cptErreur == 0)
                    {
                        MessageEnc.MessageInfo("Information", "Import réussi avec erreurs non bloquantes");
                    }
                    else if (resultImport.Tables["ERREUR"].Rows.Count > 0)
                        MessageEnc.MessageInfo("Information", "Echec de l'import (voir rapport d'erreur)");

                    using (frmReportView rapport = new frmReportView()
                    {
                        ModuleRapport = frmReportView.Module.Erreur,
                        RepertoireTravail = Etat.CheminEtablissement + "\\",
                        DataSetXml = resultImport,
                        Nomfichierhtml = "ErreurImportSA.html",
                        NomDataTable = "ERREUR",
                        TitreFenetre = "Résultat de l'import"
                    })
                        rapport.ShowDialog();

                }
                else
                    MessageEnc.MessageInfo("Information", "Import réussi sans erreur");

                // The grid is unbound and then reloaded from the service in every outcome,
                // including a failed import, so it shows whatever the service now holds.
                grSAC.DataSource = null;
                ChargerListeSAC();
                
            }catch(Exception ex)
            {
                AfficherErreur(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;

            }
        }


        /// <summary>
        /// Imprime la liste des SAC paramétrées
        /// </summary>
        private void btnImprimer_Click(object sender, EventArgs e)
        {
            try
            {
                // Built from the list in memory, so unsaved field edits are not printed.
                dsSA ds = _saSrv.TransformerEnDataSet(_listeSA);

                // The single PAGE row carries the title and the suffix flag as the strings
                // "true"/"false".
                dsSA.PAGERow LigPage = ds.PAGE.NewPAGERow();
                LigPage.TitrePage = "Liste des " + this.Text;
                LigPage.AvecSuffixe = _saSrv.AvecSuffixe?"true":"false";
                ds.PAGE.Rows.Add(LigPage);

                //création du dossier de génération si inexistent
                string path = Etat.CheminEtablissement + "\\" + ConfigurationManager.AppSettings["REP_FICHIERS"];
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);


                frmReportView frm = new frmReportView();
                frm.TitreFenetre = "Liste des " + this.Text;
                frm.ModuleRapport = frmReportView.Module.Personnalise;
                // Named after the type, for example SAC_PSY.html, in the establishment folder.
                frm.Nomfichierhtml = _typeSAstd.ToString() + ".html";
                frm.RepertoireTravail = Etat.CheminEtablissement + "\\";
                frm.NomfichierXsltPerso = Application.StartupPath + "\\IHM\\SAC_STD.xslt";
                frm.DataSetXml = ds;
                // The table name the report reads depends on whether the service uses suffixes.
                if (_saSrv.AvecSuffixe)
                    frm.NomDataTable = "SAC_STD";
                else
                    frm.NomDataTable = "SAC_STD2";

                frm.ShowDialog();
                frm.Dispose();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }

        }


        /// <summary>
        /// Evènement sur le changement de sélection de la datagrid
        /// </summary>
        private void grSAC_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Each selection change refills the fields from the newly current row.
                AfficherSAC();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Evènement sur le changement de validation grs
        /// </summary>
        private void grSAC_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                // Runs only for a row change made by the user while the control is visible and the
                // grid has focus. The flag stops nested runs while this handler's own dialogs or
                // list removal are in progress.
                if (!_validating && (Visible && grSAC.Focused))
                {
                    _validating = true;

                    try
                    {
                        if (Etat.ModifEnCours)
                        {
                            if (MessageEnc.MessageAsk("Confirmation", "Voulez vous enregistrer la saisie en cours ?"))
                            {
                                // Cancelling the row change when the save fails keeps the user on
                                // the faulty row.
                                e.Cancel = !EnregistrerSaisie();
                            }
                            else
                            {
                                // If the user declines to save, nothing is reverted here. Moving
                                // on to a stored row lets SelectionChanged redisplay it from the
                                // list, dropping the edits. A row whose RacineSA is the empty
                                // string is removed and the move is cancelled.
                                if (_listeSA[grSAC.CurrentRow.Index].RacineSA == String.Empty)
                                {
                                    _listeSA.RemoveAt(grSAC.CurrentRow.Index);
                                    e.Cancel = true;
                                }
                            }
                        }
                        else
                        {
                            // Without pending edits, a row whose RacineSA is the empty string is
                            // also dropped when the user leaves it.
                            if (_listeSA[grSAC.CurrentRow.Index].RacineSA == String.Empty)
                            {
                                _listeSA.RemoveAt(grSAC.CurrentRow.Index);
                                e.Cancel = true;
                            }

                        }
                    }
                    finally
                    {
                        _validating = false;
                    }
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }


        #endregion


        /// <summary>
        /// Méthode pour ajouter une SA
        /// </summary>
        public override bool Ajouter()
        {
            try
            {
                // The limit test uses equality on the list count. For example, with NB_MAX_SA at 3
                // and three entries, the add is refused with a message.
                if (_listeSA.Count == _saSrv.NB_MAX_SA)
                {
                    MessageEnc.MessageInfo("Ajout Impossible", "Vous avez déjà saisi " + _saSrv.NB_MAX_SA + " sections, vous ne pouvez plus en ajouter.");
                    return false;
                }
                
                // A blank last row means a new row is already pending, so only one unsaved row can
                // exist at a time.
                if (grSAC.Rows.Count > 0)
                    if (grSAC.Rows[grSAC.Rows.Count - 1].Cells[0].Value.ToString() == String.Empty)
                        return false;

                // The current row is saved before a new one is appended; if validation fails, no
                // row is added.
                if (!EnregistrerSaisie())
                    return false;

                // Id -1 marks the entry as unsaved. AfficherSAC clears the fields for it, and
                // EnregistrerSaisie replaces it with the real id after the first save.
                SABase sa = new SABase();
                sa.Id = -1;
                _listeSA.Add(sa);
                // Resetting DataSource to null and then back to the list makes the grid show the
                // appended entry.
                grSAC.DataSource = null;
                grSAC.DataSource = _listeSA;
                // The new last row becomes current. AfficherSAC is then called explicitly to clear
                // the fields before focus goes to the code field.
                grSAC.CurrentCell = grSAC.Rows[grSAC.Rows.Count - 1].Cells[0];

                AfficherSAC();
                edCodeSA.Focus();

            }
            catch (Exception ex)
            {
                // Wrapped with the method name. The button and grid handlers that call this catch
                // it and show it.
                throw new ArcanhException(ex, "Ajouter");
            }

            return true;
        }

        /// <summary>
        /// Méthode pour supprimer une SA
        /// </summary>
        public override bool Supprimer()
        {
            try
            {

                if (grSAC.CurrentRow != null)
                {
                    // A stored row is deleted only after confirmation. The service deletes it by
                    // Id, its grid row is removed, and the whole list is reloaded, which adds a
                    // blank row if none are left. If the user declines, or there is no current
                    // row, the method returns false.
                    if (grSAC.CurrentRow.Cells[0].Value.ToString() != String.Empty)
                    {
                        if (MessageEnc.MessageAsk(this.Text, "Etes vous certain de vouloir supprimer cette section ?"))
                        {
                            _saSrv.SupprimerParId(_listeSA[grSAC.CurrentRow.Index].Id);
                            grSAC.Rows.RemoveAt(grSAC.CurrentRow.Index);
                            ChargerListeSAC();
                            return true;
                        }
                    }
                    else
                    {
                        // An unsaved row is not stored, so it is removed from the list without
                        // confirmation. If that leaves the grid empty, a new blank row is added.
                        _listeSA.RemoveAt(grSAC.CurrentRow.Index);
                    
                        //On met la ligne courante sur la nouvelle ligne courante. S'il n'y a plus de ligne
                        //On ajoute une nouvelle ligne
                        if (grSAC.CurrentRow != null)
                            grSAC.CurrentRow.Selected = true;
                        else
                            Ajouter();


                        // The discarded row's edits no longer count as pending.
                        Etat.ModifEnCours = false;
                        return true;
                    }

                }

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Supprimer");
            }
            return false;
        }

        /// <summary>
        /// Affiche les paramètres dans un écran
        /// </summary>
        public void AfficherSAC()
        {
            try
            {
                // With no current row, or a row no longer in the list, the form is cleared like a new row.
                SABase sa = (grSAC.CurrentRow != null) && (_listeSA !=  null) && (grSAC.CurrentRow.Index < _listeSA.Count) ? _listeSA[grSAC.CurrentRow.Index] : null;
                // Set while the fields are filled so the lookup and row validation handlers ignore
                // the programmatic changes; the finally block resets it.
                _validating = true;
                if (sa == null || (sa.Id == -1))
                {
                    // supprime les informations de la fiche
                    edCodeSA.Text = "";
                    edSuffixe.Text = "";
                    edLibelleSaisi.Text = "";
                    edLibelleOfficiel.Text = "";
                    gbSA.Text = "Saisie des sections";

                }
                else
                {
                    // The stored code minus the prefix length. For example, RacineSA "93441234"
                    // with prefix "9344" shows "1234". It must be set before the next line,
                    // because RechercherLibelleOfficiel reads edCodeSA and not the record.
                    edCodeSA.Text = sa.RacineSA.Remove(0, tbRacine.Text.Length);
                    edSuffixe.Text = sa.SuffixeSaisi;
                    edLibelleSaisi.Text = sa.LibelleSaisi;
                    // A stored code no longer in the official list shows an empty official label.
                    edLibelleOfficiel.Text = RechercherLibelleOfficiel()?.Libelle;
                    // The group title shows the full entered code, CodeSASaisi.
                    gbSA.Text = "SA : " + sa.CodeSASaisi;
                }
                // Filling the fields does not count as a user edit.
                Etat.ModifEnCours = false;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "AfficherSAC");
            }
            finally
            {
                _validating = false;

            }
        }


        /// <summary>
        /// Looks up the label for prefix + current edCodeSA text through the service. The result
        /// may be null, which AfficherSAC handles with ?. and edCodeSA_Validating by testing for
        /// null.
        /// </summary>
        private LibelleOfficiel RechercherLibelleOfficiel()
        {
            try
            {
                string codeRecherche ;

                codeRecherche = tbRacine.Text + edCodeSA.Text;
                return _saSrv.ObtenirLibelleOfficiel(codeRecherche);

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "RechercherLibelleOfficiel");
            }
        }

        /// <summary>
        /// Returns every official label whose code starts with the given text, in the service's
        /// order. For example, prefix "934" plus typed "12" keeps codes starting with "93412".
        /// Empty typed text keeps every code starting with the prefix.
        /// </summary>
        private System.Collections.Generic.List<LibelleOfficiel> RechercherListeLibelleOfficiel(string codeRecherche)
        {
            System.Collections.Generic.List<LibelleOfficiel> retVal = new System.Collections.Generic.List<LibelleOfficiel>();
            
            foreach (LibelleOfficiel l in _saSrv.ObtenirLibellesOfficiel())
                if(l.Code.StartsWith(codeRecherche))
                    retVal.Add(l);

            return retVal;

        }

        /// <summary>
        /// True only if prefix + typed code exactly equals some official code. When false and
        /// afficheMsgErreur is set, a tooltip is shown on edCodeSA.
        /// </summary>
        private bool VerifierCodeSA(bool afficheMsgErreur)
        {
            bool retVal = false;
            try
            { 
                foreach (LibelleOfficiel l in _saSrv.ObtenirLibellesOfficiel())
                    if (tbRacine.Text + edCodeSA.Text == l.Code)
                    {
                        retVal = true;

                    }

                if (!retVal)
                {
                    if (afficheMsgErreur)
                        MessageEnc.MesssageToolTip(String.Empty, "Le code de la SA n'est pas valide", edCodeSA);
                    return false;
                }

                return retVal;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "VerifierCodeSA");
            }
        }

        /// <summary>
        /// Enregistre la saisie
        /// </summary>
        public override bool EnregistrerSaisie()
        {
            try
            {
                // No current row returns true, which lets Ajouter proceed on an empty grid.
                if (grSAC.CurrentRow != null)
                    if (VerifierSaisie())
                    {
                        SABase sa = _listeSA[grSAC.CurrentRow.Index];

                        //Evite d'avoir un message à chaque ajout de SA
                        if (sa.Id > 0)
                        {
                            // For a stored row, changing the code or the trimmed suffix asks for
                            // confirmation. For example, stored RacineSA "93441234" with "1235"
                            // typed triggers the prompt. Declining returns false before anything
                            // is written.
                            if (!(tbRacine.Text + edCodeSA.Text).Equals(sa.RacineSA) || !edSuffixe.Text.Trim().Equals(sa.SuffixeSaisi))
                                if (!MessageEnc.MessageAsk("Modification du code SA", "La modification du code SA entrainera la perte de ses données déjà saisies dans le classeur.\nVoulez-vous continuer ?"))
                                    return false;
                        }

                        // The fields are copied into the list entry itself, so Refresh below shows
                        // the new values without a reload.
                        sa.IdEtab = Etat.Etablissement.Id;
                        sa.RacineSA = tbRacine.Text + edCodeSA.Text;
                        sa.SuffixeSaisi = edSuffixe.Text.Trim();
                        sa.LibelleSaisi = edLibelleSaisi.Text;
                        _saSrv.Enregistrer(sa);

                        // The id is read after Enregistrer; this order is required for a new row
                        // to receive its sequence value.
                        if (sa.Id == -1)
                            sa.Id = _saSrv.DerniereSequence();



                        grSAC.Refresh();
                        gbSA.Text = "SA : " + sa.CodeSASaisi;
                        Etat.ModifEnCours = false;

                        return true;
                    }
                    else
                        return false;
                else
                    return true;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "EnregistrerSaisie");
            }
        }


        /// <summary>
        /// Vérifie que la saisie soit bonne
        /// </summary>
        public override bool VerifierSaisie()
        {
            try
            {
                // Row validation needs a current row to test for duplicates against.
                if (grSAC.CurrentRow == null)
                    return false;

                // The pending new row is always the last one; only a new row is checked against
                // the maximum.
                bool estNouvelleLigne = false; // variable qui sera vrai si c'est un ajout
                if(grSAC.Rows.Count>0)
                    if(grSAC.Rows[grSAC.Rows.Count-1].Cells[0].Value.ToString()==String.Empty)
                        estNouvelleLigne=true;

                // The checks below run in order: code present, code in the official list, suffix
                // accepted by the service (an empty string means accepted), no duplicate, maximum
                // for a new row, label present. The first failure shows its message and returns
                // false.
                String racineCodeSA = tbRacine.Text + edCodeSA.Text.Trim();


                if (edCodeSA.Text.Length == 0)
                {
                    MessageEnc.MesssageToolTip(String.Empty, "Le code SA est manquant", edCodeSA);
                    return false;
                }


                bool codeValide = false;

                foreach (LibelleOfficiel l in _saSrv.ObtenirLibellesOfficiel())
                    if (racineCodeSA == l.Code)
                        codeValide = true;

                if (!codeValide)
                {
                    MessageEnc.MesssageToolTip(String.Empty, "Le code SA est invalide", edCodeSA);
                    return false;
                }


                //Controler si pas de suffixe
                String erreurSuffixe = _saSrv.ControlerSuffixeErreur(edSuffixe.Text);

                if (erreurSuffixe != String.Empty)
                {
                    MessageEnc.MesssageToolTip(String.Empty, erreurSuffixe, edSuffixe);
                    return false;
                }

                //Vérifie que cette section n'a pas déjà été saisie dans la liste
                int indexCourant = 0;
                foreach (SABase sa in _listeSA)
                {
                  
                    // The compared key is prefix + code + suffix. Each list entry's CodeSASaisi is
                    // trimmed and lower-cased before comparison, and so is the typed key. The
                    // current row's own index is skipped, so re-saving a row does not count as a
                    // duplicate of itself.
                    racineCodeSA = (tbRacine.Text + edCodeSA.Text.Trim() + edSuffixe.Text.Trim()).ToLower();
                    // For example, prefix "934", code "12" and suffix "a" give "93412a", which
                    // matches an entry whose CodeSASaisi is " 93412A " at another index.
                    if (sa.CodeSASaisi.Trim().ToLower().Equals(racineCodeSA) && grSAC.CurrentRow.Index != indexCourant)
                    {
                        MessageEnc.MesssageToolTip(String.Empty, "Cette section existe déjà", edCodeSA);
                        return false;
                    }
                    indexCourant++;
                 
                }

           
                if (estNouvelleLigne)
                {
                    // The list holds at least the blank row here, so the loop has already
                    // reassigned racineCodeSA to the lower-cased prefix + code + suffix.
                    String erreurMaxAtteint = _saSrv.ControlerMaxAtteint(_listeSA, racineCodeSA);

                    if (erreurMaxAtteint != String.Empty)
                    {
                        MessageEnc.MessageInfo("Ajout impossible", erreurMaxAtteint);
                        return false;
                    }
                }

                // The typed label must contain more than whitespace.
                if (edLibelleSaisi.Text.Trim().Length == 0)
                {
                    MessageEnc.MesssageToolTip(String.Empty, "Le libellé saisi est obligatoire", edLibelleSaisi);
                    return false;

                }

                return true;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "VerifierSaisie");
            }
        }


        /// <summary>
        /// Digits, control characters and '.' (46) pass; anything else is marked handled and never
        /// reaches the field. Enter is a control character, so it passes the first test and is then
        /// swallowed by clearing KeyChar to 0.
        /// </summary>
        private void edCodeSA_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                //Contrôle de saisie
                //SA Standard : que des chiffres et des points
                if (!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar) && ((e.KeyChar != 46))) //0 .. 9 et '.'
                    e.Handled = true;
                else if (e.KeyChar == (char)(Keys.Enter)) //FORCE LE TAB END
                    e.KeyChar = (char)0;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        private void edCodeSA_RequireData(object sender, LookupEditRequireDataEventArgs e)
        {
            try
            {
                if (!_validating)
                {
                    // Supplies official codes starting with prefix + typed text, shown with the
                    // two search columns. The handler does nothing while _validating is set, so
                    // AfficherSAC's assignments do not open the lookup.
                    e.Datasource = RechercherListeLibelleOfficiel(tbRacine.Text + edCodeSA.Text);
                    e.Columns = _colonnesRecherche;
                    e.Grid.Refresh();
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
                if (e.Grid.CurrentRow == null) return;

                // Cell 0 holds the full official code, and the prefix length is cut off. For
                // example, "93412" with prefix "934" gives "12".
                edCodeSA.Text = e.Grid.CurrentRow.Cells[0].Value.ToString().Remove(0, tbRacine.Text.Length);
                edLibelleOfficiel.Text = e.Grid.CurrentRow.Cells[1].Value.ToString();

                // met à jour libellé saisi avec le dernier code saisi
                edCodeSA_Validating(sender, new CancelEventArgs());

                e.SelectedValue = null;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }


        /// <summary>
        /// Shows the official label when the entered code matches one. It overwrites the typed
        /// label only when the current record has no saved label or its stored code differs from
        /// the entered one, so a custom label survives re-entering the same code. An unknown code
        /// leaves both label fields as they were.
        /// </summary>
        private void edCodeSA_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                LibelleOfficiel lo;
                lo = RechercherLibelleOfficiel();

                if (lo != null)
                {
                    edLibelleOfficiel.Text = lo.Libelle;

                  SABase sabase = _listeSA[grSAC.CurrentRow.Index];

                  if (string.IsNullOrEmpty(sabase.LibelleSaisi) || sabase.RacineSA != tbRacine.Text + edCodeSA.Text)//on n'écrit que si le libellé saisi est vide
                      edLibelleSaisi.Text = lo.Libelle;
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        private void edCodeSA_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // pre-selection du texte
                edCodeSA.Text = edCodeSA.Text + " ";
                // Appending and then removing one character leaves the text unchanged; only the
                // two Text assignments, and whatever the LookupEdit does on them, take effect.
                edCodeSA.Text = edCodeSA.Text.Remove(edCodeSA.Text.Length - 1);
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }


        #region Code généré par le Concepteur Windows Form
        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is not assigned in InitializeComponent, so the child controls are
            // disposed by base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucSA_Std));
            this.btImporter = new System.Windows.Forms.Button();
            this.btSupprimer = new System.Windows.Forms.Button();
            this.lblSuffixe = new System.Windows.Forms.Label();
            this.edSuffixe = new Quatevia.Outils.Forms.LookupEdit();
            this.tbRacine = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.edCodeSA = new Quatevia.Outils.Forms.LookupEdit();
            this.grSAC = new System.Windows.Forms.DataGridView();
            this.gbListe = new System.Windows.Forms.GroupBox();
            this.btnImprimer = new System.Windows.Forms.Button();
            this.btAjouter = new System.Windows.Forms.Button();
            this.btValider = new System.Windows.Forms.Button();
            this.btAnnuler = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.edLibelleOfficiel = new System.Windows.Forms.TextBox();
            this.edLibelleSaisi = new Quatevia.Outils.Forms.LookupEdit();
            this.groupBoxCodeSA = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pnSaisie = new System.Windows.Forms.Panel();
            this.lblInfoBulle = new System.Windows.Forms.Label();
            this.gbSA = new System.Windows.Forms.GroupBox();
            this.ofdImport = new System.Windows.Forms.OpenFileDialog();
            this.lblTitre = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grSAC)).BeginInit();
            this.gbListe.SuspendLayout();
            this.groupBoxCodeSA.SuspendLayout();
            this.pnSaisie.SuspendLayout();
            this.gbSA.SuspendLayout();
            this.SuspendLayout();
            // 
            // btImporter
            // 
            this.btImporter.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btImporter.Location = new System.Drawing.Point(436, 232);
            this.btImporter.Name = "btImporter";
            this.btImporter.Size = new System.Drawing.Size(75, 23);
            this.btImporter.TabIndex = 104;
            this.btImporter.Text = "&Importer";
            this.btImporter.UseVisualStyleBackColor = true;
            this.btImporter.Click += new System.EventHandler(this.btImporter_Click);
            // 
            // btSupprimer
            // 
            this.btSupprimer.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btSupprimer.Location = new System.Drawing.Point(298, 232);
            this.btSupprimer.Name = "btSupprimer";
            this.btSupprimer.Size = new System.Drawing.Size(75, 23);
            this.btSupprimer.TabIndex = 103;
            this.btSupprimer.Text = "&Supprimer";
            this.btSupprimer.UseVisualStyleBackColor = true;
            this.btSupprimer.Click += new System.EventHandler(this.btSupprimer_Click);
            // 
            // lblSuffixe
            // 
            this.lblSuffixe.AutoSize = true;
            this.lblSuffixe.ForeColor = System.Drawing.Color.MidnightBlue;
            this.lblSuffixe.Location = new System.Drawing.Point(6, 46);
            this.lblSuffixe.Name = "lblSuffixe";
            this.lblSuffixe.Size = new System.Drawing.Size(78, 13);
            this.lblSuffixe.TabIndex = 106;
            this.lblSuffixe.Text = "Suffixe interne";
            // 
            // edSuffixe
            // 
            this.edSuffixe.BalloonColumns = new System.Windows.Forms.DataGridViewColumn[0];
            this.edSuffixe.BalloonSize = new System.Drawing.Size(400, 200);
            this.edSuffixe.BalloonTitle = "Suffixe interne éventuel";
            this.edSuffixe.ForeColor = System.Drawing.Color.MidnightBlue;
            this.edSuffixe.Location = new System.Drawing.Point(84, 43);
            this.edSuffixe.MaxLength = 2;
            this.edSuffixe.Name = "edSuffixe";
            this.edSuffixe.Size = new System.Drawing.Size(48, 21);
            this.edSuffixe.TabIndex = 2;
            this.edSuffixe.ValueColumnIndex = 0;
            // 
            // tbRacine
            // 
            this.tbRacine.Enabled = false;
            this.tbRacine.Location = new System.Drawing.Point(84, 18);
            this.tbRacine.Name = "tbRacine";
            this.tbRacine.ReadOnly = true;
            this.tbRacine.Size = new System.Drawing.Size(24, 21);
            this.tbRacine.TabIndex = 105;
            this.tbRacine.Text = "123";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label2.Location = new System.Drawing.Point(6, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 104;
            this.label2.Text = "Racine SA";
            // 
            // edCodeSA
            // 
            this.edCodeSA.BalloonColumns = new System.Windows.Forms.DataGridViewColumn[0];
            this.edCodeSA.BalloonSize = new System.Drawing.Size(400, 200);
            this.edCodeSA.BalloonTitle = "";
            this.edCodeSA.ForeColor = System.Drawing.Color.MidnightBlue;
            this.edCodeSA.Location = new System.Drawing.Point(105, 18);
            this.edCodeSA.MaxLength = 17;
            this.edCodeSA.Name = "edCodeSA";
            this.edCodeSA.Size = new System.Drawing.Size(78, 21);
            this.edCodeSA.TabIndex = 1;
            this.edCodeSA.Text = "99";
            this.edCodeSA.ValueColumnIndex = 0;
            this.edCodeSA.RequireData += new Quatevia.Outils.Forms.LookupEditRequireDataEventHandler(this.edCodeSA_RequireData);
            this.edCodeSA.RequireSelection += new Quatevia.Outils.Forms.LookupEditRequireSelectionEventHandler(this.edCodeSA_RequireSelection);
            this.edCodeSA.Validating += new System.ComponentModel.CancelEventHandler(this.edCodeSA_Validating);
            this.edCodeSA.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edCodeSA_KeyPress);
            this.edCodeSA.DoubleClick += new System.EventHandler(this.edCodeSA_DoubleClick);
            // 
            // grSAC
            // 
            this.grSAC.AllowUserToAddRows = false;
            this.grSAC.AllowUserToDeleteRows = false;
            this.grSAC.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.PowderBlue;
            this.grSAC.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.grSAC.BackgroundColor = System.Drawing.Color.Lavender;
            this.grSAC.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.grSAC.CausesValidation = false;
            this.grSAC.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.PowderBlue;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grSAC.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.grSAC.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.Lavender;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grSAC.DefaultCellStyle = dataGridViewCellStyle3;
            this.grSAC.GridColor = System.Drawing.Color.Gainsboro;
            this.grSAC.Location = new System.Drawing.Point(8, 20);
            this.grSAC.MultiSelect = false;
            this.grSAC.Name = "grSAC";
            this.grSAC.ReadOnly = true;
            this.grSAC.RowHeadersVisible = false;
            this.grSAC.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.DodgerBlue;
            this.grSAC.RowTemplate.Height = 18;
            this.grSAC.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grSAC.Size = new System.Drawing.Size(738, 202);
            this.grSAC.StandardTab = true;
            this.grSAC.TabIndex = 1;
            this.grSAC.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.grSAC_RowValidating);
            this.grSAC.SelectionChanged += new System.EventHandler(this.grSAC_SelectionChanged);
            // 
            // gbListe
            // 
            this.gbListe.BackColor = System.Drawing.Color.Transparent;
            this.gbListe.Controls.Add(this.grSAC);
            this.gbListe.Controls.Add(this.btnImprimer);
            this.gbListe.Controls.Add(this.btImporter);
            this.gbListe.Controls.Add(this.btAjouter);
            this.gbListe.Controls.Add(this.btSupprimer);
            this.gbListe.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.gbListe.Location = new System.Drawing.Point(3, 60);
            this.gbListe.Name = "gbListe";
            this.gbListe.Size = new System.Drawing.Size(761, 268);
            this.gbListe.TabIndex = 18;
            this.gbListe.TabStop = false;
            this.gbListe.Text = "Liste des sections paramétrées ";
            // 
            // btnImprimer
            // 
            this.btnImprimer.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnImprimer.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnImprimer.Image = ((System.Drawing.Image)(resources.GetObject("btnImprimer.Image")));
            this.btnImprimer.Location = new System.Drawing.Point(701, 225);
            this.btnImprimer.Name = "btnImprimer";
            this.btnImprimer.Size = new System.Drawing.Size(45, 36);
            this.btnImprimer.TabIndex = 101;
            this.btnImprimer.UseVisualStyleBackColor = true;
            this.btnImprimer.Click += new System.EventHandler(this.btnImprimer_Click);
            // 
            // btAjouter
            // 
            this.btAjouter.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btAjouter.Location = new System.Drawing.Point(174, 232);
            this.btAjouter.Name = "btAjouter";
            this.btAjouter.Size = new System.Drawing.Size(75, 23);
            this.btAjouter.TabIndex = 102;
            this.btAjouter.Text = "&Ajouter";
            this.btAjouter.UseVisualStyleBackColor = true;
            this.btAjouter.Click += new System.EventHandler(this.btAjouter_Click);
            // 
            // btValider
            // 
            this.btValider.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btValider.Location = new System.Drawing.Point(287, 109);
            this.btValider.Name = "btValider";
            this.btValider.Size = new System.Drawing.Size(75, 23);
            this.btValider.TabIndex = 9;
            this.btValider.Text = "&Valider";
            this.btValider.UseVisualStyleBackColor = true;
            this.btValider.Click += new System.EventHandler(this.btValider_Click);
            // 
            // btAnnuler
            // 
            this.btAnnuler.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btAnnuler.Location = new System.Drawing.Point(445, 109);
            this.btAnnuler.Name = "btAnnuler";
            this.btAnnuler.Size = new System.Drawing.Size(75, 23);
            this.btAnnuler.TabIndex = 10;
            this.btAnnuler.Text = "&Annuler";
            this.btAnnuler.UseVisualStyleBackColor = true;
            this.btAnnuler.Click += new System.EventHandler(this.btAnnuler_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label3.Location = new System.Drawing.Point(199, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(70, 13);
            this.label3.TabIndex = 74;
            this.label3.Text = "Libellé officiel";
            // 
            // edLibelleOfficiel
            // 
            this.edLibelleOfficiel.BackColor = System.Drawing.Color.Lavender;
            this.edLibelleOfficiel.Enabled = false;
            this.edLibelleOfficiel.ForeColor = System.Drawing.Color.MidnightBlue;
            this.edLibelleOfficiel.Location = new System.Drawing.Point(279, 17);
            this.edLibelleOfficiel.MaxLength = 0;
            this.edLibelleOfficiel.Name = "edLibelleOfficiel";
            this.edLibelleOfficiel.ReadOnly = true;
            this.edLibelleOfficiel.Size = new System.Drawing.Size(459, 21);
            this.edLibelleOfficiel.TabIndex = 0;
            this.edLibelleOfficiel.TabStop = false;
            // 
            // edLibelleSaisi
            // 
            this.edLibelleSaisi.BalloonColumns = new System.Windows.Forms.DataGridViewColumn[0];
            this.edLibelleSaisi.BalloonSize = new System.Drawing.Size(0, 0);
            this.edLibelleSaisi.BalloonTitle = "";
            this.edLibelleSaisi.ForeColor = System.Drawing.Color.MidnightBlue;
            this.edLibelleSaisi.Location = new System.Drawing.Point(279, 46);
            this.edLibelleSaisi.MaxLength = 150;
            this.edLibelleSaisi.Name = "edLibelleSaisi";
            this.edLibelleSaisi.Size = new System.Drawing.Size(459, 21);
            this.edLibelleSaisi.TabIndex = 3;
            this.edLibelleSaisi.ValueColumnIndex = 0;
            // 
            // groupBoxCodeSA
            // 
            this.groupBoxCodeSA.Controls.Add(this.lblSuffixe);
            this.groupBoxCodeSA.Controls.Add(this.edSuffixe);
            this.groupBoxCodeSA.Controls.Add(this.tbRacine);
            this.groupBoxCodeSA.Controls.Add(this.label2);
            this.groupBoxCodeSA.Controls.Add(this.edCodeSA);
            this.groupBoxCodeSA.Controls.Add(this.label3);
            this.groupBoxCodeSA.Controls.Add(this.edLibelleOfficiel);
            this.groupBoxCodeSA.Controls.Add(this.label1);
            this.groupBoxCodeSA.Controls.Add(this.edLibelleSaisi);
            this.groupBoxCodeSA.Location = new System.Drawing.Point(8, 12);
            this.groupBoxCodeSA.Name = "groupBoxCodeSA";
            this.groupBoxCodeSA.Size = new System.Drawing.Size(748, 76);
            this.groupBoxCodeSA.TabIndex = 0;
            this.groupBoxCodeSA.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label1.Location = new System.Drawing.Point(199, 49);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 13);
            this.label1.TabIndex = 72;
            this.label1.Text = "Libellé saisi";
            // 
            // pnSaisie
            // 
            this.pnSaisie.BackColor = System.Drawing.Color.Transparent;
            this.pnSaisie.Controls.Add(this.lblInfoBulle);
            this.pnSaisie.Controls.Add(this.groupBoxCodeSA);
            this.pnSaisie.Controls.Add(this.btValider);
            this.pnSaisie.Controls.Add(this.btAnnuler);
            this.pnSaisie.Location = new System.Drawing.Point(0, 15);
            this.pnSaisie.Name = "pnSaisie";
            this.pnSaisie.Size = new System.Drawing.Size(761, 192);
            this.pnSaisie.TabIndex = 1;
            // 
            // lblInfoBulle
            // 
            this.lblInfoBulle.AutoSize = true;
            this.lblInfoBulle.Location = new System.Drawing.Point(364, 114);
            this.lblInfoBulle.Name = "lblInfoBulle";
            this.lblInfoBulle.Size = new System.Drawing.Size(13, 13);
            this.lblInfoBulle.TabIndex = 130;
            this.lblInfoBulle.Text = "*";
            this.lblInfoBulle.Visible = false;
            // 
            // gbSA
            // 
            this.gbSA.Controls.Add(this.pnSaisie);
            this.gbSA.Location = new System.Drawing.Point(3, 331);
            this.gbSA.Name = "gbSA";
            this.gbSA.Size = new System.Drawing.Size(761, 178);
            this.gbSA.TabIndex = 20;
            this.gbSA.TabStop = false;
            this.gbSA.Text = "Saisie des sections";
            // 
            // lblTitre
            // 
            this.lblTitre.BackColor = System.Drawing.Color.Transparent;
            this.lblTitre.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitre.Font = new System.Drawing.Font("Tahoma", 11F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitre.Location = new System.Drawing.Point(0, 0);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(769, 31);
            this.lblTitre.TabIndex = 19;
            this.lblTitre.Text = "lblTitre";
            this.lblTitre.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ucSA_Std
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbListe);
            this.Controls.Add(this.gbSA);
            this.Controls.Add(this.lblTitre);
            this.Name = "ucSA_Std";
            this.Size = new System.Drawing.Size(769, 518);
            ((System.ComponentModel.ISupportInitialize)(this.grSAC)).EndInit();
            this.gbListe.ResumeLayout(false);
            this.groupBoxCodeSA.ResumeLayout(false);
            this.groupBoxCodeSA.PerformLayout();
            this.pnSaisie.ResumeLayout(false);
            this.pnSaisie.PerformLayout();
            this.gbSA.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.ComponentModel.Container components = null;
        #endregion
        private System.Windows.Forms.Button btImporter;
        private System.Windows.Forms.Button btSupprimer;
        private System.Windows.Forms.Label lblSuffixe;
        /// <summary>
        /// Hidden for SAMT_PRR; its trimmed text is saved as SuffixeSaisi and checked by
        /// ControlerSuffixeErreur.
        /// </summary>
        private Quatevia.Outils.Forms.LookupEdit edSuffixe;
        /// <summary>
        /// Read-only prefix. Its text comes before edCodeSA in every code comparison, and its width
        /// sets where edCodeSA sits.
        /// </summary>
        private System.Windows.Forms.TextBox tbRacine;
        private System.Windows.Forms.Label label2;
        private Quatevia.Outils.Forms.LookupEdit edCodeSA;
        /// <summary>
        /// Read-only, single full-row selection. Rows are added and removed only through Ajouter,
        /// Supprimer and the reloads.
        /// </summary>
        private System.Windows.Forms.DataGridView grSAC;
        private System.Windows.Forms.GroupBox gbListe;
        private System.Windows.Forms.Button btnImprimer;
        private System.Windows.Forms.Button btAjouter;
        private System.Windows.Forms.Button btValider;
        private System.Windows.Forms.Button btAnnuler;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Display only. It is refreshed from the official list and never saved.
        /// </summary>
        private System.Windows.Forms.TextBox edLibelleOfficiel;
        private Quatevia.Outils.Forms.LookupEdit edLibelleSaisi;
        private System.Windows.Forms.GroupBox groupBoxCodeSA;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel pnSaisie;
        private System.Windows.Forms.GroupBox gbSA;
        private System.Windows.Forms.OpenFileDialog ofdImport;
        private System.Windows.Forms.Label lblTitre;
        /// <summary>
        /// Hidden label used as the anchor for the save-confirmation tooltip.
        /// </summary>
        private System.Windows.Forms.Label lblInfoBulle;
    }
}
