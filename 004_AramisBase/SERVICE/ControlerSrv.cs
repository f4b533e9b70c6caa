/*
 * Collects control errors and report data in a dsControle, then writes them out as a detailed CSV,
 * a per-code synthesis CSV, and synthesis rows in the establishment's SQLite base, and records the
 * file's import result. During reading, callers describe the current read through Nbligne,
 * GererMultiFichiers and NomFichierImportEnCours and add errors with AjouterErreurDsControl. They
 * then call EnregistrerDsControl once. GenererCSVStandard uses the same per-code grouping as the
 * database synthesis. The line checks at the end are independent predicates on a line or a field.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Contrôle des fichiers de l'établissement : erreurs, rapports, fichiers CSV d'erreurs et contrôles de ligne</summary>
    public class ControlerSrv
    {
        /// <summary>Levée pour arrêter le contrôle d'un fichier</summary>
        public class AnnulationImportException : Exception
        {
        }

        /// <summary>
        /// Stays null until set; while it is null, each read of RepTravailFichiers recomputes the
        /// configured default.
        /// </summary>
        private string _repTravailFichiers;

        /// <summary>Nombre de lignes lues</summary>
        public int Nbligne { get; set; }

        /// <summary>Vrai quand le répertoire contrôlé contient plusieurs fichiers</summary>
        public bool GererMultiFichiers { get; set; }

        /// <summary>Fichier en cours de lecture (null hors lecture)</summary>
        public FileInfo NomFichierImportEnCours { get; set; }

        /// <summary>Dossier des fichiers CSV d'erreurs, par défaut le dossier REP_FICHIERS de l'établissement</summary>
        public string RepTravailFichiers
        {
            // The default is a plain concatenation, and EnregistrerDsControl appends the file name
            // directly, so REP_FICHIERS must end with a separator for the CSV to land inside the
            // folder.
            get { return _repTravailFichiers ?? Etat.EtabEnCours.CheminEtablissement + ConfigurationManager.AppSettings["REP_FICHIERS"]; }
            set { _repTravailFichiers = value; }
        }

        /// <summary>Ajoute une erreur ; numLigne négatif : erreur sur l'ensemble du fichier</summary>
        public void AjouterErreurDsControl(ref dsControle ds, string code, string libelle, string ligne, bool bloquant, int numLigne)
        {
            // When several files are read, the file name prefixes the line, so an error shows as
            // "b.txt : <line>" and can be traced to its file.
            if (GererMultiFichiers && NomFichierImportEnCours != null)
                ligne = NomFichierImportEnCours.Name + " : " + ligne;
            // The values are positional, so they rely on ERREUR having its columns in the order
            // CODE, LIBELLE, LIGNE, BLOQUANT, NUM_LIGNE, the names read back when saving.
            ds.ERREUR.Rows.Add(code, libelle, ligne, bloquant, numLigne);
        }

        /// <summary>Ajoute le rapport et ses données : ses colonnes s'ajoutent à RAPPORTS (valeur = titre de colonne) et à DATA_RAPPORT</summary>
        public void AjouterRapportDsControl(ref dsControle ds, Rapport r)
        {
            // The values are positional: the report number first, then the description.
            DataRow rapport = ds.RAPPORTS.Rows.Add(r.NumRapport, r.Description);
            foreach (DataColumn c in r.DonneesRapport.Columns)
            {
                // Columns are shared by all reports: a column is created only by the first report
                // that uses its name, and later reports reuse it.
                foreach (DataTable t in new[] { ds.RAPPORTS, ds.DATA_RAPPORT })
                    if (!t.Columns.Contains(c.ColumnName))
                        t.Columns.Add(c.ColumnName);
                // The RAPPORTS row stores each column's own name as its value, so it serves as the
                // header line for the report's DATA_RAPPORT rows.
                rapport[c.ColumnName] = c.ColumnName;
            }
            // Going through DefaultView applies the view's sort and row filter, so only the
            // visible rows are copied, in view order.
            foreach (DataRowView ligne in r.DonneesRapport.DefaultView)
            {
                DataRow donnees = ds.DATA_RAPPORT.NewRow();
                donnees["NUM_RAPPORT"] = r.NumRapport;
                foreach (DataColumn c in r.DonneesRapport.Columns)
                    donnees[c.ColumnName] = Convert.ToString(ligne.Row[c]);
                ds.DATA_RAPPORT.Rows.Add(donnees);
            }
        }

        /// <summary>Ecrit le CSV détaillé des erreurs dans RepTravailFichiers ; si enregistrer, enregistre le résultat de l'import du fichier</summary>
        public void EnregistrerDsControl(dsControle ds, bool erreurBloquante, int nbLignes, string nomFichierCsv, bool enregistrer = true)
        {
            // The CSV is rewritten on each call, with semicolon separators and the system's
            // default ANSI encoding.
            Directory.CreateDirectory(RepTravailFichiers);
            using (StreamWriter sw = new StreamWriter(RepTravailFichiers + nomFichierCsv, false, Encoding.Default))
            {
                sw.WriteLine("Code;Libellé;Ligne;Bloquant;N° ligne");
                // Label and line are quoted, and a negative line number, which means the error
                // concerns the whole file, is written as an empty cell.
                foreach (DataRow r in ds.ERREUR.Rows)
                    sw.WriteLine(string.Join(";", r["CODE"], Csv(r["LIBELLE"]), Csv(r["LIGNE"]), OuiNon(r["BLOQUANT"]),
                        (int)r["NUM_LIGNE"] < 0 ? "" : r["NUM_LIGNE"]));
            }
            // The counts are set on the in-memory FichierImport even when enregistrer is false, so
            // the caller sees them either way.
            FichierImport f = ds.FichierEnControl;
            f.ImportOK = !erreurBloquante;
            f.NbLignes = nbLignes;
            // Blocking errors are counted with a DataTable filter and non-blocking ones are the
            // rest; for example, 7 errors of which 2 are blocking give NbErreurB 2 and NbErreurNB
            // 5.
            f.NbErreurB = ds.ERREUR.Select("BLOQUANT = true").Length;
            f.NbErreurNB = ds.ERREUR.Rows.Count - f.NbErreurB;
            if (!enregistrer)
                return;

            FichierImportSrv srv = new FichierImportSrv();
            // When a record with the same Id is already stored, that record is updated; otherwise
            // the in-memory object is saved.
            FichierImport fic = srv.RecupererFichierImportParId(f.Id);
            if (fic == null)
                fic = f;
            else
                fic.CheminFichier = f.TitreFichier;
            fic.ImportOK = f.ImportOK;
            fic.NbLignes = f.NbLignes;
            fic.NbErreurB = f.NbErreurB;
            fic.NbErreurNB = f.NbErreurNB;
            srv.EnregistrerFichierImporter(fic);

            // Runs the synthesis table creation statement, deletes the rows stored for this file's
            // Id, then inserts one row per error code, so a re-import replaces the file's
            // synthesis instead of adding to it.
            Etat.BaseEtab.CreationNouvelleTable(ErreurSrv.CREATION_TABLE_ERREUR_SYNTHESE);
            Format id = new Format();
            id.ChampFormat.Add(new ChampFormat("IdFichier", -1, 0, DbType.Int32, f.Id));
            Etat.BaseEtab.ExecuterRequete(ErreurSrv.DELETE_ERREUR_SYNTHESE, id);
            // For each code, the row takes the first error's label, the number of errors and a
            // blocking flag that is true if any error with that code is blocking.
            Etat.BaseEtab.Insertion(ErreurSrv.INSERTION_ERREUR_SYNTHESE, SyntheseParCode(ds).Select(g => Parametres(f.Id, g.Key,
                g.First()["LIBELLE"], g.Count(), g.Any(r => (bool)r["BLOQUANT"]))).ToList());
        }

        /// <summary>Lève une erreur si le CSV détaillé est ouvert par un autre programme</summary>
        public void VerifierFichierDetailErreurOuvert(string cheminCsv)
        {
            // A missing file leaves nothing to lock, so there is nothing to report.
            if (!File.Exists(cheminCsv))
                return;
            try
            {
                // Opening with FileShare.None fails with an IOException while another program
                // holds the file, for example a spreadsheet; on success the stream is closed at
                // once.
                using (new FileStream(cheminCsv, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
            }
            catch (IOException)
            {
                // Raised as an AramisInfoException so that ucBase.TraiterErreur shows it as
                // information rather than as an error.
                throw new AramisInfoException("Le fichier " + cheminCsv + " est ouvert. Fermez-le puis relancez l'import.", "Fichier d'erreurs ouvert");
            }
        }

        /// <summary>Ecrit la synthèse des erreurs (_SYNTH.csv) : une ligne par code</summary>
        public void GenererCSVStandard(dsControle ds, string cheminCsv)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(cheminCsv));
            using (StreamWriter sw = new StreamWriter(cheminCsv, false, Encoding.Default))
            {
                sw.WriteLine("Code;Libellé;Nombre;Bloquant");
                foreach (var g in SyntheseParCode(ds))
                    sw.WriteLine(string.Join(";", g.Key, Csv(g.First()["LIBELLE"]), g.Count(), OuiNon(g.Any(r => (bool)r["BLOQUANT"]))));
            }
        }

        private static IEnumerable<IGrouping<string, DataRow>> SyntheseParCode(dsControle ds)
        {
            // Groups errors by their exact code string and sorts the groups by code, so both the
            // CSV and the database list codes in the same order.
            return ds.ERREUR.Rows.Cast<DataRow>().GroupBy(r => (string)r["CODE"]).OrderBy(g => g.Key);
        }

        private static Format Parametres(int idFichier, string code, object libelle, int nombre, bool bloquant)
        {
            Format p = new Format();
            p.ChampFormat.Add(new ChampFormat("IdFichier", -1, 0, DbType.Int32, idFichier));
            p.ChampFormat.Add(new ChampFormat("Code", -1, 0, DbType.String, code));
            p.ChampFormat.Add(new ChampFormat("Libelle", -1, 0, DbType.String, libelle));
            p.ChampFormat.Add(new ChampFormat("Nombre", -1, 0, DbType.Int32, nombre));
            // The flag is stored as the integer 1 or 0.
            p.ChampFormat.Add(new ChampFormat("Bloquant", -1, 0, DbType.Int32, bloquant ? 1 : 0));
            return p;
        }

        private static string Csv(object valeur)
        {
            // Wraps the value in quotes and doubles any quotes inside it, so a"b becomes "a""b";
            // null and DBNull give "".
            return "\"" + Convert.ToString(valeur).Replace("\"", "\"\"") + "\"";
        }

        private static string OuiNon(object bloquant)
        {
            return (bool)bloquant ? "Oui" : "Non";
        }

        #region Contrôles de ligne

        public bool controledelimiteur(string ligne)
        {
            // Only checks that a semicolon appears somewhere in the line.
            return ligne.Contains(";");
        }

        public bool controlChampNonNull(string champ)
        {
            // A field holding only whitespace counts as empty.
            return champ != null && champ.Trim().Length > 0;
        }

        /// <summary>Un identifiant de séjour tient en 20 caractères</summary>
        public bool controleTaille(string champ)
        {
            // The field is trimmed before its length is measured, so surrounding spaces do not
            // count.
            return champ.Trim().Length <= 20;
        }

        public bool controleNombreChamp(string ligne, int nb)
        {
            // The field count is the number of separators plus one, so a trailing semicolon adds
            // an empty field: "a;b;" has 3.
            return ligne.Split(';').Length == nb;
        }

        /// <summary>Nombre décimal écrit avec un point</summary>
        public bool controlDecimal(string champ)
        {
            decimal d;
            // Uses the invariant culture, so "12.5" passes while "12,5" fails; thousands
            // separators and exponents are refused.
            return decimal.TryParse(champ, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out d);
        }

        public bool controlInteger(string champ)
        {
            int i;
            // The Integer style allows surrounding whitespace and a leading sign; values outside
            // the Int32 range fail.
            return int.TryParse(champ, NumberStyles.Integer, CultureInfo.InvariantCulture, out i);
        }

        /// <summary>Lignes des fichiers acceptés (de debut à fin) : rien à mettre à jour sur les erreurs déjà relevées</summary>
        public void Majligneenrreur(long debut, long fin)
        {
        }

        #endregion
    }
}
