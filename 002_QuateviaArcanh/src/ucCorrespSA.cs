using System.Collections.Generic;
using Quatevia.Arcanh.Domaine;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;

namespace Quatevia.Arcanh
{
	/// <summary>
	/// Screen listing every analysis-section code that code mapping can offer. The list is rebuilt
	/// from scratch on each load, so codes never pile up across reloads.
	/// </summary>
	public class ucCorrespSA : Quatevia.ArcanhBase.IHM.ucCorrespSABase
	{
		private System.ComponentModel.IContainer components;

		public ucCorrespSA()
		{
			// Cet appel est nécessaire pour le concepteur
			InitializeComponent();
		}

		/// <summary>
		/// Sources are appended in a fixed order, and that order is the list order. Duplicates
		/// across sources are not removed. Without a current facility the list stays empty.
		/// </summary>
		public override void ChargerEcran()
		{
			// Recuperation des SA
			ListeNouveauCodesSA = new List<SABase>();
			if (Etat.Etablissement != null)
			{
				// SAC MCO
				SAC_MCOSrv SACMCOService = new SAC_MCOSrv();
				foreach (SAC_MCO SACMCO in SACMCOService.ObtenirLesSAC())
				{
					ListeNouveauCodesSA.Add(SACMCO);
				}
				// SAMT
				SAMT_Srv SAMTService = new SAMT_Srv();
				foreach (SAMT SAMT in SAMTService.ObtenirLesSAMT())
				{
					ListeNouveauCodesSA.Add(SAMT);
				}

				// SAC SSR
				SAC_SSRSrv SAC_SSRService = new SAC_SSRSrv();
				foreach (SABase SAC_SSR in SAC_SSRService.ObtenirLesSAStd())
				{
					ListeNouveauCodesSA.Add(SAC_SSR);
				}

				// SAMT Plateaux
				SAMTPlateauxSrv SAMTPLateauxService = new SAMTPlateauxSrv();
				foreach (SABase SAMTPlateaux in SAMTPLateauxService.ObtenirLesSAStd())
				{
					ListeNouveauCodesSA.Add(SAMTPlateaux);
				}

				// SAC PSY
				SAC_PSYSrv SAC_PsyService = new SAC_PSYSrv();
				foreach (SABase SAC_PSY in SAC_PsyService.ObtenirLesSAStd())
				{
					ListeNouveauCodesSA.Add(SAC_PSY);
				}

				// SAMB PSY
				SAMBU_PSYSrv SAMBU_PsyService = new SAMBU_PSYSrv();
				foreach (SABase SAMBU_PSY in SAMBU_PsyService.ObtenirLesSAStd())
				{
					ListeNouveauCodesSA.Add(SAMBU_PSY);
				}

				// ActivitesAnnexes
				SABAseSrv ActivitesAnnexesService = new SABAseSrv(SABAseSrv.TypeTableSAListe.SA_ActivitesAnnexes);
				foreach (SABase ActivitesAnnexes in ActivitesAnnexesService.ObtenirLesSA())
				{
					ListeNouveauCodesSA.Add(ActivitesAnnexes);
				}

				// BudgetsSpeciaux
				SABAseSrv BudgetsSpeciauxService = new SABAseSrv(SABAseSrv.TypeTableSAListe.SA_BudgetsSpeciaux);
				foreach (SABase BudgetsSpaciaux in BudgetsSpeciauxService.ObtenirLesSA())
				{
					ListeNouveauCodesSA.Add(BudgetsSpaciaux);
				}

				// ProductionImmobiliseeArcanh
				SABAseSrv ProdImmobService = new SABAseSrv(SABAseSrv.TypeTableSAListe.SA_ProductionImmobilisee);
				foreach (SABase prodImmo in ProdImmobService.ObtenirLesSA())
				{
					ListeNouveauCodesSA.Add(prodImmo);
				}

				// TarifNonHT
				SABAseSrv TarifNonHTService = new SABAseSrv(SABAseSrv.TypeTableSAListe.SA_TarifNonHT);
				foreach (SABase TarifNonHT in TarifNonHTService.ObtenirLesSA())
				{
					ListeNouveauCodesSA.Add(TarifNonHT);
				}
				// The base screen is loaded only after every source has been appended. It is never
				// called when no facility is loaded.
				base.ChargerEcran();
			}
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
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
			// ucCorrespSA
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.BackColor = System.Drawing.Color.Transparent;
			this.Name = "ucTranscodageMCO";
			this.Size = new System.Drawing.Size(835, 663);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
