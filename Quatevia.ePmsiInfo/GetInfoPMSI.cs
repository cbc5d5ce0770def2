using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using System.Text;
using System.Windows.Forms;
using System.Threading;
using Quatevia.Outils.ZipLib;



namespace Quatevia.ePmsiInfo
{
    /// <summary>
    /// Classe métier permettant de récupérer les signatures d'archive, les signatures de cnam & fichiers MCO3C du serveur des signatures e-pmsi
    /// </summary>
    public class GetInfoPMSI : WebClient  
    {
        /// <summary>
        /// Enumérateur des index de la tableau de chargement.
        /// Utilisé pour charger la valeur de la clé
        /// </summary>
        public enum enumValeurCle
        {
            /// <summary>
            /// Key names stored in the result table for lines that carry no "key;value" pair;
            /// enumValeurCle.X.ToString() gives the member name, so this order and these names are
            /// the table's lookup keys.
            /// </summary>
            SIGN_ARCHIVE=0,
            SIGN_CNAM=1,
            SIGN_LOGICIEL=2,
            NOM_ARCHIVE=3           
        }
        /// <summary>
        /// Gestion d'un processus parallèle.
        /// Seul le GetResponse prends ne compte le fichier de proxy si il est renseigné
        /// Ce GetResponse nécessite un temps d'attention important, il est obligatoire de temporiser le "process" afin que le backgroundworker apportent la signature d'archive dans un temps qui l'est entier,
        /// de plus ça rend cette classe complètement indépendante. 
        /// Exemple de base : La solution Psychiatrie appèle cette classe métier et doit récupérer la signature d'archive hors elle que le processus du GetResponse n'est pas finit.
        /// </summary>
        private Thread _workerThread;
        /// <summary>
        /// Paramètres fonctionnels de la classe métier
        /// </summary>
        private ParamInfoPMSI _mesParametres;
        
        /// <summary>
        /// Tableau des hash contenant les informations récupérées du fichier control.txt ou fichier.txt
        /// </summary>
        private Hashtable _infosPMSI;

        /// <summary>
        /// Fichier de proxy si il est renseigné en argument
        /// </summary>
        private WebProxy _proxyParam; 

        /// <summary>
        /// Never assigned or read anywhere, so it stays null.
        /// </summary>
        private readonly X509Certificate2 certificate;
        
        /// <summary>
        /// Propriétée pour la Signature d'archive. 
        /// Comme expliqué dans le process en parallele, soit nous lançons le process, soit on vérifie si le process a déja été lancé et si il n'est pas finit, on attend qu'il se finisse
        /// </summary>
        public String SignatureArchive
        {
            get
            {//Si cela n'a pas été fait, on démarre le process, sinon on vérifie seulement
                
                // Start may only be called once; the worker is created unstarted in the
                // constructor, and a second call to Start on a finished thread would throw, hence
                // the state test.
                if (_workerThread.ThreadState == System.Threading.ThreadState.Unstarted)
                {
                    // The first of SignatureArchive or InfosPMSI to be read starts the single
                    // server query; the other property then only waits for it.
                    _workerThread.Start();
                }
                //On test si le process est encore en cours
                do
                {
                } while (_workerThread != null && _workerThread.IsAlive);
                //On récupère seulement la signature d'archive qui à été chargée par le process
                return this._signatureArchive;
            }
        }

        /// <summary>
        /// Gestion d'un processus parallèle
        /// </summary>
        public Hashtable InfosPMSI
        {
            get
            {
                // Same start-once rule as SignatureArchive: whichever property is read first
                // launches the query.
                if (_workerThread.ThreadState == System.Threading.ThreadState.Unstarted)
                {
                    _workerThread.Start();
                }
                // Busy wait: the caller's thread spins until the worker ends, so the UI stays
                // blocked during the whole query, including any dialog the worker shows.
                do
                {                    
                } while (_workerThread != null && _workerThread.IsAlive);
                // Null if the server's first line was not "OK", and also when the worker caught an
                // error before assigning the table.
                return _infosPMSI;
            }
        }

