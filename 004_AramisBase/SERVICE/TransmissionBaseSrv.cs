using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Net;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ePmsiInfo;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Transmission des fichiers ENC à la plateforme ePMSI, ou leur export dans une archive zip</summary>
    public class TransmissionBaseSrv
    {
        /// <summary>Signature passée à la place de celle du logiciel en période de test</summary>
        public const string PERIODE_TEST = "PeriodeTest";

        private readonly string _signatureApplication;

        public TransmissionBaseSrv(string signatureApplication)
        {
            _signatureApplication = signatureApplication;
        }

        /// <summary>La dernière archive créée par ExporterArchiveEpop</summary>
        public FileInfo FichierExportZip { get; private set; }

        /// <summary>Dépose chaque fichier sur la plateforme (connexion de ParamSrv) pour l'environnement donné ("", "DEVEL" ou "VALID")</summary>
        public bool EnvoyerEPMSI(ArrayList cheminsFichiers, string environnement)
        {
            if (_signatureApplication == PERIODE_TEST)
                throw new AramisInfoException("La transmission sur la plateforme n'est pas autorisée en période de test.");
            ParamSrv param = new ParamSrv();
            ClientEPmsi client = new ClientEPmsi(param.UrlEPmsi, param.Login, param.MotDePasse);
            try
            {
                foreach (string chemin in cheminsFichiers)
                    client.DeposerFichier(chemin, environnement);
            }
            catch (WebException ex)
            {
                throw new AramisException(ex, "Transmission à la plateforme ePMSI " + param.UrlEPmsi);
            }
            return true;
        }

        /// <summary>Archive zip des fichiers « FINESS.année.mois (ou test).horodatage.enc.zip » dans le dossier de sauvegarde de l'établissement</summary>
        public bool ExporterArchiveEpop(ArrayList cheminsFichiers)
        {
            string dossier = string.IsNullOrEmpty(Etat.EtabEnCours.RepSauvegarde) ? Etat.EtabEnCours.RepExportENC : Etat.EtabEnCours.RepSauvegarde;
            Directory.CreateDirectory(dossier);
            string nom = string.Join(".", Etat.EtabEnCours.FINESS, Etat.EtabEnCours.PeriodeAnnee,
                _signatureApplication == PERIODE_TEST ? "test" : Etat.EtabEnCours.PeriodeMois.ToString(), DateTime.Now.ToString("yyyyMMddHHmmss"), "enc.zip");
            FichierExportZip = new FileInfo(Path.Combine(dossier, nom));
            FichierExportZip.Delete();
            using (ZipArchive archive = ZipFile.Open(FichierExportZip.FullName, ZipArchiveMode.Create))
            {
                foreach (string chemin in cheminsFichiers)
                    archive.CreateEntryFromFile(chemin, Path.GetFileName(chemin));
            }
            return true;
        }
    }
}
