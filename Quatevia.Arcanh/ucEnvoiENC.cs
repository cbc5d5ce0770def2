/*
 * Screen for sending the ENC to the platform: it wraps an ucEnvoiEPMSI control, gives it a
 * TransmissionENCSrv as its transmission class, and titles itself with the current PMSI
 * environment. On load it runs its checks in order: the establishment year, then the presence of a
 * saved workbook, then the SA correspondence for establishments with old SA codes. The first
 * failing check shows a message and disables the screen.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;
using Quatevia.Arcanh.Service;

namespace Quatevia.Arcanh
{
    public class ucEnvoiENC : cadreBase
    {
        private System.ComponentModel.IContainer components;
        private ucEnvoiEPMSI ucEnvoiEPMSI;
        private Label lblTitre;

        #region CONSTRUCTEURS

        public ucEnvoiENC()
        {
            this.InitializeComponent();

            // cherche et affiche l'environnement courant
            string environnement = new ParamSrv().ObtenirEnvironnementPMSI();
            // A null or empty environment adds nothing; for example "TEST" gives "Envoi de l'ENC
            // vers la plateforme - TEST".
            this.Text = "Envoi de l'ENC vers la plateforme" + (String.IsNullOrEmpty(environnement) ? "" : " - " + environnement);
            this.lblTitre.Text = this.Text;

            // Assigned after InitializeComponent, which is where the embedded control is created.
            ucEnvoiEPMSI.ClasseTransmission = new TransmissionENCSrv();
        }


        #endregion

        //==========================================================================
        //      Les méthodes d’événement
        //==========================================================================

        /// <summary>
        /// Méthode appelée au chargement de la page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ucEnvoiENC_Load(object sender, EventArgs e)
        {
            if (Etat.Etablissement != null)
            {
                // Data for the year after Etat.Annee are blocked: with Etat.Annee 2021, an
                // establishment of year 2022 cannot be sent.
                if (Etat.Etablissement.Annee == Etat.Annee + 1)
                {
                    MessageEnc.MessageInfo("Envoi vers la plateforme", "Le traitement \"Envoi vers la plateforme\" est indisponible pour les données " + (Etat.Annee + 1));
                    this.Enabled = false;
                }
                else if (new ClasseurBaseSrv().ClasseurExist(Etat.Etablissement.Id) == false)
                {
                    MessageEnc.MessageInfo("Envoi vers la plateforme", "Le traitement \"Envoi vers la plateforme\" est indisponible car il n'y a pas de classeur enregistré.");
                    this.Enabled = false;
                }
                else if (new TranscodageSrv().EtablissementAvecAncienCodeSA(Etat.Etablissement) &&
                         Etat.Etablissement.Annee == Etat.Annee)
                {
                    // Reached only for the current year with old SA codes; a fresh ucCorrespSA
                    // checks the correspondence, and any row in its ERREUR table blocks the
                    // sending.
                    ucCorrespSA csa = new ucCorrespSA();
                    List<CorrespAANA> correspDejaSaisies = new List<CorrespAANA>();
                    DataSet resultat = csa.ControlerCorrespSaisie(ref correspDejaSaisies);

                    if (resultat.Tables["ERREUR"].Rows.Count > 0)
                    {
                        MessageEnc.MessageInfo("Envoi vers la plateforme",
                                            "Le traitement \"Envoi vers la plateforme\" est indisponible car la Correspondance des SA entre " +
                                            (Etat.Annee - 1) + " et " + Etat.Annee + " n'est pas valide.");
                        this.Enabled = false;
                    }
                }
            }

            // With no establishment none of the checks run. The embedded control starts disabled
            // in the designer and is enabled here only when the screen itself is still enabled.
            CadreInactif = !this.Enabled;
            this.ucEnvoiEPMSI.Enabled = this.Enabled;

        }

        private void ucEnvoiEPMSI_Load(object sender, EventArgs e)
        {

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
            this.ucEnvoiEPMSI = new ucEnvoiEPMSI();
            this.lblTitre = new Label();
            this.SuspendLayout();
            // 
            // ucEnvoiEPMSI
            // 
            this.ucEnvoiEPMSI.AutoScroll = true;
            this.ucEnvoiEPMSI.BackColor = Color.Transparent;
            this.ucEnvoiEPMSI.BoutonsActionsVisibles = true;
            this.ucEnvoiEPMSI.CadreInactif = false;
            this.ucEnvoiEPMSI.Enabled = false;
            this.ucEnvoiEPMSI.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ucEnvoiEPMSI.Location = new Point(0, 45);
            this.ucEnvoiEPMSI.Name = "ucEnvoiEPMSI";
            this.ucEnvoiEPMSI.Size = new Size(587, 247);
            this.ucEnvoiEPMSI.TabIndex = 0;
            this.ucEnvoiEPMSI.Load += new EventHandler(this.ucEnvoiEPMSI_Load);
            // 
            // lblTitre
            // 
            this.lblTitre.BackColor = Color.Transparent;
            this.lblTitre.Dock = DockStyle.Top;
            this.lblTitre.Font = new Font("Tahoma", 11F, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.ForeColor = SystemColors.ControlText;
            this.lblTitre.Location = new Point(0, 0);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new Size(604, 31);
            this.lblTitre.TabIndex = 11;
            this.lblTitre.Text = "lblTitre";
            this.lblTitre.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ucEnvoiENC
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.lblTitre);
            this.Controls.Add(this.ucEnvoiEPMSI);
            this.Name = "ucEnvoiENC";
            this.Size = new Size(604, 371);
            this.Load += new EventHandler(this.ucEnvoiENC_Load);
            this.ResumeLayout(false);
        }
    }
}
