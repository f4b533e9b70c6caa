/*
 * Tracks the establishment's twelve input files and the result of their last import in the
 * FICHIERIMPORT table. FichiersEnregistres reads every stored row into a dictionary keyed by id.
 * The public getters lay those rows over the default list built from _titres, so a file that was
 * never saved still appears with its title and an empty state. EnregistrerFichierImporter upserts
 * one row per id, and AnnulerFichierImporte deletes that row, which puts the file back in its
 * default state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Fichiers de l'établissement (0 à 11) et résultat de leur dernier import</summary>
    public class FichierImportSrv
    {
        /// <summary>
        /// The array index is the file id, so ids run from 0 to 11, and id 11 is the "4bis" file,
        /// not file 11.
        /// </summary>
        private static readonly string[] _titres =
        {
            "Fichier 0 : Identification des séjours",
            "Fichier 1 : Correspondance UM-SA",
            "Fichier 2 : Journées et séances par séjour et SA",
            "Fichier 3 : Consommation d'UO des SAMT hors laboratoire",
            "Fichier 4 : Consommation des SAMT de laboratoire",
            "Fichier 5 : Consommation d'UO des SAMX de réanimation",
            "Fichier 6 : Consommation SIIPS",
            "Fichier 7 : Charges de médicaments et DMI (compta. d'exploitation)",
            "Fichier 8 : Charges en compte de tiers",
            "Fichier 9 : Honoraires et rémunérations à l'acte",
            "Fichier 10 : Informations sur le programme",
            "Fichier 4bis : Recueil des actes HTN"
        };

        public List<FichierImport> ListeFichierImportInitial()
        {
            return _titres.Select((titre, id) => new FichierImport(id, titre)).ToList();
        }

        private Dictionary<int, FichierImport> FichiersEnregistres()
        {
            Dictionary<int, FichierImport> fichiers = new Dictionary<int, FichierImport>();
            // With no establishment selected the dictionary stays empty, so the getters return
            // only the defaults.
            if (Etat.BaseEtab == null)
                return fichiers;
            Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_FICHIERIMPORT);
            // Columns are read by position and must follow the order of SELECT_FICHIERIMPORT. Each
            // integer flag counts as true only when it equals 1.
            foreach (List<object> l in Etat.BaseEtab.Selection(Requete.SELECT_FICHIERIMPORT))
            {
                FichierImport f = new FichierImport(Convert.ToInt32(l[0]), Convert.ToString(l[1]));
                f.CheminFichier = Convert.ToString(l[2]);
                f.AImporter = Convert.ToInt32(l[3]) == 1;
                f.ImportOK = Convert.ToInt32(l[4]) == 1;
                f.NbLignes = Convert.ToInt32(l[5]);
                f.NbErreurB = Convert.ToInt32(l[6]);
                f.NbErreurNB = Convert.ToInt32(l[7]);
                // Id is the table's primary key, so each id appears at most once.
                fichiers[f.Id] = f;
            }
            return fichiers;
        }

        /// <summary>Le fichier enregistré, sinon le fichier initial (null pour un id inconnu)</summary>
        public FichierImport RecupererFichierImportParId(int id)
        {
            FichierImport f;
            // Each call reads the whole table again.
            if (FichiersEnregistres().TryGetValue(id, out f))
                return f;
            // Id 5 with no stored row gives the default "Fichier 5" entry, and id 12 or -1 gives
            // null. A stored row is returned even when its id is outside 0 to 11.
            return id >= 0 && id < _titres.Length ? new FichierImport(id, _titres[id]) : null;
        }

        /// <summary>Les fichiers 0 à 11, l'index étant l'id</summary>
        public List<FichierImport> RecupererFichierImporter()
        {
            Dictionary<int, FichierImport> enregistres = FichiersEnregistres();
            // The result always has twelve entries in id order. Stored rows with ids outside 0 to
            // 11 are left out.
            return ListeFichierImportInitial().Select(f => enregistres.ContainsKey(f.Id) ? enregistres[f.Id] : f).ToList();
        }

        /// <summary>Les fichiers choisis ou importés</summary>
        public IEnumerable<FichierImport> RecupererListeFichierAImporter()
        {
            // The table is read when the method is called. The filter runs only when the result is
            // enumerated.
            return RecupererFichierImporter().Where(f => f.AImporter || !string.IsNullOrEmpty(f.CheminFichier));
        }

        public void EnregistrerFichierImporter(FichierImport f)
        {
            // Needs an establishment. INSERT OR REPLACE on Id overwrites any earlier row for the
            // same file.
            Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_FICHIERIMPORT);
            Format p = new Format();
            p.ChampFormat.Add(new ChampFormat("Id", -1, 0, DbType.Int32, f.Id));
            p.ChampFormat.Add(new ChampFormat("TitreFichier", -1, 0, DbType.String, f.TitreFichier));
            p.ChampFormat.Add(new ChampFormat("CheminFichier", -1, 0, DbType.String, f.CheminFichier));
            p.ChampFormat.Add(new ChampFormat("AImporter", -1, 0, DbType.Int32, f.AImporter ? 1 : 0));
            p.ChampFormat.Add(new ChampFormat("ImportOK", -1, 0, DbType.Int32, f.ImportOK ? 1 : 0));
            p.ChampFormat.Add(new ChampFormat("NbLignes", -1, 0, DbType.Int32, f.NbLignes));
            p.ChampFormat.Add(new ChampFormat("NbErreurB", -1, 0, DbType.Int32, f.NbErreurB));
            p.ChampFormat.Add(new ChampFormat("NbErreurNB", -1, 0, DbType.Int32, f.NbErreurNB));
            Etat.BaseEtab.ExecuterRequete(Requete.INSERTION_FICHIERIMPORT, p);
        }

        /// <summary>Oublie l'import du fichier (l'autre voie de l'étape a été choisie)</summary>
        public void AnnulerFichierImporte(int idFichier, EnumEtape etape)
        {
            Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_FICHIERIMPORT);
            Format p = new Format();
            p.ChampFormat.Add(new ChampFormat("Id", -1, 0, DbType.Int32, idFichier));
            // Once its row is gone, RecupererFichierImporter shows the file again with its title
            // only.
            Etat.BaseEtab.ExecuterRequete(Requete.DELETE_FICHIERIMPORT, p);
        }

        /// <summary>Vrai quand aucun fichier importé n'est en échec</summary>
        public bool VerifImportToutOk()
        {
            // Only stored rows count: files never saved are ignored, and an empty table returns
            // true.
            return FichiersEnregistres().Values.Where(f => f.Id < _titres.Length).All(f => f.ImportOK);
        }
    }
}
