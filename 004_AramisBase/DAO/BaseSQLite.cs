/*
 * Holds one open SQLite connection to an establishment's base file and runs SQL text with named
 * parameters, which are built from Format lists of ChampFormat. Results come back as lists of
 * column values. Every command goes through Commande, which reopens the connection if needed and
 * enlists the single pending transaction, so work done between DemarrerTransaction and
 * ValiderTransaction commits or rolls back together. Fermer rolls back a transaction that is still
 * open. Fixed-width text files are loaded line by line, with RecupererValeurParametreSQL cutting
 * each field out of the line.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.AramisBase.DAO.ADO
{
    /// <summary>Base SQLite d'un établissement</summary>
    public class BaseSQLite
    {
        /// <summary>
        /// The connection is opened by the constructor and reopened on demand by Commande and
        /// DemarrerTransaction.
        /// </summary>
        public SQLiteConnection _connexion;
        public SQLiteCommand _cmd;
        /// <summary>
        /// This is the one pending transaction; null means commands run in autocommit mode.
        /// </summary>
        private SQLiteTransaction _transaction;

        public BaseSQLite(string cheminBase)
        {
            CheminBase = cheminBase;
            // The folder is created first so that the base file can be written there.
            Directory.CreateDirectory(Path.GetDirectoryName(cheminBase));
            _connexion = new SQLiteConnection("Data Source=" + cheminBase);
            _connexion.Open();
        }

        public string CheminBase { get; private set; }

        public void Fermer()
        {
            // Uncommitted work is rolled back, not committed, when the base is closed.
            AnnulerTransaction();
            _connexion.Close();
        }

        private SQLiteCommand Commande(string sql)
        {
            if (_connexion.State != ConnectionState.Open)
                _connexion.Open();
            SQLiteCommand cmd = _connexion.CreateCommand();
            cmd.CommandText = sql;
            // The command joins the pending transaction, if any; its work is lost if that
            // transaction is rolled back.
            cmd.Transaction = _transaction;
            return cmd;
        }

        private void AjouterParametres(SQLiteCommand cmd, Format parametres)
        {
            // The parameters are cleared so that a command reused by Insertion carries only the
            // current row's values. A null Format runs the SQL without parameters.
            cmd.Parameters.Clear();
            if (parametres == null)
                return;
            foreach (ChampFormat champ in parametres.ChampFormat)
            {
                SQLiteParameter p = CreerParametreSQL(champ);
                // The name is taken as written in the SQL. For example, a field named Identifiant
                // binds to @identifiant.
                p.ParameterName = NomDansRequete(cmd.CommandText, champ.Nom);
                p.Value = champ.Valeur ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
        }

        /// <summary>Le nom du paramètre tel qu'écrit dans la requête (la casse peut différer du nom du champ)</summary>
        private static string NomDansRequete(string sql, string nom)
        {
            // \b stops a short name from matching a longer one: Num does not match @NumSejour. If
            // the name is not found, @ plus the field name is used.
            Match m = Regex.Match(sql, "@" + Regex.Escape(nom) + @"\b", RegexOptions.IgnoreCase);
            return m.Success ? m.Value : "@" + nom;
        }

        public bool VerificationTableExist(string table)
        {
            // lower() on both sides makes the table-name test case-insensitive.
            return SelectionCount("SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND lower(name)=lower(@table)",
                Parametres(new ChampFormat("table", -1, 0, DbType.String, table))) > 0;
        }

        private static Format Parametres(params ChampFormat[] champs)
        {
            Format f = new Format();
            f.ChampFormat.AddRange(champs);
            return f;
        }

        public bool CreationNouvelleTable(string sqlCreate)
        {
            return ExecuterRequete(sqlCreate);
        }

        public bool DropTable(string sqlDrop)
        {
            return ExecuterRequete(sqlDrop);
        }

        public bool ExecuterRequete(string sql)
        {
            return ExecuterRequete(sql, null);
        }

        public bool ExecuterRequete(string sql, Format parametres)
        {
            using (SQLiteCommand cmd = Commande(sql))
            {
                AjouterParametres(cmd, parametres);
                cmd.ExecuteNonQuery();
                // The method returns true or throws; it never returns false.
                return true;
            }
        }

        public List<List<object>> Selection(string sql)
        {
            return Selection(sql, null);
        }

        public List<List<object>> Selection(string sql, Format parametres)
        {
            List<List<object>> lignes = new List<List<object>>();
            using (SQLiteCommand cmd = Commande(sql))
            {
                AjouterParametres(cmd, parametres);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        List<object> ligne = new List<object>();
                        for (int i = 0; i < reader.FieldCount; i++)
                            ligne.Add(reader.GetValue(i));
                        lignes.Add(ligne);
                    }
                }
            }
            return lignes;
        }

        public int SelectionCount(string sql)
        {
            return SelectionCount(sql, null);
        }

        public int SelectionCount(string sql, Format parametres)
        {
            using (SQLiteCommand cmd = Commande(sql))
            {
                AjouterParametres(cmd, parametres);
                // ExecuteScalar gives null when the query returns no row, and Convert.ToInt32
                // turns that into 0.
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        public bool Insertion(string sql)
        {
            return ExecuterRequete(sql);
        }

        /// <summary>Une exécution paramétrée par Format</summary>
        public bool Insertion(string sql, List<Format> lignes)
        {
            // A single command is reused for every row. No transaction is opened here, so the rows
            // join a caller's transaction only if one exists.
            using (SQLiteCommand cmd = Commande(sql))
            {
                foreach (Format f in lignes)
                {
                    AjouterParametres(cmd, f);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>Une insertion par ligne du fichier, les valeurs découpées selon le Format</summary>
        public bool InsertionParFichierParFormat(string sql, StreamReader fichier, Format format)
        {
            // The method commits or rolls back only a transaction it opened itself and leaves a
            // caller's transaction to the caller.
            bool transactionLocale = _transaction == null;
            if (transactionLocale)
                DemarrerTransaction();
            try
            {
                using (SQLiteCommand cmd = Commande(sql))
                {
                    // Parameters are added in Format order, and the loop below sets them by index,
                    // relying on that order.
                    foreach (ChampFormat champ in format.ChampFormat)
                    {
                        SQLiteParameter p = CreerParametreSQL(champ);
                        p.ParameterName = NomDansRequete(sql, champ.Nom);
                        cmd.Parameters.Add(p);
                    }
                    string ligne;
                    while ((ligne = fichier.ReadLine()) != null)
                    {
                        // Blank lines produce no row.
                        if (ligne.Trim().Length == 0)
                            continue;
                        for (int i = 0; i < format.ChampFormat.Count; i++)
                            cmd.Parameters[i].Value = RecupererValeurParametreSQL(format.ChampFormat[i], ligne) ?? DBNull.Value;
                        cmd.ExecuteNonQuery();
                    }
                }
                if (transactionLocale)
                    ValiderTransaction();
                return true;
            }
            catch
            {
                if (transactionLocale)
                    AnnulerTransaction();
                throw;
            }
        }

        public void DemarrerTransaction()
        {
            if (_connexion.State != ConnectionState.Open)
                _connexion.Open();
            // A second call while a transaction is open does nothing, so transactions do not nest.
            if (_transaction == null)
                _transaction = _connexion.BeginTransaction();
        }

        public void ValiderTransaction()
        {
            if (_transaction != null)
            {
                _transaction.Commit();
                _transaction = null;
            }
        }

        public void AnnulerTransaction()
        {
            if (_transaction != null)
            {
                // Errors from the rollback itself are ignored, and the field is cleared either
                // way.
                try { _transaction.Rollback(); }
                catch (Exception) { }
                _transaction = null;
            }
        }

        public SQLiteParameter CreerParametreSQL(ChampFormat champ)
        {
            // The caller replaces this name with the spelling used in the SQL.
            return new SQLiteParameter("@" + champ.Nom, champ.Type);
        }

        /// <summary>Découpe la valeur du champ dans la ligne (début -1 : valeur constante ; 0/0 : ligne entière) et la garde dans le champ</summary>
        public object RecupererValeurParametreSQL(ChampFormat champ, string ligne)
        {
            // A negative Debut marks a constant: the Valeur given at construction is returned and
            // the line is not read.
            if (champ.Debut < 0)
                return champ.Valeur;
            string texte;
            if (champ.Debut == 0 && champ.Longueur == 0)
                texte = ligne;
            else if (champ.Debut >= ligne.Length)
                texte = string.Empty;
            else
                texte = ligne.Substring(champ.Debut, Math.Min(champ.Longueur, ligne.Length - champ.Debut));
            object valeur = texte;
            switch (champ.Type)
            {
                case DbType.Int16:
                case DbType.Int32:
                    int entier;
                    // Text that is blank or not a number becomes null, which is stored as NULL.
                    valeur = int.TryParse(texte.Trim(), out entier) ? (object)entier : null;
                    break;
                case DbType.Int64:
                    long entierLong;
                    valeur = long.TryParse(texte.Trim(), out entierLong) ? (object)entierLong : null;
                    break;
                case DbType.Decimal:
                case DbType.Double:
                    decimal dec;
                    // Double fields are parsed as decimal, and decimal.TryParse follows the
                    // current culture's decimal separator.
                    valeur = decimal.TryParse(texte.Trim(), out dec) ? (object)dec : null;
                    break;
            }
            // The last value read stays in the field, so the Format afterwards holds the values of
            // the final line.
            champ.Valeur = valeur;
            return valeur;
        }
    }
}
