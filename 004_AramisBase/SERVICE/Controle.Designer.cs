using System.Resources;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Libellés des contrôles communs à tous les fichiers (Controle.resx)</summary>
    public class Controle
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
        {
            get { return _resourceManager ?? (_resourceManager = new ResourceManager("Quatevia.ENCC.AramisBase.SERVICE.Controle", typeof(Controle).Assembly)); }
        }

        public static string LIB_CG001 { get { return ResourceManager.GetString("LIB_CG001"); } }
        public static string LIB_CG002 { get { return ResourceManager.GetString("LIB_CG002"); } }
        public static string LIB_CG004 { get { return ResourceManager.GetString("LIB_CG004"); } }
        public static string LIB_CG006 { get { return ResourceManager.GetString("LIB_CG006"); } }
        public static string LIB_CG006_DIALYSE { get { return ResourceManager.GetString("LIB_CG006_DIALYSE"); } }
        public static string LIB_CG007 { get { return ResourceManager.GetString("LIB_CG007"); } }
        public static string LIB_CG007_DIALYSE { get { return ResourceManager.GetString("LIB_CG007_DIALYSE"); } }
        public static string LIB_CG008 { get { return ResourceManager.GetString("LIB_CG008"); } }
    }
}
