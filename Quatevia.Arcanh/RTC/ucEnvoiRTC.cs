/*
 * Shows an export panel whose embedded export control unlocks only after the user confirms, for
 * each kind of section the setup lacks, that it really has none. On load, the panel is disabled
 * when the establishment's year is the year after the current one or when no workbook is saved for
 * it. Otherwise it scans the SAC MCO and SAMT codes by prefix, enables a confirmation box only for
 * each missing kind, and computes the gate. Every box change reruns that gate. The transmission
 * service built in the constructor is handed to the export control at the end of every load,
 * sometimes flagged to also send SA correspondences.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quatevia.ArcanhBase.IHM;
using Quatevia.Outils.Outils;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Common;
using Quatevia.Arcanh.Service;
using Quatevia.Arcanh.Domaine;
using Quatevia.ArcanhBase.Service;

namespace Quatevia.Arcanh
{
    public partial class ucEnvoiRTC : cadreBase
    {
        /// <summary>
        /// Created in the constructor; load may set CorrespSA_ATransmettre on it before it is
        /// passed to ucEnvoiEPMSI.
        /// </summary>
        private TransmissionRTCSrv _transRTCSrv;
        SAC_MCOSrv _sacMCO_Srv = new SAC_MCOSrv();
        SAMT_Srv _samt_Srv = new SAMT_Srv();

        public ucEnvoiRTC()
        {
            InitializeComponent();
            this.Text = "Exporter les données";
            lblTitre.Text = this.Text;
            _transRTCSrv = new TransmissionRTCSrv();
        }

        private void ucEnvoiRTC_Load(object sender, EventArgs e)
        {
            // This branch skips all checks below, but the service is still attached and
            // CadreInactif still set at the end of load.
            if (Quatevia.ArcanhBase.Domaine.Etat.Etablissement.Annee == ArcanhBase.Domaine.Etat.Annee + 1)
            {
                MessageEnc.MessageInfo("Envoi vers e-PMSI", "L'export des données est indisponible pour les données " + (Quatevia.ArcanhBase.Domaine.Etat.Annee + 1).ToString());
                Enabled = false;
            }
            else
            {
                // Unchecking can raise CheckedChanged and run GererAccessTransmission before the
                // enabled states are set below, so the call that follows them must run to get the
                // final state.
                chkSA_Reanim.Checked = false;
                chkSA_UHCD.Checked = false;
                chkSA_Dialyse.Checked = false;
                chkSA_RadioT.Checked = false;

                QuateviaList<Quatevia.Arcanh.Domaine.SAC_MCO> listeSAC = _sacMCO_Srv.ObtenirLesSAC();
                bool SaReanDispo = false, SaUhcdDispo = false;
                // Only a prefix is tested, so any code starting "9333" marks reanimation present.
                // An empty list leaves both flags false, which enables both boxes.
                foreach (Quatevia.Arcanh.Domaine.SAC_MCO SAC in listeSAC)
                {
                    if (SAC.CodeSASaisi.StartsWith("9333"))
                    {
                        SaReanDispo = true;
                    }
                    else if (SAC.CodeSASaisi.StartsWith("93415"))
                    {
                        SaUhcdDispo = true;
                    }
                }

                QuateviaList<Quatevia.Arcanh.Domaine.SAMT> listeSAMT = _samt_Srv.ObtenirLesSAMT();
                bool SaDialyseDispo = false, SaRadioTDispo = false;
                // Same prefix scan for SAMT codes: "9331" for dialysis, "9332" for radiotherapy.
                foreach (Quatevia.Arcanh.Domaine.SAMT SAMT in listeSAMT)
                {
                    if (SAMT.CodeSASaisi.StartsWith("9331"))
                    {
                        SaDialyseDispo = true;
                    }
                    else if (SAMT.CodeSASaisi.StartsWith("9332"))
                    {
                        SaRadioTDispo = true;
                    }
                }

                // A box is enabled only when its kind is missing. For example, with a SAMT code
                // "93310" present, chkSA_Dialyse stays disabled and unchecked, and the gate
                // ignores it.
                chkSA_Reanim.Enabled = !SaReanDispo;
                chkSA_UHCD.Enabled = !SaUhcdDispo;
                chkSA_Dialyse.Enabled = !SaDialyseDispo;
                chkSA_RadioT.Enabled = !SaRadioTDispo;

                GererAccessTransmission();

                //Vérification de l'existence du classeur
                ClasseurBaseSrv classeurSrv = new ClasseurBaseSrv();
                // The establishment Id is converted to int for the lookup. Disabling here also
                // disables the already-gated export control.
                if (!classeurSrv.ClasseurExist(Convert.ToInt32(Quatevia.ArcanhBase.Domaine.Etat.Etablissement.Id)))
                {
                    MessageEnc.MessageInfo("Export des données", "L'export des données est indisponible car il n'y a pas de classeur enregistré.");
                    Enabled = false;
                }
                else
                {
                    TranscodageSrv transcoSrv = new TranscodageSrv();
                    // The correspondence step only applies to establishments that still use old SA
                    // codes, and only in the current year.
                    if (transcoSrv.EtablissementAvecAncienCodeSA(Quatevia.ArcanhBase.Domaine.Etat.Etablissement) && Quatevia.ArcanhBase.Domaine.Etat.Etablissement.Annee == Quatevia.ArcanhBase.Domaine.Etat.Annee)
                    {
                        ucCorrespSA ucCorrespSA = new ucCorrespSA();
                        List<CorrespAANA> correspDejaSaisies = new List<CorrespAANA>();
                        // Any row in the ERREUR table means the correspondences are incomplete. In
                        // that case the user is only told, the flag stays unset, and export is not
                        // blocked.
                        if (ucCorrespSA.ControlerCorrespSaisie(ref correspDejaSaisies).Tables["ERREUR"].Rows.Count > 0)
                        {
                            MessageEnc.MessageInfo("Correspondance des SA", "Pour des comparaisons avec " + (Quatevia.ArcanhBase.Domaine.Etat.Annee - 1).ToString() + " dans les tableaux de contrôle, veuillez réaliser l'étape Correspondance des SA.");
                        }
                        else
                        {
                            _transRTCSrv.CorrespSA_ATransmettre = true;
                        }
                    }
                }
            }

            ucEnvoiEPMSI.ClasseTransmission = _transRTCSrv;

            // Mirrors Enabled, so either blocking case above also marks the frame inactive.
            CadreInactif = !Enabled;
        }

        private void GererAccessTransmission()
        {
            bool accessTransmission = true;
            // Export stays blocked while any enabled box is unchecked. Boxes disabled in ucEnvoiRTC_Load
            // are ignored, so with all four section types present, export is open without any
            // confirmation.
            if ((chkSA_Reanim.Enabled && chkSA_Reanim.Checked == false) ||
                (chkSA_UHCD.Enabled && chkSA_UHCD.Checked == false) ||
                (chkSA_Dialyse.Enabled && chkSA_Dialyse.Checked == false) ||
                (chkSA_RadioT.Enabled && chkSA_RadioT.Checked == false))
            {
                accessTransmission = false;
            }

            // Only the embedded export control is toggled; the confirmation boxes stay usable so
            // the gate can be reopened.
            ucEnvoiEPMSI.Enabled = accessTransmission;
        }

        /// <summary>
        /// All four box handlers call the same gate, so the order in which boxes are ticked has no
        /// effect on the result.
        /// </summary>
        private void chkSA_Reanim_CheckedChanged(object sender, EventArgs e)
        {
            GererAccessTransmission();
        }

        private void chkSA_UHCD_CheckedChanged(object sender, EventArgs e)
        {
            GererAccessTransmission();
        }

        private void chkSA_Dialyse_CheckedChanged(object sender, EventArgs e)
        {
            GererAccessTransmission();
        }

        private void chkSA_RadioT_CheckedChanged(object sender, EventArgs e)
        {
            GererAccessTransmission();
        }

        private void lnkERTC_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://ertc.example/");
        }
    }
}
