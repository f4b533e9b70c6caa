/*
 * Holds the current establishment's ARCAnH settings, PMSI period and geographic sites, and derives
 * its working folders from Etat.RepertoireDonnees followed by the FINESS. Site lookups compare
 * FinessGeo by exact string equality and return the first match.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>Etablissement en cours : paramétrage ARCAnH, période PMSI et dossiers de travail</summary>
    public class Etablissement
    {
        public Etablissement()
        {
            // Defaults make the object usable before any import: with an empty site list,
            // EstMultiFiness is false and ObtenirEtabGeo returns null, and the paths start empty
            // rather than null.
            ListEtabGeo = new List<EtablissementGeo>();
            Annee = Etat.ANNEE_EN_COURS.ToString();
            Statut = Statut.DG;
            FichierParam = string.Empty;
            RepImportPMSI = string.Empty;
            RepSauvegarde = string.Empty;
        }

        public string FINESS { get; set; }
        public string RaisonSociale { get; set; }
        public string Annee { get; set; }
        public Statut Statut { get; set; }
        public bool ParticipationEnc { get; set; }
        public string RepImportPMSI { get; set; }
        public string RepSauvegarde { get; set; }
        public string FichierParam { get; set; }
        public bool? PeriodeModeTest { get; set; }
        public int PeriodeAnnee { get; set; }
        public int PeriodeMois { get; set; }
        public string SignaturePmsi { get; set; }
        public TypeIdentSejour IdentSej { get; set; }
        public List<EtablissementGeo> ListEtabGeo { get; set; }

        /// <summary>Dossier de l'établissement dans le dossier des données</summary>
        public string CheminEtablissement
        {
            // FINESS is concatenated as is, so every derived folder depends on it being set, which
            // ImportArcanH does before making the establishment current.
            get { return Etat.RepertoireDonnees + FINESS + Path.DirectorySeparatorChar; }
        }

        /// <summary>Dossier des rapports des écrans</summary>
        public string CheminFichiers
        {
            get { return CheminEtablissement + "Rapports" + Path.DirectorySeparatorChar; }
        }

        /// <summary>Dossier des fichiers d'export ENC</summary>
        public string RepExportENC
        {
            get { return CheminEtablissement + "Export" + Path.DirectorySeparatorChar; }
        }

        public bool EstMultiFiness
        {
            // True only with two or more sites; a single site or none counts as single-FINESS.
            get { return ListEtabGeo.Count > 1; }
        }

        public bool AvecEtabDialyseSansSejour
        {
            get { return ListEtabGeo.Any(g => g.EstDialyseSansSejour); }
        }

        public bool EstFinessGere(string finess)
        {
            // A FINESS is managed only when it equals a site's FinessGeo exactly, with case and
            // spaces counting.
            return ObtenirEtabGeo(finess) != null;
        }

        public EtablissementGeo ObtenirEtabGeo(string finessGeo)
        {
            return ListEtabGeo.FirstOrDefault(g => g.FinessGeo == finessGeo);
        }
    }
}
