// Stand-in : remplace LookupEdit de la bibliothèque Quatevia.Outils.Forms, qu'on ne peut pas se procurer.
// Zone de texte qui, à la saisie, montre sous elle une grille de choix fournie par l'événement RequireData ;
// le choix d'une ligne (double-clic ou Entrée) déclenche RequireSelection.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quatevia.Outils.Forms
{
    public delegate void LookupEditRequireDataEventHandler(object sender, LookupEditRequireDataEventArgs e);
    public delegate void LookupEditRequireSelectionEventHandler(object sender, LookupEditRequireSelectionEventArgs e);

    /// <summary>Demande des choix à montrer : le gestionnaire renseigne la source et les colonnes de la grille.</summary>
    public class LookupEditRequireDataEventArgs : EventArgs
    {
        internal LookupEditRequireDataEventArgs(DataGridView grille) { Grid = grille; }

        public DataGridView Grid { get; }

        public object Datasource
        {
            set { Grid.DataSource = value; }
        }

        public IEnumerable<DataGridViewColumn> Columns
        {
            set { LookupEdit.AppliquerColonnes(Grid, value); }
        }
    }

    /// <summary>Choix d'une ligne : SelectedValue (la cellule ValueColumnIndex) devient le texte, sauf s'il est remis à null.</summary>
    public class LookupEditRequireSelectionEventArgs : EventArgs
    {
        internal LookupEditRequireSelectionEventArgs(DataGridView grille, object valeur) { Grid = grille; SelectedValue = valeur; }

        public DataGridView Grid { get; }

        public object SelectedValue { get; set; }
    }

    public class LookupEdit : TextBox
    {
        #region Déclarations
        private Panel _bulle;
        private Label _titre;
        private DataGridView _grille;
        private bool _selectionEnCours;

        public event LookupEditRequireDataEventHandler RequireData;
        public event LookupEditRequireSelectionEventHandler RequireSelection;
        #endregion

        #region Propriétés
        public DataGridViewColumn[] BalloonColumns { get; set; } = new DataGridViewColumn[0];
        public Size BalloonSize { get; set; } = new Size(400, 200);
        public string BalloonTitle { get; set; } = "";
        public int ValueColumnIndex { get; set; }
        #endregion

        #region Evénements
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (Focused && !_selectionEnCours && RequireData != null) AfficherChoix();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (_bulle == null || !_bulle.Visible) return;
            if (e.KeyCode == Keys.Down) { _grille.Focus(); e.Handled = true; }
            else if (e.KeyCode == Keys.Escape) { _bulle.Visible = false; e.Handled = true; }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (_bulle != null && IsHandleCreated)
                BeginInvoke((MethodInvoker)delegate { if (!_grille.ContainsFocus) _bulle.Visible = false; });
        }

        private void grille_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { Selectionner(); e.Handled = true; }
            else if (e.KeyCode == Keys.Escape) { _bulle.Visible = false; Focus(); e.Handled = true; }
        }
        #endregion

        #region Méthodes
        /// <summary>Demande les choix (RequireData) et montre la grille sous la zone, s'il y en a.</summary>
        private void AfficherChoix()
        {
            Form fenetre = FindForm();
            if (fenetre == null) return;
            if (_bulle == null) CreerBulle(fenetre);
            _titre.Text = BalloonTitle;
            _titre.Visible = !string.IsNullOrEmpty(BalloonTitle);
            _grille.DataSource = null; // sans réponse du gestionnaire, rien à montrer
            RequireData(this, new LookupEditRequireDataEventArgs(_grille));
            if (_grille.Rows.Count == 0 || BalloonSize.Width <= 0 || BalloonSize.Height <= 0) { _bulle.Visible = false; return; }
            Point coin = fenetre.PointToClient(Parent.PointToScreen(new Point(Left, Bottom)));
            _bulle.Bounds = new Rectangle(coin, BalloonSize);
            _bulle.Visible = true;
            _bulle.BringToFront();
        }

        private void CreerBulle(Form fenetre)
        {
            _grille = new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, MultiSelect = false,
                RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoGenerateColumns = false
            };
            AppliquerColonnes(_grille, BalloonColumns);
            _grille.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Selectionner(); };
            _grille.KeyDown += grille_KeyDown;
            _grille.Leave += (s, e) => _bulle.Visible = false;
            _titre = new Label { Dock = DockStyle.Top, Height = 18, BackColor = SystemColors.Info };
            _bulle = new Panel { Visible = false, BorderStyle = BorderStyle.FixedSingle };
            _bulle.Controls.Add(_grille);
            _bulle.Controls.Add(_titre);
            fenetre.Controls.Add(_bulle);
        }

        /// <summary>Remplace les colonnes de la grille (des copies : une colonne n'appartient qu'à une grille).</summary>
        internal static void AppliquerColonnes(DataGridView grille, IEnumerable<DataGridViewColumn> colonnes)
        {
            object source = grille.DataSource;
            grille.DataSource = null;
            grille.Columns.Clear();
            if (colonnes != null)
                foreach (DataGridViewColumn c in colonnes) grille.Columns.Add((DataGridViewColumn)c.Clone());
            grille.DataSource = source;
        }

        /// <summary>Ligne choisie : RequireSelection, puis la valeur retenue devient le texte.</summary>
        private void Selectionner()
        {
            DataGridViewRow ligne = _grille.CurrentRow;
            object valeur = ligne != null && ValueColumnIndex < ligne.Cells.Count ? ligne.Cells[ValueColumnIndex].Value : null;
            LookupEditRequireSelectionEventArgs args = new LookupEditRequireSelectionEventArgs(_grille, valeur);
            _selectionEnCours = true;
            try
            {
                RequireSelection?.Invoke(this, args);
                if (args.SelectedValue != null) Text = args.SelectedValue.ToString();
            }
            finally
            {
                _selectionEnCours = false;
            }
            _bulle.Visible = false;
            Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _bulle != null) _bulle.Dispose();
            base.Dispose(disposing);
        }
        #endregion
    }
}
