using System;
using System.Collections.Generic;
using Quatevia.ENCC.AramisBase.DOMAINE;
using static Quatevia.ENCC.AramisBase.SERVICE.Etat;
using System.Xml.Serialization;
using Quatevia.ENCC.AramisBase.Common;
using System.Xml.Schema;
using System.Resources;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis.DOMAINE;
using System.Data.SQLite;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Key/value settings kept in the VerPmsi table. Every read reloads the whole table.
    /// </summary>
    public class VerPMSISRV
    {
        /// <summary>
        /// Static, so it is shared by all instances. It is replaced on every load.
        /// </summary>
        static Dictionary<string, string> _ListeData = new Dictionary<string, string>();

        public const string CLE_NB_RUM_ERRFORMAT = "NB_RUM_ERRFORMAT";
        const string CLE_TYPE_UMSAC = "TypeUmSac";
        const string CLE_PERIODE = "PERIODE";
        const string CLE_SIGNATURE_ARCHIVE = "SIGNATURE_ARCHIVE";

        /// <summary>
        /// Permet de récupérer le nombre de RUMS en erreurs de format
        /// </summary>
        /// <returns>retourne le nombre de rums en erreurs de format / retourne -1 si non défini</returns>
        public int ObtenirNbRssErrFormat()
        {
            int retour = -1;

            try
            {
                ChargerListeData();
                // A missing key gives -1. A value that is present but not an integer gives 0,
                // because TryParse resets its output.
                if (_ListeData.ContainsKey(CLE_NB_RUM_ERRFORMAT))
                    int.TryParse(_ListeData[CLE_NB_RUM_ERRFORMAT], out retour);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ObtenirNbRssErrFormat");
            }

            return retour;
        }

        /// <summary>
        /// Permet de récupérer la signature de l'archive enregistrée dans la table VerPmsi
        /// </summary>
        /// <returns>retourne la signature de l'archive / retourne une chaîne vide si non définie</returns>
        public string ObtenirSignatureArchive()
        {
            string retour = string.Empty;

            try
            {
                ChargerListeData();
                if (_ListeData.ContainsKey(CLE_SIGNATURE_ARCHIVE))
                    retour = _ListeData[CLE_SIGNATURE_ARCHIVE];
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ObtenirSignatureArchive");
            }

            return retour;
        }

        /// <summary>
        /// Permet de sauvegarder le nombre de RUMS en erreurs de format
        /// </summary>
        /// <param name="valeur">retourne le nombre de rums en erreurs de format</param>
        public void EnregistrerNbRssErrFormat(int valeur)
        {
            try
            {
                EnregistrerVerPmsi(CLE_NB_RUM_ERRFORMAT, valeur.ToString());
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerNbRssErrFormat");
            }
        }


        /// <summary>
        /// Permet de sauvegarder la signature de l'archive
        /// </summary>
        /// <param name="valeur">signature de l'archive</param>
        public void EnregistrerSignatureArchive(string valeur)
        {
            try
            {
                // A null signature throws here and is raised as an AramisException.
                EnregistrerVerPmsi(CLE_SIGNATURE_ARCHIVE, valeur.ToString());
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerSignatureArchive");
            }
        }

        /// <summary>
        /// Permet de récupérer le type d'import des UM SAC
        /// </summary>
        /// <returns>retourne le type d'import des UM SAC / retourne ValeurNull si non défini</returns>
        public TypeImportUMSAC ObtenirTypeUmSac()
        {
            TypeImportUMSAC retour = TypeImportUMSAC.ValeurNull;

            try
            {
                ChargerListeData();

                if (_ListeData.ContainsKey(CLE_TYPE_UMSAC))
                {
                    int valeur = -1;
                    // An unparseable value becomes 0, which falls to ValeurNull, just as an
                    // unknown number does.
                    int.TryParse(_ListeData[CLE_TYPE_UMSAC], out valeur);

                    switch (valeur)
                    {
                        case 1: retour = TypeImportUMSAC.Manuel; break;
                        case 2: retour = TypeImportUMSAC.FichierCorresp; break;
                        case 3: retour = TypeImportUMSAC.FichierPatient; break;
                        default: retour = TypeImportUMSAC.ValeurNull; break;
                    }
                }

                return retour;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ObtenirTypeUmSac");
            }
        }

        /// <summary>
        /// Permet de sauvegarder le type d'import des UM SAC
        /// </summary>
        /// <param name="typeUmSac">type d'import des UM SAC</param>
        public void EnregistrerTypeUmSac(TypeImportUMSAC typeUmSac)
        {
            try
            {
                // Stores the enum's number. ValeurNull is written as "-1" and reads back as
                // ValeurNull.
                EnregistrerVerPmsi(CLE_TYPE_UMSAC, Convert.ToInt32(typeUmSac).ToString());
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerTypeUmSac");
            }
        }

        /// <summary>
        /// Permet d'ajouter un nouveau couple Cle / Valeur
        /// </summary>
        /// <param name="cle">Cle</param>
        /// <param name="valeur">Valeur</param>
        private void EnregistrerVerPmsi(string cle, string valeur)
        {
            try
            {
                // Creating the table first lets the first write succeed on a new base.
                CreationTable();

                Format format = new Format();
                format.ChampFormat.Add(new ChampFormat("Cle", 0, 0, System.Data.DbType.String, cle));
                format.ChampFormat.Add(new ChampFormat("Valeur", 0, 0, System.Data.DbType.String, valeur));

                // Whether an existing key is replaced depends on INSERTION_VERPMSI. If a key ends
                // up on two rows, the next load throws on Add.
                if (!BaseEtab.ExecuterRequete(RequeteMCO.INSERTION_VERPMSI, format))
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, RequeteMCO.INSERTION_VERPMSI));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerVerPmsi");
            }
        }

        /// <summary>
        /// Permet de charger la liste des donnée recensées dans la table VERPMSI
        /// </summary>
        private void ChargerListeData()
        {
            // The cache is reset before the query. A failed load leaves it empty or partly filled.
            _ListeData = new Dictionary<string, string>();

            try
            {
                // Creating the table lets a read on a new base return no data instead of failing.
                CreationTable();

                Format format = new Format();
                List<List<object>> listeRetour = BaseEtab.Selection(RequeteMCO.SELECT_VERPMSI, format);
                // Column 0 is the key and column 1 the value.
                foreach (List<object> data in listeRetour)
                    _ListeData.Add(Convert.ToString(data[0]), Convert.ToString(data[1]));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ChargerListeData");
            }
        }

        /// <summary>
        /// Creation de la table VerPmsi
        /// </summary>
        private void CreationTable()
        {
            try
            {
                if (!BaseEtab.VerificationTableExist(RequeteMCO.TABLE_VERPMSI))
                    if (!BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_VERPMSI))
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.CREATION_TABLE_VERPMSI));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTable");
            }
        }

        /// <summary>
        /// These numbers are what gets stored in VerPmsi. Renumbering would change the meaning of
        /// existing rows.
        /// </summary>
        public enum TypeImportUMSAC
        {
            Manuel = 1,
            FichierCorresp = 2,
            FichierPatient = 3,
            ValeurNull = -1
        }
    }
}
