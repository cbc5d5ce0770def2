/*
 * Manages the medico-technical sections (SAMT) of the current establishment. A read-only grid is
 * bound to _listeSAMT, which SAMT_Srv loads, and a detail panel edits the item at
 * grSAMT.CurrentRow.Index, so grid row order and list order must stay the same. The code treats a
 * row whose first cell (Code SA) is empty as the single unsaved row, which Ajouter appends with Id
 * -1. Saving runs VerifierSaisie first, then copies the panel into the list item and persists it.
 * The edCodeSA lookup matches the typed code, prefixed by the fixed root in tbRacine, against the
 * official labels. Etat.ModifEnCours marks pending edits and _validating blocks re-entrant
 * handlers while the form is filled in code.
 */
namespace Quatevia.Arcanh
{
    using System;
    using System.Collections.Generic;

    using System.IO ;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Configuration;

    
    using Quatevia.ArcanhBase.Common;
    using Quatevia.ArcanhBase.Domaine;
    using Quatevia.ArcanhBase.Service.ImportFichier;
    using Quatevia.Outils.Forms;
    using Quatevia.ArcanhBase.IHM;

    using Quatevia.Arcanh.Domaine;
    using Quatevia.Arcanh.Service;
    using SpreadsheetGear;
    using System.Reflection;

    public partial class ucSAMT : cadreBase
    {
        /// <summary>
        /// Replaced wholesale by each ChargerListeSAMT call. Every handler reads the edited item by
        /// the grid's current row index, so a list whose order differs from the grid would edit the
        /// wrong section.
        /// </summary>
        private QuateviaList<Quatevia.Arcanh.Domaine.SAMT> _listeSAMT ;
        /// <summary>
        /// Columns for the edCodeSA lookup balloon. InitialiserColonnes fills them once and
        /// edCodeSA_RequireData hands them over. Their order (Code, Libelle, NatureUoENC) is relied
        /// on by position in edCodeSA_RequireSelection.
        /// </summary>
        private List<DataGridViewColumn> _colonnesRecherche = new List<DataGridViewColumn>();
        private SAMT_Srv _saSrv = new SAMT_Srv();
        /// <summary>
        /// Set while AfficherSAMT fills the controls and while grSAMT_RowValidating runs. It makes
        /// edCodeSA_RequireData and a nested RowValidating do nothing during those steps.
        /// </summary>
        private bool _validating = false;

