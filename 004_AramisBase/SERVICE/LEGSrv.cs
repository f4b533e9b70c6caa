using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Anomalies du groupage (fichier LEG) : une table ERREUR_LEG</summary>
    public class dsLEG : DataSet
    {
        public dsLEG()
        {
            DataSetName = "dsLEG";
            DataTable t = Tables.Add("ERREUR_LEG");
            foreach (string colonne in new[] { "Finess", "NumSequentiel", "NumSejour", "CodeErreur", "Libelle" })
                t.Columns.Add(colonne, typeof(string));
        }
    }

    /// <summary>
    /// Rapport des anomalies du fichier LEG de GENRSA/AGRAF. Une ligne du LEG : « n° d'index du RSA;code erreur;libellé ».
    /// Seules les lignes dont le séjour est dans TRA sont gardées.
    /// </summary>
    public class LEGSrv
    {
        private readonly Periode _periode;
        private readonly dsLEG _ds = new dsLEG();

        public LEGSrv(Periode periode)
        {
            _periode = periode;
        }

        public bool ErreurExiste
        {
            get { return _ds.Tables["ERREUR_LEG"].Rows.Count > 0; }
        }

        /// <summary>Rapport HTML des anomalies LEG de l'établissement en cours</summary>
        public FileInfo NomFichierRapport
        {
            get { return new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurLEG.html"); }
        }

        /// <summary>Ajoute les anomalies du LEG du FINESS géographique et réécrit le rapport</summary>
        public dsLEG GenererRapportErreurLEG_MCO(string finessGeo, string cheminFichierLEG, Dictionary<string, string> numSequentielTra)
        {
            DataTable table = _ds.Tables["ERREUR_LEG"];
            foreach (string ligne in File.ReadAllLines(cheminFichierLEG, Encoding.Default))
            {
                string[] champs = ligne.Split(';');
                string tra;
                if (champs.Length < 3 || !numSequentielTra.TryGetValue(champs[0].Trim(), out tra))
                    continue;
                table.Rows.Add(finessGeo, champs[0].Trim(), tra.Split(';')[2].Trim(), champs[1].Trim(), champs[2].Trim());
            }
            EcrireRapport(table);
            return _ds;
        }

        private void EcrireRapport(DataTable table)
        {
            StringBuilder html = new StringBuilder("<html><head><meta charset=\"utf-8\"/><title>Anomalies LEG</title></head><body><h2>Anomalies du groupage - " + WebUtility.HtmlEncode(_periode.ToString()) + "</h2><table border=\"1\"><tr>");
            foreach (DataColumn c in table.Columns)
                html.Append("<th>").Append(c.ColumnName).Append("</th>");
            html.Append("</tr>");
            foreach (DataRow r in table.Rows)
            {
                html.Append("<tr>");
                foreach (object v in r.ItemArray)
                    html.Append("<td>").Append(WebUtility.HtmlEncode(Convert.ToString(v))).Append("</td>");
                html.Append("</tr>");
            }
            Directory.CreateDirectory(NomFichierRapport.DirectoryName);
            File.WriteAllText(NomFichierRapport.FullName, html.Append("</table></body></html>").ToString(), Encoding.UTF8);
        }
    }
}
