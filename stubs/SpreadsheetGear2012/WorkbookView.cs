// Stand-in : remplace SpreadsheetGear 2012 (bibliothèque commerciale introuvable) au-dessus de ClosedXML 0.105.1.
// Ce fichier porte le contrôle WorkbookView (grille simple sur la feuille active) et son gestionnaire de commandes.
using System;
using System.Drawing;
using System.Windows.Forms;
using ClosedXML.Excel;

namespace SpreadsheetGear.Windows.Forms
{
    /// <summary>Fin de saisie d'une cellule dans la grille.</summary>
    public class CellEndEditEventArgs : EventArgs
    {
    }

    /// <summary>Commande à exécuter par un CommandManager.</summary>
    public class Command
    {
        internal readonly Action Action;
        internal Command(Action action) { Action = action; }
    }

    /// <summary>Copier puis collage spécial : la plage copiée est lue au moment du collage.</summary>
    public class CommandManager
    {
        private Plage _copie;

        public void Execute(Command command) { command.Action(); }

        public Command CreateCommandCopy(IRange range)
        {
            return new Command(() => _copie = (Plage)range);
        }

        public Command CreateCommandPasteSpecial(IRange range, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose)
        {
            return new Command(() =>
            {
                if (_copie == null) throw new InvalidOperationException("Rien à coller : aucune plage copiée.");
                _copie.Copy(range, pasteType, pasteOperation, skipBlanks, transpose);
            });
        }
    }

    /// <summary>
    /// Grille du classeur actif : montre la feuille active (lignes et colonnes masquées comprises), laisse saisir
    /// dans les cellules non verrouillées (toutes si la feuille n'est pas protégée) et change de feuille par les onglets.
    /// </summary>
    public class WorkbookView : UserControl
    {
        private readonly DataGridView _grille = new DataGridView();
        private readonly TabControl _onglets = new TabControl();
        private readonly CommandManager _commandes = new CommandManager();
        private IWorkbook _classeur;
        private bool _chargement, _verrou;

        public event EventHandler<CellEndEditEventArgs> CellEndEdit;
        /// <summary>L'utilisateur a changé de feuille par les onglets.</summary>
        public event EventHandler ActiveSheetChanged;

        public WorkbookView()
        {
            _grille.Dock = DockStyle.Fill;
            _grille.VirtualMode = true;
            _grille.AllowUserToAddRows = false;
            _grille.AllowUserToDeleteRows = false;
            _grille.AllowUserToResizeRows = false;
            _grille.RowHeadersWidth = 60;
            _grille.CellValueNeeded += Grille_CellValueNeeded;
            _grille.CellValuePushed += Grille_CellValuePushed;
            _grille.CellBeginEdit += Grille_CellBeginEdit;
            _grille.CellFormatting += Grille_CellFormatting;
            // Sous Mono, la grille ne reprend pas le clavier au clic après une boîte modale : elle le prend au clic.
            _grille.MouseDown += (s, e) => _grille.Focus();
            _onglets.Dock = DockStyle.Bottom;
            _onglets.Height = 24;
            _onglets.SelectedIndexChanged += Onglets_SelectedIndexChanged;
            Controls.Add(_grille);
            Controls.Add(_onglets);
        }

        public IWorkbook ActiveWorkbook
        {
            get { return _classeur; }
            set { _classeur = value; Recharger(); }
        }

        public CommandManager ActiveCommandManager { get { return _commandes; } }

        /// <summary>Tant que le code tient le verrou de la vue, la grille n'est pas relue (le classeur change sous elle).</summary>
        public void GetLock() { _verrou = true; }
        public void ReleaseLock() { _verrou = false; Recharger(); }

        /// <summary>
        /// Relit la grille quand le contenu du classeur a changé (pas depuis Refresh : Mono l'appelle autour des fenêtres
        /// modales, parfois pendant que la grille valide une saisie).
        /// </summary>
        public void Recharger()
        {
            if (IsHandleCreated && !_verrou) Charger();
            Invalidate();
        }

        /// <summary>Termine la saisie en cours dans la grille : elle est contrôlée et écrite comme une saisie validée.</summary>
        public void TerminerSaisie() { _grille.EndEdit(); }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Charger();
        }

        private Feuille FeuilleActive { get { return _classeur == null ? null : _classeur.ActiveSheet as Feuille; } }