        public ucSAMT()
        {
            try
            { 
                InitializeComponent();
                GererEtatModif(this);

                this.Text = "Sections médico-techniques";
                this.lblTitre.Text = this.Text;

                ToolTip toolTip1 = new ToolTip();
                toolTip1.SetToolTip(this.btValider, "Enregistre les modifications en cours");
                toolTip1.SetToolTip(this.btAnnuler, "Annule les modifications en cours");

                // Loading can set controls and add a blank row, so the modification flag is
                // cleared after the load. A freshly opened screen then has no pending change.
                ChargerEcran();

                Etat.ModifEnCours = false;
            }
            catch (Exception ex)
            {
                // Errors are displayed instead of thrown, so the control is still created even
                // when loading fails.
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// MAJ variable ModifEnCours au changement du contenu du controle
        /// </summary>
        /// <param name="sender">controle envoyant l'evenement</param>
        /// <param name="e">arguments de l'evenement</param>
        private void controle_Changed(object sender, EventArgs e)
        {
            // Any content change counts as a pending edit. grSAMT_RowValidating reads this flag to
            // offer a save before the user leaves the row.
            Etat.ModifEnCours = true ;
        }

        /// <summary>
        /// Chargement de l'ecran
        /// </summary>
        public override void ChargerEcran()
        {
            try
            {
                // Columns must exist before binding, because ChargerListeSAMT turns off
                // AutoGenerateColumns and sorts on column 0.
                InitialiserColonnes();
                if (Etat.Etablissement != null)
                {
                    // Fixed root of every SA code. A stored RacineSA is this root followed by the
                    // edCodeSA text, e.g. "93" + "12" = "9312".
                    tbRacine.Text = "93";

                    if (Etat.Etablissement != null)
                    {
                        ChargerListeSAMT();
                    }

                }
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Enregistrement de la saisie en cours
        /// </summary>
        /// <returns>true si enregistrement ok</returns>
        public override bool EnregistrerSaisie()
        {
            try
            {
                // With no current row there is nothing to save. Returning true lets callers such
                // as Ajouter and btAjouter_Click carry on.
                if(this.grSAMT.CurrentRow != null)
                {
                    // VerifierSaisie shows its own message and returns false on the first failed
                    // rule. The list item is left untouched in that case.
                    if (VerifierSaisie())
                    {
                        // The panel values are written into the list object itself, so the grid
                        // shows them after the Refresh below without reloading.
                        SAMT saSaisi = _listeSAMT[grSAMT.CurrentRow.Index];

                        saSaisi.IdEtab = Etat.Etablissement.Id;
                        // The root is joined to the untrimmed code text, e.g. "93" + "12" gives
                        // RacineSA "9312".
                        saSaisi.RacineSA = tbRacine.Text + edCodeSA.Text;
                        saSaisi.SuffixeSaisi = this.edSuffixe.Text.Trim();
                        saSaisi.LibelleSaisi = edLibelleSaisi.Text;

                        // The unit nature saved is always the ENC one, read again from the
                        // official code at save time.
                        saSaisi.NatureUO = this.RechercherLibelleOfficiel().NatureUoENC;

                        //----enregistrer le type SAMT
                        if (this.rbAmbulatoire.Checked)
                        {
                            // A type only changes when a radio is checked. VerifierSaisie refuses
                            // to save when none of the three is checked, so one of these branches
                            // always applies here.
                            saSaisi.TypeSAMT = SAMT.EnumTypeSAMT.Ambulatoire ;
                        }
                        else if (this.rbNonAmbulatoire.Checked)
                        {
                            saSaisi.TypeSAMT = SAMT.EnumTypeSAMT.NonAmbulatoire;
                        }
                        else if (this.rbNonConcerne.Checked)
                        {
                            saSaisi.TypeSAMT = SAMT.EnumTypeSAMT.NonConcerne;
                        }
                        //----enregistrer le mode SAMT
                        if (this.rbInterne.Checked)
                        {
                            // Sous-traitance and Groupement are stored as distinct modes, although
                            // the caps in VerifierSaisie count them together.
                            saSaisi.ModeSAMT = SAMT.EnumModeSAMT.Interne;
                        }
                        else if (rbSousTraitance.Checked)
                        {
                            saSaisi.ModeSAMT = SAMT.EnumModeSAMT.SousTraitance;
                        }
                        else if (rbGroupement.Checked)
                        {
                            saSaisi.ModeSAMT = SAMT.EnumModeSAMT.Groupement;
                        }

                        _saSrv.Enregistrer(saSaisi);
                        // Id -1 marks a new item. After the insert, the Id is read back from the
                        // last database sequence. From then on AfficherSAMT shows the item instead
                        // of a blank form, and VerifierSaisie treats it as existing (Id > 0).
                        if (saSaisi.Id == -1)
                        {
                            //------recherche de l'Id donné à la BD
                            saSaisi.Id = _saSrv.DerniereSequence();
                        
                        }

                        // Repaints the grid so the edited object's new values appear in its row.
                        grSAMT.Refresh();

                        Etat.ModifEnCours = false;

                        return (true);
                    }

                    return (false);
                }
                else
                {
                    return (true);
                }
            }
            catch (Exception ex)
            {
                // Failures are rethrown wrapped with the method name. Click handlers catch and
                // display them.
                throw new ArcanhException(ex, "EnregistrerSaisie");
            }
        }

        /// <summary>
        /// Verification de la saisie en cours
        /// </summary>
        /// <returns></returns>
        public override bool VerifierSaisie()
        {
            // True when the code being saved belongs to the Dialyse/Radiothérapie/Urgence (SMUR)
            // family. It selects the 50-section cap instead of the per-mode caps.
            bool bSAMTDialyRadioUrge ;

            try
            {
                bSAMTDialyRadioUrge = false;
                bool bAvecEnregInitial = false;

                // An empty code in the last grid row means the unsaved row added by Ajouter is
                // present, i.e. this is an addition. The flag changes both which rows are counted
                // and the cap thresholds below.
                if (grSAMT.Rows.Count > 0 && grSAMT.Rows[grSAMT.Rows.Count - 1].Cells[0].Value.ToString() == string.Empty)
                {
                    bAvecEnregInitial = true;
                }

                if (grSAMT.CurrentRow != null)
                {
                    // The code is trimmed here, so "12 " is validated as "9312".
                    string racineSAEdit = tbRacine.Text + this.edCodeSA.Text.Trim();

                    //----controle du code SA (saisie/selection)
                    if (this.edCodeSA.Text.Length == 0)
                    {
                        // Each message is shown as a tooltip on the control to correct, and the
                        // method stops at the first failure.
                        MessageEnc.MesssageToolTip(string.Empty, "Le code SAMT est manquant", this.edCodeSA);
                        return false;
                    }

                    bool BCodeSAValide = false;
                    // The code must equal an official code exactly. Prefix matches, as used by the
                    // lookup, are not enough.
                    foreach (LibelleOfficiel libOff in _saSrv.ObtenirLibellesSA())
                    {
                        if (racineSAEdit == libOff.Code)
                        {
                            BCodeSAValide = true;

                            //----controle de compatibilité avec saMT existante
                            SAMT saTest = new SAMT();
                            // A throw-away SAMT is built only to use its family tests on the
                            // official code.
                            saTest.RacineSA = libOff.Code;
                            // bSAMTDialyRadioUrge is set when the official code falls in the Dialyse/Radio/Urgence
                            // family. It decides which cap applies further down: the 50-section
                            // cap, or the mode caps of 100 and 20.
                            if (saTest.EstSAMT_DialsyeOURadioT || saTest.EstSAMT_SMUR)
                            {
                                bSAMTDialyRadioUrge = true;
                            }
                        }
                    }
                    // No official code matched, so the entry is refused.
                    if (!BCodeSAValide)
                    {
                        MessageEnc.MesssageToolTip(string.Empty, "Le code SAMT est invalide", this.edCodeSA);
                        return false;
                    }

                    //----controle du suffixe
                    int intTestSuffixe = 0;
                    // The suffix is optional. When present it must parse as an int, so "01" passes
                    // and "A1" is refused.
                    if (edSuffixe.Text.Length > 0 && !int.TryParse(edSuffixe.Text, out intTestSuffixe))
                    {
                        MessageEnc.MesssageToolTip(string.Empty, "Le suffixe est incorrect", this.edSuffixe);
                        return false;
                    }

                    //----controle le doublement du code et du suffixe
                    int intIndSamt = 0;
                    // Duplicate check on code plus suffix. Each item's CodeSASaisi is compared,
                    // trimmed and lowercased, with root + code + suffix, e.g. "93" + "12" + "01" =
                    // "931201". The item at the edited row's own index is skipped, so saving an
                    // unchanged entry does not count as a duplicate.
                    foreach (SAMT saTest in _listeSAMT)
                    {
                        racineSAEdit = tbRacine.Text + this.edCodeSA.Text.Trim() + this.edSuffixe.Text;
                        if (saTest.CodeSASaisi.Trim().ToLower().Equals(racineSAEdit) && grSAMT.CurrentRow.Index != intIndSamt)
                        {
                            MessageEnc.MesssageToolTip(string.Empty, "Cette SAMT existe déjà", this.edCodeSA);
                            return false;
                        }

                        intIndSamt++;
                    }

                    //----controle de la saisie du libelle
                    if (edLibelleSaisi.Text.Trim().Length == 0)
                    {
                        // Blank or whitespace-only labels are refused.
                        MessageEnc.MesssageToolTip(string.Empty, "Le libellé saisi est obligatoire", this.edLibelleSaisi);
                        return false;
                    }

                    //----controle saisie du type
                    if (!this.rbAmbulatoire.Checked && !this.rbNonAmbulatoire.Checked && !this.rbNonConcerne.Checked)
                    {
                        // The blank form pre-checks NonAmbulatoire, so this mostly catches a form
                        // filled from an item whose stored type matches none of the three.
                        MessageEnc.MesssageToolTip(string.Empty, "Type de la SAMT obligatoire", this.rbNonAmbulatoire);
                        return false;
                    }

                    //----controle du mode de fonctionnement de la SA
                    if (!this.rbInterne.Checked && !this.rbSousTraitance.Checked && !this.rbGroupement.Checked)
                    {
                        // The blank form checks no mode, so a new entry is blocked here until the
                        // user picks one.
                        MessageEnc.MesssageToolTip(string.Empty, "Mode de fonctionnement de la SAMT obligatoire", this.rbInterne);
                        return false;
                    }

                    //----Verifier si le code SA a changé dans le cas d'une modif ou si le mode de fonctionnement a changé
                    SAMT saEdit = _listeSAMT[grSAMT.CurrentRow.Index];
                    // Only saved items (positive Id) get the data-loss warnings. A new item with
                    // Id -1 skips them.
                    if (saEdit.Id > 0)
                    {
                        if (!(tbRacine.Text + edCodeSA.Text).Equals(saEdit.RacineSA) 
                            || !this.edSuffixe.Text.Trim().Equals(saEdit.SuffixeSaisi))
                        {
                            // A change of code or suffix on a saved section asks for confirmation
                            // first. If that happens, the mode-change warning below is not shown.
                            if (!MessageEnc.MessageAsk("Modification du code SA", "La modification du code SA entrainera la perte de ses données déjà saisies dans le classeur.\nVoulez-vous continuer ?"))
                            {
                                return (false);
                            }
                        }
                        //----prevenir si on modifie le mode pour perdre les données
                        else if ((saEdit.ModeSAMT == SAMT.EnumModeSAMT.Interne && (this.rbSousTraitance.Checked || this.rbGroupement.Checked))
                            || ((saEdit.ModeSAMT == SAMT.EnumModeSAMT.SousTraitance || saEdit.ModeSAMT == SAMT.EnumModeSAMT.Groupement) && this.rbInterne.Checked))

                        {
                            // Only a switch between Interne and the other two modes warns. Moving
                            // between Sous-traitance and Groupement asks nothing.
                            if (!MessageEnc.MessageAsk("Modification du mode de fonctionnement", "La modification du mode de fonctionnement entrainera la perte des données de la SAMT déjà saisies dans le classeur.\nVoulez-vous continuer ?"))
                            {
                                return (false);
                            }
                        }
                    }

                    //----controle du nombre de SAMT paramétrées
                    int intNbSAMTDialyRadioUrge = 0;
                    int intNbSAMTInterne = 0;
                    int intNbSAMTSousTrait = 0;

                    foreach (SAMT saTest in _listeSAMT)
                    {
                        // When adding, every item whose RacineSA is not empty is counted, which
                        // leaves out the blank row. When editing, the edited section is left out
                        // by its CodeSASaisi and added back below with its new code and mode.
                        if ((bAvecEnregInitial && saTest.RacineSA != string.Empty)
                            || (!bAvecEnregInitial && saTest.CodeSASaisi != saEdit.CodeSASaisi))
                        {
                            if (saTest.EstSAMT_DialsyeOURadioT || saTest.EstSAMT_SMUR)
                            {
                                intNbSAMTDialyRadioUrge ++;
                            }
                            else if (saTest.ModeSAMT == SAMT.EnumModeSAMT.Interne)
                            {
                                intNbSAMTInterne++;
                            }
                            else
                            {
                                intNbSAMTSousTrait++;
                            }
                        }
                    }
                    // The edited section is counted again using the values in the panel, so a
                    // change of code family or mode moves it into the right bucket.
                    if (!bAvecEnregInitial)
                    {
                        // Temporary item used only to test the code family of the panel values.
                        SAMT saNew = new SAMT();
                        saNew.RacineSA = tbRacine.Text + this.edCodeSA.Text.Trim();

                        if (saNew.EstSAMT_DialsyeOURadioT || saNew.EstSAMT_SMUR)
                        {
                            intNbSAMTDialyRadioUrge++;
                        }
                        else if (this.rbInterne.Checked)
                        {
                            intNbSAMTInterne++;
                        }
                        else
                        {
                            intNbSAMTSousTrait++;
                        }
                    }
                    // The cap follows the family of the code being saved, not of the stored one.
                    if (bSAMTDialyRadioUrge)
                    {
                        // Adding: 50 family sections already saved gives 50 >= 50, so the addition
                        // is refused. Editing: 49 others plus the edited one gives 50 >= 51, which
                        // is false, so the edit of an existing 50th section is allowed.
                        if (intNbSAMTDialyRadioUrge >= 50 + (bAvecEnregInitial ? 0 : 1))
                        {
                            MessageEnc.MessageInfo("Ajout SAMT Impossible", "Vous avez déjà saisi " + 50.ToString() + " SAMT de type « Radiothérapie / Dialyse / Urgence », vous ne pouvez plus en ajouter");
                            return (false);
                        }
                    }
                    else
                    {
                        // Interne sections outside the family are capped at 100. The extra +1 when
                        // editing works as in the family case.
                        if (this.rbInterne.Checked)
                        {
                            //----controle sur nb SAMT interne
                            if (intNbSAMTInterne >= 100 + (bAvecEnregInitial ? 0 : 1))
                            {
                                MessageEnc.MessageInfo("Ajout SAMT Impossible", "Vous avez déjà saisi " + 100.ToString() + " SAMT hors « Radiothérapie / Dialyse / Urgence » en mode Interne, vous ne pouvez plus en ajouter");
                                return (false);
                            }
                        }
                        // Sous-traitance and Groupement share one cap of 20, since both were
                        // counted in intNbSAMTSousTrait.
                        if (this.rbSousTraitance.Checked || this.rbGroupement.Checked)
                        {
                            //----controle sur nb SAMT hors interne
                            if (intNbSAMTSousTrait >= 20 + (bAvecEnregInitial ? 0 : 1))
                            {
                                MessageEnc.MessageInfo("Ajout SAMT Impossible", "Vous avez déjà saisi " + 20.ToString() + " SAMT hors « Radiothérapie / Dialyse / Urgence » en mode Sous-traitance / Groupement, vous ne pouvez plus en ajouter");
                                return (false);
                            }
                        }
                    }
                }

                // Also reached when there is no current row, so an empty grid always passes.
                return (true);

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "VerifierSaisie");
            }
        }

        /// <summary>
        /// Ajout d'une SAMT
        /// </summary>
        /// <returns>true si ajout OK</returns>
        public override bool Ajouter()
        {
            try
            {
                // Global cap from the service. The check is an exact match on the list count,
                // which includes any unsaved row.
                int intNBMax = SAMT_Srv.NB_MAX_SA;
                if (_listeSAMT.Count == intNBMax)
                {
                    MessageEnc.MessageInfo("Ajout SAMT impossible", "Vous avez déjà saisi " + intNBMax.ToString() + " SAMT, vous ne pouvez plus en ajouter.");
                    return (false);
                }

                // A blank row already waits at the end of the grid, so a second one is not added.
                if (this.grSAMT.Rows.Count > 0 && grSAMT.Rows[grSAMT.Rows.Count - 1].Cells[0].Value.ToString() == string.Empty)
                {
                    return (false);
                }

                // The current entry is saved first. If it fails validation, no row is added and
                // the user stays on it.
                if (!EnregistrerSaisie())
                {
                    return (false);
                }

                Quatevia.Arcanh.Domaine.SAMT saNew = new Quatevia.Arcanh.Domaine.SAMT();
                // Id -1 is the new-item marker that AfficherSAMT, VerifierSaisie and
                // EnregistrerSaisie check.
                saNew.Id = -1;
                _listeSAMT.Add(saNew);
                // Clearing and resetting the DataSource rebinds the grid so the appended item gets
                // a row.
                grSAMT.DataSource = null;
                grSAMT.DataSource = _listeSAMT;
                // Makes the new last row current so the row index points at the new item.
                grSAMT.CurrentCell = grSAMT.Rows[grSAMT.Rows.Count - 1].Cells[0];

                // Called directly so the blank form with its defaults is shown for the new item.
                AfficherSAMT();
                this.edCodeSA.Focus();

                return (true);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Ajouter");
            }
        }

        /// <summary>
        /// Supprimer la SAMT courante
        /// </summary>
        /// <returns>true si suppression ok</returns>
        public override bool Supprimer()
        {
            bool bRC = false;

            try
            {
                // Without a current row nothing is deleted and the method returns false.
                if (grSAMT.CurrentRow != null)
                {
                    //-----le cas d'un enreg déjà sauv, on efface l'enreg sauvegardé
                    if (grSAMT.CurrentRow.Cells[0].Value.ToString() != string.Empty)
                    {
                        if (MessageEnc.MessageAsk(this.Text, "Etes vous certain de vouloir supprimer cette SAMT ?"))
                        {
                            _saSrv.SupprimerParId(_listeSAMT[grSAMT.CurrentRow.Index].Id);
                            grSAMT.Rows.RemoveAt(grSAMT.CurrentRow.Index);
                            // Reloading keeps list and grid in the same order. If the list is now
                            // empty, ChargerListeSAMT adds a blank row.
                            ChargerListeSAMT();

                            bRC = true;
                        }
                    }
                    //----on supprime simplement la saisie non encore enregistree
                    else
                    {
                        // The unsaved row is only removed from the grid. No service call is
                        // needed.
                        grSAMT.Rows.RemoveAt(grSAMT.CurrentRow.Index);
                        if (grSAMT.CurrentRow != null)
                        {
                            grSAMT.CurrentRow.Selected = true;
                        }
                        else
                        {
                            // The grid is empty after removing the last row, so a fresh blank row
                            // is added and the form always has something to edit.
                            Ajouter();
                        }
                        bRC = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Supprimer");
            }

            // Stays false when the user declines the confirmation or no row is selected.
            return (bRC);
        }

        /// <summary>
        /// Chargement de la liste des SAMT
        /// </summary>
        private void ChargerListeSAMT()
        {
            try
            {
                // Loads all sections from the service, replacing the list that handlers index
                // into.
                _listeSAMT = _saSrv.ObtenirLesSAMT();

                // Only the four columns built in InitialiserColonnes are shown, not one per
                // property of SAMT.
                grSAMT.AutoGenerateColumns = false;

                grSAMT.DataSource = _listeSAMT;

                if (_listeSAMT.Count > 0)
                {
                    // Sorts on the Code SA column and makes the first row current, which triggers
                    // the detail display through SelectionChanged.
                    grSAMT.Sort(grSAMT.Columns[0], System.ComponentModel.ListSortDirection.Ascending);

                    grSAMT.CurrentCell = grSAMT.Rows[0].Cells[0];
                }
                else
                {
                    // With no sections, Ajouter succeeds: the count is below the cap, there is no
                    // last row and no current row to save. The user starts on a blank entry row.
                    this.Ajouter();
                }
            }
            catch (Exception ex)
            {
                TraiterErreur(ex, "ChargerListeSAMT");
            }
        }

        /// <summary>
        /// Initialiser les colonnes des résultats de la liste
        /// </summary>
        private void InitialiserColonnes()
        {
            try
            {
                #region colonnes resultat

                // Built once only. Without this guard, a second ChargerEcran would add the grid
                // columns and the lookup columns again.
                if (this.grSAMT.Columns.Count == 0)
                {
                    DataGridViewTextBoxColumn col;
                    col = new DataGridViewTextBoxColumn();
                    col.HeaderText = "Code SA";
                    col.DataPropertyName = "CodeSASaisi";
                    // Widths are shares of the grid width. With the designer width of 738:
                    // 7380/100 = 73 + 1 = 74, then 424 (57.5%), 118 (16%) and 100 (13.5%). The 10%
                    // and 16% use integer division, while the decimal shares are rounded by
                    // Convert.ToInt16.
                    col.Width = Convert.ToInt16(grSAMT.Width * 10 / 100) + 1;
                    col.SortMode = DataGridViewColumnSortMode.Automatic;
                    grSAMT.Columns.Add(col);

                    col = new DataGridViewTextBoxColumn();
                    col.HeaderText = "Libellé ";
                    col.DataPropertyName = "LibelleSaisi";
                    col.Width = Convert.ToInt16(grSAMT.Width * 57.5 / 100); 
                    col.SortMode = DataGridViewColumnSortMode.Automatic;
                    this.grSAMT.Columns.Add(col);

                    col = new DataGridViewTextBoxColumn();
                    col.HeaderText = "Nature d'UO";
                    col.DataPropertyName = "NatureUO";
                    col.Width = Convert.ToInt16(grSAMT.Width * 16 / 100);
                    col.SortMode = DataGridViewColumnSortMode.Automatic;
                    this.grSAMT.Columns.Add(col);

                    col = new DataGridViewTextBoxColumn();
                    col.HeaderText = "Mode de fonctionnement";
                    col.DataPropertyName = "ModeSAMT_Affichage";
                    col.Width = Convert.ToInt16(grSAMT.Width * 13.5 / 100);
                    col.SortMode = DataGridViewColumnSortMode.Automatic;
                    this.grSAMT.Columns.Add(col);

                    // Widened so the three lookup columns (80 + 345 + 140 = 565 pixels) fit in the
                    // balloon.
                    edCodeSA.BalloonSize = new Size(600, 200);

                    DataGridViewTextBoxColumn colonne;

                    // These bind to the LibelleOfficiel list returned by
                    // RechercherListeLibelleOfficiel. edCodeSA_RequireSelection reads cells 0, 1
                    // and 2 as code, label and ENC nature.
                    colonne = new DataGridViewTextBoxColumn();
                    colonne.HeaderText = "Code SA";
                    colonne.DataPropertyName = "Code";
                    colonne.Width = 80;
                    colonne.SortMode = DataGridViewColumnSortMode.NotSortable;
                    _colonnesRecherche.Add(colonne);

                    colonne = new DataGridViewTextBoxColumn();
                    colonne.HeaderText = "Libellé";
                    colonne.DataPropertyName = "Libelle";
                    colonne.Width = 345;
                    colonne.SortMode = DataGridViewColumnSortMode.NotSortable;
                    _colonnesRecherche.Add(colonne);

                    colonne = new DataGridViewTextBoxColumn();
                    colonne.HeaderText = "Nature d'UO";
                    colonne.DataPropertyName = "NatureUoENC";
                    colonne.Width = 140;
                    colonne.SortMode = DataGridViewColumnSortMode.NotSortable;
                    _colonnesRecherche.Add(colonne);

                }
                #endregion

            }
            catch (Exception ex)
            {
                TraiterErreur(ex, "InitialiserColonnes");
            }
        }

        /// <summary>
        /// Affichage du détail SAMT
        /// </summary>
        private void AfficherSAMT()
        {
            try
            {
                // Null when no row is current or the list is empty. Both cases show the blank
                // form.
                SAMT samt = grSAMT.CurrentRow == null || _listeSAMT.Count == 0 ? null : _listeSAMT[grSAMT.CurrentRow.Index];

                // Filling the controls would otherwise fire the lookup search and the row
                // validation.
                _validating = true;

                // A new item shows a blank form. Checking NonAmbulatoire clears the other type
                // radios in the same group box, and no mode is pre-selected.
                if (samt == null || samt.Id == -1)
                {
                    this.edCodeSA.Text = "";
                    this.edSuffixe.Text = "";
                    this.edLibelleSaisi.Text = "";
                    this.edLibelleOfficiel.Text = "";
                    this.rbAmbulatoire.Checked = false;
                    this.rbNonAmbulatoire.Checked = true;
                    this.rbInterne.Checked = false;
                    this.rbSousTraitance.Checked = false;
                    this.rbGroupement.Checked = false;
                    tbNatureUO.Text = "";
                }
                else
                {
                    // The root prefix is stripped, e.g. RacineSA "9312" minus "93" shows "12".
                    // This assumes every stored RacineSA starts with the root.
                    this.edCodeSA.Text = samt.RacineSA.Remove(0, this.tbRacine.Text.Length);
                    this.edSuffixe.Text = samt.SuffixeSaisi;
                    this.edLibelleSaisi.Text = samt.LibelleSaisi;
                    // A stored code no longer in the official list shows an empty official label.
                    this.edLibelleOfficiel.Text = this.RechercherLibelleOfficiel()?.Libelle;
                    // Uses the ENC nature whatever the software type, the same nature that
                    // EnregistrerSaisie saves.
                    this.tbNatureUO.Text = this.RechercherLibelleOfficiel()?.NatureUoENC;

                    // The radios are set from the stored enums, so a value that matches none
                    // leaves that group empty.
                    this.rbAmbulatoire.Checked = (samt.TypeSAMT == SAMT.EnumTypeSAMT.Ambulatoire);
                    this.rbNonAmbulatoire.Checked = (samt.TypeSAMT == SAMT.EnumTypeSAMT.NonAmbulatoire);
                    this.rbNonConcerne.Checked = (samt.TypeSAMT == SAMT.EnumTypeSAMT.NonConcerne);

                    this.rbInterne.Checked = (samt.ModeSAMT == SAMT.EnumModeSAMT.Interne);
                    this.rbSousTraitance.Checked = (samt.ModeSAMT == SAMT.EnumModeSAMT.SousTraitance);
                    this.rbGroupement.Checked = (samt.ModeSAMT == SAMT.EnumModeSAMT.Groupement);
                }

                CtrlNatureUO();
                // Filling the form in code is not a user edit, so the flag is cleared.
                Etat.ModifEnCours = false;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "AfficherSAMT");
            }
            finally
            {
                // Reset even on failure, so later RequireData and RowValidating calls are not left
                // blocked.
                _validating = false;
            }
        }
        
        /// <summary>
        /// vérification du code SA saisi
        /// </summary>
        /// <param name="afficheMsgErreur">affichage du message d'erreur</param>
        /// <returns></returns>
        private bool VerifierCodeSA(bool afficheMsgErreur)
        {
            
            bool bRC = false;

            try
            {
                foreach (LibelleOfficiel libOff in _saSrv.ObtenirLibellesSA())

                {

                    // Exact comparison of root plus the untrimmed code with each official code.
                    // bRC stays true once any code matches.
                    if (this.tbRacine.Text + this.edCodeSA.Text == libOff.Code)
                    {
                        bRC = true;
                    }
                }

                if (!bRC)
                {
                    if (afficheMsgErreur)
                    {
                        MessageEnc.MesssageToolTip(string.Empty, "Le code de SAMT n'est pas valide", this.edCodeSA);
                    }
                    return (false);
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "VerifierCodeSA");
            }

            return (bRC);
        }
        
        /// <summary>
        /// rechercher le libellé officiel s'il existe
        /// </summary>
        /// <returns>le libelle officiel</returns>
        private LibelleOfficiel RechercherLibelleOfficiel()
        {
            try
            {
                // Built from the root and the current code text. The result can be null for an
                // unknown code, as the callers' null checks expect.
                return _saSrv.ObtenirLibelleOfficiel(tbRacine.Text + this.edCodeSA.Text);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "RechercherLibelleOfficiel");
            }
        }

        /// <summary>
        /// recherche de la liste des SA decrivant un code SA
        /// </summary>
        /// <param name="codeRecherche">le code recherché</param>
        /// <returns>la liste des SA</returns>
        private List<LibelleOfficiel> RechercherListeLibelleOfficiel(string codeRecherche)
        {
            List<LibelleOfficiel> listeSA = new List<LibelleOfficiel>();

            foreach (LibelleOfficiel libOff in _saSrv.ObtenirLibellesSA())

                {
                // Prefix search: "931" keeps every official code starting with 931. An empty code
                // box leaves just the root "93", which lists every code starting with it.
                if (libOff.Code.StartsWith(codeRecherche))
                {
                    listeSA.Add(libOff);
                }
            }
            
            return (listeSA);
        }

        /// <summary>
        /// Controle de la nature UO
        /// </summary>
        private void CtrlNatureUO()
        {
            this.tbNatureUO.Text.Trim().ToUpper().Contains("ICR");
        }

        /// <summary>
        /// Bouton Ajouter (click)
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void btAjouter_Click(object sender, EventArgs e)
        {
            try
            {
                // The new row is added only after the current entry has been saved successfully.
                if (this.EnregistrerSaisie())
                {
                    this.Ajouter();
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Bouton supprimer (click)
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void btSupprimer_Click(object sender, EventArgs e)
        {
            try
            {
                this.Supprimer();

            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Bouton d'import (click)
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void btImporter_Click(object sender, EventArgs e)
        {
            // The wait cursor is restored in the finally block, which also runs on the early
            // returns.
            Cursor.Current = Cursors.WaitCursor;

            if (grSAMT.CurrentRow != null)
            {
                // A pending blank row is dropped before importing. If it was the only row,
                // Supprimer replaces it with a new blank one.
                if (grSAMT.CurrentRow.Cells[0].Value.ToString() == string.Empty)
                {
                    this.Supprimer();
                }
            }

            OpenFileDialog ofDial = null;
            try
            {
                dsControle leControle = null;

                // Options
                ofDial = new OpenFileDialog();
                if (ofDial.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                DialogResult rcMessage = DialogResult.No;
                // With an empty grid there is nothing to erase, so the import appends without
                // asking.
                if (grSAMT.Rows.Count > 0)
                {
                    // Yes erases the existing sections, No appends the imported ones, Cancel stops
                    // before any import.
                    rcMessage = MessageBox.Show("Voulez vous effacer les SAMT déjà saisies ou les ajouter ?" + "\n\"Oui\" pour effacer, \"Non\" pour ajouter.", "Import des SAMT", MessageBoxButtons.YesNoCancel);
                }

                if (rcMessage == DialogResult.Cancel)
                {
                    return;
                }

                if (rcMessage == DialogResult.Yes)
                {
                    // The second argument selects erase (true) or append (false), following the
                    // user's answer.
                    leControle = _saSrv.ImporterSAMT(ofDial.FileName, true, false);
                }
                else
                {
                    leControle = _saSrv.ImporterSAMT(ofDial.FileName, false, false);
                }

                // Traitement du resultat de l'import
                int nbLigneErreurBloq = 0;
                // Only errors flagged as blocking count as a failed import.
                foreach (dsControle.ERREURRow rowErr in leControle.Tables["ERREUR"].Rows)
                {
                    if (rowErr.Bloquant)
                        nbLigneErreurBloq += 1;
                }

                // The error report opens whenever any error row exists. With only non-blocking
                // errors, the success message is shown and then the report.
                if (leControle.Tables["ERREUR"].Rows.Count > 0)
                {
                    if (nbLigneErreurBloq == 0)
                    {
                        MessageEnc.MessageInfo("Information", "Import réussi sans erreur");
                    }
                    else if (leControle.Tables["ERREUR"].Rows.Count > 0)
                    {
                        MessageEnc.MessageInfo("Information", "Echec de l'import (voir rapport d'erreur)");
                    }

                    frmReportView frm = new frmReportView();
                    frm.ModuleRapport = frmReportView.Module.Import;
                    // The HTML report is written in the establishment's working folder.
                    frm.RepertoireTravail = Etat.CheminEtablissement + "\\";
                    frm.DataSetXml = leControle;
                    frm.Nomfichierhtml = "ErreurImportSAMT.html";
                    frm.NomDataTable = "ERREUR";
                    frm.TitreFenetre = "Résultat de l'import des SAMT produisant des actes";
                    frm.ShowDialog();
                    frm.Dispose();
                }
                else
                {
                    MessageEnc.MessageInfo("Information", "Import réussi sans erreur");
                }

                // Reloaded whatever the outcome, so the grid shows what the store now holds.
                ChargerListeSAMT();

                CtrlNatureUO();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
            finally
            {
                // The dialog is created inside the try block, so it may still be null here.
                if (ofDial != null) ofDial.Dispose();
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Impression/visu du nomenclature (click)
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void btnImprimer_Click(object sender, EventArgs e)
        {
            try
            {
                // Exports the in-memory list as displayed, including any unsaved row.
                Quatevia.Arcanh.Service.dsExport dsexport = this._saSrv.TransformerEnDataSet(this._listeSAMT);

                // The export folder is the establishment folder plus the REP_FICHIERS app setting.
                // It is created when missing.
                string repertoireExport = Etat.CheminEtablissement + "\\" + ConfigurationManager.AppSettings["REP_FICHIERS"];
                if (!System.IO.Directory.Exists(repertoireExport))
                {
                    System.IO.Directory.CreateDirectory(repertoireExport);
                }

                string racineNomFichier = "SAMT";

                frmReportView frm = new frmReportView();
                frm.TitreFenetre = "Liste des SAMT" ;
                frm.ModuleRapport = frmReportView.Module.Libelle;
                frm.Nomfichierhtml = racineNomFichier + ".html"; 
                frm.RepertoireTravail = Etat.CheminEtablissement + "\\";
                // The list layout comes from SAMT.xslt in the application folder.
                frm.NomfichierXsltPerso = Application.StartupPath + "\\SAMT.xslt";
                frm.DataSetXml = dsexport;
                frm.NomDataTable = "SAMT";


                frm.ShowDialog();
                frm.Dispose();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Bouton valider (click)
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void btValider_Click(object sender, EventArgs e)
        {
            try
            {
                if (EnregistrerSaisie())
                {
                    Etat.ModifEnCours = false;

                    // The confirmation tooltip is anchored to the hidden lblInfoBulle label placed
                    // beside the buttons.
                    MessageEnc.MesssageToolTip(string.Empty, "Données enregistrées avec succès", this.lblInfoBulle);
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Bouton annuler (click)
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void btAnnuler_Click(object sender, EventArgs e)
        {
            try
            {
                if (grSAMT.CurrentRow != null)
                {
                    // A saved row is redisplayed from its list object, which EnregistrerSaisie
                    // only changes on a successful save. This drops the edits. An unsaved row is
                    // removed instead.
                    if (grSAMT.CurrentRow.Cells[0].Value.ToString() != string.Empty)
                    {
                        this.AfficherSAMT();
                    }
                    else
                    {
                        this.Supprimer();
                    }
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Controle Text nature UO (textchanged)
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void edNatureUO_TextChanged(object sender, EventArgs e)
        {
            this.CtrlNatureUO() ;
        }

        /// <summary>
        /// Ligne selectionnée dans la grille (selectionchanged)
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void grSAMT_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Every change of current row refills the detail panel from the matching list
                // item.
                AfficherSAMT();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Ligne grille validating (rowvalidating)
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void grSAMT_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                // Runs only for a user leaving a row: not while the form is filled in code, only
                // when the control is visible and only when the grid has focus.
                if (!_validating && Visible && grSAMT.Focused)
                {
                    // Saving or removing items can raise RowValidating again, and this flag makes
                    // that nested call return at once.
                    _validating = true;
                    try
                    {
                        if (Etat.ModifEnCours)
                        {
                            if (MessageEnc.MessageAsk("Confirmation", "Voulez vous enregistrer la saisie en cours ?"))
                            {
                                // A failed save cancels the row change, so the user stays on the
                                // row with invalid data.
                                e.Cancel = !EnregistrerSaisie();
                            }
                            else if (this._listeSAMT[grSAMT.CurrentRow.Index].RacineSA == string.Empty)
                            {
                                // The user declined to save and the item has no code yet, so it is
                                // dropped from the list and the row change is cancelled.
                                _listeSAMT.RemoveAt(grSAMT.CurrentRow.Index);
                                e.Cancel = true;
                            }
                        }
                        else if (this._listeSAMT[grSAMT.CurrentRow.Index].RacineSA == string.Empty)
                        {
                            // With no pending edits, a row that never got a code is dropped in the
                            // same way.
                            _listeSAMT.RemoveAt(grSAMT.CurrentRow.Index);
                            e.Cancel = true;
                        }
                    }
                    finally
                    {
                        _validating = false;
                    }
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Controle codeSD keypress
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void edCodeSA_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Only digits, control keys such as Backspace, and '.' reach the code box, e.g.
                // 'A' is swallowed.
                if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar) && (e.KeyChar != '.'))
                {
                    e.Handled = true;
                }

                // Enter is replaced by a null character before the control processes the key.
                if (e.KeyChar == '\r')
                {
                    e.KeyChar = '\0';
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Controle codeSD requiredata
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void edCodeSA_RequireData(object sender, LookupEditRequireDataEventArgs e)
        {
            try
            {
                // Ignored while AfficherSAMT fills the box, so loading a row does not open a
                // search.
                if (!_validating)
                {
                    // The candidates are the official codes starting with root plus the typed
                    // text.
                    e.Datasource = RechercherListeLibelleOfficiel(this.tbRacine.Text + this.edCodeSA.Text);
                    e.Columns = _colonnesRecherche;
                    e.Grid.Refresh() ;
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Controle codeSD selection
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void edCodeSA_RequireSelection(object sender, LookupEditRequireSelectionEventArgs e)
        {
            try
            {
                // Nothing is chosen, so the fields are left as they were.
                if (e.Grid.CurrentRow == null)
                {
                    return;
                }
                // Cells are read by position in the _colonnesRecherche order: code, label, ENC
                // nature. The root is stripped, e.g. "9312" gives "12".
                edCodeSA.Text = e.Grid.CurrentRow.Cells[0].Value.ToString().Remove(0, this.tbRacine.Text.Length);
                this.edLibelleOfficiel.Text = e.Grid.CurrentRow.Cells[1].Value.ToString();
                this.tbNatureUO.Text = e.Grid.CurrentRow.Cells[2].Value.ToString();
                // Runs the validation directly so the labels follow the new code. When the
                // establishment is not on ENC, this can replace the ENC nature set just above with
                // the RTC one.
                this.edCodeSA_Validating(sender, new System.ComponentModel.CancelEventArgs());
                e.SelectedValue = null;
                this.CtrlNatureUO() ;

                
                // Picking from the lookup counts as a pending modification.
                Etat.ModifEnCours = true;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Controle codeSD validating
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void edCodeSA_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // An unknown code returns null, and then the form keeps its previous labels.
                LibelleOfficiel libellSA = RechercherLibelleOfficiel();

                if (libellSA != null)
                {
                    this.edLibelleOfficiel.Text = libellSA.Libelle;

                    // Assumes a current row. On a failure, the exception is shown by the catch
                    // below.
                    SAMT saCourante = this._listeSAMT[this.grSAMT.CurrentRow.Index];
                    // The entered label is replaced with the official one only when the item has
                    // no label yet or its code changed. Re-validating "12" on a stored "9312"
                    // keeps the user's label, while switching to "14" replaces it.
                    if (String.IsNullOrEmpty(saCourante.LibelleSaisi) || saCourante.RacineSA != tbRacine.Text + this.edCodeSA.Text)
                    {
                        this.edLibelleSaisi.Text = libellSA.Libelle;

                        // préchargement de la nature d'UO suivant le type de logiciel
                        if (Etat.Etablissement.TypeLogiciel == Etat.EnumTypeLogicel.ENC)
                        {
                            this.tbNatureUO.Text = libellSA.NatureUoENC;
                        }
                        else
                        {
                            this.tbNatureUO.Text = libellSA.NatureUoRTC;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Surlignage dans la grille de recherche
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">e.</param>
        private void edCodeSA_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // Appending a space and removing it changes Text twice and leaves the value as it
                // was. Each change still raises the box's text-change handling.
                this.edCodeSA.Text = this.edCodeSA.Text + " ";
                this.edCodeSA.Text = this.edCodeSA.Text.Remove(this.edCodeSA.Text.Length - 1);
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

    }
}