        /// <summary>
        /// Getter des paramètres fonctionnels accessibles en lecture seulement
        /// </summary>
        public ParamInfoPMSI ParametresInfoPMSI
        {
            get { return _mesParametres; }
        }
        /// <summary>
        /// Stays empty if the query fails or the user gives up; "KO" when the server answered but
        /// not with "OK".
        /// </summary>
        private String _signatureArchive = string.Empty; 

        /// <summary>
        /// Stockage éventuel du proxy s'il existe dans la solution mère
        /// </summary>
        public WebProxy ProxyParam
        {
            get { return _proxyParam; }
            set { _proxyParam = value; }
        }
        /// <summary>
        /// Constructeur de la classe métier pour récupérer les informations du serveur.
        /// Il contrôle d'abord les arguments d'entrée.
        /// Le process principal de la classe(RecupereInfoPMSIFlux()) est instancié à ce niveau
        /// </summary>
        /// <param name="param">structure des paramètres fonctionnels de la classe métier</param>
        public GetInfoPMSI(ParamInfoPMSI param)
        {
            //Récupération de la structure
            _mesParametres = param;

            #region Contrôle des arguments d'entrée
            //Contrôle des paramètres d'entrée
            //Url référant vers le serveur
            if (string.IsNullOrEmpty(_mesParametres.UrlAdressEpmsi))
                throw new Exception("ParamInfoPMSI.UrlAdressEpmsi obligatoire");
            //L'adresse doit commencer par http
            else if (!_mesParametres.UrlAdressEpmsi.StartsWith("http"))
                throw new Exception("ParamInfoPMSI.UrlAdressEpmsi ne commençant pas par 'http'");
            //N° FINESS
            if ( _mesParametres.Finess == null )
                throw new Exception("ParamInfoPMSI.Finess obligatoire");
            //Année de connexion à l'e-pmsi
            else if (_mesParametres.Annee <= 0 )
                throw new Exception("ParamInfoPMSI.Annee obligatoire");
            else if (_mesParametres.Periode < 0)
                throw new Exception("ParamInfoPMSI.Periode obligatoire");
            else if (_mesParametres.ChampDuPMSI == EnumParamEpmsi.ChampPMSI.NON_DEFINI)
                throw new Exception("ParamInfoPMSI.ChampDuPMSI est obligatoire");
            else if (_mesParametres.StatutEtablissement == EnumParamEpmsi.StatutEtab.NON_DEFINI)
                throw new Exception("ParamInfoPMSI.StatutEtablissement est obligatoire");
            #endregion
            //Instanciation du process dans lequel sera exuté le Get vers le serveur
            _workerThread = new Thread(new ThreadStart(this.RecupereInfoPMSIFlux));
            // Only one query per instance: a finished thread cannot be restarted, so a new
            // GetInfoPMSI is needed to ask again.
            _workerThread.Name = "TraceInfoBank thread";
 
             
        }

        /// <summary>
        /// Mehode principale permettant d'appeler la récupération de la signature d'archive et des hash de tableau des informations du fichier
        /// </summary>
        protected void RecupereInfoPMSIFlux()
        {
            // Runs on the worker thread, so any error is reported here by a message box and never
            // reaches the caller, who then only sees an empty signature and a null table.
            try 
            {                
                // Assigned only on success, so on an exception _infosPMSI keeps its previous
                // value, null for a new instance.
                _infosPMSI = ChargeInfoPMSIFlux();
            }
            catch (WebException exWeb)
            {
                MessageBox.Show("Un problème de connexion au serveur web e-Pmsi est intervenu. " + 
                                "Veuillez vérifier votre connexion Internet. L'erreur est la suivante : " + Environment.NewLine + Environment.NewLine + exWeb.Message,
                                "Chargement de la signature", MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);                 
            }
            catch (Exception e)
            {
                MessageBox.Show("Une erreur non prévue s'est produite lors de la tentative de connexion au serveur web E-Pmsi. " + 
                                "Veuillez vérifier votre connexion Internet. " + 
                                "L'erreur est la suivante : " + Environment.NewLine + e.Message,
                                "Chargement de la signature", MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);                               
            } 
        }

