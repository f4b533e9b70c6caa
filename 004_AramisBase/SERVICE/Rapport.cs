using System.Data;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Rapport joint au contrôle d'un fichier : numéro, description et données</summary>
    public class Rapport
    {
        public string NumRapport { get; set; }
        public string Description { get; set; }
        public DataTable DonneesRapport { get; set; }
    }
}
