/*
 * SQL text for the establishment's SQLite tables. BaseSQLite runs it with @-named parameters,
 * which callers supply as ChampFormat entries of the same names.
 */
namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Requêtes SQL des tables de base de l'établissement</summary>
    public static class Requete
    {
        /// <summary>
        /// Format string: {0} takes a table name such as TABLE_SA or TABLE_UMSA.
        /// </summary>
        public const string DROP_TABLE = "DROP TABLE IF EXISTS {0}";

        // Etapes et fichiers importés
        public const string CREATION_TABLE_ETAPE = "CREATE TABLE IF NOT EXISTS ETAPE (Etape INTEGER PRIMARY KEY, Valide INTEGER)";
        public const string SELECT_ETAPE = "SELECT Valide FROM ETAPE WHERE Etape = @Etape";
        /// <summary>
        /// INSERT OR REPLACE on the primary key keeps one row per step and overwrites its flag.
        /// </summary>
        public const string INSERTION_ETAPE = "INSERT OR REPLACE INTO ETAPE (Etape, Valide) VALUES (@Etape, @Valide)";

        public const string CREATION_TABLE_FICHIERIMPORT = "CREATE TABLE IF NOT EXISTS FICHIERIMPORT (Id INTEGER PRIMARY KEY, TitreFichier TEXT, CheminFichier TEXT, AImporter INTEGER, ImportOK INTEGER, NbLignes INTEGER, NbErreurB INTEGER, NbErreurNB INTEGER)";
        /// <summary>
        /// FichierImportSrv reads the columns by position in exactly this order.
        /// </summary>
        public const string SELECT_FICHIERIMPORT = "SELECT Id, TitreFichier, CheminFichier, AImporter, ImportOK, NbLignes, NbErreurB, NbErreurNB FROM FICHIERIMPORT";
        public const string INSERTION_FICHIERIMPORT = "INSERT OR REPLACE INTO FICHIERIMPORT (Id, TitreFichier, CheminFichier, AImporter, ImportOK, NbLignes, NbErreurB, NbErreurNB) VALUES (@Id, @TitreFichier, @CheminFichier, @AImporter, @ImportOK, @NbLignes, @NbErreurB, @NbErreurNB)";
        public const string DELETE_FICHIERIMPORT = "DELETE FROM FICHIERIMPORT WHERE Id = @Id";

        // Sections d'analyse (ARCAnH) et correspondance UM-SA
        public const string TABLE_SA = "SA";
        /// <summary>
        /// SQLite assigns Id, so INSERTION_SA leaves it out.
        /// </summary>
        public const string CREATION_TABLE_SA = "CREATE TABLE IF NOT EXISTS SA (Id INTEGER PRIMARY KEY AUTOINCREMENT, Numero TEXT, Nom TEXT, Type INTEGER)";
        public const string INSERTION_SA = "INSERT INTO SA (Numero, Nom, Type) VALUES (@Numero, @Nom, @Type)";
        public const string SELECT_SA = "SELECT Id, Numero, Nom, Type FROM SA";
        public const string TABLE_UMSA = "UMSA";
        /// <summary>
        /// The key (Finess, UM) maps each UM of a FINESS to a single SA, and INSERTION_UMSA
        /// replaces any earlier link.
        /// </summary>
        public const string CREATION_TABLE_UMSA = "CREATE TABLE IF NOT EXISTS UMSA (Finess TEXT, UM TEXT, SA TEXT, PRIMARY KEY (Finess, UM))";
        public const string INSERTION_UMSA = "INSERT OR REPLACE INTO UMSA (Finess, UM, SA) VALUES (@Finess, @UM, @SA)";
        public const string SELECT_UMSA = "SELECT Finess, UM, SA FROM UMSA";
        /// <summary>
        /// The join matches on the SA number, not its Id. The first four columns match SELECT_SA,
        /// so LireSA can read either query. An SA number stored twice yields several rows.
        /// </summary>
        public const string SELECT_SA_PAR_UM = "SELECT SA.Id, SA.Numero, SA.Nom, SA.Type, UMSA.Finess, UMSA.UM FROM UMSA INNER JOIN SA ON SA.Numero = UMSA.SA WHERE UMSA.Finess = @Finess AND UMSA.UM = @UM";

        // Correspondance des séjours (fichier 0)
        public const string TABLE_CORRESP_SEJOUR = "CORRESP_SEJOUR";
        /// <summary>
        /// Unlike the other creations it has no IF NOT EXISTS, so it runs only when the table does
        /// not exist; otherwise SQLite reports an error.
        /// </summary>
        public const string CREATION_TABLE_CORRESP_SEJOUR = "CREATE TABLE CORRESP_SEJOUR (Finess TEXT, NumSejourPmsi TEXT, NumSejourInterne TEXT)";
        /// <summary>
        /// The table has no key, so duplicate pairs are kept, and the two CC4 queries below report
        /// them.
        /// </summary>
        public const string INSERTION_CORRESP_SEJOUR = "INSERT INTO CORRESP_SEJOUR (Finess, NumSejourPmsi, NumSejourInterne) VALUES (@Finess, @NumSejourPmsi, @NumSejourInterne)";
        /// <summary>N° de séjour PMSI présent plusieurs fois dans la correspondance</summary>
        public const string SELECT_CC4_NUMSEJ_PMSI = "SELECT Finess, NumSejourPmsi FROM CORRESP_SEJOUR GROUP BY Finess, NumSejourPmsi HAVING COUNT(*) > 1";
        /// <summary>N° de séjour interne donné à plusieurs séjours PMSI</summary>
        public const string SELECT_CC4_NUMSEJ_INTERNE = "SELECT Finess, NumSejourInterne FROM CORRESP_SEJOUR GROUP BY Finess, NumSejourInterne HAVING COUNT(*) > 1";
    }
}
