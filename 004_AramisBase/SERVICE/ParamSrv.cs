/*
 * Loads and saves the ePMSI connection settings as an XML file in the data folder. The constructor
 * reads the file once and gives defaults for a missing file or element. Enregistrer writes all
 * four properties back.
 */
using System.IO;
using System.Xml.Linq;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Paramètres de connexion à la plateforme ePMSI, enregistrés dans le dossier des données</summary>
    public class ParamSrv
    {
        private const string FICHIER_PARAM = "parametres_epmsi.xml";
        /// <summary>Par défaut, la plateforme de remplacement sur ce poste (stubs/epmsi_standin.py)</summary>
        public const string URL_DEFAUT = "http://127.0.0.1:8085/";

        public ParamSrv()
        {
            string fichier = Etat.RepertoireDonnees + FICHIER_PARAM;
            // A missing file acts like an empty root, so every property takes its default.
            XElement racine = File.Exists(fichier) ? XElement.Load(fichier) : new XElement("ParametresEPmsi");
            // The string cast gives null for a missing element. An element saved empty reads back
            // as "" and does not fall back to URL_DEFAUT.
            UrlEPmsi = (string)racine.Element("Url") ?? URL_DEFAUT;
            Login = (string)racine.Element("Login") ?? string.Empty;
            MotDePasse = (string)racine.Element("MotDePasse") ?? string.Empty;
            Environnement = (string)racine.Element("Environnement") ?? string.Empty;
        }

        public string UrlEPmsi { get; set; }
        public string Login { get; set; }
        public string MotDePasse { get; set; }
        /// <summary>"" (production), "DEVEL" ou "VALID"</summary>
        public string Environnement { get; set; }

        public string ObtenirEnvironnementPMSI()
        {
            return Environnement;
        }

        public void Enregistrer()
        {
            Directory.CreateDirectory(Etat.RepertoireDonnees);
            // Rewrites the whole file with the current values of all four properties.
            new XElement("ParametresEPmsi", new XElement("Url", UrlEPmsi), new XElement("Login", Login),
                new XElement("MotDePasse", MotDePasse), new XElement("Environnement", Environnement))
                .Save(Etat.RepertoireDonnees + FICHIER_PARAM);
        }
    }
}
