/*
 * Acts as the application's main window, showing a tree menu on the left and one screen
 * (cadreBase) on the right. The constructor compares the stored data version with the running
 * version and records the current Windows user as lock holder through ParamSrv. Load then runs the
 * init delegate and the patcher, builds the tree from the menu XML and starts a background check
 * for a newer published version. Selecting a node builds a screen from its Tag and puts it in
 * pnContenu through CadreCourant, while unsaved work (Etat.ModifEnCours) is guarded before a
 * selection change and before closing. Shared state lives in the static Etat, which the
 * working-directory change rewrites before it relocks, repatches and reloads.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.Reflection;
using System.Globalization;
using Quatevia.Outils.Forms;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.Outils.ParamRep;
using Quatevia.ePmsiInfo;
using Quatevia.ePmsiInfo.EnumParamEpmsi;
using Quatevia.ePOP3;
using Quatevia.ePOP3.Tools;



namespace Quatevia.ArcanhBase.IHM
{
    public partial class frmPrincipale : frmBase
    {
        #region ** Attributs maison

        /// <summary>
        /// Patcher run by LancerInitEtPatch; stays null when a user conflict is found in the
        /// constructor, so patching is then skipped.
        /// </summary>
        private PatcheurBaseSrv _patcheur;
        /// <summary>
        /// Init delegate run first by LancerInitEtPatch; a null value skips that step.
        /// </summary>
        private RoutineInitBase _eventInit;
        /// <summary>
        /// Menu XML text parsed on Load; it is only assigned when no user conflict was detected.
        /// </summary>
        private string _menuXML;
        /// <summary>
        /// Reads and writes the stored software version and the name of the user holding the lock;
        /// GererVerrouUtilisateur replaces it with a new instance.
        /// </summary>
        private ParamSrv _srvParam;

        #endregion

        #region ** Propriete ecran
        /// <summary>
        /// The shown screen is not kept in a field: it is the first child of pnContenu, so the
        /// panel's controls are the only record of it.
        /// </summary>
        public cadreBase CadreCourant
        {
            get
            {

                if (this.pnContenu.Controls.Count > 0)
                {
                    // The as-cast yields null when the first child is not a cadreBase.
                    return this.pnContenu.Controls[0] as cadreBase;
                }
                else
                {
                    return null;
                }


            }
            set
            {
                // Clearing before adding keeps at most one screen in the panel; assigning null
                // leaves it empty.
                this.pnContenu.Controls.Clear();


                if (value != null)
                {
                    // Dock is set before Parent so the screen fills the panel as soon as it is
                    // added.
                    value.Dock = DockStyle.Fill;
                    value.Parent = this.pnContenu;
                }

            }
        }
        #endregion


        #region ** Constructeur

        /// <summary>
        /// Version text placed in the title here and again by SelectionEtablissement when it
        /// rebuilds the title.
        /// </summary>
        public String VersionAfficheeTitre = "";

        public frmPrincipale(String menuXML, RoutineInitBase eventInit, PatcheurBaseSrv Patcheur)
        {
            this.InitializeComponent();
            this._srvParam = new ParamSrv();

            try
            {
                this.Icon = Etat.IconeApplication;
                this.VersionAfficheeTitre = Etat.VersionProduit;
                this.Text = Etat.NomProduit + " v " + VersionAfficheeTitre;
                // Replaces the splitter width of 248 set in the designer.
                this.spSplitter.SplitterDistance = 282;


                //#1256149 controle sur l'option de langue pour le séparateur de decimale des Tx Activite
                CultureInfo ci = (CultureInfo)System.Windows.Forms.Application.CurrentCulture.Clone();
                // The current culture is cloned, modified and reassigned, so every number the
                // application formats uses a dot: 12.5 rather than 12,5.
                ci.NumberFormat.NumberDecimalSeparator = ".";
                System.Windows.Forms.Application.CurrentCulture = ci;


                //#1463477 Controle pour les anciennes versions antérieures
                String versionBase = _srvParam.ObtenirVersionLogiciel();
                // The entry assembly is the running executable, so this is the version of the
                // installed program.
                Version versionSoft = Assembly.GetEntryAssembly().GetName().Version;

                if (versionBase != null)
                {
                    Version valeurBase = new Version(versionBase);
                    if (valeurBase > versionSoft)
                    {
                        String msgerr = "La version de vos données est plus récente que la version du logiciel."
                            + " Vous devez installer la dernière version du logiciel pour continuer.";
                        msgerr += "\nVersion de la base de données : " + valeurBase;
                        msgerr += "\nVersion du logiciel : " + versionSoft;

                        MessageEnc.MessageError("Problème de version du logiciel", msgerr);
                        // Closed before it is shown: the user lock is not taken.
                        Close();
                        // Returning here skips the lock and the field assignments, so nothing is
                        // recorded for this user.
                        return;
                    }
                }

                //JIRA-166 ajout du controle sur l'utillisateur (seul celui qui a lancé l'appli peut écraser le conflit)
                GererVerrouUtilisateur(true);


                // When GererVerrouUtilisateur flagged a conflict it has already closed the form,
                // so the init delegate, patcher and menu are left unset.
                if (!Etat.ConflitUtilisateur)
                {
                    this._eventInit = eventInit;
                    this._patcheur = Patcheur;
                    this._menuXML = menuXML;
                }
            }
            catch (Exception ex)
            {
                this.AfficherErreur(ex);
                // Any failure during construction closes the window after showing the error.
                this.Close();


            }
        }

        #endregion

        #region ** Gestion Evenements

        /// <summary>
        /// Order matters: init and patch run before the menu is built, so a patch failure jumps to
        /// the catch and the tree is never filled.
        /// </summary>
        private void frmPrincipale_Load(object sender, EventArgs e)
        {
            try
            {
                this.LancerInitEtPatch();

                Cursor.Current = Cursors.WaitCursor;

                //Menu
                XmlDocument xmlMenu = new XmlDocument();
                xmlMenu.LoadXml(this._menuXML);
                // descendant::Menu selects every Menu element at any depth of the document; each
                // becomes a root node, and its child elements are added beneath it.
                this.RemplirTreeview(xmlMenu.SelectNodes("descendant::Menu"), null);
                // With collapse cancelled in trvMenu_BeforeCollapse and plus/minus hidden, the
                // tree stays fully expanded.
                this.trvMenu.ExpandAll();
                this.BringToFront();
                this.Activate();

                // Owner drawing is switched on after the nodes exist; trvMenu_DrawNode then paints
                // every label.
                this.trvMenu.DrawMode = TreeViewDrawMode.OwnerDrawText;


                frmAccueil laForm = new frmAccueil();
                // The welcome dialog opens only when the stored setting is null or empty.
                if (string.IsNullOrEmpty(new ParamSrv().Obtenir_AfficherAccueil()))
                {
                    laForm.ShowDialog();
                }



                // Selecting the first root raises BeforeSelect and AfterSelect, which open its
                // screen or move on to its first child; an empty menu makes Nodes[0] throw into
                // the catch.
                this.trvMenu.SelectedNode = this.trvMenu.Nodes[0];

                //demarre le controle de la version loigiciel à part
                Task thread_versionSoft = new Task(ControlerVersionDispo);
                // Runs on a pool thread; ControlerVersionDispo reaches the window only through
                // Invoke.
                thread_versionSoft.Start();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Shared by Load and by the working-directory change, so the new base is patched too.
        /// </summary>
        private void LancerInitEtPatch()
        {

            if (this._eventInit != null)
            {
                this._eventInit();
            }

            if (this._patcheur != null)
            {
                //V26.01.03 Message pendant l'initialisation si demarrage de la MAJ
                String versionBase = _srvParam.ObtenirVersionLogiciel();

                // The wait notice is shown only when a stored version exists and differs from the
                // product version; a null stored version skips it.
                if (versionBase != null && versionBase != Etat.VersionProduit)
                {
                    MessageEnc.MesssageBoxTimer("Lancement application", "Démarrage de la mise à jour, veuillez patienter quelques secondes...", 2000);
                    Cursor.Current = Cursors.WaitCursor;
                }

                // A false result from Patcher becomes an ArcanhInfoException, left to the caller's
                // catch to display.
                if (!this._patcheur.Patcher())
                {
                    throw (new ArcanhInfoException("Une erreur est survenue pendant la mise à jour du logiciel. Si le problème persiste, merci de contacter l'QUATEVIA."));

                }

            }
        }

        /// <summary>
        /// Also reached by miQuitter and by the Close invoked from ControlerVersionDispo; answering
        /// no cancels the close and keeps the current screen.
        /// </summary>
        private void frmPrincipale_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (CadreCourant != null && Etat.ModifEnCours)
            {

                if (!MessageEnc.MessageAsk("Fermeture de l'application", "Des modifications en cours n'ont pas été validées.\nVoulez vous réellement  quitter l'application ?"))
                {
                    e.Cancel = true;
                }
            }
        }

        private void frmPrincipale_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the stored user releases the lock; when a conflict was flagged the lock
            // belongs to the other user and is left untouched.
            if (!Quatevia.ArcanhBase.Domaine.Etat.ConflitUtilisateur)
            { _srvParam.EnregistrerUtilEnCours(""); }

            // The base is closed on every close, conflict or not.
            Etat.BaseArcanh.FermetureBase();
        }


        #endregion

        #region ** Gestion du Treeview et du cadre principal

        /// <summary>
        /// The node argument is overwritten at once, so the value passed is not used. Every element
        /// reached must carry nom and control attributes; the label gets four trailing spaces.
        /// </summary>
        private void RemplirTreeview(XmlNodeList xmlNodeList, TreeNode node)
        {
            foreach (XmlNode xmlNode in xmlNodeList)
            {
                node = new TreeNode();
                node.Text = xmlNode.Attributes["nom"].Value + "    ";
                // The Tag holds the type name that trvMenu_AfterSelect turns into a screen; an
                // empty Tag marks a heading.
                node.Tag = xmlNode.Attributes["control"].Value;

                if (xmlNode.HasChildNodes)
                {
                    this.RemplirChildNodes(xmlNode.ChildNodes, node);
                }
                this.trvMenu.Nodes.Add(node);
            }
        }

        private void RemplirChildNodes(XmlNodeList xmlNodeList, TreeNode node)
        {
            foreach (XmlNode xmlNode in xmlNodeList)
            {
                TreeNode childNode = new TreeNode();
                childNode.Text = xmlNode.Attributes["nom"].Value + "    ";
                childNode.Tag = xmlNode.Attributes["control"].Value;

                // The index returned by Add is used to recurse under the node just added.
                int index = node.Nodes.Add(childNode);

                if (xmlNode.HasChildNodes)
                {
                    this.RemplirChildNodes(xmlNode.ChildNodes, node.Nodes[index]);
                }

            }
        }

        /// <summary>
        /// Choosing to save calls EnregistrerSaisie, and a false result cancels the selection so
        /// the user stays on the current screen; declining calls AnnulerSaisie and lets the
        /// selection go ahead.
        /// </summary>
        private void trvMenu_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (CadreCourant != null && Etat.ModifEnCours)
            {
                if (MessageEnc.MessageAsk("Information", "Voulez vous enregistrer les dernières modifications ?") == true)
                {
                    if (!CadreCourant.EnregistrerSaisie())
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    CadreCourant.AnnulerSaisie();
                }
            }
        }

        private void trvMenu_AfterSelect(object sender, TreeViewEventArgs e)
        {
            cadreBase current = null;

            try
            {
                // A heading redirects to its first child when that child has a Tag; setting
                // SelectedNode raises AfterSelect again for the child.
                if (string.IsNullOrEmpty(e.Node.Tag.ToString()))
                {
                    if (!string.IsNullOrEmpty(e.Node.Nodes[0].Tag.ToString()))
                    {
                        this.trvMenu.SelectedNode = e.Node.Nodes[0];
                    }
                    return;
                }

                if (!string.IsNullOrEmpty(e.Node.Tag.ToString()))
                {
                    bool etabSelectionne = Etat.Etablissement != null;
                    // Both messages are built on each selection; one serves as the fallback screen
                    // when access is refused.
                    ucMessage msgSansEtablissement = new ucMessage("Impossible d'accéder à cette rubrique, vous devez sélectionner un établissement courant");
                    ucMessage msgNonConcerne = new ucMessage("Impossible d'accéder à cette rubrique, votre établissement n'est pas concerné");

                    String tag = e.Node.Tag.ToString();

                    Control refUc = null;
                    // Tags outside ArcanhBase are instantiated by full type name from the entry
                    // assembly, where CreateInstance returns null when no such type exists;
                    // ArcanhBase tags keep refUc null and rely on the explicit constructors in the
                    // switch.
                    if (e.Node.Tag.ToString().IndexOf("ArcanhBase") < 0)
                    {
                        refUc = (Control)Assembly.GetEntryAssembly().CreateInstance(e.Node.Tag.ToString()); // Pour onglets spécifiques : SAC_PSY / SAC_SSR / ....
                    }

                    switch (tag)
                    {
                        case "Quatevia.ArcanhBase.IHM.ucLogistMedicale":
                            // The five list screens share ucSAListCheckBox, told apart by the
                            // table type and titled with the node text.
                            current = etabSelectionne ? new ucSAListCheckBox(SABAseSrv.TypeTableSAListe.LM, e.Node.Text) : (cadreBase)msgSansEtablissement;
                            break;

                        case "Quatevia.ArcanhBase.IHM.ucLGG":
                            current = etabSelectionne ? new ucSAListCheckBox(SABAseSrv.TypeTableSAListe.LGG, e.Node.Text) : (cadreBase)msgSansEtablissement;
                            break;

                        case "Quatevia.ArcanhBase.IHM.ucActSubs":
                            current = etabSelectionne ? new ucSAListCheckBox(SABAseSrv.TypeTableSAListe.ActSubs, e.Node.Text) : (cadreBase)msgSansEtablissement;
                            break;

                        case "Quatevia.ArcanhBase.IHM.ucStructure":
                            current = etabSelectionne ? new ucSAListCheckBox(SABAseSrv.TypeTableSAListe.Structure, e.Node.Text) : (cadreBase)msgSansEtablissement;
                            break;

                        case "Quatevia.ArcanhBase.IHM.ucBudgetsAnnexes":
                            current = etabSelectionne ? new ucSAListCheckBox(SABAseSrv.TypeTableSAListe.BudgetsAnnexes, e.Node.Text) : (cadreBase)msgSansEtablissement;
                            break;

                        case "Quatevia.ArcanhBase.IHM.ucCorrespSABase":
                            current = etabSelectionne ? new ucCorrespSABase() : (cadreBase)msgSansEtablissement;
                            break;

                        case "Quatevia.ArcanhBase.IHM.ucConsultSoinsExt":
                            current = etabSelectionne ? new ucSAListCheckBox(SABAseSrv.TypeTableSAListe.ConsultSoinsExt, e.Node.Text) : (cadreBase)msgSansEtablissement;
                            break;

                        case "Quatevia.Arcanh.ucSAC_MCO":
                            // With an establishment selected, the screen appears only when its
                            // flag is true; for example EncMCO false gives the "not concerned"
                            // message instead. The other establishment-gated cases below follow
                            // the same pattern with their own flags.
                            current = !etabSelectionne && refUc != null ? msgSansEtablissement : Etat.Etablissement.EncMCO == true ? (cadreBase)refUc : msgNonConcerne;
                            break;

                        case "Quatevia.Arcanh.ucActivitesSpecifiques_MCO":
                            // Either of the two flags is enough to open this screen.
                            current = !etabSelectionne && refUc != null ? msgSansEtablissement : Etat.Etablissement.SanitaireMCO == true || Etat.Etablissement.SanitaireHAD == true ? (cadreBase)refUc : msgNonConcerne;
                            break;

                        case "Quatevia.Arcanh.ucSAIntervenants":
                            current = !etabSelectionne && refUc != null ? msgSansEtablissement : Etat.Etablissement.EncHAD == true ? (cadreBase)refUc : msgNonConcerne;
                            break;

                        case "Quatevia.Arcanh.ucSAC_SSR":
                            current = !etabSelectionne && refUc != null ? msgSansEtablissement : Etat.Etablissement.EncSSR == true ? (cadreBase)refUc : msgNonConcerne;
                            break;
                        case "Quatevia.Arcanh.ucSAMTMetier":
                            current = !etabSelectionne && refUc != null ? msgSansEtablissement : Etat.Etablissement.EncSSR == true ? (cadreBase)refUc : msgNonConcerne;
                            break;
                        case "Quatevia.Arcanh.ucSAMTPlateaux":
                            current = !etabSelectionne && refUc != null ? msgSansEtablissement : Etat.Etablissement.EncSSR == true ? (cadreBase)refUc : msgNonConcerne;
                            break;

                        case "Quatevia.Arcanh.ucActivitesSpecifiques_SSR":
                            current = !etabSelectionne && refUc != null ? msgSansEtablissement : Etat.Etablissement.SanitaireSSR == true ? (cadreBase)refUc : msgNonConcerne;
                            break;

                        case "Quatevia.Arcanh.ucSAC_PSY":
                            // Either the PSY flag or EnquetePsy opens the screen.
                            current = !etabSelectionne && refUc != null ? msgSansEtablissement : Etat.Etablissement.SanitairePSY == true || Etat.Etablissement.EnquetePsy == true ? (cadreBase)refUc : msgNonConcerne;
                            break;

                        case "Quatevia.Arcanh.ucActivitesSpecifiques_PSY":
                            current = !etabSelectionne && refUc != null ? msgSansEtablissement : Etat.Etablissement.SanitairePSY == true || Etat.Etablissement.EnquetePsy == true ? (cadreBase)refUc : msgNonConcerne;
                            break;

                        default:
                            // With an establishment, any other tag opens its reflected screen, or
                            // the missing-establishment message when the type was not found.
                            if (etabSelectionne)
                            {
                                current = refUc != null ? (cadreBase)refUc : msgSansEtablissement;
                            }
                            else if (e.Node.Tag.ToString().Contains("ucIdentification"))
                            {
                                // Only the identification screen opens without an establishment;
                                // since none is selected, SelectionEtablissement just resets the
                                // title and shows no message.
                                this.SelectionEtablissement(true);
                                current = refUc != null ? (cadreBase)refUc : msgSansEtablissement;
                            }
                            else
                            {
                                current = msgSansEtablissement;
                            }
                            break;
                    }
                }

                // A created control that is not a cadreBase makes the earlier cast throw, and the
                // catch reports the error with the node text.
                this.CadreCourant = current;
            }
            catch (Exception ex)
            {
                this.AfficherErreur(ex, "ERREUR SUR L'OUVERTURE DE L'ÉCRAN : " + e.Node.Text);
            }
        }

        private void trvMenu_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // Cancelling every collapse keeps all branches open.
            e.Cancel = true;
        }

        private void trvMenu_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            Brush brush = Brushes.Black;

            // The label is white only for the selected node while the tree has focus; otherwise it
            // is black.
            if (this.trvMenu.Focused && this.trvMenu.SelectedNode == e.Node)
            {
                brush = Brushes.White;
            }

            if (e.Node.Text.Contains(Environment.NewLine))
            {
                e.Graphics.DrawString(e.Node.Text, this.trvMenu.Font, brush, Rectangle.Inflate(e.Bounds, 0, -3));
            }
            else
            {
                // Negative inflation shrinks the box on both sides: with ItemHeight 34 and width
                // 248 a single-line label is drawn in 246 by 14, offset by 1 and 10. Multi-line
                // labels lose only 3 at top and bottom.
                e.Graphics.DrawString(e.Node.Text, this.trvMenu.Font, brush, Rectangle.Inflate(e.Bounds, -1, -10));
            }
        }

        #endregion

        #region ** Gestion du menu principal

        private void miAPropos_Click(object sender, EventArgs e)
        {
            frmAPropos laFenetreApropos = new frmAPropos();
            laFenetreApropos.ShowDialog();
        }


        private void miQuitter_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void miManuel_Click(object sender, EventArgs e)
        {
            FileInfo fiExe = new FileInfo(Application.ExecutablePath);
            // The manual sits next to the executable under the name given by the FIC_MANUEL app
            // setting; when the file is missing nothing happens.
            string manuelPath = fiExe.DirectoryName + "\\" + ConfigurationManager.AppSettings["FIC_MANUEL"];

            try
            {
                // Sous Linux (Mono), un document ne s'ouvre que par xdg-open, avec un chemin en '/'
                if (File.Exists(manuelPath) && Environment.OSVersion.Platform == PlatformID.Unix)
                    System.Diagnostics.Process.Start("xdg-open", "\"" + manuelPath.Replace('\\', '/') + "\"");
                else if (File.Exists(manuelPath))
                    System.Diagnostics.Process.Start(manuelPath);
            }
            catch (Exception ex)
            {
                this.AfficherErreur(ex);
            }
        }

        public void miParametrage_Click(object sender, EventArgs e)
        {
            try
            {
                // EnregistrerModifRepertoire is registered as ParamRepertoire's save callback
                // before the settings dialog opens.
                ParamRepertoire.MethodeDelegEnregistrer = new ParamRepertoire.DelegEnregistrer(this.EnregistrerModifRepertoire);
                frmParam f = new frmParam();
                f.ShowDialog();
            }
            catch (Exception ex)
            {
                this.AfficherErreur(ex);
            }
        }

        /// <summary>
        /// JIRA-166
        /// vérouille l'appli pour les autres utilisateurs
        /// </summary>
        private void GererVerrouUtilisateur(Boolean deverouillageAutorise)
        {
            //Verrouille la base par le windows Identity
            String utilActuel = WindowsIdentity.GetCurrent().Name;
            // A fresh ParamSrv replaces the field set by the constructor.
            _srvParam = new ParamSrv();

            String utilEnCours = _srvParam.ObtenirUtilEnCours();
            // A conflict exists only when another non-empty name is stored; the same user or an
            // empty value goes straight to recording the lock.
            if (utilEnCours != "" && utilActuel != utilEnCours)
            {

                String msgFinal = "L'application est en cours de modification par un autre utilisateur : " + utilEnCours;

                msgFinal += "\nNous vous invitons à lui demander de quitter l'application pour pouvoir continuer.";
                msgFinal += "\nSi toutefois le problème persiste, vous pouvez contacter l'QUATEVIA pour débloquer la base située sous : " + Etat.CheminArcanh;
                MessageEnc.MessageInfo("Conflit utilisateur", msgFinal);

                // Ctrl and Shift held together skip the confirmation below; without both keys the
                // user is asked whether to remove the conflict, and refusing closes the window with
                // ConflitUtilisateur set.
                if ((ModifierKeys & Keys.Control) != Keys.Control || (ModifierKeys & Keys.Shift) != Keys.Shift)
                {
                    if (!MessageEnc.MessageAsk("Suppression du conflit utilisateur", "ATTENTION : la suppression du conflit utilisateur est a utiliser seulement si vous avez la certitude que la personne concernée ne travaille plus sur les données du logiciel.\nSinon des incohérences et des écrasements de données pourraient survenir.\n\nEtes vous certains de vouloir continuer ?"))
                    {
                        // Setting ConflitUtilisateur stops FormClosed from clearing the other
                        // user's lock and keeps the constructor from storing its fields.
                        Etat.ConflitUtilisateur = true;
                        this.Close();
                        return;
                    }
                }

            }
            // Reached when there was no conflict, when the user confirmed, or when Ctrl and Shift
            // were held; the Windows identity becomes the lock holder.
            _srvParam.EnregistrerUtilEnCours(utilActuel);
        }

        private void EnregistrerModifRepertoire()
        {
            // Valeur stockée dans les paramètre qui contient peut-être le '\' en fin
            ParamRepertoire rep = new ParamRepertoire();
            // Both paths get exactly one trailing backslash before comparing, so "C:\Data" and
            // "C:\Data\" count as equal and nothing happens.
            if (Etat.CheminArcanh.TrimEnd('\\') + "\\" != rep.RepertoireTravail.TrimEnd('\\') + "\\") // Comparaison en mettant tous deux un '\' en fin
            {
                // on ferme la base actuelle
                _srvParam.EnregistrerUtilEnCours("");
                Etat.CheminArcanh = rep.RepertoireTravail.TrimEnd('\\') + "\\";
                Etat.BaseArcanh.FermetureBase();
                Etat.BaseArcanh = null;
                Etat.Etablissement = null;
                Etat.BaseArcanh.CreationBase();

                // On verrouille la nouvelle
                GererVerrouUtilisateur(false);

                // The new base gets the same init and patch as at startup, then the shown screen
                // reloads its data from it.
                this.LancerInitEtPatch();
                if (this.CadreCourant != null)
                {
                    this.CadreCourant.ChargerEcran();
                }

                // La nouvelle base ne contient plus l'établissement courant !!! -> re-selection
                this.SelectionEtablissement(false);
            }
        }

        /// <summary>
        /// Modifie le titre du formulaire principal pour informer l'utilisateur de l'établissement courant
        /// </summary>
        public void SelectionEtablissement(bool AfficherMessage)
        {

            try
            {
                bool etabSelectionne = Etat.Etablissement != null;
                // The title is rebuilt from scratch each time, so a previous establishment suffix
                // never remains.
                this.Text = Etat.NomProduit + " v" + this.VersionAfficheeTitre;
                if (etabSelectionne)
                {
                    this.Text += " - " + Etat.Etablissement.Finess + " " + Etat.Etablissement.RaisonSociale;
                    // The year banner appears when the establishment's year is one past
                    // Etat.Annee, for example Etat.Annee N and an establishment year of N+1.
                    if (Etat.Etablissement.Annee == Etat.Annee + 1) this.Text += "     ~ ~ ~ ~ ~ ~ ~ ~      ANNÉE " + Etat.Etablissement.Annee + "       ~ ~ ~ ~ ~ ~ ~ ~";

                    if (AfficherMessage)
                    {
                        string msg = "L'établissement '" + Etat.Etablissement.RaisonSociale + "' a été sélectionné en tant qu'établissement courant.";
                        // The confirmation is delivered by throwing an ArcanhInfoException, caught
                        // just below and shown by AfficherErreur; other exceptions go to
                        // TraiterErreur.
                        throw (new ArcanhInfoException(msg, "Etablissement courant"));
                    }
                }

            }
            catch (ArcanhInfoException arcInfo)
            {
                this.AfficherErreur(arcInfo);
            }
            catch (Exception ex)
            {
                this.TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Contrôle si une nouvelle version du logiciel est disponible sur le site de téléchargement, avertis l'utilisateur le cas échéant
        /// </summary>
        private void ControlerVersionDispo()
        {
            try
            {
                // Version actuelle du logiciel
                Version versionLogiciel = Assembly.GetEntryAssembly().GetName().Version;

                // Charge les versions disponibles
                GetVersions versions = new GetVersions("arcanh", StatutEtab.Indifferent, Quatevia.ePmsiInfo.EnumParamEpmsi.ChampPMSI.TOUT, Etat.Annee);
                // Charge les paramètres du PGE
                EPOPClientConfiguration _config = new EPOPClientConfiguration();
                // Connection settings come from the file loaded here and decide the direct or
                // server route below.
                _config.LoadFromFile();

                Basket espace_basket = new Basket(string.Empty);
                if (_config.DirectConnect)
                {
                    espace_basket.Connect(_config.EpmsiURL, _config.EpmsiUser, _config.EpmsiPassword, _config.UseProxy, _config.ProxyHost, _config.ProxyPort, _config.UseProxyAutentification, _config.ProxyUser, _config.ProxyPassword);
                }
                else
                {
                    espace_basket.Connect(_config.EpopServerIP, _config.EpopServerPort, _config.EpmsiUser, _config.EpmsiPassword, _config.EncryptTransmission);
                }
                // Any connection or URL failure throws into the empty catch, so without network
                // access the check ends without a prompt.
                espace_basket.Transmitter.TestURL();


                if (_config.UseProxy)
                {
                    // The proxy is applied to the version list only when the configuration enables
                    // it.
                    versions.Proxy = Library.CreateProxy(_config.UseProxy, _config.ProxyHost, _config.ProxyPort, _config.UseProxyAutentification, _config.ProxyUser, _config.ProxyPassword);
                }

                List<VersionLogiciel> lstVersionLog = versions.ListeVersionsLogiciel;

                // The list is taken as ordered oldest to newest: its last entry is treated as the
                // most recent.
                if (lstVersionLog.Count > 0)
                {
                    // Version la plus récente disponible
                    VersionLogiciel derniere = lstVersionLog[lstVersionLog.Count - 1];
                    // Every character other than digits and dots is stripped before parsing, so
                    // "2.1.3b" becomes 2.1.3.
                    Version derniereVersion = new Version(Regex.Replace(derniere.Version, @"[^0-9.]", ""));
                    bool beta = true;

                    foreach (VersionLogiciel verLog in lstVersionLog)
                    {
                        Version vers = new Version(Regex.Replace(verLog.Version, @"[^0-9.]", ""));
                        // A running version missing from the published list is a beta, for which the
                        // prompt is suppressed. A listed version is compared on its own number of
                        // parts, so "2016.5.0" matches the running 2016.5.0.0.
                        if (versionLogiciel.ToString(vers.ToString().Split('.').Length) == vers.ToString()) // la version courante est publiée : ce n'est pas une version 'Béta'
                        {
                            beta = false;
                        }
                    }

                    // The prompt appears only when the running version is older than the latest
                    // and is itself among the published versions.
                    if (versionLogiciel < derniereVersion && beta == false)
                    {
                        // Une nouvelle version est disponible, on demande à l'utilisateur si il souhaite être redirigé sur le site de téléchargement
                        string maj = "Nouvelle version disponible";
                        // MessageBox runs on the UI thread through Invoke, which also hands its
                        // DialogResult back to this pool thread.
                        if ((DialogResult)this.Invoke(new Func<DialogResult>(() => MessageBox.Show("Une nouvelle version du logiciel est disponible sur le site de téléchargement \n Version : " + derniere.Version
                            + "\n\nSi vous souhaitez être redirigé sur l'espace de téléchargement pour procéder à la mise à jour du logiciel maintenant," +
                             " cliquez sur « OK »", maj, MessageBoxButtons.OKCancel, MessageBoxIcon.Information))) == DialogResult.OK)
                        {
                            //Ouverture page web TDTF
                            System.Diagnostics.Process.Start("http://www.telechargement.example/plateformes-de-transmission-et-logiciels/logiciels-espace-de-telechargement#A");
                            // Close is invoked on the UI thread, so FormClosing still asks about
                            // unsaved changes.
                            this.Invoke(new Action(Close));
                        }

                    }
                }
            }
            catch { }

        }
        #endregion



        private void miAccueil_Click(object sender, EventArgs e)
        {
            try
            {
                // Reopens the welcome dialog on demand, whatever the stored setting says.
                frmAccueil laForm = new frmAccueil();
                laForm.ShowDialog();
            }
            catch (Exception ex)
            {
                this.AfficherErreur(ex);
            }
        }


    }
}
