/*
 * Lists the specific MCO activities as a checkbox list. The table type, title, help text and
 * options come from the constructor, and the rows offered come from the official labels filtered
 * for the current establishment.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;
using Quatevia.Arcanh.Domaine;

namespace Quatevia.Arcanh
{
    /// <summary>
	/// Ergonomie de gestion des activités spécifiques MCO
    /// </summary>
    public class ucActivitesSpecifiques_MCO : ucSAListCheckBox
	{
        private System.ComponentModel.IContainer components;

		#region CONSTRUCTORS
		/// <summary>
        /// Constructeur
		/// </summary>
        public ucActivitesSpecifiques_MCO()
            : base(Quatevia.ArcanhBase.Service.SABAseSrv.TypeTableSAListe.ActSpecMCO, "Activités spécifiques MCO")
        {
            this.TexteMessageInfo = "Il faut paramétrer toutes les activités spécifiques de votre établissement. Une colonne vous informe du traitement de chacune d’entre elle dans le classeur.";
            this.BoutonImporterDispo = true;
            this.TrierSelectionEnPremier = true;
        }
		#endregion

        /// <summary>
        /// Etat.Etablissement is cast to EtablissementENC, so an establishment of another type
        /// makes this throw InvalidCastException.
        /// </summary>
        protected override List<LibelleOfficiel> ObtenirLibelleOfficielAAfficher()
        {
            return LibelleOfficielSrv.ListeActSpeMCOFiltre((EtablissementENC)Etat.Etablissement);
        }

        /// <summary>
        /// components is disposed only when disposing is true and it has been created; the base
        /// class is disposed in every case.
        /// </summary>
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
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Name = "ucActivitesHorsMCO";
            this.Size = new Size(159, 193);
            this.ResumeLayout(false);
        }
	}
}
