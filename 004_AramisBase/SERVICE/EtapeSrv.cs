/*
 * Decides whether each menu step can be reached and stores its validation flag in the ETAPE table
 * of the current establishment's base. Prerequis takes the order of _libelles to find the steps
 * that must be valid first, and EstValide reads one step's flag. RecupererEtape and
 * GererMessageEtape combine the two. Writes go through MAJEtape, which upserts the flag and
 * redraws the menu, and DevaliderEtapeImportPMSIOUArcanh uses Prerequis to clear a step and every
 * step that depends on it.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Etapes du parcours : une étape est accessible quand les étapes qui la précèdent sont valides</summary>
    public class EtapeSrv
    {
        /// <summary>
        /// Insertion order sets the menu order that Prerequis uses. Every prerequisite comes from
        /// these keys, so the label lookup in GererMessageEtape always finds its entry.
        /// </summary>
        private static readonly Dictionary<EnumEtape, string> _libelles = new Dictionary<EnumEtape, string>
        {
            { EnumEtape.ImportPMSIOuArcanH, "Import des données ARCANH" },
            { EnumEtape.ImportationDonneesPMSI, "Import des données PMSI" },
            { EnumEtape.IdentificationSejour, "Identification des séjours" },
            { EnumEtape.Correspondance_UM_SA, "Correspondance UM-SA" },
            { EnumEtape.Fic1_Entree, "Import sans erreur bloquante des fichiers de l'établissement (consommations d'UO, charges)" },
        };

        /// <summary>Etapes à valider avant l'étape donnée, dans l'ordre du menu</summary>
        private static List<EnumEtape> Prerequis(EnumEtape etape)
        {
            EnumEtape[] ordre = _libelles.Keys.ToArray();
            int rang;
            // Rank n keeps the first n keys. ImportPMSIOuArcanH gets none, Correspondance_UM_SA
            // needs the first three, Fic1_Entree and any step not listed need the first four, and
            // TransmissionBase and Fic_Sortie need all five.
            switch (etape)
            {
                case EnumEtape.ImportPMSIOuArcanH: rang = 0; break;
                case EnumEtape.ImportationDonneesPMSI: rang = 1; break;
                case EnumEtape.IdentificationSejour: rang = 2; break;
                case EnumEtape.Correspondance_UM_SA: rang = 3; break;
                case EnumEtape.TransmissionBase:
                case EnumEtape.Fic_Sortie: rang = ordre.Length; break;
                default: rang = 4; break;
            }
            return ordre.Take(rang).ToList();
        }

        private static bool EstValide(EnumEtape etape)
        {
            if (Etat.BaseEtab == null)
                return false;
            // Creating the table on first use lets a new base read as not valid, where the select
            // would otherwise fail.
            Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_ETAPE);
            List<List<object>> lignes = Etat.BaseEtab.Selection(Requete.SELECT_ETAPE, Parametres(etape, false));
            // A step that was never written has no row and counts as not valid.
            return lignes.Count > 0 && System.Convert.ToInt32(lignes[0][0]) == 1;
        }

        private static Format Parametres(EnumEtape etape, bool valide)
        {
            Format f = new Format();
            // Fic_Sortie (fichiers de sortie) et Fic1_Entree (fichiers d'entrée sans échec) sont une même étape
            f.ChampFormat.Add(new ChampFormat("Etape", -1, 0, DbType.Int32, (int)(etape == EnumEtape.Fic_Sortie ? EnumEtape.Fic1_Entree : etape)));
            // SELECT_ETAPE ignores the Valide parameter; only INSERTION_ETAPE uses it.
            f.ChampFormat.Add(new ChampFormat("Valide", -1, 0, DbType.Int32, valide ? 1 : 0));
            return f;
        }

        public Etape RecupererEtape(EnumEtape etape)
        {
            // All on an empty list is true, which is why the first step is always accessible.
            bool accessible = Prerequis(etape).All(EstValide);
            return new Etape(etape, accessible, EstValide(etape));
        }

        /// <summary>Liste des étapes restant à réaliser avant l'étape, vide quand elle est accessible</summary>
        public string GererMessageEtape(EnumEtape etape)
        {
            string message = string.Empty;
            foreach (EnumEtape prerequis in Prerequis(etape))
            {
                if (!EstValide(prerequis))
                    message += "- " + _libelles[prerequis] + "\n";
            }
            return message;
        }

        public void ValiderEtape(EnumEtape etape)
        {
            MAJEtape(new Etape(etape, true, true));
        }

        public void MAJEtape(Etape etape)
        {
            Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_ETAPE);
            // INSERT OR REPLACE keyed on Etape keeps one row per step. An establishment must be
            // selected, because BaseEtab is null without one.
            Etat.BaseEtab.ExecuterRequete(Requete.INSERTION_ETAPE, Parametres(etape.NumEtape, etape.Valide));
            // The menu is redrawn after each write, so a bulk devalidation redraws it once per
            // step.
            IHM.TreeViewMenu.GetInstance().GererAffichageMenu();
        }

        /// <summary>Dévalide l'étape d'import et toutes celles qui en dépendent</summary>
        public void DevaliderEtapeImportPMSIOUArcanh(EnumEtape etape)
        {
            foreach (EnumEtape e in System.Enum.GetValues(typeof(EnumEtape)))
            {
                // For IdentificationSejour this matches the step itself, Correspondance_UM_SA,
                // Fic1_Entree, TransmissionBase, Fic_Sortie and any other rank-four step, but not
                // the two import steps before it.
                if (e == etape || Prerequis(e).Contains(etape))
                    MAJEtape(new Etape(e, false, false));
            }
        }
    }
}
