using System.Resources;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Messages de la bibliothèque de base (Message.resx)</summary>
    public class Message
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
        {
            get { return _resourceManager ?? (_resourceManager = new ResourceManager("Quatevia.ENCC.AramisBase.SERVICE.Message", typeof(Message).Assembly)); }
        }

        /// <summary>{0} : nom de l'archive, {1} : saut de ligne et dossier</summary>
        public static string EXPORT_OK { get { return ResourceManager.GetString("EXPORT_OK"); } }
        public static string ERREUR_DROP_TABLE { get { return ResourceManager.GetString("ERREUR_DROP_TABLE"); } }
        public static string ERREUR_CREATION_TABLE { get { return ResourceManager.GetString("ERREUR_CREATION_TABLE"); } }
    }
}
