/*
 * Check-list screen for the annex-budget table. Before the base class loads the list, it sets up
 * the screen according to the current establishment: the list and action buttons are enabled for a
 * public establishment, and greyed out with an explanatory message and altered title otherwise.
 */
using System.Drawing;
using Quatevia.Arcanh.Domaine;
using Quatevia.Arcanh.Service;
using Quatevia.Outils.Forms;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;

namespace Quatevia.Arcanh
{
	/// <summary>
	/// Liste les spécialités à considérer pour la constitution des budgets annexes
	/// </summary>
	public class ucBudgetsAnnexes : ucSAListCheckBox
	{
		private System.ComponentModel.IContainer components;

		public ucBudgetsAnnexes() : base(SABAseSrv.TypeTableSAListe.SA_BudgetsAnnexes, "Budgets annexes")
		{
			// Cet appel est nécessaire pour le concepteur
			InitializeComponent();
		}

		public override void ChargerEcran()
		{
			// A null establishment takes the disabled branch, like a non-public one, so the list
			// stays inactive until a public establishment is loaded.
			if (Etat.Etablissement != null && Etat.Etablissement.EtablissementPublic)
			{
				this.TexteMessageInfo = "";
				ListeViewSA.Enabled = true;
				BoutonsActionsEnabled = true;
				ListeViewSA.ForeColor = Color.Black;
			}
			else
			{
				this.TexteMessageInfo = "                                                   Les établissements ex-OQN ne sont pas concernés par cette rubrique";
				this.Text = "Budgets annexes (établissement ex-DG)";
				ListeViewSA.Enabled = false;
				BoutonsActionsEnabled = false;
				ListeViewSA.ForeColor = Color.Gray;
			}

			// Runs last, after the message, enabled state and colours have been set for this
			// establishment.
			base.ChargerEcran();
		}

		#region Code généré par le Concepteur de composants

		/// <summary> 
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Clearing components after disposing it lets a second Dispose call skip this block.
			if (disposing && (components != null))
			{
				components.Dispose();
				components = null;
			}
			base.Dispose(disposing);
		}
		#region Code généré par le Concepteur de composants

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ucBudgetsAnnexes
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.BackColor = System.Drawing.Color.Transparent;
			this.Name = "ucBudgetsAnnexes";
			this.Size = new System.Drawing.Size(835, 616);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

	}
}
