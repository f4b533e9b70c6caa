using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ePmsiInfo;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Echanges avec la plateforme ePMSI</summary>
    public partial class ImporterSrv
    {
        /// <summary>
        /// Demande à la plateforme la dernière archive transmise par chaque établissement géographique de l'établissement en cours
        /// pour la période et renseigne NomArchivePMSI et SignaturePmsi (« » et « KO » si rien n'a été transmis).
        /// Faux si la plateforme ne répond pas ou refuse la connexion.
        /// </summary>
        public bool ChargerInfoPMSI(Periode periode)
        {
            ParamInfoPMSI param = CreerParamInfoPMSI(periode, Etat.EtabEnCours.FINESS, Etat.EtabEnCours.Statut);
            try
            {
                foreach (EtablissementGeo geo in Etat.EtabEnCours.ListEtabGeo)
                {
                    GetInfoPMSI info = ChargerInfoPMSI_Etablissement(geo.FinessGeo, param);
                    geo.NomArchivePMSI = info.NomArchive;
                    geo.SignaturePmsi = info.SignatureArchive;
                }
                return true;
            }
            catch (Exception ex) when (ex is WebException || ex is UriFormatException)
            {
                return false;
            }
        }

        /// <summary>Paramètres de la demande : la période et la connexion enregistrée (ParamSrv)</summary>
        public ParamInfoPMSI CreerParamInfoPMSI(Periode periode, string finess, Statut statut)
        {
            ParamSrv param = new ParamSrv();
            return new ParamInfoPMSI { Url = param.UrlEPmsi, Login = param.Login, MotDePasse = param.MotDePasse,
                Finess = finess, Statut = statut, Annee = periode.Annee, Periode = periode.Mois };
        }

        public GetInfoPMSI ChargerInfoPMSI_Etablissement(string finessGeo, ParamInfoPMSI param)
        {
            return new ClientEPmsi(param.Url, param.Login, param.MotDePasse).ObtenirInfoArchive(finessGeo, param.Annee, param.Periode);
        }

        /// <summary>Signature d'une paire d'archives : SHA-1 (hexadécimal, majuscules) des octets de in.zip suivis de ceux de out.zip</summary>
        public static string CalculerSignatureArchive(string prefixe)
        {
            using (SHA1 sha = SHA1.Create())
            {
                byte[] octets = File.ReadAllBytes(prefixe + "in.zip").Concat(File.ReadAllBytes(prefixe + "out.zip")).ToArray();
                return string.Concat(sha.ComputeHash(octets).Select(b => b.ToString("X2")));
            }
        }

        /// <summary>La paire d'archives que la plateforme a validée, présente dans le dossier avec la même signature</summary>
        private static string ArchiveValidee(string finessGeo, string signaturePmsi, string nomArchivePMSI, string repertoireArchives)
        {
            if (string.IsNullOrEmpty(nomArchivePMSI) || signaturePmsi == "KO")
                throw new AramisInfoException("Aucune archive PMSI du FINESS " + finessGeo + " n'a été transmise à la plateforme pour cette période.");
            string prefixe = Path.Combine(repertoireArchives, nomArchivePMSI + ".");
            if (!File.Exists(prefixe + "in.zip") || !File.Exists(prefixe + "out.zip"))
                return null;
            if (CalculerSignatureArchive(prefixe) != signaturePmsi)
                throw new AramisInfoException("L'archive « " + nomArchivePMSI + " » du dossier n'est pas celle que la plateforme a validée (signature différente).");
            return prefixe;
        }
    }
}
