using System.Data;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Résultat du contrôle d'un fichier : erreurs (ERREUR) et rapports (RAPPORTS, DATA_RAPPORT)</summary>
    public class dsControle : DataSet
    {
        public dsControle()
        {
            DataSetName = "dsControle";
            DataTable erreur = Tables.Add("ERREUR");
            erreur.Columns.Add("CODE");
            erreur.Columns.Add("LIBELLE");
            erreur.Columns.Add("LIGNE");
            erreur.Columns.Add("BLOQUANT", typeof(bool));
            erreur.Columns.Add("NUM_LIGNE", typeof(int));
            DataTable rapports = Tables.Add("RAPPORTS");
            rapports.Columns.Add("NUM_RAPPORT");
            rapports.Columns.Add("DESCRIPTION");
            // Les colonnes des données de chaque rapport s'ajoutent à RAPPORTS et DATA_RAPPORT (AjouterRapportDsControl)
            Tables.Add("DATA_RAPPORT").Columns.Add("NUM_RAPPORT");
        }

        public DataTable ERREUR
        {
            get { return Tables["ERREUR"]; }
        }

        public DataTable RAPPORTS
        {
            get { return Tables["RAPPORTS"]; }
        }

        public DataTable DATA_RAPPORT
        {
            get { return Tables["DATA_RAPPORT"]; }
        }

        /// <summary>Le fichier contrôlé et le résultat de son import</summary>
        public FichierImport FichierEnControl { get; set; }
    }
}
