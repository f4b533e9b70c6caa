namespace Quatevia.ENCC.Aramis
{
    /// <summary>Messages des écrans (Message.resx)</summary>
    internal class Message
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Quatevia.ENCC.Aramis.Message", typeof(Message).Assembly);
                return resourceMan;
            }
        }

        internal static string ERREUR_CODE_ACCES_M0
        {
            get { return ResourceManager.GetString("ERREUR_CODE_ACCES_M0", resourceCulture); }
        }

        internal static string INTROUVABLE_RSS
        {
            get { return ResourceManager.GetString("INTROUVABLE_RSS", resourceCulture); }
        }

        internal static string INTROUVABLE_LEG
        {
            get { return ResourceManager.GetString("INTROUVABLE_LEG", resourceCulture); }
        }

        internal static string IMPORT_OK
        {
            get { return ResourceManager.GetString("IMPORT_OK", resourceCulture); }
        }

        internal static string TITRE_ERREUR_LEG
        {
            get { return ResourceManager.GetString("TITRE_ERREUR_LEG", resourceCulture); }
        }

        internal static string TITRE_ERREUR_UMSAC
        {
            get { return ResourceManager.GetString("TITRE_ERREUR_UMSAC", resourceCulture); }
        }

        internal static string TITRE_ERREUR_PARCOURS
        {
            get { return ResourceManager.GetString("TITRE_ERREUR_PARCOURS", resourceCulture); }
        }

        internal static string UM_SAC_OK
        {
            get { return ResourceManager.GetString("UM_SAC_OK", resourceCulture); }
        }

        internal static string TITRE_ERREUR_IDENTSEJ
        {
            get { return ResourceManager.GetString("TITRE_ERREUR_IDENTSEJ", resourceCulture); }
        }

        internal static string REMPLIR_FICHIER_CORRESPONDANCE
        {
            get { return ResourceManager.GetString("REMPLIR_FICHIER_CORRESPONDANCE", resourceCulture); }
        }

        internal static string FIC_IMPORT_OBLIGATOIRE
        {
            get { return ResourceManager.GetString("FIC_IMPORT_OBLIGATOIRE", resourceCulture); }
        }

        internal static string IMPORT_ARCANH_OK
        {
            get { return ResourceManager.GetString("IMPORT_ARCANH_OK", resourceCulture); }
        }
    }
}