        /// <summary>
        /// Voir documentation du site e-pmsi.
        ///  Procède d'abord au chargement des tableaux pour les informations des fichiers
        /// </summary>
        /// <returns>HashTable des informations du fichier</returns>
        private Hashtable ChargeInfoPMSIFlux() 
        {
            // Declared outside the retry loop so the finally block can close whatever the last
            // attempt opened.
            WebRequest myRequest = null;
            WebResponse responseServer = null;
            Stream streamResponse = null;
            StreamReader reader = null;
            // Counts only the failures that are neither HTTP replies nor connection failures; the
            // first four are retried silently.
            int iNbTentative = 0;
            string messageInfoErreur = string.Empty;
            Hashtable infosPMSI = new Hashtable(); 
            
            try
            {
                // Set only once a full response has been read; every other way out of the loop is
                // a break, which returns the table built so far, empty when nothing was read.
                bool ok = false;
                //Tant que nous n'avons pas pu récupérerles informations, on boucle
                while (!ok)
                {
                    try
                    {
                        //ouvir la requete vers le serveur
                        myRequest = CreerRequeteInfoPMSI();
                        //Récupération de la réponse
                        responseServer = myRequest.GetResponse();
                        //Lecture des données retournées par le serveur
                        streamResponse = responseServer.GetResponseStream();
                        //On initialise le reader avec le stream récupéré du serveur
                        reader = new StreamReader(streamResponse, Encoding.Default);
                        #region Cheking Response
                        //On lit ligne par ligne les données.
                        // La première ligne contient OK 
                        string line = reader.ReadLine();
                        //Si la première ligne contient OK, on charge/récupère les signatures.
                        if (line.Trim().ToUpper() == "OK")
                        {
                            //On récupère les informations de l'archive
                            //Les lignes suivantes contiennent les informations concernant les fichiers à signer
                            int i = 1;
                            // i counts the lines after "OK": line 1 is the archive signature, line
                            // 2 the CNAM or software signature, later lines are kept under
                            // generated keys.
                            while ((line = reader.ReadLine()) != null)
                            {
                                // Hashtable.Add throws on a duplicate key, so two lines with the
                                // same first field end the query through the outer handler.
                                line = line.Trim();
                                //Les lignes sont au format variables
                                //pour etre généric je les lis puis je les stocke dans un tableau
                                string[] champs = line.Split(';');
                                //Si split = 2 items , les données sont ok et je les stocks dans un index.
                                if (champs.Length > 1)
                                {
                                    // "key;value" lines are stored under the server's own key; any
                                    // field after the second is ignored.
                                    infosPMSI.Add(champs[0].Trim(), champs[1].Trim());
                                    // When the first line is a key;value pair, its value is taken
                                    // as the archive signature.
                                    if (i == 1) 
                                    {
                                        _signatureArchive = champs[1].Trim();
                                    }

                                }
                                else if (i == 1) // La première ligne contient la signature archive.
                                {
                                    // A bare first line has no key, so it is stored under
                                    // "SIGN_ARCHIVE".
                                    infosPMSI.Add(enumValeurCle.SIGN_ARCHIVE.ToString(), line);
                                    _signatureArchive = line;
                                }
                                //La second signature correspond à la signature de CNAM si Fichier.VER ou Logiciel si Control.txt
                                else if (i == 2)
                                {
                                    // For the psy field the second line is the software signature
                                    // (control.txt); for every other field it is the CNAM
                                    // signature.
                                    if (_mesParametres.ChampDuPMSI != EnumParamEpmsi.ChampPMSI.psy)
                                    {
                                        infosPMSI.Add(enumValeurCle.SIGN_CNAM.ToString(), line);
                                    }
                                    else
                                    {
                                        infosPMSI.Add(enumValeurCle.SIGN_LOGICIEL.ToString(), line);
                                    }
                                }
                                else
                                {
                                    // Example: the fourth line after "OK" is stored as
                                    // "LIGNE_4_FICHIER_VER".
                                    infosPMSI.Add("LIGNE_" + i + "_FICHIER_VER", line);                                                                    

                                }
                                // Incremented for every line read, blank ones included, so a blank
                                // line still shifts the numbering of the later keys.
                                i++;
                                
                            }

                        }
                        else
                        {
                            // "KO" tells the caller that the server answered but refused the
                            // request; the table is null in this case.
                            _signatureArchive = "KO";
                            infosPMSI = null;
                        }
                        #endregion
                            // Reached only after the whole response has been read, which ends the
                            // loop.
                            ok = true;

                      //Je gere mes erreurs...  
                    }
                    catch (WebException Exweb)
                    {
                        // Le serveur a-t-il retourné une erreur authentification ?
                        if ((Exweb.Response is HttpWebResponse))
                        {//On stocke le code message retourné par le serveur
                            HttpWebResponse response = (HttpWebResponse)Exweb.Response;
                            // La réponse d'erreur est fermée pour libérer la connexion avant une nouvelle tentative
                            HttpStatusCode codeRetour = response.StatusCode;
                            response.Close();
                            //On teste le code de retour du serveur.
                            // On vérifie si l'authentification NT est requise
                            if (codeRetour.Equals(HttpStatusCode.ProxyAuthenticationRequired))
                            {//Authentification requise
                                // The dialog is expected to set the proxy credentials that the
                                // next attempt sends; the loop then rebuilds the request from
                                // scratch.
                                DialogResult result = Authenticate();
                                if (result.Equals(DialogResult.Cancel))
                                {//On sort
                                    // Leaving the loop keeps infosPMSI empty rather than null, so
                                    // the caller gets an empty table and an empty signature.
                                    break;
                                }
                                else 
                                {
                                    // The failed response, held by the exception, is closed
                                    // above; this only closes a response left by an earlier
                                    // attempt.
                                    if (responseServer != null) responseServer.Close();
                                    if (myRequest != null) myRequest = null;
                                    //On retente le coup
                                    continue;
                                }
                            }
                            else 
                            {
                                // On sollicite l'utilisateur pour savoir s'il veut renouveler la requete
                                if (MessageBox.Show("Le code retour du serveur est : " + codeRetour.ToString() + "." +
                                                    "Voulez-vous ré-essayer d'interroger le serveur ?", "Interrogation serveur e-PMSI",
                                                     MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
                                                     == DialogResult.Yes)
                                {
                                    if (responseServer != null) responseServer.Close();
                                    if (myRequest != null) myRequest = null;
                                    //On retente le coup
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        else if (Exweb.Status == WebExceptionStatus.ConnectFailure)
                        {
                            // A refused connection is not offered a retry; the user is only told
                            // to check the Internet connection.
                            MessageBox.Show("Il y a eu un problème de connexion au serveur e-PMSI. " +
                                            "Veuillez vérifier votre connexion Internet. " +
                                            "L'erreur est la suivante : " + Environment.NewLine + Environment.NewLine + Exweb.Message,
                                            "Interrogation serveur e-PMSI", MessageBoxButtons.OK,
                                            MessageBoxIcon.Asterisk);
                            break;
                        }
                        //Sinon on affiche le msg d'aide.
                        else
                        {
                            iNbTentative ++;
                            messageInfoErreur = "Erreur de connexion au serveur e-PMSI. " +
                                                          "Le code statut de la connexion est : " + Exweb.Status.ToString() + ".";
                            messageInfoErreur += "Voulez-vous ré-essayer d'interroger le serveur ?";
                            // Example: the first four such failures retry with no question asked;
                            // from the fifth on, the user chooses whether to go on.
                            if (iNbTentative < 5 ||
                                MessageBox.Show(messageInfoErreur, "Interrogation serveur e-PMSI",
                                                 MessageBoxButtons.YesNo, MessageBoxIcon.Warning) ==
                                DialogResult.Yes)
                            {
                                if (responseServer != null) responseServer.Close();
                                if (myRequest != null) myRequest = null;
                                //On retente le coup
                                continue;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }// Fin du while
            }
            catch
            { 
                // Rethrown unchanged so RecupereInfoPMSIFlux can show the error; the finally block
                // still runs first.
                throw; 
            }
            finally
            {
                // The reader wraps the same stream, so closing it again after the response stream
                // has no further effect.
                if (responseServer != null) responseServer.Close();
                if (streamResponse != null) streamResponse.Close();
                if (reader != null) reader.Close();
            }
            return infosPMSI;
        }


        /// <summary>
        /// Authentification si des accréditations sont spécifiées dans un fichier de proxy en amont 
        /// </summary>
        /// <returns>Permission Cancel de l'utilisateur en cas d'erreur de mot de passe</returns>
        private DialogResult Authenticate()
        {
            // Proxy login dialog; its DialogResult is the only value returned, Cancel meaning the
            // user gave up.
            CheckForUpdatesProxyAuthenticationForm authenticationForm = new CheckForUpdatesProxyAuthenticationForm();
            authenticationForm.ShowDialog();
            // Les identifiants saisis sont portés par le proxy de la tentative suivante
            if (authenticationForm.DialogResult == DialogResult.OK)
            {
                _proxyParam = _proxyParam ?? new WebProxy(WebRequest.DefaultWebProxy.GetProxy(new Uri(RenseigneUrl())));
                _proxyParam.Credentials = authenticationForm.Accreditations;
            }
            // La fenêtre montrée par ShowDialog n'est pas libérée à sa fermeture
            DialogResult resultat = authenticationForm.DialogResult;
            authenticationForm.Dispose();
            return resultat;
        }

        /// <summary>
        /// Crée une requete vers le serveur e-pmsi en lecture seule
        /// Cette méthode a besoin d'acccèder à la valeur d'URL en provenance de paramètres.
        /// </summary>
        /// <returns>serveur web</returns>
        private WebRequest CreerRequeteInfoPMSI()
        {
            WebRequest SiteWeb = null;

            //Accréditation : identifiants par défaut de l'utilisateur
            WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultCredentials;
            // Validation du certificat serveur
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
            ValiderCertificatServeur);
            // Process-wide settings: they also apply to every other HTTPS request the application
            // makes after this call.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls;
            //Création de l'Uri vers le Serveur
            Uri SiteUrlServeur = new Uri(RenseigneUrl());
            //Requête vers le serveur
            SiteWeb = (HttpWebRequest)base.GetWebRequest(SiteUrlServeur);

            // Le serveur doit-il s'authentifier au moyen d'un fichier Proxy ?
            if (_proxyParam != null)
            {
                // A proxy given by the caller replaces the default proxy, whose credentials were
                // just set to the user's own.
                SiteWeb.Proxy = _proxyParam;
            }

            return SiteWeb;
        }

        /// <summary>
        /// Création d'une requête vers le serveur .PermissionAll
        /// </summary>
        /// <param name="address">Adresse URi contenant les informations à récupérer</param>
        /// <returns>serveur web</returns>
        protected WebRequest GetWebRequestCertif(Uri address)
        {
            // Not called anywhere.
            WebRequest servWeb = null;
            try
            {

                // Connexion
                servWeb = (HttpWebRequest)base.GetWebRequest(address);
                // Paramétrage de la validation du certificat
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                ValiderCertificatServeur);
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls;
                return servWeb;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        /// <summary>
        /// Valide le certificat serveur
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certification"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns>vrai si le certificat ne présente aucune erreur</returns>
        public bool ValiderCertificatServeur(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Only a certificate with no SSL policy error is accepted.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Création de l'URI pour le serveur web
        /// </summary>
        /// <returns></returns>
        public string RenseigneUrl()
        {
            // Example: with UrlAdressEpmsi equal to paramUrl.adressPROD this gives
            // "...findFileData.do?finess=<n>&year=<a>&champ=psy&period=<p>&statut=dgf&fileType=ver";
            // enums are added by name, so their member names become the URL values.
            return this._mesParametres.UrlAdressEpmsi + CstEPmsiInfo.paramUrl.finess +
                                  _mesParametres.Finess +
                                  CstEPmsiInfo.paramUrl.annee +
                                  _mesParametres.Annee+
                                  CstEPmsiInfo.paramUrl.champPmsi +
                                  _mesParametres.ChampDuPMSI +
                                  CstEPmsiInfo.paramUrl.periode +
                                  _mesParametres.Periode +
                                  CstEPmsiInfo.paramUrl.statutEtab +
                                  _mesParametres.StatutEtablissement +
                                  CstEPmsiInfo.paramUrl.typeFichier +
                                  _mesParametres.TypeFichier;
        }

        /// <summary>
        /// Méthode créée pour la solution Patient pour savoir si le poste peut se connecter sur internet
        /// </summary>
        public bool TesterConnexionPMSI()
        {
            // Also opens the proxy login dialog on a 407; the test is run again when the user
            // gives credentials or asks for a retry, and false is returned otherwise.
            WebResponse responseServer = null;

            WebRequest myRequest = null;
            try
            {
                //ouvir la requete vers le serveur
                myRequest = CreerRequeteInfoPMSI();
                //On teste seulement si on peut joindre le serveur,
                // dc on n'attend pas longtemps
                myRequest.Timeout = 2000;
                //Récupération de la réponse
                responseServer = myRequest.GetResponse();
                // Any response that arrives within the timeout counts as reachable, whatever it
                // contains.
                return true;
            }
            catch (WebException Exweb)
            {
                // Le serveur a-t-il retourné une erreur authentification ?
                if ((Exweb.Response is HttpWebResponse))
                {
                    //On stocke le code message retourné par le serveur
                    HttpWebResponse response = (HttpWebResponse)Exweb.Response;
                    // La réponse d'erreur est fermée pour libérer la connexion avant une nouvelle tentative
                    HttpStatusCode codeRetour = response.StatusCode;
                    response.Close();
                    //On teste le code de retour du serveur.
                    // On vérifie si l'authentification NT est requise
                    if (codeRetour.Equals(HttpStatusCode.ProxyAuthenticationRequired))
                    {
                        //Authentification requise
                        DialogResult result = Authenticate();
                        if (result.Equals(DialogResult.Cancel))
                        {//On sort
                            return false;
                        }
                        else
                        {
                            if (responseServer != null) responseServer.Close();
                            if (myRequest != null) myRequest = null;
                            //On retente le coup
                            return TesterConnexionPMSI();
                        }
                    }
                    else
                    {
                        // On sollicite l'utilisateur pour savoir s'il veut renouveler la requete
                        if (MessageBox.Show("Le code retour du serveur est : " + codeRetour.ToString() + "." +"Voulez-vous ré-essayer d'interroger le serveur ?", "Interrogation serveur e-PMSI",
                                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
                                            == DialogResult.Yes)
                        {
                            if (responseServer != null) responseServer.Close();
                            if (myRequest != null) myRequest = null;
                            //On retente le coup
                            return TesterConnexionPMSI();
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (responseServer != null) responseServer.Close();
                if (myRequest != null) myRequest = null;
            }
        }
    }

}
