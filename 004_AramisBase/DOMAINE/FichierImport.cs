namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>Fichier de l'établissement (0 à 11) ou pseudo-fichier de contrôle, et le résultat de son import</summary>
    public class FichierImport
    {
        public FichierImport()
        {
        }

        public FichierImport(int id, string titreFichier)
        {
            Id = id;
            TitreFichier = titreFichier;
        }

        public int Id { get; set; }
        public string TitreFichier { get; set; }
        public string CheminFichier { get; set; }
        public bool AImporter { get; set; }
        public bool ImportOK { get; set; }
        public int NbLignes { get; set; }
        public int NbErreurB { get; set; }
        public int NbErreurNB { get; set; }
    }
}
