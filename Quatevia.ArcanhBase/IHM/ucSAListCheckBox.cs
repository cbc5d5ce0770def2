/*
 * Shows every official label of one SA table as a checkable row and saves the checked set for the
 * current establishment. The two-argument constructor creates the service for the table; Load then
 * runs ChargerEcran, which sizes and positions the frame, applies the button flags, and calls
 * ChargerListe to fill the rows. ChargerListe marks as checked each label that matches a saved SA.
 * Validation writes the checked rows back, cancel reloads them, and import replaces them from a
 * file. The shared Etat.ModifEnCours flag is set by any check change and cleared after each load,
 * save or successful import.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using System.Configuration;

namespace Quatevia.ArcanhBase.IHM
{
    public partial class ucSAListCheckBox : cadreBase
    {
        /// <summary>
        /// Exposes the designer ListView, and ChargerEcran reads it through this property.
        /// </summary>
        public ListView ListeViewSA
        {
            get { return ListViewSA; }

            set { ListViewSA = value; }
        }

        private List<SABase> _listeSA = null;
        private SABAseSrv _sabaseSrv;
        private List<LibelleOfficiel> _listeLibOfficiel = null;
        /// <summary>
        /// Holds the column and direction from earlier header clicks, so clicking the same column
        /// again flips the order.
        /// </summary>
        private ListViewColumnSorter lvwColumnSorter;
        private bool bBudget = false;
        private SABAseSrv.TypeTableSAListe _nomTableSA;

        
        /// <summary>
        /// Read only in ChargerEcran, so it must be set before Load to affect the print, validate,
        /// cancel and select-all controls.
        /// </summary>
        public bool BoutonsActionsEnabled { get { return _boutonsActionsEnabled; } set { _boutonsActionsEnabled = value; } }
        public bool BoutonImporterDispo { get { return _boutonImporterDispo; } set { _boutonImporterDispo = value; } }

        private bool _boutonsActionsEnabled = true;
        private bool _boutonImporterDispo = false;

        /// <summary>
        /// When true, ChargerListe puts checked rows at the top, ahead of the unchecked ones,
        /// keeping the label order within each group.
        /// </summary>
        public bool TrierSelectionEnPremier { get { return _trierSelectionEnPremier; } set { _trierSelectionEnPremier = value; } }
        private bool _trierSelectionEnPremier = false;

        /// <summary>
        /// Creates no child controls, sorter or service; only the other constructor sets up what
        /// the remaining methods use.
        /// </summary>
        public ucSAListCheckBox()
        { }

        public ucSAListCheckBox(SABAseSrv.TypeTableSAListe nomTableSA, string nomFenetre)
        {
            InitializeComponent();
            lvwColumnSorter = new ListViewColumnSorter();

            // A null window name makes Trim throw, and TraiterErreur handles it; the table and
            // service are then never assigned.
            try
            {
                // positionnement du titre et du titre de l'onglet
                this.Text = nomFenetre.Trim();
                this.lblTitre.Text = nomFenetre.Trim();
                this.gbListe.Text = nomFenetre.Trim();
                _nomTableSA = nomTableSA;

                _sabaseSrv = new SABAseSrv(_nomTableSA);
            }
            catch (Exception ex)
            {
                this.TraiterErreur(ex);
            }
        }

        /// <summary>
        /// When not empty at load, it is shown above the list and the group box is pushed down by
        /// the label's height.
        /// </summary>
        public string TexteMessageInfo;

        private void ucSAListCheckBox_Load(object sender, EventArgs e)
        {
            try
            {
                ChargerEcran();
            }
            catch (Exception ex)
            {
                this.AfficherErreur(ex);
            }
        }

        public override void ChargerEcran()
        {
            try
            {
                // The frame is disabled when no establishment is selected, or when the
                // budgets-annexes table is opened for a non-public establishment.
                if (Etat.Etablissement == null)
                {
                    this.Enabled = false;
                }
                else
                {
                    if ((_nomTableSA == SABAseSrv.TypeTableSAListe.BudgetsAnnexes) && (!Etat.Etablissement.EtablissementPublic))
                    {
                        this.Enabled = false;
                    }

                    if (_nomTableSA == SABAseSrv.TypeTableSAListe.BudgetsAnnexes)
                    {
                        bBudget = true;
                    }
                }

                // permet de réorganiser dynamiquement la longueur du cadre de saisie en fonction de nbre items
                _listeLibOfficiel = ObtenirLibelleOfficielAAfficher();

                int nbElemParDefaut = 30;
                // The extra slot accounts for the header row. For example, 10 labels give 120 + 11
                // × 19 = 329 pixels, and from 30 labels upward the height stays at 120 + 30 × 19 =
                // 690.
                int currentCount = _listeLibOfficiel.Count + 1;

                if (currentCount <= nbElemParDefaut)
                {
                    this.gbListe.Height = 120 + ((currentCount) * 19);
                }
                else
                {
                    this.gbListe.Height = 120 + (nbElemParDefaut * 19);
                }

                if (Etat.Etablissement != null)
                {
                    ChargerListe();
                }

                Etat.ModifEnCours = false;
                // Checkboxes are shown only when the list is enabled, so a disabled frame shows
                // labels without check state.
                ListeViewSA.CheckBoxes = ListeViewSA.Enabled;     

                lblInfo.Visible = false;

                if (!string.IsNullOrEmpty(TexteMessageInfo))
                {
                    lblInfo.Visible = true;
                    lblInfo.Text = TexteMessageInfo;
                    this.gbListe.Location = new Point(0, lblInfo.Height + 45);
                }
                else
                {
                    this.gbListe.Location = new Point(0, 45);
                }

                this.btnImprimer.Enabled = BoutonsActionsEnabled;
                this.btValider.Enabled = BoutonsActionsEnabled;
                this.btAnnuler.Enabled = BoutonsActionsEnabled;
                this.chkToutCocher.Enabled = BoutonsActionsEnabled;

                btImporter.Visible = _boutonImporterDispo;
            }
            catch (Exception ex)
            {
                this.TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Subclasses can override this to show a different set of labels; the count drives the
        /// frame height, the number of rows and the select-all loop.
        /// </summary>
        protected virtual List<LibelleOfficiel> ObtenirLibelleOfficielAAfficher()
        {
            return _sabaseSrv.ObtenirLibellesSAOfficiel();
        }

        /// <summary>
        /// Builds one row per official label, with its Id in Tag so EnregistrerSaisie can read it
        /// back. The saved SA list comes again from the service on each call, so calling it again
        /// drops any unsaved checks.
        /// </summary>
        private void ChargerListe()
        {
            try
            {
                _listeSA = _sabaseSrv.ObtenirLesSA();

                ListViewSA.Items.Clear();

                int widthMax = 80;
                int cptSel = 0;

                for (int i = 0; i < _listeLibOfficiel.Count; i++)
                {
                    ListViewItem item = new ListViewItem(_listeLibOfficiel[i].Code);

                    item.Tag = _listeLibOfficiel[i].Id;
                    item.SubItems.Add(_listeLibOfficiel[i].Libelle);
                    item.SubItems.Add(_listeLibOfficiel[i].InfoENC);
                    item.SubItems.Add(_listeLibOfficiel[i].InfoRTC);
                    // The code column width is ten pixels per character, at least 80. Codes under
                    // 11 characters widen it up to 100, and any longer code fixes it at 120, which
                    // no later short code can exceed. For example, codes "AB" and "ABCDEFGHI" give
                    // 90.
                    int largeurCode = _listeLibOfficiel[i].Code.Length * 10;
                    if (largeurCode < 101)
                    {
                        if (largeurCode > widthMax)
                        {
                            widthMax = largeurCode;
                        }
                    }
                    else
                    {
                        widthMax = 120;
                    }
                    item.Checked = false;
                    // On a disabled frame no row is checked, even if it has a saved SA.
                    if (this.Enabled)
                    {
                        foreach (SABase sabase in _listeSA)
                        {
                            if (sabase.IdLibelle == _listeLibOfficiel[i].Id)
                            {
                                item.Checked = true;
                                break;
                            }
                        }
                    }

                    if (this._trierSelectionEnPremier)
                    {
                        if (item.Checked)
                        {
                            // Inserting at the running count of checked rows places each new
                            // checked row after the earlier ones, so their relative order is kept.
                            ListViewSA.Items.Insert(cptSel, item);
                            cptSel += 1;
                        }
                        else
                        {
                            ListViewSA.Items.Add(item);
                        }
                    }
                    else ListViewSA.Items.Add(item);
                }

                // The striping runs after all rows are inserted, so it follows the final row
                // order.
                foreach (ListViewItem i in ListViewSA.Items)
                {
                    if (i.Index % 2 == 0)
                    {
                        i.BackColor = Color.PowderBlue;
                    }
                }
                ListViewSA.Columns[0].Width = widthMax;
                // Activity-specific tables keep one imputation column, picked by the
                // establishment's software type. The count guards make repeat calls from cancel or
                // import skip removals already done. If the type is neither ENC nor RTC, all four
                // columns stay.
                if (_nomTableSA == SABAseSrv.TypeTableSAListe.ActSpecMCO ||
                    _nomTableSA == SABAseSrv.TypeTableSAListe.ActSpecSSR)
                {
                    if (Etat.Etablissement.TypeLogiciel == Etat.EnumTypeLogicel.ENC)
                    {
                        ListViewSA.Columns[1].Width = (550 - widthMax);
                        ListViewSA.Columns[2].Width = 250;
                        if (ListViewSA.Columns.Count > 3) ListViewSA.Columns.RemoveAt(3);
                    }
                    if (Etat.Etablissement.TypeLogiciel == Etat.EnumTypeLogicel.RTC)
                    {
                        ListViewSA.Columns[1].Width = (550 - widthMax);
                        // The RTC column is the last one, fourth before the removal and third after it.
                        ListViewSA.Columns[ListViewSA.Columns.Count - 1].Width = 250;
                        if (ListViewSA.Columns.Count > 3) ListViewSA.Columns.RemoveAt(2);
                    }
                }
                else
                {
                    // For every other table both imputation columns go, and the label column takes
                    // the rest of an 800-pixel width.
                    ListViewSA.Columns[1].Width = (800 - widthMax);
                    if (ListViewSA.Columns.Count > 3) ListViewSA.Columns.RemoveAt(3);
                    if (ListViewSA.Columns.Count > 2) ListViewSA.Columns.RemoveAt(2);
                }
            }
            catch (Exception ex)
            {
                this.TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Replaces the stored set with exactly the checked rows; unchecked labels are therefore
        /// dropped. Returns true in every case, including after an error is passed to
        /// TraiterErreur.
        /// </summary>
        public override bool EnregistrerSaisie()
        {
            try
            {
                _listeSA = new List<SABase>();

                foreach (ListViewItem item in ListViewSA.CheckedItems)
                {
                    SABase sab = new SABase();
                    sab.IdEtab = Etat.Etablissement.Id;
                    sab.IdLibelle = Convert.ToInt64(item.Tag);

                    _listeSA.Add(sab);
                }

                _sabaseSrv.Enregistrer(_listeSA, true);

                Etat.ModifEnCours = false;

                MessageEnc.MesssageToolTip(string.Empty, "Données enregistrées avec succès", lblInfoBulle);
            }
            catch (Exception ex)
            {
                this.TraiterErreur(ex);
            }

            return true;
        }

        public override bool VerifierSaisie()
        {
            return true;
        }

        private void btValider_Click(object sender, EventArgs e)
        {
            try
            {
                EnregistrerSaisie();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Reloads the rows and check states from the service, discarding unsaved checks, then
        /// clears the pending-change flag.
        /// </summary>
        private void btAnnuler_Click(object sender, EventArgs e)
        {
            ChargerListe();
            Etat.ModifEnCours = false;
        }

        /// <summary>
        /// The import runs only if the user picks a file and confirms replacing the current
        /// settings. Any error row opens a modal report. The list is reloaded only when none of the
        /// errors are blocking, so after a blocked import the screen keeps its previous state.
        /// </summary>
        private void btImporter_Click(object sender, EventArgs e)
        {
            try
            {
                Service.ImportFichier.dsControle ds = null;
                OpenFileDialog dlg = new OpenFileDialog();

                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                if (MessageBox.Show("L'import annule et remplace les sections déjà paramétrées. Voulez-vous continuez l'import du fichier ?",
                    "Import " + lblTitre.Text.Trim(),
                    MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return;
                }

                ds = _sabaseSrv.ImporterSABaseListCheckBox(dlg.FileName, false);

                int nbbloquantes = 0;

                // Rows flagged Bloquant are counted apart from the others to decide between the
                // partial-success and failure messages.
                foreach (Service.ImportFichier.dsControle.ERREURRow erreurRow in ds.Tables["ERREUR"].Rows)
                {
                    if (erreurRow.Bloquant)
                    {
                        nbbloquantes++;
                    }
                }

                if (ds.Tables["ERREUR"].Rows.Count > 0)
                {
                    if (nbbloquantes == 0)
                    {
                        MessageEnc.MessageInfo("Information", "Import réussi avec erreurs non bloquantes");
                    }
                    else if (ds.Tables["ERREUR"].Rows.Count > 0)
                    {
                        MessageEnc.MessageInfo("Information", "Echec de l'import (voir rapport d'erreur)");
                    }
                }
                else
                {
                    MessageEnc.MessageInfo("Information", "Import réussi sans erreur");
                }

                if (ds.Tables["ERREUR"].Rows.Count > 0)
                {
                    frmReportView fen = new frmReportView();
                    fen.ModuleRapport = frmReportView.Module.Erreur;
                    fen.RepertoireTravail = Etat.CheminEtablissement + @"\";
                    fen.DataSetXml = ds;
                    fen.Nomfichierhtml = "ErreurImport" + _nomTableSA.ToString() + ".html";
                    fen.NomDataTable = "ERREUR";
                    fen.TitreFenetre = "Résultat de l'import";
                    fen.ShowDialog();
                    fen.Dispose();
                }

                if (nbbloquantes == 0)
                {
                    ChargerListe();
                    Etat.ModifEnCours = false;
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        #region Impression

        /// <summary>
        /// Prints the SA saved through the service, not the on-screen check states, so unsaved
        /// changes do not appear. The report window opens without blocking, using the HTML file
        /// name from the RAPPORT_SA_HTML app setting and the SA.xslt sheet under the startup path.
        /// </summary>
        private void btnImprimer_Click(object sender, EventArgs e)
        {
            dsSA ds = new dsSA();

            try
            {
                List<SABase> saEnregistrees = _sabaseSrv.ObtenirLesSA();

                foreach (SABase sab in saEnregistrees)
                {
                    dsSA.SARow row = ds.SA.NewSARow();
                    row.Code = sab.CodeSASaisi;
                    row.Libelle = sab.LibOfficiel.Libelle;
                    ds.SA.Rows.Add(row);
                }

                frmReportView fn = new frmReportView();

                fn.DataSetXml = ds;
                fn.ModuleRapport = frmReportView.Module.Personnalise;
                fn.RepertoireTravail = Etat.CheminEtablissement;
                fn.Nomfichierhtml = System.Configuration.ConfigurationManager.AppSettings["RAPPORT_SA_HTML"];
                fn.NomfichierXsltPerso = Application.StartupPath + @"\IHM\SA.xslt";
                fn.NomDataTable = "SA";
                fn.TitreFenetre = string.Format("Rapport {0}", this.lblTitre.Text);
                fn.Show();
            }
            catch (Exception ex)
            {
                this.AfficherErreur(ex);
            }
        }
        #endregion

        /// <summary>
        /// Any check change, including those made by the select-all box, marks the screen as
        /// modified.
        /// </summary>
        private void ListViewSA_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            Etat.ModifEnCours = true;
        }

        /// <summary>
        /// Clicking the current sort column flips between ascending and descending; clicking
        /// another column sorts it ascending.
        /// </summary>
        private void ListViewSA_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == lvwColumnSorter.SortColumn)
            {
                if (lvwColumnSorter.Order == SortOrder.Ascending)
                {
                    lvwColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                lvwColumnSorter.SortColumn = e.Column;
                lvwColumnSorter.Order = SortOrder.Ascending;
            }

            // Le tri n'est posé qu'au premier clic : Mono retrie la liste à chaque ajout de ligne
            ListViewSA.ListViewItemSorter = lvwColumnSorter;
            ListViewSA.Sort();
        }

        private void chkToutCocher_CheckedChanged(object sender, EventArgs e)
        {
            // Indexes rows by the label count, which matches the row count because ChargerListe
            // adds exactly one row per label.
            for (int i = 0; i < _listeLibOfficiel.Count; i++)
            {
                ListViewSA.Items[i].Checked = chkToutCocher.Checked;
            }
        }
    }
}
