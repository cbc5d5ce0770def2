/*
 * Lists the establishments held by EtablissementSrv in a grid and edits the selected one in the
 * controls below it. ChargerEcran fills the status and year lists, builds the columns and binds
 * the list; each selection change runs AfficherEtablissement, which copies the row into the
 * controls and clears Etat.ModifEnCours. Validate and select go through VerifierSaisie and
 * EnregistrerEtablissement, then SelectionnerEtablissement, which sets Etat.Etablissement and
 * notifies frmPrincipale. Etat.TypeLogicel switches between RTC, where Finess and name stay locked
 * and file links show, and ENC, where they are typed. State shared across methods is _etabEnCours,
 * Etat.ModifEnCours and Etat.Etablissement.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using Quatevia.Arcanh.Domaine;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;


namespace Quatevia.Arcanh
{
    public partial class ucIdentification : cadreBase
    {
        /// <summary>
        /// Service used for every read, save, Finess change, deletion and duplication of
        /// establishments.
        /// </summary>
        EtablissementSrv _etabSrv = new EtablissementSrv();
        /// <summary>
        /// List bound as the grid's DataSource; the code indexes it with grid row indices, treating
        /// a grid row and the list item at the same index as one establishment. ChargerListeEtab
        /// replaces it on each call.
        /// </summary>
        QuateviaList<EtablissementENC> _listeEtab;
        /// <summary>
        /// Establishment of the current grid row, taken from its DataBoundItem in
        /// AfficherEtablissement; an empty Finess marks an unsaved new row, and Id -1 marks it
        /// until its first save.
        /// </summary>
        EtablissementENC _etabEnCours;
        /// <summary>
        /// Set while grEtablissements_RowValidating runs, so a validation raised by its own save or
        /// row removal returns at once instead of asking again.
        /// </summary>
        Boolean _validating;
        /// <summary>
        /// True only while AfficherEtablissement is copying a row into the controls.
        /// </summary>
        Boolean _affichageEtablissement;
        /// <summary>
        /// Tooltip holder for the delete, validate and cancel buttons.
        /// </summary>
        ToolTip bulle = new ToolTip();

        /// <summary>
        /// ChargerEcran may already display a row and apply the RTC locks; the mode settings after
        /// it run last and decide the final visibility and enabled state.
        /// </summary>
        public ucIdentification()
        {
            InitializeComponent();
            this.GererEtatModif(this);
            this.Text = "Identification et gestion des établissements";
            lblTitre.Text = this.Text;
            bulle.SetToolTip(btSupprimer, "Supprime l'établissement sélectionné");
            bulle.SetToolTip(btValider, "Enregistre les modifications en cours");
            bulle.SetToolTip(btAnnuler, "Annule les modifications en cours");
            ChargerEcran();
            // The file name in the hint follows Etat.Annee, e.g. a working year of 2016 gives
            // RTC_2016_Finess.rtc.
            lblInfoFicIdent.Text = "         Ajouter votre établissement en important le fichier Identification RTC_" + Etat.Annee + "_Finess.rtc\r\n" +
                                   "         téléchargeable depuis la                              ";
            // Programme ENC : l'établissement est saisi à l'écran, sans fichier Identification ni ventilation par compte (RTC)
            bool rtc = Etat.TypeLogicel == Etat.EnumTypeLogicel.RTC;
            lblInfoFicIdent.Visible = lnkERTC.Visible = picAide.Visible = lnkRapportIdent.Visible = gbComptaAnalRTC.Visible = rtc;
            // In ENC the Finess and name boxes become editable and the duplicate link shows; in
            // RTC both boxes stay disabled as set in the designer.
            edFiness.Enabled = edRaisonSociale.Enabled = lnkDuplicAnnee.Visible = !rtc;
            if (!rtc) btAjouter.Text = "Ajouter un établissement";
        }

        /// <summary>
        /// With no current establishment, the selection path runs without saving (null sender), so
        /// the row positioned by ChargerListeEtab becomes current if it has a Finess; otherwise
        /// only the main form is told, with false.
        /// </summary>
        private void ucIdentification_Load(object sender, EventArgs e)
        {
            // Afficher le message d'accueil si Etablissement est null donc 1er ouverture de l'Appli
            if (Etat.Etablissement == null)
            {
                this.btSelection_Click(null, null);
            }
            else
            {
                ((frmPrincipale)this.ParentForm).SelectionEtablissement(false);
            }
        }

        public override void ChargerEcran()
        {
            // Statut Etabl
            cbStatut.Items.Clear();
            // The order of these four entries must follow EtablissementENC.EnumStatutEtab: the
            // list index becomes a status by position when saving and comes back as value minus
            // one when displaying.
            cbStatut.Items.Add("Public ex-DG / DAF");
            cbStatut.Items.Add("Privé non lucratif ex-DG / DAF");
            cbStatut.Items.Add("Privé lucratif ex-OQN / OQN");
            cbStatut.Items.Add("Privé non lucratif ex-OQN / OQN");
            cbStatut.Text = "";
            // Année
            cbAnnee2.Items.Clear();
            // The year list starts with the working year, given to a new establishment;
            // AfficherEtablissement adds the year of the row shown, which is saved back unchanged.
            cbAnnee2.Items.Add(Etat.Annee);
            
            // Columns must exist before ChargerListeEtab binds the list, since it turns
            // AutoGenerateColumns off and nothing else creates them.
            InitialiserColonnes();
            ChargerListeEtab();
        }

        /// <summary>
        /// Saves through EnregistrerEtablissement(true), which also makes the row current; with no
        /// current row there is nothing to save and the call counts as success.
        /// </summary>
        public override bool EnregistrerSaisie()
        {
            if (grEtablissements != null && grEtablissements.CurrentRow != null)
                return EnregistrerEtablissement(true);
            return true;
        }

        public override Boolean VerifierSaisie()
        {
            // Checks run in this order and stop at the first failure, showing a tooltip on the
            // offending control; only Finess is rewritten, trimmed in place once it is non-empty.
            if (grEtablissements.CurrentRow == null) return false;
            // FINESS
            if (edFiness.Text.Trim() == string.Empty)
            {
                MessageEnc.MesssageToolTip(string.Empty, "Finess manquant", edFiness);
                return false;
            }
            else
                edFiness.Text = edFiness.Text.Trim();
            //
            if (!VerifFiness(edFiness.Text))
            {
                MessageEnc.MesssageToolTip(string.Empty, "Finess invalide", edFiness);
                return false;
            }
            // Raison sociale
            if (edRaisonSociale.Text.Trim().Length == 0)
            {
                MessageEnc.MesssageToolTip(string.Empty, "Raison sociale obligatoire", edRaisonSociale);
                return false;
            }
            if (edRaisonSociale.Text.Trim().Length > 200)
            {
                MessageEnc.MesssageToolTip(string.Empty, "Raison sociale supérieure à 200 caractères", edRaisonSociale);
                return false;
            }

            // Statut
            if (cbStatut.SelectedIndex < 0)
            {
                MessageEnc.MesssageToolTip(string.Empty, "Le statut de l'établissement est obligatoire", cbStatut);
                return false;
            }
            // Sanitaire
            if (!cbMCO.Checked && !cbSSR.Checked && !cbHAD.Checked && !cbPSY.Checked)
            {
                MessageEnc.MesssageToolTip(string.Empty, "Préciser vos activités sanitaires exercées dans votre établissement", cbMCO);
                return false;
            }
            // Finess unique
            foreach (EtablissementENC item in _listeEtab)
            {
                // A Finess may appear once per year. For a new row (empty stored Finess) the typed
                // value is compared case-insensitively with every row; for a saved row only when
                // the typed value differs from the stored one, so the row never clashes with
                // itself. Example: changing 750000001/2015 to 750000002 fails if 750000002/2015
                // exists, but passes if it only exists for 2014.
                if (_etabEnCours.Finess == string.Empty)
                {
                    if (edFiness.Text.Trim().ToUpper() == item.Finess.ToUpper())
                    {
                        if (item.Annee.ToString() == cbAnnee2.Text)
                        {
                            MessageEnc.MesssageToolTip(string.Empty, "Un établissement avec ce Finess existe déjà", edFiness);
                            return false;
                        }
                    }
                }
                else if (_etabEnCours.Finess != edFiness.Text.Trim() && edFiness.Text.Trim().ToUpper() == item.Finess.ToUpper())
                {
                    if (item.Annee.ToString() == cbAnnee2.Text)
                    {
                        MessageEnc.MesssageToolTip(string.Empty, "Un établissement avec ce Finess existe déjà", edFiness);
                        return false;
                    }
                }
            }                
            return true;
        }

        public override Boolean Ajouter()
        {
            EtablissementENC etab;
            etab = new EtablissementENC();

            // Only one unsaved row at a time: if the last grid row has an empty Finess cell, no
            // row is added and false is returned.
            if (grEtablissements.Rows.Count > 0 && grEtablissements.Rows[grEtablissements.Rows.Count - 1].Cells[0].Value.ToString() == string.Empty)
                return false;

            // With pending edits the user may save first; a failed save cancels the add, while
            // declining continues and the edits are dropped when the new row is displayed.
            if (Etat.ModifEnCours)
            {
                if (MessageEnc.MessageAsk(string.Empty, "Voulez vous enregistrer la saisie en cours") && !this.EnregistrerSaisie())
                    return false;
            }

            // Id -1 marks a row never saved; EnregistrerEtablissement replaces it with the
            // service's last sequence after the first save.
            etab.Id = -1;
            // Adding to the bound list creates the grid row; making its first cell current selects
            // it, and AfficherEtablissement then shows it.
            _listeEtab.Add(etab);
            grEtablissements.CurrentCell = grEtablissements.Rows[grEtablissements.Rows.Count - 1].Cells[0];
            AfficherEtablissement();
            return true;
        }

        public override Boolean Supprimer()
        {
            if (grEtablissements.CurrentRow != null)
            {
                // A row with a Finess is a stored establishment and is deleted in the service
                // after confirmation; an empty one is only a placeholder in the grid.
                if (grEtablissements.CurrentRow.Cells[0].Value.ToString() != string.Empty)
                {
                    if (MessageEnc.MessageAsk(this.Text, "Etes-vous certain de vouloir supprimer cet établissement ?\nLes saisies dans le classeur Excel seront définitivement perdues."))
                    {
                        _etabSrv.SupprimerParId(_etabEnCours.Id);
                        // on verifie si établissement supprimé = établissement courant
                        Int64 idEtab = _etabEnCours.Id;

                        grEtablissements.Rows.RemoveAt(grEtablissements.CurrentRow.Index);
                        // Reloading makes the bound list match stored data and positions on the
                        // first row, since the deleted establishment is no longer found; if it was
                        // the current one, the global selection is cleared and that row is
                        // selected instead.
                        ChargerListeEtab();

                        if (Etat.Etablissement != null && Etat.Etablissement.Id == idEtab)
                        {
                            Etat.Etablissement = null;
                            SelectionnerEtablissement();
                        }
                        Etat.ModifEnCours = false;
                    }
                }
                else
                {
                    // on supprime juste la derniere ligne de la grille
                    if (grEtablissements.Rows.Count > 1)
                    {
                        // The placeholder is removed only when other rows remain, so the grid
                        // never ends up empty; the method returns false on every path.
                        grEtablissements.Rows.RemoveAt(grEtablissements.CurrentRow.Index);
                        if (grEtablissements.CurrentRow != null)
                            grEtablissements.CurrentRow.Selected = true;
                        Etat.ModifEnCours = false;
                    }
                }
            }
            return false;
        }

        public override void Imprimer()
        {
            // Saves pending changes without making the row current, then only reports that
            // printing is unavailable; a failed validation shows just its own tooltip.
            if (EnregistrerEtablissement(false))
            {
                MessageEnc.MessageInfo(this.Text, "Cette fonctionnalité n'est pas disponible");
            }
        }

        #region Private

        /// <summary>
        /// Un Finess a 9 caractères : le département (2 chiffres, ou 2A / 2B pour la Corse) puis 7 chiffres.
        /// </summary>
        private static Boolean VerifFiness(string finess)
        {
            // Example: "751234567" and "2A1234567" match; "2C1234567" or an eight-character value
            // does not. VerifierSaisie trims before calling, so surrounding spaces never reach it.
            return System.Text.RegularExpressions.Regex.IsMatch(finess, "^([0-9]{2}|2[AB])[0-9]{7}$");
        }

        private void ChargerListeEtab()
        {
            try
            {
                // Each reload starts with the input groups and buttons enabled; only the empty
                // case below turns them off.
                gbEtab.Enabled = true;
                gbComptaAnalRTC.Enabled = true;
                groupBox1.Enabled = true;
                btValider.Enabled = true;
                btAnnuler.Enabled = true;

                // A fresh list is fetched and rebound on every call, so items of the previous list
                // are no longer the grid's items.
                _listeEtab = _etabSrv.ObtenirLesEtablissements();
                grEtablissements.AutoGenerateColumns = false;
                grEtablissements.DataSource = _listeEtab;
                if (_listeEtab.Count > 0)
                {
                    int ligneTrouve = 0;
                    // Positionner en premier l'établissement courant
                    if (Etat.Etablissement != null)
                    {
                        // Finds the row whose Finess and year equal the current establishment; if
                        // several match the last wins, and with no match the first row is used.
                        for (int i = 0; i < _listeEtab.Count; i++)
                        {
                            if (_listeEtab[i].Finess == Etat.Etablissement.Finess
                                && _listeEtab[i].Annee == Etat.Etablissement.Annee)
                            {
                                ligneTrouve = i;
                            }
                        }
                    }
                    // Setting the current cell selects the row and raises SelectionChanged, which
                    // displays it.
                    grEtablissements.CurrentCell = grEtablissements.Rows[ligneTrouve].Cells[0];
                }
                else
                {
                    // With an empty database a blank placeholder row is added so the screen always
                    // has a row to edit; in RTC the input groups stay disabled until an
                    // identification file is imported, in ENC the row is typed in.
                    bool saisie = Etat.TypeLogicel != Etat.EnumTypeLogicel.RTC;
                    gbEtab.Enabled = saisie;
                    gbComptaAnalRTC.Enabled = saisie;
                    groupBox1.Enabled = saisie;
                    btValider.Enabled = saisie;
                    btAnnuler.Enabled = saisie;
                    this.Ajouter();
                }
                // Selecting needs at least two rows; with only the placeholder the count is 1, so
                // the button stays off.
                btSelectionner.Enabled = (_listeEtab.Count > 1);
            }
            catch (Exception e)
            {
                // Failures are rethrown as ArcanhException tagged with the method name; the event
                // handlers turn them into an error message.
                throw new ArcanhException(e, "ChargerListeEtab");
            }
        }

        private void AfficherEtablissement()
        {
            try
            {
                _affichageEtablissement = true;
                // The row's own bound item is read rather than indexing _listeEtab, so it follows
                // the grid order; no current row gives null and the blank form.
                _etabEnCours = grEtablissements.CurrentRow == null ? null : (EtablissementENC)grEtablissements.Rows[grEtablissements.CurrentRow.Index].DataBoundItem;
                if (_etabEnCours != null && _etabEnCours.Finess != string.Empty)
                {
                    edFiness.Text = _etabEnCours.Finess;
                    edRaisonSociale.Text = _etabEnCours.RaisonSociale;
                    // cbAnnee2 is a drop-down list whose Text only takes a value present in Items,
                    // so the row's year is added first when missing.
                    if (!cbAnnee2.Items.Contains(_etabEnCours.Annee)) cbAnnee2.Items.Add(_etabEnCours.Annee);
                    cbAnnee2.Text = _etabEnCours.Annee.ToString();
                    // GetHashCode of an enum gives its underlying value, so a status of value 3
                    // shows list index 2; this and the GetValues lookup in
                    // EnregistrerEtablissement agree only while the enum values run 1 to 4 in the
                    // list's order.
                    cbStatut.SelectedIndex = _etabEnCours.StatutEtab.GetHashCode() - 1;
                    cbMCO.Checked = _etabEnCours.SanitaireMCO == true;
                    cbSSR.Checked = _etabEnCours.SanitaireSSR == true;
                    cbHAD.Checked = _etabEnCours.SanitaireHAD == true;
                    cbPSY.Checked = _etabEnCours.SanitairePSY == true;
                    cbEncMCO.Checked = _etabEnCours.EncMCO == true;
                    cbEncSSR.Checked = _etabEnCours.EncSSR == true;
                    cbEncHAD.Checked = _etabEnCours.EncHAD == true;
                    cbEnquetePsy.Checked = _etabEnCours.EnquetePsy == true;
                    cbAnnee2.Text = _etabEnCours.Annee.ToString();
                    if (Etat.TypeLogicel == Etat.EnumTypeLogicel.RTC)
                    {
                        
                        // Interdire modif 
                        edFiness.Enabled = false;
                        edRaisonSociale.Enabled = false;
                        cbAnnee2.Enabled = false;
                        lnkDuplicAnnee.Visible = false;

                        // The report link is enabled only when this Finess has the import report
                        // file, the same path lnkRapportIdent_LinkClicked opens.
                        lnkRapportIdent.Enabled = System.IO.File.Exists(Etat.CheminArcanh + "etab_" + _etabEnCours.Finess + "\\Fichiers\\ErreurImportParam.html");
                    }
                    else
                    {
                        // ENC : copie vers l'année suivante (ou vers l'année de travail), comme lnkDuplicAnnee_LinkClicked
                        lnkDuplicAnnee.Text = "Dupliquer l'établissement \r\npour " + (_etabEnCours.Annee == Etat.Annee ? Etat.Annee + 1 : Etat.Annee);
                        // Enabled is set after the year assignments because changing cbAnnee2
                        // raises cbAnnee_SelectedIndexChanged, which disables the link. Example:
                        // working year 2015 with a 2015 row offers 2016; a 2014 row offers 2015.
                        lnkDuplicAnnee.Enabled = true;
                    }
                }
                else
                {
                    edFiness.Text = "";
                    edRaisonSociale.Text = "";
                    // A blank row gets cleared fields and the working year, so a new establishment
                    // is saved for Etat.Annee.
                    cbAnnee2.Text = Etat.Annee.ToString();
                    cbStatut.SelectedIndex = -1;
                    cbStatut.Text = "";
                    cbMCO.Checked = false;
                    cbSSR.Checked = false;
                    cbHAD.Checked = false;
                    cbPSY.Checked = false;
                    cbEncMCO.Checked = false;
                    cbEncSSR.Checked = false;
                    cbEncHAD.Checked = false;
                    cbEnquetePsy.Checked = false;
                    lnkDuplicAnnee.Text = "Dupliquer l'établissement ...";
                    lnkDuplicAnnee.Enabled = false;
                    lnkRapportIdent.Enabled = false;
                }
                // Resetting ModifEnCours after the fill makes a just-displayed row count as
                // unchanged, so EnregistrerEtablissement skips it until something marks it
                // modified.
                Etat.ModifEnCours = false;
                _affichageEtablissement = false;
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "AfficherEtablissement");
            }
        }

        private void InitialiserColonnes()
        {
            try
            {
                // Guard so a later ChargerEcran call does not add the columns a second time.
                if (grEtablissements.Columns.Count == 0)
                {
                    DataGridViewTextBoxColumn colFiness = new DataGridViewTextBoxColumn();
                    colFiness.DataPropertyName = "Finess";
                    colFiness.HeaderText = "Finess";
                    colFiness.ReadOnly = true;
                    // Widths are percentages of the grid width plus one pixel; with the designer
                    // width of 680 and integer division they come to 82, 436, 62 and 75.
                    colFiness.Width = Convert.ToInt16(grEtablissements.Width * 12 / 100) + 1;
                    colFiness.SortMode = DataGridViewColumnSortMode.Automatic;
                    grEtablissements.Columns.Add(colFiness);


                    DataGridViewTextBoxColumn colRaisonSociale = new DataGridViewTextBoxColumn();
                    colRaisonSociale.DataPropertyName = "RaisonSociale";
                    colRaisonSociale.HeaderText = "Raison sociale";
                    colRaisonSociale.ReadOnly = true;
                    colRaisonSociale.Width = Convert.ToInt16(grEtablissements.Width * 64 / 100) + 1;
                    colRaisonSociale.SortMode = DataGridViewColumnSortMode.Automatic;
                    grEtablissements.Columns.Add(colRaisonSociale);

                    DataGridViewTextBoxColumn colAnnee = new DataGridViewTextBoxColumn();
                    colAnnee.DataPropertyName = "Annee";
                    colAnnee.HeaderText = "Année";
                    colAnnee.ReadOnly = true;
                    colAnnee.Width = Convert.ToInt16(grEtablissements.Width * 9 / 100) + 1;
                    colAnnee.SortMode = DataGridViewColumnSortMode.Automatic;
                    grEtablissements.Columns.Add(colAnnee);

                    // Read-only checkbox column bound to the item's EtabCourant property.
                    DataGridViewCheckBoxColumn colEtabCourant = new DataGridViewCheckBoxColumn();
                    colEtabCourant.DataPropertyName = "EtabCourant";
                    colEtabCourant.HeaderText = "Etablissement en cours";
                    colEtabCourant.ReadOnly = true;
                    colEtabCourant.Width = Convert.ToInt16(grEtablissements.Width * 11 / 100) + 1;
                    colEtabCourant.SortMode = DataGridViewColumnSortMode.Automatic;
                    grEtablissements.Columns.Add(colEtabCourant);

                }
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "InitialiserColonnes");
            }
        }

        private Boolean EnregistrerEtablissement(Boolean selectEtabCourant)
        {
            Boolean retour = false;
            try
            {
                // Saving happens only when edits are pending or no establishment is shown;
                // otherwise the call succeeds without touching the service.
                if (Etat.ModifEnCours || _etabEnCours == null)
                {
                    if (VerifierSaisie())
                    {
                        // si c'est un nouveau finess
                        if (_etabEnCours == null)
                        {
                            _etabEnCours = new EtablissementENC();
                        }
                        else if (!edFiness.Text.Equals(_etabEnCours.Finess))
                        {
                            // When the typed Finess differs from the stored one, the service
                            // changes it first and a refusal stops the save with focus on the
                            // Finess box; a new row also takes this path, its stored Finess being
                            // empty.
                            if (!_etabSrv.ModifierFiness(edFiness.Text, _etabEnCours))
                            {
                                edFiness.Focus();
                                return false;
                            }                            
                        }

                        _etabEnCours.Finess = edFiness.Text;
                        _etabEnCours.RaisonSociale = edRaisonSociale.Text;
                        _etabEnCours.Annee = Convert.ToInt32(cbAnnee2.Text);
                        // The status is the enum value at the selected list position;
                        // VerifierSaisie has already required an index of 0 or more.
                        _etabEnCours.StatutEtab = (EtablissementENC.EnumStatutEtab)EtablissementENC.EnumStatutEtab.GetValues(typeof(EtablissementENC.EnumStatutEtab)).GetValue(cbStatut.SelectedIndex);
                        _etabEnCours.SanitaireMCO = cbMCO.Checked;
                        _etabEnCours.SanitaireSSR = cbSSR.Checked;
                        _etabEnCours.SanitaireHAD = cbHAD.Checked;
                        _etabEnCours.SanitairePSY = cbPSY.Checked;
                        _etabEnCours.EncMCO = cbEncMCO.Checked;
                        _etabEnCours.EncSSR = cbEncSSR.Checked;
                        _etabEnCours.EncHAD = cbEncHAD.Checked;
                        _etabEnCours.EnquetePsy = cbEnquetePsy.Checked;
                        _etabEnCours.TypeLogiciel = Etat.TypeLogicel;
                        // When the object came from the grid it is the bound item itself, so after
                        // saving the grid only needs Refresh to show the new values.
                        _etabSrv.Enregistrer(_etabEnCours);
                        Etat.ModifEnCours = false;

                        // On the first save the id is taken from the service's last sequence, so
                        // later saves and deletions address the stored record.
                        if (_etabEnCours.Id == -1)
                            _etabEnCours.Id = _etabSrv.DerniereSequence();
                        grEtablissements.Refresh();
                        if (selectEtabCourant)
                        {
                            SelectionnerEtablissement();
                        }

                        // Redisplaying reloads the controls from the saved object and clears
                        // ModifEnCours again.
                        AfficherEtablissement();
                        retour = true;
                    }
                }
                else
                    retour = true;
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "EnregistrerEtablissement");
            }
            return retour;
        }

        private void SelectionnerEtablissement()
        {
            Boolean selection = false;

            // Only a current row whose index falls inside _listeEtab is considered.
            if (grEtablissements.CurrentRow != null && grEtablissements.CurrentRow.Index < _listeEtab.Count)
            {
                if (grEtablissements.CurrentRow == null)
                {
                    Etat.Etablissement = null;
                }
                else if (grEtablissements.CurrentRow.Index < _listeEtab.Count)
                {
                    // A row with a Finess becomes the global current establishment and its key is
                    // persisted as Finess_Year, e.g. 750000001_2015; a blank row leaves
                    // Etat.Etablissement unchanged.
                    if (_listeEtab[grEtablissements.CurrentRow.Index].Finess != "")
                    {
                        Etat.Etablissement = _listeEtab[grEtablissements.CurrentRow.Index];
                        new ParamSrv().EnregistrerFinessEtabCourant(Etat.Etablissement.Finess + "_" + Etat.Etablissement.Annee);
                        selection = true;
                    }
                    // The main form is notified in both cases, with whether more than one row
                    // exists, and the grid repaints so the EtabCourant column is redrawn.
                    selection = true;
                }
                if (selection)
                {
                    (this.ParentForm as frmPrincipale).SelectionEtablissement(_listeEtab.Count > 1);
                    grEtablissements.Refresh();
                }
            }
        }

        #endregion

        #region Evenements

        
        private void btAjouter_Click(object sender, EventArgs e)
        {
            try
            {
                Ajouter();
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError(this.Text, ex.Message);
            }
        }

        private void btSupprimer_Click(object sender, EventArgs e)
        {
            try
            {
                Supprimer();
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError(this.Text, ex.Message);
            }
        }

        private void btValider_Click(object sender, EventArgs e)
        {
            try
            {
                // Only pending edits are saved; success also makes the row current through
                // EnregistrerSaisie and shows a confirmation tooltip anchored on the hidden
                // lblInfoBulle.
                if (Etat.ModifEnCours)
                {
                    if (EnregistrerSaisie())
                    {
                        Etat.ModifEnCours = false;
                        MessageEnc.MesssageToolTip(string.Empty, "Données enregistrées avec succès", this.lblInfoBulle);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError(this.Text, ex.Message);
            }
        }

        private void btAnnuler_Click(object sender, EventArgs e)
        {
            try
            {
                // A saved row is redisplayed from its stored values, dropping the edits; an
                // unsaved placeholder goes through Supprimer, which removes it only if other rows
                // remain.
                if (_etabEnCours != null && grEtablissements.CurrentRow.Cells[0].Value.ToString() != string.Empty)
                {
                    AfficherEtablissement();
                }
                else
                {
                    Supprimer();
                }
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError(this.Text, ex.Message);
            }
        }

        private void grEtablissements_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                // Acts only when not re-entered, the control is visible and the grid has focus, so
                // row changes made from code while another control has focus are not intercepted.
                if (!_validating && this.Visible && grEtablissements.Focused)
                {
                    _validating = true;
                    try
                    {
                        if (Etat.ModifEnCours)
                        {
                            if (MessageEnc.MessageAsk(string.Empty, "Voulez vous enregistrer la saisie en cours"))
                            {
                                // A failed save cancels the row change, keeping the user on the
                                // row with the error.
                                e.Cancel = !EnregistrerSaisie();
                            }
                            else
                            {
                                // supprimer la ligne si c'est une nouvelle
                                if (_listeEtab[grEtablissements.CurrentRow.Index].Finess == string.Empty)
                                {
                                    // After a declined save an unsaved new row is removed from the
                                    // bound list and the move cancelled; a saved row lets the move
                                    // go on and its edits are dropped when the next row is
                                    // displayed.
                                    _listeEtab.RemoveAt(grEtablissements.CurrentRow.Index);
                                    e.Cancel = true;
                                }
                            }
                        }
                        else
                        {
                            // supprimer la ligne si c'est une nouvelle
                            if (_listeEtab[grEtablissements.CurrentRow.Index].Finess == string.Empty)
                            {
                                // With no pending edits, a blank new row is discarded the same way
                                // when the user leaves it.
                                _listeEtab.RemoveAt(grEtablissements.CurrentRow.Index);
                                e.Cancel = true;
                            }
                        }
                    }
                    finally
                    {
                        // Cleared in finally so an exception during the save does not leave the
                        // handler switched off.
                        _validating = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError(this.Text, ex.Message);
            }
        }

        private void grEtablissements_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Every selection change, from the user or from code, redisplays the row and
                // resets ModifEnCours.
                AfficherEtablissement();
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError(this.Text, ex.Message);
            }
        }

        private void grEtablissements_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                if (grEtablissements.CurrentRow != null)
                {
                    // Double-click makes the row current without saving it, through the
                    // null-sender path.
                    btSelection_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError(this.Text, ex.Message);
            }
        }

        private void grEtablissements_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Sorts descending unless the grid is currently sorted ascending.
                if (grEtablissements.SortOrder != SortOrder.Ascending)
                    grEtablissements.Sort(grEtablissements.Columns[e.ColumnIndex], ListSortDirection.Descending);
                else
                    grEtablissements.Sort(grEtablissements.Columns[e.ColumnIndex], ListSortDirection.Ascending);
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError(this.Text, ex.Message);
            }
        }

        private void btSelection_Click(Object sender, EventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    // A button click marks the screen modified so EnregistrerEtablissement
                    // validates and saves even an unchanged row before it becomes current; a null
                    // sender, from Load or a double-click, only selects.
                    Etat.ModifEnCours = true; // pour enregistrer la saisie
                    if (EnregistrerEtablissement(false))
                    {                        
                        SelectionnerEtablissement();
                    }
                }
                else
                {
                    SelectionnerEtablissement();
                }
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError(this.Text, ex.Message);
            }
        }


        /// <summary>
        /// Duplication de l'établissement pour l'année suivante
        /// </summary>
        private void lnkDuplicAnnee_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Same target year as the link text built in AfficherEtablissement.
                int anneeDuplication = _etabEnCours.Annee == Etat.Annee ? Etat.Annee + 1 : Etat.Annee;

                // The copy returned by the service becomes the current establishment, so
                // ChargerListeEtab positions on it by Finess and year and
                // SelectionnerEtablissement then persists it.
                Etat.Etablissement = _etabSrv.DupliquerEtablissement(_etabEnCours, anneeDuplication);
                MessageEnc.MessageInfo("Dupliquer l'établissement", "La copie de l'établissement pour l'année " + anneeDuplication + " a été réalisé avec succès.");

                ChargerListeEtab();
                SelectionnerEtablissement();
                grEtablissements.Refresh();
                Etat.ModifEnCours = false;
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError(this.Text, ex.Message);
            }
        }

        private void cbAnnee_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any year change disables duplication until AfficherEtablissement re-enables it for a
            // displayed ENC row.
            lnkDuplicAnnee.Enabled = false;
        }

        private void cbStatut_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void lnkRapportIdent_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Opens the import report of the displayed Finess in a modal viewer; errors go to
                // AfficherErreur instead of MessageEnc.
                frmReportView f = new frmReportView()
                {
                    ModuleRapport = frmReportView.Module.RapportImport,
                    RepertoireTravail = Etat.CheminEtablissement + @"\",
                    Nomfichierhtml = Etat.CheminArcanh + "etab_" + _etabEnCours.Finess + "\\Fichiers" + @"\ErreurImportParam.html",
                    NomDataTable = "ERREUR",
                    TitreFenetre = "Résultat de l'import du paramétrage"
                };
                f.ShowDialog();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Lien vers e-RTC
        /// </summary>
        private void lnkERTC_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {            
            // Opens the e-RTC site with the system's default handler for web addresses.
            Process.Start("https://ertc.example/");
        }

        #endregion
    }
}
