using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Echanges avec la plateforme ePMSI</summary>
    public partial class ImporterSrv
    {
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
