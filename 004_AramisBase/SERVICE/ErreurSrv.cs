/*
 * Reads the per-code error summary for one imported file from the establishment database, as rows
 * of code, label, count and blocking flag.
 */
using System.Collections.Generic;
using System.Data;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Nombre d'erreurs par code du dernier contrôle de chaque fichier</summary>
    public class ErreurSrv
    {
        internal const string CREATION_TABLE_ERREUR_SYNTHESE = "CREATE TABLE IF NOT EXISTS ERREUR_SYNTHESE (IdFichier INTEGER, Code TEXT, Libelle TEXT, Nombre INTEGER, Bloquant INTEGER)";
        internal const string DELETE_ERREUR_SYNTHESE = "DELETE FROM ERREUR_SYNTHESE WHERE IdFichier = @IdFichier";
        internal const string INSERTION_ERREUR_SYNTHESE = "INSERT INTO ERREUR_SYNTHESE (IdFichier, Code, Libelle, Nombre, Bloquant) VALUES (@IdFichier, @Code, @Libelle, @Nombre, @Bloquant)";
        private const string SELECT_ERREUR_SYNTHESE = "SELECT Code, Libelle, Nombre, Bloquant FROM ERREUR_SYNTHESE WHERE IdFichier = @IdFichier ORDER BY Code";

        /// <summary>Lignes : [0] code, [1] libellé, [2] nombre, [3] bloquant</summary>
        public List<List<object>> RecupererListeErreurSynthese(int idFichier)
        {
            // Creating the table when it is missing makes a base that never received a summary
            // return no rows instead of failing. The identifier is passed as a constant parameter
            // (start -1), and rows come back sorted by code.
            Etat.BaseEtab.CreationNouvelleTable(CREATION_TABLE_ERREUR_SYNTHESE);
            Format p = new Format();
            p.ChampFormat.Add(new ChampFormat("IdFichier", -1, 0, DbType.Int32, idFichier));
            return Etat.BaseEtab.Selection(SELECT_ERREUR_SYNTHESE, p);
        }
    }
}
