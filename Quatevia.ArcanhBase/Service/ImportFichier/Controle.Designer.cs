namespace Quatevia.ArcanhBase.Service.ImportFichier {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Controle {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Controle() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager actuellement mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quatevia.ArcanhBase.Service.ImportFichier.Controle", typeof(Controle).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressource à l'aide de cette classe de ressource fortement typée.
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
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Séparateur de champs incorrect : les champs doivent être séparés par un point-virgule (;).
        /// </summary>
        public static string LIB_CG001 {
            get {
                return ResourceManager.GetString("LIB_CG001", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nombre de champs incorrect sur la ligne.
        /// </summary>
        public static string LIB_CG002 {
            get {
                return ResourceManager.GetString("LIB_CG002", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Code absent de la liste de référence.
        /// </summary>
        public static string LIB_CG003 {
            get {
                return ResourceManager.GetString("LIB_CG003", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Code en double dans le fichier.
        /// </summary>
        public static string LIB_CG004 {
            get {
                return ResourceManager.GetString("LIB_CG004", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Utilisateur en cours : {0} de la session : {1}.
        /// </summary>
        public static string LIB_CG005 {
            get {
                return ResourceManager.GetString("LIB_CG005", resourceCulture);
            }
        }
    }
}