        // Onglets des feuilles visibles, puis grille de la feuille active
        private void Charger()
        {
            _chargement = true;
            try
            {
                _onglets.TabPages.Clear();
                if (_classeur != null)
                    foreach (IWorksheet ws in _classeur.Worksheets)
                        if (ws.Visible == SheetVisibility.Visible)
                        {
                            _onglets.TabPages.Add(new TabPage(ws.Name) { Tag = ws });
                            if (ws == FeuilleActive) _onglets.SelectedIndex = _onglets.TabPages.Count - 1;
                        }
            }
            finally
            {
                _chargement = false;
            }
            ChargerGrille();
        }

        private void ChargerGrille()
        {
            Feuille f = FeuilleActive;
            _grille.Rows.Clear();
            _grille.Columns.Clear();
            if (f == null) return;
            IXLRange utilisee = f.Xl.RangeUsed(XLCellsUsedOptions.All);
            int nbLignes = (utilisee == null ? 0 : utilisee.RangeAddress.LastAddress.RowNumber) + 20;
            int nbColonnes = (utilisee == null ? 0 : utilisee.RangeAddress.LastAddress.ColumnNumber) + 5;
            DataGridViewColumn[] colonnes = new DataGridViewColumn[nbColonnes];
            for (int c = 0; c < nbColonnes; c++)
                colonnes[c] = new DataGridViewTextBoxColumn
                {
                    HeaderText = Saisie.Colonne(c),
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    Visible = !f.Xl.Column(c + 1).IsHidden,
                    Width = Math.Max(20, (int)(f.Xl.Column(c + 1).Width * 7))
                };
            _grille.Columns.AddRange(colonnes);
            _grille.RowCount = nbLignes;
            for (int r = 0; r < nbLignes; r++)
            {
                _grille.Rows[r].HeaderCell.Value = (r + 1).ToString();
                if (f.Xl.Row(r + 1).IsHidden) _grille.Rows[r].Visible = false;
            }
            if (f.LigneActive < nbLignes && f.ColonneActive < nbColonnes && _grille.Rows[f.LigneActive].Visible && _grille.Columns[f.ColonneActive].Visible)
                _grille.CurrentCell = _grille[f.ColonneActive, f.LigneActive];
        }

        private void Onglets_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_chargement || _onglets.SelectedTab == null) return;
            ((IWorksheet)_onglets.SelectedTab.Tag).Select();
            ChargerGrille();
            if (ActiveSheetChanged != null) ActiveSheetChanged(this, EventArgs.Empty);
        }

        private IRange Cellule(int ligne, int colonne) { return FeuilleActive.Cells[ligne, colonne]; }

        private bool Verrouillee(int ligne, int colonne)
        {
            return FeuilleActive.ProtectContents && Cellule(ligne, colonne).Locked;
        }

        private void Grille_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (FeuilleActive == null) return;
            IRange cellule = Cellule(e.RowIndex, e.ColumnIndex);
            bool enSaisie = _grille.IsCurrentCellInEditMode && _grille.CurrentCell != null
                && _grille.CurrentCell.RowIndex == e.RowIndex && _grille.CurrentCell.ColumnIndex == e.ColumnIndex;
            e.Value = enSaisie ? cellule.Entry : cellule.Text;
        }

        private void Grille_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (FeuilleActive == null || Verrouillee(e.RowIndex, e.ColumnIndex)) e.Cancel = true;
        }

        // La saisie passe par le setter Formula (saisie typée) ; tout le reste de la grille est relu ensuite
        private void Grille_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if (FeuilleActive == null) return;
            try
            {
                Cellule(e.RowIndex, e.ColumnIndex).Formula = e.Value == null ? "" : e.Value.ToString();
            }
            catch (ArgumentException ex)
            {
                // Saisie refusée, la cellule garde sa valeur ; l'avertissement attend la fin de la validation par la grille
                BeginInvoke((Action)(() => MessageBox.Show(this, ex.Message, "Saisie", MessageBoxButtons.OK, MessageBoxIcon.Warning)));
                return;
            }
            FeuilleActive.LigneActive = e.RowIndex;
            FeuilleActive.ColonneActive = e.ColumnIndex;
            if (CellEndEdit != null) CellEndEdit(this, new CellEndEditEventArgs());
            _grille.Invalidate();
        }

        private void Grille_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (FeuilleActive == null) return;
            if (Verrouillee(e.RowIndex, e.ColumnIndex)) e.CellStyle.BackColor = Color.Gainsboro;
            if (Cellule(e.RowIndex, e.ColumnIndex).ValueType == ValueType.Number) e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }
    }
}
