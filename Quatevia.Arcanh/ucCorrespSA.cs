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
		/// Without a current facility the list stays empty.
		/// </summary>
		public override void ChargerEcran()
		{
			// Recuperation des SA
			ListeNouveauCodesSA = new List<SABase>();
			if (Etat.Etablissement != null)
			{
				ListeNouveauCodesSA = ObtenirCodesSA(Etat.Etablissement.Id);
				// The base screen is loaded only after every source has been appended. It is never
				// called when no facility is loaded.
				base.ChargerEcran();
			}
		}

		/// <summary>
		/// Sources are appended in a fixed order, and that order is the list order. Duplicates
		/// across sources are not removed.
		/// </summary>
		public override List<SABase> ObtenirCodesSA(long idEtab)
		{
			List<SABase> codesSA = new List<SABase>();

			// SAC MCO
			SAC_MCOSrv SACMCOService = new SAC_MCOSrv();
			foreach (SAC_MCO SACMCO in SACMCOService.ObtenirLesSAC(idEtab))
			{
				codesSA.Add(SACMCO);
			}
			// SAMT
			SAMT_Srv SAMTService = new SAMT_Srv();
			foreach (SAMT SAMT in SAMTService.ObtenirLesSAMT(idEtab))
			{
				codesSA.Add(SAMT);
			}

			// SAC SSR
			SAC_SSRSrv SAC_SSRService = new SAC_SSRSrv();
			foreach (SABase SAC_SSR in SAC_SSRService.ObtenirLesSAC_SSR(idEtab))
			{
				codesSA.Add(SAC_SSR);
			}

			// SAMT Plateaux
			SAMTPlateauxSrv SAMTPLateauxService = new SAMTPlateauxSrv();
			foreach (SABase SAMTPlateaux in SAMTPLateauxService.ObtenirLesSAMTPlateaux(idEtab))
			{
				codesSA.Add(SAMTPlateaux);
			}

			// SAMT Metier
			SAMTMetierSrv SAMTMetierService = new SAMTMetierSrv();
			foreach (SABase SAMTMetier in SAMTMetierService.ObtenirLesSAMTMetiers(idEtab))
			{
				codesSA.Add(SAMTMetier);
			}

			// SA Intervenants
			SAIntervenantSrv SAIntervenantService = new SAIntervenantSrv();
			foreach (SABase SAIntervenant in SAIntervenantService.ObtenirLesSAIntervenants(idEtab))
			{
				codesSA.Add(SAIntervenant);
			}
			return codesSA;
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
