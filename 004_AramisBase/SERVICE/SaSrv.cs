/*
 * Reads and replaces the establishment's analysis sections (SA table) and the links from each UM
 * to an SA (UMSA table). Both replacements drop the table and insert the new list, so each call
 * starts from an empty table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Sections d'analyse de l'établissement et correspondance UM-SA</summary>
    public class SaSrv
    {
        /// <summary>
        /// Reads the first four columns by position, which matches both SELECT_SA and
        /// SELECT_SA_PAR_UM. Type is cast from its stored integer.
        /// </summary>
        private static SA LireSA(List<object> l)
        {
            SA sa = new SA();
            sa.Id = Convert.ToInt32(l[0]);
            sa.Numero = Convert.ToString(l[1]);
            sa.Nom = Convert.ToString(l[2]);
            sa.Type = (TypeSA)Convert.ToInt32(l[3]);
            return sa;
        }

        public List<SA> RecupererTouteSA()
        {
            Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_SA);
            // Numero is TEXT, so the sort compares characters: "10" comes before "9".
            return Etat.BaseEtab.Selection(Requete.SELECT_SA + " ORDER BY Numero").Select(LireSA).ToList();
        }

        public List<SA> RecupererSAParType(TypeSA type)
        {
            // Reads every SA and filters in memory.
            return RecupererTouteSA().Where(sa => sa.Type == type).ToList();
        }

        /// <summary>La SA associée à l'UM, null sans correspondance</summary>
        public SA RecupererSAParUM(string finess, string um, bool b)
        {
            Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_SA);
            // Both tables are created so the join works on a new base.
            Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_UMSA);
            // SELECT_SA_PAR_UM uses only @Finess and @UM, so the SA parameter is passed as null.
            List<List<object>> lignes = Etat.BaseEtab.Selection(Requete.SELECT_SA_PAR_UM, ParametresUM(finess, um, null));
            if (lignes.Count == 0)
                return null;
            // When several rows match, only the first is used. Columns 4 and 5 hold the UM's
            // FINESS and number.
            SA sa = LireSA(lignes[0]);
            sa.Finess_UM = Convert.ToString(lignes[0][4]);
            sa.NumUm = Convert.ToString(lignes[0][5]);
            return sa;
        }

        private static Format ParametresUM(string finess, string um, string sa)
        {
            Format f = new Format();
            f.ChampFormat.Add(new ChampFormat("Finess", -1, 0, DbType.String, finess));
            f.ChampFormat.Add(new ChampFormat("UM", -1, 0, DbType.String, um));
            f.ChampFormat.Add(new ChampFormat("SA", -1, 0, DbType.String, sa));
            return f;
        }

        /// <summary>Remplace la liste des SA de l'établissement (import ARCAnH)</summary>
        public void EnregistrerListeSA(List<SA> listeSA)
        {
            // The drop removes every earlier SA, so the inserted rows get new Ids.
            Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, Requete.TABLE_SA));
            Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_SA);
            Etat.BaseEtab.Insertion(Requete.INSERTION_SA, listeSA.Select(sa =>
            {
                Format f = new Format();
                f.ChampFormat.Add(new ChampFormat("Numero", -1, 0, DbType.String, sa.Numero));
                f.ChampFormat.Add(new ChampFormat("Nom", -1, 0, DbType.String, sa.Nom));
                f.ChampFormat.Add(new ChampFormat("Type", -1, 0, DbType.Int32, (int)sa.Type));
                return f;
            }).ToList());
        }

        /// <summary>Enregistre les liens UM -> SA (Finess_UM, NumUm, Numero)</summary>
        public void MAJUmSAC(List<SA> listeUmSa)
        {
            SupprimerTableUMSA();
            Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_UMSA);
            // An entry with no SA number is skipped, so its UM stays unmapped and RecupererSAParUM
            // returns null for it. Two entries for the same FINESS and UM leave a single row.
            Etat.BaseEtab.Insertion(Requete.INSERTION_UMSA, listeUmSa.Where(sa => !string.IsNullOrEmpty(sa.Numero))
                .Select(sa => ParametresUM(sa.Finess_UM, sa.NumUm, sa.Numero)).ToList());
        }

        public void SupprimerTableUMSA()
        {
            Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, Requete.TABLE_UMSA));
        }
    }
}
