/*
 * Shows the annex budgets tab as a checkbox list and, each time the screen is loaded, enables it
 * only for public establishments.
 */
using System.Windows.Forms;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;
using Quatevia.Arcanh.Domaine;

namespace Quatevia.Arcanh
{
	/// <summary>
	/// Onglet des budgets annexes
	/// </summary>
	public class ucBudgetsAnnexes : ucSAListCheckBox
	{
        private System.ComponentModel.IContainer components;

		#region Constructors
		/// <summary>
		/// Constructeur
		/// </summary>
		public ucBudgetsAnnexes() : base(SABAseSrv.TypeTableSAListe.BudgetsAnnexes, "Budgets annexes")
        {
            InitializeComponent();
        }
		#endregion

        /// <summary>
        /// The title, help text, list state and action buttons are set before base.ChargerEcran, so
        /// the base loading runs with them already in place.
        /// </summary>
        public override void ChargerEcran()
        {
            // si l'établissement est un établ. public, alors affichage normal des budgets annexes valides
            if (Etat.Etablissement != null && ((EtablissementENC)Etat.Etablissement).EtablissementPublic)
            {
                TexteMessageInfo = "";
                this.Text = "Budgets annexes";
                ListeViewSA.Enabled = true;
                BoutonsActionsEnabled = true;
                ListeViewSA.ForeColor = System.Drawing.Color.Black;
            }
            // si l'établissement est un établ. ex-DG, aucun affichage des budgets annexes
            else
            {
                TexteMessageInfo = "                                                   Les établissements ex-OQN ne sont pas concernés par cette rubrique";
                this.Text = "Budgets annexes (établissement ex-DG)";
                // Both the list and the action buttons are disabled; the grey foreground only
                // makes that disabled state visible.
                ListeViewSA.Enabled = false;
                BoutonsActionsEnabled = false;
                ListeViewSA.ForeColor = System.Drawing.Color.Gray;
            }

            base.ChargerEcran();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "ucBudgetsAnnexes";
            this.Size = new System.Drawing.Size(835, 616);
            this.ResumeLayout(false);
        }

    }
}
