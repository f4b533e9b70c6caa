namespace Quatevia.ENCC.Aramis.Service {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis relancez ResGen
    // avec l'option /str ou régénérez votre projet VS.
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
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quatevia.ENCC.Aramis.Service.Controle", typeof(Controle).Assembly);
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
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F0/C01.
        /// </summary>
        public static string LIB_F0_C01 {
            get {
                return ResourceManager.GetString("LIB_F0_C01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F0/C02.
        /// </summary>
        public static string LIB_F0_C02 {
            get {
                return ResourceManager.GetString("LIB_F0_C02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F0/C02 (Facture).
        /// </summary>
        public static string LIB_F0_C02_FACTURE {
            get {
                return ResourceManager.GetString("LIB_F0_C02_FACTURE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F0/C03.
        /// </summary>
        public static string LIB_F0_C03 {
            get {
                return ResourceManager.GetString("LIB_F0_C03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F0/C04.
        /// </summary>
        public static string LIB_F0_C04 {
            get {
                return ResourceManager.GetString("LIB_F0_C04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F0/C05.
        /// </summary>
        public static string LIB_F0_C05 {
            get {
                return ResourceManager.GetString("LIB_F0_C05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F0/C06.
        /// </summary>
        public static string LIB_F0_C06 {
            get {
                return ResourceManager.GetString("LIB_F0_C06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F0/C07.
        /// </summary>
        public static string LIB_F0_C07 {
            get {
                return ResourceManager.GetString("LIB_F0_C07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F0/C08.
        /// </summary>
        public static string LIB_F0_C08 {
            get {
                return ResourceManager.GetString("LIB_F0_C08", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F0/C09.
        /// </summary>
        public static string LIB_F0_C09 {
            get {
                return ResourceManager.GetString("LIB_F0_C09", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F1/C01.
        /// </summary>
        public static string LIB_F1_C01 {
            get {
                return ResourceManager.GetString("LIB_F1_C01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F1/C02.
        /// </summary>
        public static string LIB_F1_C02 {
            get {
                return ResourceManager.GetString("LIB_F1_C02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F1/C03.
        /// </summary>
        public static string LIB_F1_C03 {
            get {
                return ResourceManager.GetString("LIB_F1_C03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F1/C04.
        /// </summary>
        public static string LIB_F1_C04 {
            get {
                return ResourceManager.GetString("LIB_F1_C04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F1/C05.
        /// </summary>
        public static string LIB_F1_C05 {
            get {
                return ResourceManager.GetString("LIB_F1_C05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F1/C06.
        /// </summary>
        public static string LIB_F1_C06 {
            get {
                return ResourceManager.GetString("LIB_F1_C06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F1/C07.
        /// </summary>
        public static string LIB_F1_C07 {
            get {
                return ResourceManager.GetString("LIB_F1_C07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F1/C08.
        /// </summary>
        public static string LIB_F1_C08 {
            get {
                return ResourceManager.GetString("LIB_F1_C08", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F1/C09.
        /// </summary>
        public static string LIB_F1_C09 {
            get {
                return ResourceManager.GetString("LIB_F1_C09", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F1/C10.
        /// </summary>
        public static string LIB_F1_C10 {
            get {
                return ResourceManager.GetString("LIB_F1_C10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C01.
        /// </summary>
        public static string LIB_F2_C01 {
            get {
                return ResourceManager.GetString("LIB_F2_C01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C02.
        /// </summary>
        public static string LIB_F2_C02 {
            get {
                return ResourceManager.GetString("LIB_F2_C02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C03.
        /// </summary>
        public static string LIB_F2_C03 {
            get {
                return ResourceManager.GetString("LIB_F2_C03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C04.
        /// </summary>
        public static string LIB_F2_C04 {
            get {
                return ResourceManager.GetString("LIB_F2_C04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C05.
        /// </summary>
        public static string LIB_F2_C05 {
            get {
                return ResourceManager.GetString("LIB_F2_C05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C06.
        /// </summary>
        public static string LIB_F2_C06 {
            get {
                return ResourceManager.GetString("LIB_F2_C06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C07.
        /// </summary>
        public static string LIB_F2_C07 {
            get {
                return ResourceManager.GetString("LIB_F2_C07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C08.
        /// </summary>
        public static string LIB_F2_C08 {
            get {
                return ResourceManager.GetString("LIB_F2_C08", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C09.
        /// </summary>
        public static string LIB_F2_C09 {
            get {
                return ResourceManager.GetString("LIB_F2_C09", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C10.
        /// </summary>
        public static string LIB_F2_C10 {
            get {
                return ResourceManager.GetString("LIB_F2_C10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C11.
        /// </summary>
        public static string LIB_F2_C11 {
            get {
                return ResourceManager.GetString("LIB_F2_C11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C12.
        /// </summary>
        public static string LIB_F2_C12 {
            get {
                return ResourceManager.GetString("LIB_F2_C12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C13.
        /// </summary>
        public static string LIB_F2_C13 {
            get {
                return ResourceManager.GetString("LIB_F2_C13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C14.
        /// </summary>
        public static string LIB_F2_C14 {
            get {
                return ResourceManager.GetString("LIB_F2_C14", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C15.
        /// </summary>
        public static string LIB_F2_C15 {
            get {
                return ResourceManager.GetString("LIB_F2_C15", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F2/C16.
        /// </summary>
        public static string LIB_F2_C16 {
            get {
                return ResourceManager.GetString("LIB_F2_C16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F20/C01.
        /// </summary>
        public static string LIB_F20_C01 {
            get {
                return ResourceManager.GetString("LIB_F20_C01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F20/C02.
        /// </summary>
        public static string LIB_F20_C02 {
            get {
                return ResourceManager.GetString("LIB_F20_C02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F20/C03.
        /// </summary>
        public static string LIB_F20_C03 {
            get {
                return ResourceManager.GetString("LIB_F20_C03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F20/C04.
        /// </summary>
        public static string LIB_F20_C04 {
            get {
                return ResourceManager.GetString("LIB_F20_C04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F20/C05.
        /// </summary>
        public static string LIB_F20_C05 {
            get {
                return ResourceManager.GetString("LIB_F20_C05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F20/C06.
        /// </summary>
        public static string LIB_F20_C06 {
            get {
                return ResourceManager.GetString("LIB_F20_C06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F20/C07.
        /// </summary>
        public static string LIB_F20_C07 {
            get {
                return ResourceManager.GetString("LIB_F20_C07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F20/C08.
        /// </summary>
        public static string LIB_F20_C08 {
            get {
                return ResourceManager.GetString("LIB_F20_C08", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F20/C09.
        /// </summary>
        public static string LIB_F20_C09 {
            get {
                return ResourceManager.GetString("LIB_F20_C09", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F20/C10.
        /// </summary>
        public static string LIB_F20_C10 {
            get {
                return ResourceManager.GetString("LIB_F20_C10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F20/C11.
        /// </summary>
        public static string LIB_F20_C11 {
            get {
                return ResourceManager.GetString("LIB_F20_C11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F3/C07.
        /// </summary>
        public static string LIB_F3_C07 {
            get {
                return ResourceManager.GetString("LIB_F3_C07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F3/C07 (Hors Portée).
        /// </summary>
        public static string LIB_F3_C07_NA {
            get {
                return ResourceManager.GetString("LIB_F3_C07_NA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4/C01.
        /// </summary>
        public static string LIB_F4_C01 {
            get {
                return ResourceManager.GetString("LIB_F4_C01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4/C02.
        /// </summary>
        public static string LIB_F4_C02 {
            get {
                return ResourceManager.GetString("LIB_F4_C02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4/C03.
        /// </summary>
        public static string LIB_F4_C03 {
            get {
                return ResourceManager.GetString("LIB_F4_C03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4/C04.
        /// </summary>
        public static string LIB_F4_C04 {
            get {
                return ResourceManager.GetString("LIB_F4_C04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4/C05.
        /// </summary>
        public static string LIB_F4_C05 {
            get {
                return ResourceManager.GetString("LIB_F4_C05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4/C06.
        /// </summary>
        public static string LIB_F4_C06 {
            get {
                return ResourceManager.GetString("LIB_F4_C06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4/C07.
        /// </summary>
        public static string LIB_F4_C07 {
            get {
                return ResourceManager.GetString("LIB_F4_C07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4/C07_NA.
        /// </summary>
        public static string LIB_F4_C07_NA {
            get {
                return ResourceManager.GetString("LIB_F4_C07_NA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4b/C01.
        /// </summary>
        public static string LIB_F4b_C01 {
            get {
                return ResourceManager.GetString("LIB_F4b_C01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4b/C02.
        /// </summary>
        public static string LIB_F4b_C02 {
            get {
                return ResourceManager.GetString("LIB_F4b_C02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4b/C03.
        /// </summary>
        public static string LIB_F4b_C03 {
            get {
                return ResourceManager.GetString("LIB_F4b_C03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4b/C04.
        /// </summary>
        public static string LIB_F4b_C04 {
            get {
                return ResourceManager.GetString("LIB_F4b_C04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4b/C05.
        /// </summary>
        public static string LIB_F4b_C05 {
            get {
                return ResourceManager.GetString("LIB_F4b_C05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F4b/C06.
        /// </summary>
        public static string LIB_F4b_C06 {
            get {
                return ResourceManager.GetString("LIB_F4b_C06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F5/C01.
        /// </summary>
        public static string LIB_F5_C01 {
            get {
                return ResourceManager.GetString("LIB_F5_C01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F5/C02.
        /// </summary>
        public static string LIB_F5_C02 {
            get {
                return ResourceManager.GetString("LIB_F5_C02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F5/C03.
        /// </summary>
        public static string LIB_F5_C03 {
            get {
                return ResourceManager.GetString("LIB_F5_C03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F5/C04.
        /// </summary>
        public static string LIB_F5_C04 {
            get {
                return ResourceManager.GetString("LIB_F5_C04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F5/C05.
        /// </summary>
        public static string LIB_F5_C05 {
            get {
                return ResourceManager.GetString("LIB_F5_C05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F5/C06.
        /// </summary>
        public static string LIB_F5_C06 {
            get {
                return ResourceManager.GetString("LIB_F5_C06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F5/C07.
        /// </summary>
        public static string LIB_F5_C07 {
            get {
                return ResourceManager.GetString("LIB_F5_C07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F5/C08.
        /// </summary>
        public static string LIB_F5_C08 {
            get {
                return ResourceManager.GetString("LIB_F5_C08", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F5/C09.
        /// </summary>
        public static string LIB_F5_C09 {
            get {
                return ResourceManager.GetString("LIB_F5_C09", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F5/C09_NA.
        /// </summary>
        public static string LIB_F5_C09_NA {
            get {
                return ResourceManager.GetString("LIB_F5_C09_NA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C01.
        /// </summary>
        public static string LIB_F6_C01 {
            get {
                return ResourceManager.GetString("LIB_F6_C01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C02.
        /// </summary>
        public static string LIB_F6_C02 {
            get {
                return ResourceManager.GetString("LIB_F6_C02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C03.
        /// </summary>
        public static string LIB_F6_C03 {
            get {
                return ResourceManager.GetString("LIB_F6_C03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C06.
        /// </summary>
        public static string LIB_F6_C06 {
            get {
                return ResourceManager.GetString("LIB_F6_C06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C07.
        /// </summary>
        public static string LIB_F6_C07 {
            get {
                return ResourceManager.GetString("LIB_F6_C07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C07_NA.
        /// </summary>
        public static string LIB_F6_C07_NA {
            get {
                return ResourceManager.GetString("LIB_F6_C07_NA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C08.
        /// </summary>
        public static string LIB_F6_C08 {
            get {
                return ResourceManager.GetString("LIB_F6_C08", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C09.
        /// </summary>
        public static string LIB_F6_C09 {
            get {
                return ResourceManager.GetString("LIB_F6_C09", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C10.
        /// </summary>
        public static string LIB_F6_C10 {
            get {
                return ResourceManager.GetString("LIB_F6_C10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C11.
        /// </summary>
        public static string LIB_F6_C11 {
            get {
                return ResourceManager.GetString("LIB_F6_C11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C12.
        /// </summary>
        public static string LIB_F6_C12 {
            get {
                return ResourceManager.GetString("LIB_F6_C12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C13.
        /// </summary>
        public static string LIB_F6_C13 {
            get {
                return ResourceManager.GetString("LIB_F6_C13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C14.
        /// </summary>
        public static string LIB_F6_C14 {
            get {
                return ResourceManager.GetString("LIB_F6_C14", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C15.
        /// </summary>
        public static string LIB_F6_C15 {
            get {
                return ResourceManager.GetString("LIB_F6_C15", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C16.
        /// </summary>
        public static string LIB_F6_C16 {
            get {
                return ResourceManager.GetString("LIB_F6_C16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C17.
        /// </summary>
        public static string LIB_F6_C17 {
            get {
                return ResourceManager.GetString("LIB_F6_C17", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C18.
        /// </summary>
        public static string LIB_F6_C18 {
            get {
                return ResourceManager.GetString("LIB_F6_C18", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F6/C19.
        /// </summary>
        public static string LIB_F6_C19 {
            get {
                return ResourceManager.GetString("LIB_F6_C19", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F7/C02(DAF).
        /// </summary>
        public static string LIB_F7_C02_DAF {
            get {
                return ResourceManager.GetString("LIB_F7_C02_DAF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F7/C02 (OQN).
        /// </summary>
        public static string LIB_F7_C02_OQN {
            get {
                return ResourceManager.GetString("LIB_F7_C02_OQN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F7/C08.
        /// </summary>
        public static string LIB_F7_C08 {
            get {
                return ResourceManager.GetString("LIB_F7_C08", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F7/C11.
        /// </summary>
        public static string LIB_F7_C11 {
            get {
                return ResourceManager.GetString("LIB_F7_C11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F7/C12.
        /// </summary>
        public static string LIB_F7_C12 {
            get {
                return ResourceManager.GetString("LIB_F7_C12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F8/C02.
        /// </summary>
        public static string LIB_F8_C02 {
            get {
                return ResourceManager.GetString("LIB_F8_C02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F8/C08.
        /// </summary>
        public static string LIB_F8_C08 {
            get {
                return ResourceManager.GetString("LIB_F8_C08", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F9/C02.
        /// </summary>
        public static string LIB_F9_C02 {
            get {
                return ResourceManager.GetString("LIB_F9_C02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FCHARGES/C01.
        /// </summary>
        public static string LIB_FCHARGES_C01 {
            get {
                return ResourceManager.GetString("LIB_FCHARGES_C01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FCHARGES/C03.
        /// </summary>
        public static string LIB_FCHARGES_C03 {
            get {
                return ResourceManager.GetString("LIB_FCHARGES_C03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FCHARGES/C04.
        /// </summary>
        public static string LIB_FCHARGES_C04 {
            get {
                return ResourceManager.GetString("LIB_FCHARGES_C04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FCHARGES/C05.
        /// </summary>
        public static string LIB_FCHARGES_C05 {
            get {
                return ResourceManager.GetString("LIB_FCHARGES_C05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FCHARGES/C06.
        /// </summary>
        public static string LIB_FCHARGES_C06 {
            get {
                return ResourceManager.GetString("LIB_FCHARGES_C06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FCHARGES/C07.
        /// </summary>
        public static string LIB_FCHARGES_C07 {
            get {
                return ResourceManager.GetString("LIB_FCHARGES_C07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FCONSO/C01.
        /// </summary>
        public static string LIB_FCONSO_C01 {
            get {
                return ResourceManager.GetString("LIB_FCONSO_C01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FCONSO/C02.
        /// </summary>
        public static string LIB_FCONSO_C02 {
            get {
                return ResourceManager.GetString("LIB_FCONSO_C02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FCONSO/C03.
        /// </summary>
        public static string LIB_FCONSO_C03 {
            get {
                return ResourceManager.GetString("LIB_FCONSO_C03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FCONSO/C04.
        /// </summary>
        public static string LIB_FCONSO_C04 {
            get {
                return ResourceManager.GetString("LIB_FCONSO_C04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FCONSO/C05.
        /// </summary>
        public static string LIB_FCONSO_C05 {
            get {
                return ResourceManager.GetString("LIB_FCONSO_C05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à FCONSO/C06.
        /// </summary>
        public static string LIB_FCONSO_C06 {
            get {
                return ResourceManager.GetString("LIB_FCONSO_C06", resourceCulture);
            }
        }
    }
}
