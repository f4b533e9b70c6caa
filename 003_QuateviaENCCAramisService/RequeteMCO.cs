/*
 * SQL text for a per-establishment SQLite work base: table and index creation, inserts with named
 * parameters, and selects that feed the MCO export files 0 to 10. TRA links the other tables: it
 * joins RSA and RSA_UM on (Finess, NumSequentiel), and RSS and RSF on (Finess, NumSejour). TRA,
 * RSS and RSA must therefore be loaded before the duplicate, duration and export queries can
 * return rows. NumInterne is written after TRA is loaded, through UPDATE_TRA_NUM_INTERNE. Strings
 * holding {0} or {1} must have a table name, an identifier column or an Identifiant put in place
 * before they are run.
 */
namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>Requêtes SQL des tables MCO de l'établissement (PMSI et fichiers 0 à 10)</summary>
    public static class RequeteMCO
    {
        // TRA (identifiants des séjours du PMSI)
        public const string TABLE_TRA = "TRA";
        /// <summary>
        /// NumInterne is not part of INSERTION_TRA, so it stays NULL until UPDATE_TRA_NUM_INTERNE
        /// sets it for a séquentiel.
        /// </summary>
        public const string CREATION_TABLE_TRA = "CREATE TABLE TRA (Finess varchar(9), NumSequentiel varchar(10), NumSejour varchar(20), NumLigne INTEGER, NumAdmin varchar(20), NumInterne varchar(20))";
        /// <summary>
        /// The trim calls strip the padding of fixed-width fields, so the stored NumSequentiel
        /// equals the one INSERTION_RSA also trims and the TRA–RSA joins match.
        /// </summary>
        public const string INSERTION_TRA = "INSERT INTO TRA (Finess, NumSequentiel, NumSejour, NumLigne, NumAdmin) VALUES (@Finess, trim(@NumSequentiel), trim(@NumSejour), @NumLigne, trim(@NumAdmin))";
        /// <summary>
        /// Two statements in one text: the first index serves lookups and joins by NumSequentiel,
        /// the second serves joins by NumSejour. IF NOT EXISTS lets the text run again without
        /// error.
        /// </summary>
        public const string CREATION_INDEX_TABLE_TRA = "CREATE INDEX IF NOT EXISTS IDX_TRA ON TRA (Finess, NumSequentiel); CREATE INDEX IF NOT EXISTS IDX_TRA_SEJ ON TRA (Finess, NumSejour)";
        /// <summary>Lignes TRA sans n° de RSS</summary>
        public const string DELETE_TRA_NRSS = "DELETE FROM TRA WHERE Finess = @Finess AND trim(IFNULL(NumSejour, '')) = ''";
        /// <summary>
        /// Every TRA row sharing the séquentiel gets the same NumInterne.
        /// </summary>
        public const string UPDATE_TRA_NUM_INTERNE = "UPDATE TRA SET NumInterne = @NumInterne WHERE Finess = @Finess AND NumSequentiel = @NumSequentiel";
        /// <summary>
        /// IFNULL returns '' for a séquentiel whose NumInterne was never set, so the reader gets
        /// text rather than NULL in the last column.
        /// </summary>
        public const string SELECT_TRA_FINESS = "SELECT Finess, NumSequentiel, NumSejour, NumLigne, NumAdmin, IFNULL(NumInterne, '') FROM TRA WHERE Finess = @Finess";
        /// <summary>
        /// These column expressions only resolve in queries that alias TRA as tra. Each one picks
        /// which stay identifier the ID_RSS and ID_RSF selects group by.
        /// </summary>
        public const string CHAMP_NUMSEJOUR_TRA = "tra.NumSejour";
        public const string CHAMP_NUMADMIN_TRA = "tra.NumAdmin";
        public const string CHAMP_NUMINTERNE_TRA = "tra.NumInterne";
        // Identifiants du PMSI : Finess, identifiant, NumSequentiel, entrée, sortie
        private const string ID_RSS = ", MIN(tra.NumSequentiel), MIN(rss.DateEntreeUM), MAX(rss.DateSortieUM) FROM TRA tra INNER JOIN RSS rss ON rss.Finess = tra.Finess AND rss.NumSejour = tra.NumSejour WHERE tra.Finess = @Finess GROUP BY 1, 2";
        /// <summary>
        /// Invoices carry no dates, so two empty strings keep the same four columns as ID_RSS and
        /// one reader can handle both shapes.
        /// </summary>
        private const string ID_RSF = ", MIN(tra.NumSequentiel), '', '' FROM RSF rsf INNER JOIN TRA tra ON tra.Finess = rsf.FINESS AND tra.NumSejour = rsf.NumSejour WHERE rsf.FINESS = @Finess GROUP BY 1, 2";
        /// <summary>
        /// Because of the inner join, only TRA rows with at least one RSS row appear. Grouping by
        /// NumAdmin instead of NumSejour merges every RSS of one administrative stay into a single
        /// row.
        /// </summary>
        public const string SELECT_IDRSS_TYPE_NUMSEJOUR = "SELECT tra.Finess, " + CHAMP_NUMSEJOUR_TRA + ID_RSS;
        public const string SELECT_IDRSS_TYPE_NUMADMIN = "SELECT tra.Finess, " + CHAMP_NUMADMIN_TRA + ID_RSS;
        public const string SELECT_IDRSS_TYPE_NUMINTERNE = "SELECT tra.Finess, " + CHAMP_NUMINTERNE_TRA + ID_RSS;
        /// <summary>
        /// This variant groups by the invoice's own NumSejour column rather than a TRA column.
        /// </summary>
        public const string SELECT_IDRSF_TYPE_NUMSEJOUR = "SELECT rsf.FINESS, rsf.NumSejour" + ID_RSF;
        public const string SELECT_IDRSF_TYPE_NUMINTERNE = "SELECT rsf.FINESS, " + CHAMP_NUMINTERNE_TRA + ID_RSF;

        // RSA et RSA_UM
        public const string TABLE_RSA = "RSA";
        /// <summary>
        /// NB_SEANCES splits the queries below: rows with NB_SEANCES &gt; 0 are séance stays, and
        /// NULL or 0 are counted as ordinary stays.
        /// </summary>
        public const string CREATION_TABLE_RSA = "CREATE TABLE RSA (Finess varchar(9), NumSequentiel varchar(10), CMDGroupage varchar(2), DureeTotSejour INTEGER, NB_SEANCES INTEGER, DP varchar(6), DR varchar(6))";
        public const string INSERTION_RSA = "INSERT INTO RSA (Finess, NumSequentiel, CMDGroupage, DureeTotSejour, NB_SEANCES, DP, DR) VALUES (@Finess, trim(@NumSequentiel), @CMDGroupage, @DureeTotSejour, @NB_SEANCES, @DP, @DR)";
        public const string CREATION_INDEX_TABLE_RSA = "CREATE INDEX IF NOT EXISTS IDX_RSA ON RSA (Finess, NumSequentiel)";
        public const string TABLE_RSA_UM = "RSA_UM";
        /// <summary>
        /// There is one row per unit passage of a séquentiel. NumOrdre is the RUM order, which the
        /// exports match against RSS.NumOrdre.
        /// </summary>
        public const string CREATION_TABLE_RSA_UM = "CREATE TABLE RSA_UM (Finess varchar(9), NumSequentiel varchar(10), NumOrdre INTEGER, DSP INTEGER, TYP_AUT varchar(2), NumSejour varchar(20))";
        public const string CREATION_INDEX_TABLE_RSA_UM = "CREATE INDEX IF NOT EXISTS IDX_RSA_UM ON RSA_UM (Finess, NumSequentiel, NumOrdre)";
        /// <summary>
        /// Unlike INSERTION_RSA, values are stored as given, with no trim.
        /// </summary>
        public const string INSERTION_RSA_UM = "INSERT INTO RSA_UM (Finess, NumSequentiel, NumOrdre, DSP, TYP_AUT, NumSejour) VALUES (@Finess, @NumSequentiel, @NumOrdre, @DSP, @TYP_AUT, @NumSejour)";
        public const string SELECT_TYPE_AUT_UM = "SELECT DISTINCT TYP_AUT FROM RSA_UM";

        // RSS
        public const string TABLE_RSS = "RSS";
        /// <summary>
        /// There is one row per RUM. Id is autoincremented so that a single RUM can be targeted, as
        /// DELETE_RSS_ERR_FORMAT does.
        /// </summary>
        public const string CREATION_TABLE_RSS = "CREATE TABLE RSS (Id INTEGER PRIMARY KEY AUTOINCREMENT, Format varchar(3), Finess varchar(9), NumSejour varchar(20), NumOrdre INTEGER, UM varchar(4), DP_FMT1 varchar(8), DP_FMT2 varchar(8), DateEntreeUM varchar(8), DateSortieUM varchar(8))";
        public const string INSERTION_RSS = "INSERT INTO RSS (Format, Finess, NumSejour, NumOrdre, UM, DP_FMT1, DP_FMT2, DateEntreeUM, DateSortieUM) VALUES (@Format, @Finess, @NumSejour, @NumOrdre, @UM, @DP_FMT1, @DP_FMT2, @DateEntreeUM, @DateSortieUM)";
        public const string CREATION_INDEX_TABLE_RSS = "CREATE INDEX IF NOT EXISTS IDX_RSS ON RSS (Finess, NumSejour, NumOrdre)";
        public const string SELECT_RSS = "SELECT Id, Format, Finess, UM FROM RSS";
        /// <summary>
        /// UM &lt;&gt; '' also drops NULL units, since a comparison with NULL is not true;
        /// SELECT_UM_NULL returns exactly those rows.
        /// </summary>
        public const string SELECT_UM = "SELECT DISTINCT Finess, UM FROM RSS WHERE UM <> ''";
        public const string SELECT_UM_NULL = "SELECT Id, Finess, NumSejour FROM RSS WHERE IFNULL(UM, '') = ''";
        /// <summary>
        /// A count above zero means the unit code already appears in the establishment's RUMs.
        /// </summary>
        public const string SELECT_UM_PARNUM = "SELECT COUNT(*) FROM RSS WHERE Finess = @Finess AND UM = @UM";
        /// <summary>
        /// RSA_UM holds both NumSejour and NumSequentiel, so it carries each RUM's dates over to
        /// the séquentiel key used by the export.
        /// </summary>
        public const string SELECT_EXPORT_DATE_RUM = "SELECT rss.Finess, um.NumSequentiel, rss.NumOrdre, rss.DateEntreeUM, rss.DateSortieUM FROM RSS rss INNER JOIN RSA_UM um ON um.Finess = rss.Finess AND um.NumSejour = rss.NumSejour AND um.NumOrdre = rss.NumOrdre";
        /// <summary>RSS sans RSA généré</summary>
        public const string SELECT_RSS_ERR_FORMAT = "SELECT rss.Id, rss.Finess, rss.NumSejour FROM RSS rss WHERE NOT EXISTS (SELECT 1 FROM TRA tra INNER JOIN RSA rsa ON rsa.Finess = tra.Finess AND rsa.NumSequentiel = tra.NumSequentiel WHERE tra.Finess = rss.Finess AND tra.NumSejour = rss.NumSejour)";
        /// <summary>
        /// {0} and {1} take the Id and Finess returned by SELECT_RSS_ERR_FORMAT. That select
        /// returns RSS rows whose stay has no TRA row joined to an RSA, whether the TRA or the RSA
        /// row is missing. Finess is quoted in the text and Id is not.
        /// </summary>
        public const string DELETE_RSS_ERR_FORMAT = "DELETE FROM RSS WHERE Id = {0} AND Finess = '{1}'";

        // Séjours administratifs à plusieurs RSS ; les séjours de la CMD 28 (séances) sont lissés, les autres signalés
        public const string CREATE_TABLE_SEJOUR_DOUBLON = "CREATE TABLE SEJOURDOUBLON (Id INTEGER PRIMARY KEY AUTOINCREMENT, Finess varchar(9), NumSejour varchar(20), NumAdmin varchar(20), NumSequentiel varchar(10), CMD varchar(2))";
        /// <summary>
        /// The correlated count keeps TRA rows whose NumAdmin, within the same Finess, carries more
        /// than one distinct NumSejour. For example, NumAdmin A with stays S1 and S2 inserts both
        /// rows, while NumAdmin B with only S3 on two TRA lines inserts none. NumAdmin &lt;&gt; ''
        /// excludes both empty and NULL values.
        /// </summary>
        public const string INSERTION_SEJOUR_DOUBLON = "INSERT INTO SEJOURDOUBLON (Finess, NumSejour, NumAdmin, NumSequentiel, CMD) SELECT tra.Finess, tra.NumSejour, tra.NumAdmin, tra.NumSequentiel, rsa.CMDGroupage FROM TRA tra INNER JOIN RSA rsa ON rsa.Finess = tra.Finess AND rsa.NumSequentiel = tra.NumSequentiel WHERE tra.NumAdmin <> '' AND tra.NumSejour IN (SELECT NumSejour FROM RSS) AND (SELECT COUNT(DISTINCT t.NumSejour) FROM TRA t WHERE t.Finess = tra.Finess AND t.NumAdmin = tra.NumAdmin) > 1";
        /// <summary>
        /// This query and SELECT_SEJOUR_DOUBLON_28 split the table on CMD, and a row whose CMD is
        /// NULL matches neither.
        /// </summary>
        public const string SELECT_SEJOUR_DOUBLON_RSS = "SELECT Id, Finess, NumSejour, NumAdmin, NumSequentiel FROM SEJOURDOUBLON WHERE CMD <> '28'";
        public const string SELECT_SEJOUR_DOUBLON_28 = "SELECT Id, Finess, NumSejour, NumAdmin, NumSequentiel FROM SEJOURDOUBLON WHERE CMD = '28'";

        // VERPMSI
        public const string TABLE_VERPMSI = "VERPMSI";
        public const string CREATION_TABLE_VERPMSI = "CREATE TABLE VERPMSI (Cle TEXT PRIMARY KEY, Valeur TEXT)";
        /// <summary>
        /// Cle is the primary key, so writing an existing key replaces its value; the table holds
        /// one value per key.
        /// </summary>
        public const string INSERTION_VERPMSI = "INSERT OR REPLACE INTO VERPMSI (Cle, Valeur) VALUES (@Cle, @Valeur)";
        public const string SELECT_VERPMSI = "SELECT Cle, Valeur FROM VERPMSI";

        // Actes HTN obsolètes
        public const string TABLE_ACTES_HTN_OBSO = "ACTES_HTN_OBSO";
        public const string CREATION_TABLE_ACTES_HTN_OBSO = "CREATE TABLE ACTES_HTN_OBSO (Code TEXT)";
        /// <summary>
        /// Codes are trimmed so that fixed-width padding does not keep them from comparing equal.
        /// </summary>
        public const string INSERTION_TABLE_ACTES_HTN_OBSO = "INSERT INTO ACTES_HTN_OBSO (Code) VALUES (trim(@Code))";

        // Fichier 0 : séjours (ou factures) du PMSI sans correspondance
        public const string SELECT_CORRESP_SEJOUR_ABSENT_CORRESP = "SELECT DISTINCT rss.Finess, rss.NumSejour FROM RSS rss WHERE rss.Finess = @Finess AND NOT EXISTS (SELECT 1 FROM CORRESP_SEJOUR c WHERE c.Finess = rss.Finess AND c.NumSejourPmsi = rss.NumSejour)";
        /// <summary>
        /// The invoice number is returned, but the match against CORRESP_SEJOUR is made on the
        /// invoice's NumSejour.
        /// </summary>
        public const string SELECT_CORRESP_FACTURE_ABSENT_CORRESP = "SELECT DISTINCT rsf.FINESS, rsf.NumFacture FROM RSF rsf WHERE rsf.FINESS = @Finess AND NOT EXISTS (SELECT 1 FROM CORRESP_SEJOUR c WHERE c.Finess = rsf.FINESS AND c.NumSejourPmsi = rsf.NumSejour)";

        // SA de l'établissement
        public const string SELECT_SAC = "SELECT COUNT(*) FROM SA WHERE Numero = @Numero";

        // Fichier 2 : DSP
        public const string TABLE_DSP = "DSP";
        /// <summary>
        /// There is one row per stay identifier and order. NBJouS holds days or séances, and SA is
        /// the section it is charged to.
        /// </summary>
        public const string CREATION_TABLE_DSP = "CREATE TABLE DSP (Finess varchar(9), IdSejour varchar(20), NumSequentiel varchar(10), Ordre INTEGER, NBJouS INTEGER, SA varchar(20))";
        public const string INSERTION_DSP = "INSERT INTO DSP (Finess, IdSejour, NumSequentiel, Ordre, NBJouS, SA) VALUES (@Finess, @IdSejour, @NumSequentiel, @Ordre, @NBJouS, @SA)";
        public const string CREATION_INDEX_TABLE_DSP = "CREATE INDEX IF NOT EXISTS IDX_DSP ON DSP (Finess, IdSejour, Ordre)";
        /// <summary>
        /// The fragment ends in AND so that each query appends its own filter. It keeps only stays
        /// present in RSS.
        /// </summary>
        private const string TRA_RSA = " FROM TRA tra INNER JOIN RSA rsa ON rsa.Finess = tra.Finess AND rsa.NumSequentiel = tra.NumSequentiel WHERE tra.NumSejour IN (SELECT NumSejour FROM RSS) AND ";
        /// <summary>
        /// {0} is the identifier column, and the constant 1 fills the order column. Séances are
        /// summed per identifier: two séquentiels with 3 and 2 séances give 5.
        /// </summary>
        public const string SELECT_DSP_SEANCE_PAR_IDSEJOUR = "SELECT tra.Finess, {0}, SUM(rsa.NB_SEANCES), 1" + TRA_RSA + "rsa.NB_SEANCES > 0 GROUP BY 1, 2";
        /// <summary>
        /// IFNULL(NB_SEANCES, 0) = 0 is the complement of the séance filter above, so each RSA row
        /// falls into exactly one of the two queries.
        /// </summary>
        public const string SELECT_DSP_SEJOUR_PAR_IDSEJOUR = "SELECT tra.Finess, {0}, SUM(rsa.DureeTotSejour), 1" + TRA_RSA + "IFNULL(rsa.NB_SEANCES, 0) = 0 GROUP BY 1, 2";
        /// <summary>
        /// The LEFT JOIN keeps invoices without an RSA, and IFNULL turns their empty sum into 0.
        /// This query has no séance filter.
        /// </summary>
        public const string SELECT_DSP_SEANCE_PAR_FACTURE = "SELECT rsf.FINESS, {0}, IFNULL(SUM(rsa.NB_SEANCES), 0), 1 FROM RSF rsf INNER JOIN TRA tra ON tra.Finess = rsf.FINESS AND tra.NumSejour = rsf.NumSejour LEFT JOIN RSA rsa ON rsa.Finess = tra.Finess AND rsa.NumSequentiel = tra.NumSequentiel GROUP BY 1, 2";
        public const string SELECT_EXPORT_DSP = "SELECT Finess, NumSequentiel, Ordre, NBJouS, SA FROM DSP";
        /// <summary>
        /// Joining on stay and RUM order attaches the RSS unit code to each RSA_UM row.
        /// </summary>
        public const string SELECT_EXPORT_UMSAC = "SELECT um.Finess, um.NumSequentiel, um.NumOrdre, um.DSP, um.TYP_AUT, rss.UM FROM RSA_UM um INNER JOIN RSS rss ON rss.Finess = um.Finess AND rss.NumSejour = um.NumSejour AND rss.NumOrdre = um.NumOrdre";

        // Fichier 3 (modèle sur la table {0})
        public const string TABLE_CONSO_SAMT_HORS_LABO = "CONSO_SAMT_HORS_LABO";
        /// <summary>
        /// {0} is the table name, so every file-3 table shares these columns.
        /// </summary>
        public const string CREATION_TABLE_CONSO_COMMUN = "CREATE TABLE {0} (Finess varchar(9), IdSejour varchar(20), NumSequentiel varchar(10), NbUO NUMERIC, NbLis2 NUMERIC, SA varchar(20))";
        /// <summary>
        /// NULLIF stores an empty NbLis2 as NULL, which SELECT_EXPORT_CONSOSOMMUN reads back as 0.
        /// </summary>
        public const string INSERTION_CONSOCOMMUN = "INSERT INTO {0} (Finess, IdSejour, NumSequentiel, NbUO, NbLis2, SA) VALUES (@Finess, @IdSejour, @NumSequentiel, @NbUO, NULLIF(@NbLis2, ''), '@SA')";
        /// <summary>
        /// The index name is built from the table name, so each table gets its own index.
        /// </summary>
        public const string CREATION_INDEX_CONSO_COMMUN = "CREATE INDEX IF NOT EXISTS IDX_{0} ON {0} (Finess, IdSejour)";
        public const string SELECT_EXPORT_CONSOSOMMUN = "SELECT Finess, IdSejour, NumSequentiel, NbUO, IFNULL(NbLis2, 0), SA FROM {0}";

        // Fichier 4
        public const string TABLE_CONSO_SAMT_LABO = "CONSO_SAMT_LABO";
        public const string CREATION_TABLE_CONSO_SAMT_LABO = "CREATE TABLE CONSO_SAMT_LABO (Finess varchar(9), IdSejour varchar(20), NumSequentiel varchar(10), NB_BP NUMERIC, NB_RIHN NUMERIC, NB_VALACTE NUMERIC, NB_HTN NUMERIC, SAMT varchar(20))";
        public const string INSERTION_CONSO_SAMT_LABO = "INSERT INTO CONSO_SAMT_LABO (Finess, IdSejour, NumSequentiel, NB_BP, NB_RIHN, NB_VALACTE, NB_HTN, SAMT) VALUES (@Finess, @IdSejour, @NumSequentiel, @NB_BP, @NB_RIHN, @NB_VALACTE, @NB_HTN, '@SAMT')";
        public const string CREATION_INDEX_CONSO_SAMT_LABO = "CREATE INDEX IF NOT EXISTS IDX_CONSO_SAMT_LABO ON CONSO_SAMT_LABO (Finess, IdSejour)";
        public const string SELECT_EXPORT_CONSO_SAMT_LABO = "SELECT Finess, IdSejour, NumSequentiel, NB_BP, NB_RIHN, NB_VALACTE, NB_HTN, SAMT FROM CONSO_SAMT_LABO";

        // Fichier 4bis
        public const string TABLE_RECUEIL_ACTES_HTN = "RECUEIL_ACTES_HTN";
        public const string CREATION_TABLE_RECUEIL_ACTES_HTN = "CREATE TABLE RECUEIL_ACTES_HTN (CodeActe TEXT, Libelle TEXT, Nature TEXT, NB_ValActe NUMERIC)";
        public const string INSERTION_RECUEIL_ACTES_HTN = "INSERT INTO RECUEIL_ACTES_HTN (CodeActe, Libelle, Nature, NB_ValActe) VALUES (@CodeActe, @LibelleActe, @Nature, @NB_ValActe)";
        public const string SELECT_EXPORT_RECUEIL_ACTES_HTN = "SELECT CodeActe, Libelle, Nature, NB_ValActe FROM RECUEIL_ACTES_HTN";

        // Fichier 5 (la suppression des données d'entrée vise la même table)
        public const string TABLE_CONSO_SAMX_REA = "CONSO_SAMX_REA";
        public const string TABLE_CONSO_SAMX_HORS_REA = TABLE_CONSO_SAMX_REA;
        /// <summary>
        /// IdSejour comes before Finess here, but INSERTION_CONSO_SAMX_REA names its columns, so
        /// the order has no effect on inserts.
        /// </summary>
        public const string CREATION_TABLE_CONSO_SAMX_REA = "CREATE TABLE CONSO_SAMX_REA (IdSejour varchar(20), Finess varchar(9), NumSequentiel varchar(10), NB_OMEGA NUMERIC, SAC varchar(20))";
        public const string INSERTION_CONSO_SAMX_REA = "INSERT INTO CONSO_SAMX_REA (IdSejour, Finess, NumSequentiel, NB_OMEGA, SAC) VALUES (@IdSejour, @Finess, @NumSequentiel, @NB_OMEGA, '@SAC')";
        public const string CREATION_INDEX_CONSO_SAMX_REA = "CREATE INDEX IF NOT EXISTS IDX_CONSO_SAMX_REA ON CONSO_SAMX_REA (Finess, IdSejour)";
        public const string SELECT_EXPORT_CONSO_SAMX_REA = "SELECT Finess, IdSejour, NumSequentiel, NB_OMEGA, SAC FROM CONSO_SAMX_REA";

        // Fichier 6 : SIIPS ; RUM = Finess, identifiant, n° d'ordre, UM ou SA
        public const string TABLE_CONSO_SIIPS = "CONSO_SIIPS";
        /// <summary>
        /// The three SIIPS point columns are stored as TEXT, not as numbers.
        /// </summary>
        public const string CREATION_TABLE_CONSO_SIIPS = "CREATE TABLE CONSO_SIIPS (FINESS varchar(9), IdSejour varchar(20), NumSequentiel varchar(10), NumOrdre INTEGER, NumUMSA varchar(20), JoursPresences INTEGER, PointSIIPSBase TEXT, PointSIIPSTech TEXT, PointSIIPSRel TEXT)";
        public const string INSERTION_CONSO_SIIPS = "INSERT INTO CONSO_SIIPS (FINESS, IdSejour, NumSequentiel, NumOrdre, NumUMSA, JoursPresences, PointSIIPSBase, PointSIIPSTech, PointSIIPSRel) VALUES (@FINESS, @IdSejour, @NumSequentiel, @NumOrdre, @NumUMSA, @JoursPresences, @PointSIIPSBase, @PointSIIPSTech, @PointSIIPSRel)";
        public const string CREATION_INDEX_CONSO_SIIPS = "CREATE INDEX IF NOT EXISTS IDX_CONSO_SIIPS ON CONSO_SIIPS (FINESS, IdSejour)";
        /// <summary>
        /// The export drops IdSejour and keys rows by NumSequentiel and NumOrdre instead.
        /// </summary>
        public const string SELECT_EXPORT_CONSO_SIIPS = "SELECT FINESS, NumSequentiel, NumOrdre, NumUMSA, JoursPresences, PointSIIPSBase, PointSIIPSTech, PointSIIPSRel FROM CONSO_SIIPS";
        public const string SELECT_RUM_DSP_FINESS = "SELECT Finess, IdSejour, Ordre, SA FROM DSP";
        /// <summary>
        /// The fragment pairs each RSS row with every TRA row of the same stay and adds the RUM
        /// order and unit.
        /// </summary>
        private const string RSS_TRA = ", rss.NumOrdre, rss.UM FROM RSS rss INNER JOIN TRA tra ON tra.Finess = rss.Finess AND tra.NumSejour = rss.NumSejour";
        /// <summary>Le RUM sous chacun des identifiants possibles du séjour</summary>
        public const string SELECT_RUM_RSS_FINESS = "SELECT rss.Finess, tra.NumSejour" + RSS_TRA + " UNION SELECT rss.Finess, tra.NumAdmin" + RSS_TRA + " UNION SELECT rss.Finess, IFNULL(tra.NumInterne, '')" + RSS_TRA;
        public const string SELECT_SA_DSP_FINESS = "SELECT DISTINCT Finess, SA FROM DSP";
        public const string SELECT_UM_RSS_FINESS = "SELECT DISTINCT Finess, UM FROM RSS";
        /// <summary>
        /// {0} is the identifier column. The fragment ends in WHERE for the séance or non-séance
        /// filter, and the join to RSA provides NB_SEANCES.
        /// </summary>
        private const string RUM_SA = "SELECT dsp.Finess, {0}, dsp.Ordre, dsp.SA, SUM(dsp.NBJouS) FROM DSP dsp INNER JOIN TRA tra ON tra.Finess = dsp.Finess AND tra.NumSequentiel = dsp.NumSequentiel INNER JOIN RSA rsa ON rsa.Finess = tra.Finess AND rsa.NumSequentiel = tra.NumSequentiel WHERE ";
        /// <summary>
        /// RSA_UM is matched on both séquentiel and RUM order, so each RSS row meets only its own
        /// unit passage.
        /// </summary>
        private const string RUM_UM = " FROM RSS rss INNER JOIN TRA tra ON tra.Finess = rss.Finess AND tra.NumSejour = rss.NumSejour INNER JOIN RSA_UM um ON um.Finess = tra.Finess AND um.NumSequentiel = tra.NumSequentiel AND um.NumOrdre = rss.NumOrdre INNER JOIN RSA rsa ON rsa.Finess = tra.Finess AND rsa.NumSequentiel = tra.NumSequentiel WHERE ";
        /// <summary>
        /// The grouping is by Finess, identifier, order and SA, and it sums the DSP days of
        /// ordinary stays.
        /// </summary>
        public const string SELECT_DUREE_HORSEANCES_PAR_RUM_SA = RUM_SA + "IFNULL(rsa.NB_SEANCES, 0) = 0 GROUP BY 1, 2, 3, 4";
        public const string SELECT_DUREE_SEANCES_PAR_RUM_SA = RUM_SA + "rsa.NB_SEANCES > 0 GROUP BY 1, 2, 3, 4";
        /// <summary>
        /// For ordinary stays, the sum takes the RSA_UM days of each RUM.
        /// </summary>
        public const string SELECT_DUREE_HORSEANCES_PAR_RUM_UM = "SELECT rss.Finess, {0}, rss.NumOrdre, rss.UM, SUM(um.DSP)" + RUM_UM + "IFNULL(rsa.NB_SEANCES, 0) = 0 GROUP BY 1, 2, 3, 4";
        /// <summary>
        /// NB_SEANCES belongs to the whole séquentiel, so every RUM of a séance stay repeats that
        /// séquentiel's count. For example, 4 séances over 2 RUMs give 4 on each RUM row.
        /// </summary>
        public const string SELECT_DUREE_SEANCES_PAR_RUM_UM = "SELECT rss.Finess, {0}, rss.NumOrdre, rss.UM, SUM(rsa.NB_SEANCES)" + RUM_UM + "rsa.NB_SEANCES > 0 GROUP BY 1, 2, 3, 4";

        // Lissage des consommations (fichiers 3, 4, 5) : une ligne par séjour administratif à plusieurs RSS
        public const string TABLE_LISSAGE_CONSO = "LISSAGE_CONSO";
        /// <summary>
        /// Identifiant tells which consumption file a smoothing row belongs to. NbLis1 to NbLis4
        /// hold the smoothed quantities.
        /// </summary>
        public const string CREATION_TABLE_LISSAGE_CONSO = "CREATE TABLE LISSAGE_CONSO (Identifiant INTEGER, Finess varchar(9), NumSejour varchar(20), NumAdmin varchar(20), NumSA varchar(20), NbLis1 NUMERIC, NbLis2 NUMERIC, NbLis3 NUMERIC, NbLis4 NUMERIC, AffectationInitiale INTEGER)";
        /// <summary>
        /// {0} is an Identifiant, and every smoothing row of that file is removed.
        /// </summary>
        public const string DELETE_LISSAGE_CONSO = "DELETE FROM LISSAGE_CONSO WHERE Identifiant = {0}";
        /// <summary>Toujours la table LISSAGE_CONSO, quelle que soit la table passée en {0}</summary>
        public const string INSERTION_LISSAGE_CONSO = "INSERT INTO LISSAGE_CONSO (Identifiant, Finess, NumSejour, NumAdmin, NumSA, NbLis1, NbLis2, NbLis3, NbLis4, AffectationInitiale) VALUES (@Identifiant, @Finess, @NumSejour, @NumAdmin, @NumSA, @NbLis1, @NbLis2, @NbLis3, @NbLis4, @AffectationInitiale)";
        /// <summary>
        /// The parameter is written in lower case, and BaseSQLite matches parameter names without
        /// regard to case.
        /// </summary>
        public const string SELECT_LISSAGE_CONSO_COUNT_FICHIER = "SELECT COUNT(*) FROM LISSAGE_CONSO WHERE Identifiant = @identifiant";
        /// <summary>Chaque RSS des séjours lissés du fichier {0}</summary>
        public const string SELECT_EXPORT_Tous_DOUBLON_LISSAGE_CONSO = "SELECT d.Finess, d.NumSejour, d.NumAdmin, d.NumSequentiel, IFNULL(l.NbLis1, 0), IFNULL(l.NbLis2, 0), IFNULL(l.NbLis3, 0), IFNULL(l.NbLis4, 0), l.NumSA FROM LISSAGE_CONSO l INNER JOIN SEJOURDOUBLON d ON d.Finess = l.Finess AND d.NumAdmin = l.NumAdmin WHERE l.Identifiant = {0}";

        // Fichiers 7, 8, 9 : charges (modèle sur la table {0}, aussi pour leur lissage)
        public const string TABLE_CHARGES_MED_COMPTA_EXPLOIT = "CHARGES_MED_COMPTA_EXPLOIT";
        public const string TABLE_CHARGES_COMPTE_TIERS = "CHARGES_COMPTE_TIERS";
        public const string TABLE_CHARGES_HONORAIRES = "CHARGES_HONORAIRES";
        public const string TABLE_LISSAGE_CHARGES = "LISSAGE_CHARGES";
        /// <summary>
        /// Unlike the other creations, IF NOT EXISTS lets this run on a table that already exists.
        /// The same columns serve the three charges tables and LISSAGE_CHARGES.
        /// </summary>
        public const string CREATION_TABLE_CHARGES_COMMUN = "CREATE TABLE IF NOT EXISTS {0} (Identifiant INTEGER, Finess varchar(9), IdSejour varchar(20), NumSequentiel varchar(10), NumAdmin varchar(20), TypeDepense INTEGER, Montant NUMERIC, Date varchar(8), CodeUCD INTEGER, numSA varchar(20))";
        public const string INSERTION_CHARGES_COMMUN = "INSERT INTO {0} (Identifiant, Finess, IdSejour, NumSequentiel, NumAdmin, TypeDepense, Montant, Date, CodeUCD, numSA) VALUES (@Identifiant, @Finess, @IdSejour, @NumSequentiel, @NumAdmin, @TypeDepense, @Montant, @Date, @CodeUCD, @numSA)";
        /// <summary>
        /// This reuses the consumption template, so charges tables are also indexed on (Finess,
        /// IdSejour) under IDX_{0}.
        /// </summary>
        public const string CREATION_INDEX_CHARGES_COMMUN = CREATION_INDEX_CONSO_COMMUN;
        /// <summary>
        /// {0} is the table and {1} the Identifiant.
        /// </summary>
        public const string DELETE_CHARGES_COMMUN = "DELETE FROM {0} WHERE Identifiant = {1}";
        /// <summary>
        /// Joining on Finess and NumAdmin repeats each smoothing row for every SEJOURDOUBLON row of
        /// that administrative stay. For example, one charge and three RSS give three export rows.
        /// There is no CMD filter, so CMD 28 stays are included.
        /// </summary>
        public const string SELECT_EXPORT_Tous_DOUBLON_LISSAGE_CHARGES = "SELECT d.Finess, d.NumSejour, d.NumAdmin, d.NumSequentiel, l.TypeDepense, l.Montant, l.Date, l.CodeUCD, l.numSA FROM LISSAGE_CHARGES l INNER JOIN SEJOURDOUBLON d ON d.Finess = l.Finess AND d.NumAdmin = l.NumAdmin WHERE l.Identifiant = {0}";

        // Fichier 10 : informations sur le programme
        public const string TABLE_INFO_PROG = "INFO_PROG";
        /// <summary>
        /// The table name is a parameter, while SELECT_EXPORT_INFOPROG reads only INFO_PROG.
        /// </summary>
        public const string CREATION_TABLE_INFO_PROG = "CREATE TABLE {0} (Finess TEXT, IdSejour TEXT, TypeSejour TEXT, TypeHospit TEXT, Admis2008 TEXT, AdmisDimanche TEXT, TypePatient TEXT)";
        public const string INSERTION_INFOPROG = "INSERT INTO {0} (Finess, IdSejour, TypeSejour, TypeHospit, Admis2008, AdmisDimanche, TypePatient) VALUES (@Finess, @IdSejour, @TypeSejour, @TypeHospit, @Admis2008, @AdmisDimanche, @TypePatient)";
        public const string SELECT_EXPORT_INFOPROG = "SELECT Finess, IdSejour, TypeSejour, TypeHospit, Admis2008, AdmisDimanche, TypePatient FROM INFO_PROG";
    }
}
