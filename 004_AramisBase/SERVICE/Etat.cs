using System;
using System.Configuration;
using System.IO;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.DAO.ADO;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Etat global de l'application : établissement en cours et sa base</summary>
    public static class Etat
    {
        private static BaseSQLite _baseEtab;

        static Etat()
        {
            ANNEE_EN_COURS = 2016;
        }

        /// <summary>Dossier du programme, terminé par un séparateur</summary>
        public static string CheminApplication
        {
            get
            {
                string chemin = AppDomain.CurrentDomain.BaseDirectory;
                return chemin.EndsWith(Path.DirectorySeparatorChar.ToString()) ? chemin : chemin + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>Dossier des données (clé REP_DONNEES de la configuration, relative au programme ou absolue)</summary>
        public static string RepertoireDonnees
        {
            get
            {
                string rep = ConfigurationManager.AppSettings["REP_DONNEES"];
                if (string.IsNullOrEmpty(rep))
                    rep = "Donnees";
                rep = Path.Combine(CheminApplication, rep);
                return rep.EndsWith(Path.DirectorySeparatorChar.ToString()) ? rep : rep + Path.DirectorySeparatorChar;
            }
        }

        public static champPMSI ChampPMSI { get; set; }

        public static int ANNEE_EN_COURS { get; set; }

        /// <summary>Vrai quand une autre instance du programme tient déjà les données</summary>
        public static bool ConflitUtilisateur { get; private set; }

        public static Etablissement EtabEnCours { get; set; }

        public static string DernierCheminSelection { get; set; }

        /// <summary>Base SQLite de l'établissement en cours</summary>
        public static BaseSQLite BaseEtab
        {
            get
            {
                if (EtabEnCours == null)
                    return null;
                string chemin = EtabEnCours.CheminEtablissement + "aramis.db";
                if (_baseEtab == null || _baseEtab.CheminBase != chemin)
                {
                    if (_baseEtab != null)
                        _baseEtab.Fermer();
                    _baseEtab = new BaseSQLite(chemin);
                }
                return _baseEtab;
            }
        }
    }
}
