/*
 * Window that shows a workbook in a SpreadsheetGear view and passes the user's actions to the
 * ClasseurBaseSrv service: importing from a file, clearing the active sheet and saving to the
 * database. Each action first ends any cell edit in progress and runs the service call under a
 * wait cursor. It then reloads the view and reads the button states again from the service. A
 * single _modifie flag records unsaved changes. Cell edits, a clear the service reports as done
 * and any import that returns without an exception set it. Only a successful save clears it, and
 * the flag drives the save prompt on closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;

namespace Quatevia.Arcanh
{
    /// <summary>
    /// Fenêtre du classeur : la grille du classeur généré (onglets des feuilles, saisie dans les cellules non verrouillées)
    /// et les actions du service qui le gère : import, effacement de la feuille active, enregistrement en base
    /// </summary>
    public class frmClasseur : frmBase
    {
        #region ** Membres

        /// <summary>
        /// Service that performs every check, import, clear and save; the form only passes events
        /// and results to it.
        /// </summary>
        private readonly ClasseurBaseSrv _classeurSrv;
        private readonly WorkbookView wbvClasseur = new WorkbookView() { Dock = DockStyle.Fill };
        private readonly ToolStripDropDownButton btImporter = new ToolStripDropDownButton("&Importer");
        private readonly ToolStripMenuItem mnuImporterTexte = new ToolStripMenuItem("Fichier texte de l'onglet...");
        private readonly ToolStripMenuItem mnuImporterExcel = new ToolStripMenuItem("Classeur Excel...");
        private readonly ToolStripMenuItem mnuImporterImmo = new ToolStripMenuItem("Immobilisations d'un classeur Excel...");
        private readonly ToolStripButton btSupprimer = new ToolStripButton("&Supprimer les données de l'onglet");
        private readonly ToolStripButton btEnregistrer = new ToolStripButton("&Enregistrer");
        private readonly ToolStripButton btFermer = new ToolStripButton("&Fermer");
        /// <summary>
        /// True while there are changes not yet saved; FormClosing reads it to decide whether to
        /// ask about saving.
        /// </summary>
        private bool _modifie;

        #endregion

        #region ** Constructeur

        public frmClasseur(IWorkbook classeur, ClasseurBaseSrv classeurSrv)
        {
            _classeurSrv = classeurSrv;

            ToolStrip barre = new ToolStrip() { GripStyle = ToolStripGripStyle.Hidden };
            btImporter.DropDownItems.AddRange(new ToolStripItem[] { mnuImporterTexte, mnuImporterExcel, mnuImporterImmo });
            barre.Items.AddRange(new ToolStripItem[] { btImporter, btSupprimer, new ToolStripSeparator(), btEnregistrer, btFermer });
            mnuImporterTexte.Click += (s, e) => Importer("TEXT", "Fichier texte|*.txt");
            mnuImporterExcel.Click += (s, e) => Importer("EXCEL", "Classeur Excel|*.xlsx");
            mnuImporterImmo.Click += (s, e) => Importer("IMMO", "Classeur Excel|*.xlsx");
            btSupprimer.Click += btSupprimer_Click;
            // TerminerSaisie comes first so that a value still being typed is committed and
            // included in the save.
            btEnregistrer.Click += (s, e) => { wbvClasseur.TerminerSaisie(); Enregistrer(); };
            btFermer.Click += (s, e) => Close();
            wbvClasseur.CellEndEdit += wbvClasseur_CellEndEdit;
            // Button availability is read again from the service whenever the active sheet
            // changes.
            wbvClasseur.ActiveSheetChanged += (s, e) => GererBoutons();

            Controls.Add(wbvClasseur);
            Controls.Add(barre);
            Text = "Classeur ENC - " + Etat.Etablissement.Finess + " " + Etat.Etablissement.RaisonSociale;
            ClientSize = new Size(1000, 650);
            StartPosition = FormStartPosition.CenterParent;
            FormClosing += frmClasseur_FormClosing;

            wbvClasseur.ActiveWorkbook = classeur;
            GererBoutons();
        }

        #endregion

        #region ** Evenements

        private void wbvClasseur_CellEndEdit(object sender, CellEndEditEventArgs e)
        {
            _modifie = true;
            // Each edited cell goes to the service for its entry check as soon as the edit ends.
            _classeurSrv.ControleSaisieCellule(e);
        }

        private void btSupprimer_Click(object sender, EventArgs e)
        {
            wbvClasseur.TerminerSaisie();
            if (!MessageEnc.MessageAsk("Suppression des données", "Voulez-vous supprimer les données saisies dans l'onglet '" + wbvClasseur.ActiveWorkbook.ActiveSheet.Name + "' ?")) return;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // The form only counts as modified when the service reports that it cleared
                // something.
                if (_classeurSrv.SupprimerDonneesFeuille()) _modifie = true;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
            finally
            {
                // Runs on success and on error, restoring the cursor and showing the sheet as the
                // service left it; declining the confirmation returns before this point.
                Rafraichir();
            }
        }

        // Les modifications en attente sont proposées à l'enregistrement ; un enregistrement refusé garde la fenêtre ouverte
        private void frmClasseur_FormClosing(object sender, FormClosingEventArgs e)
        {
            wbvClasseur.TerminerSaisie();
            if (!_modifie) return;
            DialogResult reponse = MessageBox.Show(this, "Le classeur a été modifié. Voulez-vous l'enregistrer ?", "Fermeture du classeur", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            // Cancel sets e.Cancel to true; No leaves it false and the changes are dropped; Yes
            // sets it to the negation of Enregistrer's result.
            e.Cancel = reponse == DialogResult.Cancel || (reponse == DialogResult.Yes && !Enregistrer());
        }

        #endregion

        #region ** Méthodes privées

        private void GererBoutons()
        {
            // The drop-down is enabled when either import flag is on; text and Excel import share
            // one flag, and the fixed-asset import has its own.
            btImporter.Enabled = _classeurSrv.BoutonImporterActif || _classeurSrv.BoutonImporterImmoActif;
            mnuImporterTexte.Enabled = mnuImporterExcel.Enabled = _classeurSrv.BoutonImporterActif;
            mnuImporterImmo.Enabled = _classeurSrv.BoutonImporterImmoActif;
            btSupprimer.Enabled = _classeurSrv.BoutonSupprimerActif;
        }

        private void Rafraichir()
        {
            Cursor.Current = Cursors.Default;
            wbvClasseur.Recharger();
            GererBoutons();
        }

        /// <summary>
        /// Import TEXT (l'onglet actif), EXCEL (tout un classeur) ou IMMO, puis le rapport de l'import
        /// </summary>
        private void Importer(string typeImport, string filtre)
        {
            wbvClasseur.TerminerSaisie();
            OpenFileDialog ofDial = new OpenFileDialog() { Filter = filtre, Title = "Sélectionnez le fichier à importer" };
            // Cancelling the file dialog returns before the try, so nothing is imported and no
            // refresh takes place.
            if (ofDial.ShowDialog(this) != DialogResult.OK) return;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // A fresh report is created for each import. It is passed by ref, so the service
                // may replace it, and the checks below read whatever it holds afterwards.
                dsControle dsRapport = new dsControle();
                _classeurSrv.Importer(typeImport, ofDial.FileName, ref dsRapport);
                _modifie = true;

                // With no ERREUR row the method returns here, but the finally block still
                // refreshes the view.
                if (dsRapport.ERREUR.Rows.Count == 0)
                {
                    MessageEnc.MessageInfo("Information", "Import réussi sans erreur");
                    return;
                }
                // Example: three ERREUR rows with NombreErreurBloquante at 0 give the non-blocking
                // message. The report window opens in both cases.
                MessageEnc.MessageInfo("Information", dsRapport.NombreErreurBloquante == 0 ? "Import réussi avec erreurs non bloquantes" : "Echec de l'import (voir rapport d'erreur)");
                new frmReportView()
                {
                    ModuleRapport = frmReportView.Module.Import,
                    RepertoireTravail = Etat.CheminEtablissement + "\\",
                    DataSetXml = dsRapport,
                    Nomfichierhtml = "RapportImportClasseur.html",
                    NomDataTable = "ERREUR",
                    TitreFenetre = "Résultat de l'import dans le classeur"
                }.ShowDialog(this);
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
            finally
            {
                Rafraichir();
            }
        }

        /// <summary>
        /// Contrôle des saisies puis enregistrement en base ; une saisie refusée est montrée dans la grille
        /// </summary>
        private bool Enregistrer()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                bool enregistre = _classeurSrv.EnregistrerClasseur();
                // The view is refreshed whatever the result, so the grid reflects what the service
                // changed during the check.
                Rafraichir();
                if (enregistre)
                {
                    // The flag is cleared only on success, so a failed save leaves the closing
                    // prompt active.
                    _modifie = false;
                    MessageEnc.MessageInfo("Enregistrement du classeur", "Le classeur a été enregistré.");
                }
                return enregistre;
            }
            catch (Exception ex)
            {
                Rafraichir();
                AfficherErreur(ex);
                // An exception counts as a failed save, so FormClosing keeps the window open.
                return false;
            }
        }

        #endregion
    }
}
