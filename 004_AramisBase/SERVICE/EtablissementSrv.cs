/*
 * Saves the current establishment as XML in its own folder and records its FINESS in a pointer
 * file under the data folder. RecupererEtabEnCours follows that pointer to reload it.
 * VerifierCodeM0 checks an access code against a PMSI signature.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Etablissement en cours : enregistré dans son dossier, retrouvé au démarrage suivant</summary>
    public class EtablissementSrv
    {
        private const string FICHIER_ETAB = "etablissement.xml";
        private const string FICHIER_ETAB_EN_COURS = "EtabEnCours.txt";

        public void Enregistrer(Etablissement etab)
        {
            Directory.CreateDirectory(etab.CheminEtablissement);
            // Paths are joined by plain concatenation, so CheminEtablissement and
            // Etat.RepertoireDonnees must end with a separator. The UTF-8 XML is overwritten
            // first, and then the pointer file is rewritten with the FINESS.
            using (StreamWriter w = new StreamWriter(etab.CheminEtablissement + FICHIER_ETAB, false, Encoding.UTF8))
                new XmlSerializer(typeof(Etablissement)).Serialize(w, etab);
            File.WriteAllText(Etat.RepertoireDonnees + FICHIER_ETAB_EN_COURS, etab.FINESS);
        }

        /// <summary>L'établissement enregistré en dernier, null s'il n'y en a pas</summary>
        public Etablissement RecupererEtabEnCours()
        {
            string pointeur = Etat.RepertoireDonnees + FICHIER_ETAB_EN_COURS;
            if (!File.Exists(pointeur))
                return null;
            // The XML is looked for in a folder named after the trimmed FINESS from the pointer. A
            // missing pointer or XML file returns null instead of throwing.
            string fichier = Etat.RepertoireDonnees + File.ReadAllText(pointeur).Trim() + Path.DirectorySeparatorChar + FICHIER_ETAB;
            if (!File.Exists(fichier))
                return null;
            using (StreamReader r = new StreamReader(fichier, Encoding.UTF8))
                return (Etablissement)new XmlSerializer(typeof(Etablissement)).Deserialize(r);
        }

        /// <summary>Le code d'accès M0 (32 caractères) est le MD5 en hexadécimal de la signature de l'archive PMSI</summary>
        public static bool VerifierCodeM0(string codeAcces, string signaturePmsi)
        {
            if (string.IsNullOrEmpty(codeAcces) || string.IsNullOrEmpty(signaturePmsi))
                return false;
            using (MD5 md5 = MD5.Create())
            {
                // The UTF-8 bytes of the signature are hashed, and each of the 16 bytes becomes
                // two lowercase hex digits, giving 32 characters. The trimmed code is compared
                // without regard to case, and a null or empty argument returns false.
                string attendu = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(signaturePmsi)).Select(b => b.ToString("x2")));
                return string.Equals(codeAcces.Trim(), attendu, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
