namespace Quatevia.ArcanhBase.Service {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Requetes {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Requetes() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quatevia.ArcanhBase.Service.Requetes", typeof(Requetes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string CREATE_TABLE_LIBELLE {
            get {
                return ResourceManager.GetString("CREATE_TABLE_LIBELLE", resourceCulture);
            }
        }
        
        public static string CREATE_TABLE_SA {
            get {
                return ResourceManager.GetString("CREATE_TABLE_SA", resourceCulture);
            }
        }
        
        public static string CREATION_TABLE_ERREUR {
            get {
                return ResourceManager.GetString("CREATION_TABLE_ERREUR", resourceCulture);
            }
        }
        
        public static string CREATION_TABLE_PARAM {
            get {
                return ResourceManager.GetString("CREATION_TABLE_PARAM", resourceCulture);
            }
        }
        
        public static string CREATION_TABLE_PATCH {
            get {
                return ResourceManager.GetString("CREATION_TABLE_PATCH", resourceCulture);
            }
        }
        
        public static string DELETE_ERREUR_PAR_IDFICHIER {
            get {
                return ResourceManager.GetString("DELETE_ERREUR_PAR_IDFICHIER", resourceCulture);
            }
        }
        
        public static string DELETE_SA_PAR_ID {
            get {
                return ResourceManager.GetString("DELETE_SA_PAR_ID", resourceCulture);
            }
        }
        
        public static string DELETE_SA_PAR_ID_ETAB {
            get {
                return ResourceManager.GetString("DELETE_SA_PAR_ID_ETAB", resourceCulture);
            }
        }
        
        public static string DELETE_TABLE {
            get {
                return ResourceManager.GetString("DELETE_TABLE", resourceCulture);
            }
        }
        
        public static string DROP_TABLE {
            get {
                return ResourceManager.GetString("DROP_TABLE", resourceCulture);
            }
        }
        
        public static string INSERT_LIBELLE {
            get {
                return ResourceManager.GetString("INSERT_LIBELLE", resourceCulture);
            }
        }
        
        public static string INSERT_SA {
            get {
                return ResourceManager.GetString("INSERT_SA", resourceCulture);
            }
        }
        
        public static string INSERTION_ERREUR {
            get {
                return ResourceManager.GetString("INSERTION_ERREUR", resourceCulture);
            }
        }
        
        public static string INSERTION_PARAM {
            get {
                return ResourceManager.GetString("INSERTION_PARAM", resourceCulture);
            }
        }
        
        public static string INSERTION_PATCH {
            get {
                return ResourceManager.GetString("INSERTION_PATCH", resourceCulture);
            }
        }
        
        public static string SELECT_ERREUR_PAR_IDFICHIER {
            get {
                return ResourceManager.GetString("SELECT_ERREUR_PAR_IDFICHIER", resourceCulture);
            }
        }
        
        public static string SELECT_LIBELLE {
            get {
                return ResourceManager.GetString("SELECT_LIBELLE", resourceCulture);
            }
        }
        
        public static string SELECT_LIBELLE_ENC {
            get {
                return ResourceManager.GetString("SELECT_LIBELLE_ENC", resourceCulture);
            }
        }
        
        public static string SELECT_LIBELLE_RTC {
            get {
                return ResourceManager.GetString("SELECT_LIBELLE_RTC", resourceCulture);
            }
        }
        
        public static string SELECT_PARAM {
            get {
                return ResourceManager.GetString("SELECT_PARAM", resourceCulture);
            }
        }
        
        public static string SELECT_PATCH {
            get {
                return ResourceManager.GetString("SELECT_PATCH", resourceCulture);
            }
        }
        
        public static string SELECT_SA_AVEC_LIBELLE {
            get {
                return ResourceManager.GetString("SELECT_SA_AVEC_LIBELLE", resourceCulture);
            }
        }
        
        public static string SELECT_SEQUENCE_TABLE {
            get {
                return ResourceManager.GetString("SELECT_SEQUENCE_TABLE", resourceCulture);
            }
        }
        
        public static string TABLE_BUDGETANNEXE {
            get {
                return ResourceManager.GetString("TABLE_BUDGETANNEXE", resourceCulture);
            }
        }
        
        public static string TABLE_ERREUR {
            get {
                return ResourceManager.GetString("TABLE_ERREUR", resourceCulture);
            }
        }
        
        public static string TABLE_PARAM {
            get {
                return ResourceManager.GetString("TABLE_PARAM", resourceCulture);
            }
        }
        
        public static string TABLE_PATCH {
            get {
                return ResourceManager.GetString("TABLE_PATCH", resourceCulture);
            }
        }
        
        public static string UPDATE_PATCH {
            get {
                return ResourceManager.GetString("UPDATE_PATCH", resourceCulture);
            }
        }
        
        public static string UPDATE_SA {
            get {
                return ResourceManager.GetString("UPDATE_SA", resourceCulture);
            }
        }
        
        public static string SA_X_CREATION_TABLE { get { return ResourceManager.GetString("SA_X_CREATION_TABLE", resourceCulture); } }
        public static string SA_X_INSERTION { get { return ResourceManager.GetString("SA_X_INSERTION", resourceCulture); } }
        public static string SA_X_UPDATE { get { return ResourceManager.GetString("SA_X_UPDATE", resourceCulture); } }
        public static string SA_X_SUPPRIMER { get { return ResourceManager.GetString("SA_X_SUPPRIMER", resourceCulture); } }
        public static string SA_X_SELECTION { get { return ResourceManager.GetString("SA_X_SELECTION", resourceCulture); } }
    }
}
