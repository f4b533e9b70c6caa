using System;
using System.IO;
using System.Net;
using System.Text;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ePmsiInfo
{
    /// <summary>Paramètres d'une demande d'information à la plateforme ePMSI</summary>
    public class ParamInfoPMSI
    {
        public string Url { get; set; }
        public string Login { get; set; }
        public string MotDePasse { get; set; }
        public string Finess { get; set; }
        public Statut Statut { get; set; }
        public int Annee { get; set; }
        /// <summary>Mois de la période (0 ou 12)</summary>
        public int Periode { get; set; }
    }

    /// <summary>Réponse de la plateforme : la dernière archive PMSI transmise pour un FINESS et une période</summary>
    public class GetInfoPMSI
    {
        public GetInfoPMSI(string nomArchive, string signatureArchive)
        {
            NomArchive = nomArchive;
            SignatureArchive = signatureArchive;
        }

        /// <summary>Nom de l'archive sans « .in.zip », vide si rien n'a été transmis</summary>
        public string NomArchive { get; private set; }
        /// <summary>Signature de la paire d'archives, « KO » si rien n'a été transmis</summary>
        public string SignatureArchive { get; private set; }
    }

    /// <summary>
    /// Client HTTP de la plateforme ePMSI (authentification Basic) :
    /// GET info?finess=..&amp;annee=..&amp;mois=.. rend « nom;signature » ou rien ; POST depot/nom?env=.. dépose un fichier
    /// </summary>
    public class ClientEPmsi
    {
        private readonly string _url;
        private readonly string _login;
        private readonly string _motDePasse;

        public ClientEPmsi(string url, string login, string motDePasse)
        {
            _url = url.TrimEnd('/') + "/";
            _login = login;
            _motDePasse = motDePasse;
        }

        private WebClient CreerClient()
        {
            WebClient client = new WebClient { Encoding = Encoding.UTF8 };
            client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(_login + ":" + _motDePasse));
            return client;
        }

        public GetInfoPMSI ObtenirInfoArchive(string finess, int annee, int mois)
        {
            using (WebClient client = CreerClient())
            {
                string[] reponse = client.DownloadString(_url + "info?finess=" + Uri.EscapeDataString(finess) + "&annee=" + annee + "&mois=" + mois).Trim().Split(';');
                return reponse.Length == 2 ? new GetInfoPMSI(reponse[0], reponse[1]) : new GetInfoPMSI(string.Empty, "KO");
            }
        }

        /// <summary>Dépose un fichier sur l'environnement donné ("" production, "DEVEL" ou "VALID")</summary>
        public void DeposerFichier(string chemin, string environnement)
        {
            using (WebClient client = CreerClient())
                client.UploadData(_url + "depot/" + Uri.EscapeDataString(Path.GetFileName(chemin)) + "?env=" + Uri.EscapeDataString(environnement ?? ""), "POST", File.ReadAllBytes(chemin));
        }
    }
}
