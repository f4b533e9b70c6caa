/*
 * Reads the ARCAnH parameter file line by line into the current establishment and its SA list, and
 * finds the pair of PMSI archives to import for a site and a period. Parsing keeps every value in
 * locals and writes to the establishment only after a FINESS line and at least one GEO line were
 * found, so a file rejected while parsing leaves the establishment's properties as they were.
 * Archive lookup picks the latest pair in test mode and otherwise relies on the platform-validated
 * archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Imports du paramétrage ARCAnH et des archives PMSI</summary>
    public partial class ImporterSrv
    {
        /// <summary>
        /// Lit le fichier de paramétrage ARCAnH (lignes « CLE;valeurs », séparateur « ; ») :
        /// FINESS;n° juridique;raison sociale — STATUT;DG ou OQN — PARTICIPATION;1 ou 0 —
        /// GEO;n° FINESS géographique (une ligne par établissement géographique) — SA;numéro;nom;type (HOSP, SAC, UM, SAMTHorsLABO, FichierConsoSAMTLabo).
        /// Remplit l'établissement en cours et la liste des SA.
        /// </summary>
        public bool ImportArcanH(string cheminFichier)
        {
            try
            {
                // Starts from the current establishment, so settings missing from the file keep
                // their present values; when there is none, a new one with the default values is
                // used.
                Etablissement etab = Etat.EtabEnCours ?? new Etablissement();
                List<EtablissementGeo> listeGeo = new List<EtablissementGeo>();
                List<SA> listeSA = new List<SA>();
                string finess = null;
                string raisonSociale = etab.RaisonSociale;
                Statut statut = etab.Statut;
                bool participation = etab.ParticipationEnc;
                int numLigne = 0;
                foreach (string ligne in File.ReadAllLines(cheminFichier, Encoding.UTF8))
                {
                    numLigne++;
                    // Blank lines are skipped but still counted, so error messages give the line's
                    // real position in the file.
                    if (ligne.Trim().Length == 0)
                        continue;
                    string[] champs = ligne.Split(';');
                    string ligneNettoyee = ligne;
                    // The fields pass through Utils.TransformationParametre before the key in the
                    // first field is matched, without regard to case.
                    Utils.TransformationParametre(ref champs, ref ligneNettoyee);
                    switch (champs[0].ToUpper())
                    {
                        case "FINESS":
                            finess = champs[1];
                            // The raison sociale is optional, and a later FINESS line overrides an
                            // earlier one.
                            raisonSociale = champs.Length > 2 ? champs[2] : string.Empty;
                            break;
                        case "STATUT":
                            // Any value other than DG, in any case, means eOqnCE.
                            statut = champs[1].ToUpper() == "DG" ? Statut.DG : Statut.eOqnCE;
                            break;
                        case "PARTICIPATION":
                            // Only the exact value "1" turns participation on.
                            participation = champs[1] == "1";
                            break;
                        case "GEO":
                            // A site that is already known is reused with its stored data; an
                            // unknown FINESS gives a new site.
                            listeGeo.Add(etab.ObtenirEtabGeo(champs[1]) ?? new EtablissementGeo(champs[1]));
                            break;
                        case "SA":
                            // Enum.Parse accepts any TypeSA name without regard to case, including
                            // aliases such as Sejour or SAC, and also numeric strings; an unknown
                            // name or a line with too few fields throws, and the error is wrapped
                            // below.
                            listeSA.Add(new SA { Numero = champs[1], Nom = champs[2], Type = (TypeSA)Enum.Parse(typeof(TypeSA), champs[3], true) });
                            break;
                        default:
                            throw new FormatException("Ligne " + numLigne + " non reconnue : " + ligne);
                    }
                }
                if (string.IsNullOrEmpty(finess) || listeGeo.Count == 0)
                    throw new FormatException("Le fichier ne contient pas de ligne FINESS et GEO");
                etab.FINESS = finess;
                etab.RaisonSociale = raisonSociale;
                etab.Statut = statut;
                etab.ParticipationEnc = participation;
                etab.ListEtabGeo = listeGeo;
                etab.FichierParam = cheminFichier;
                Etat.EtabEnCours = etab;
                new SaSrv().EnregistrerListeSA(listeSA);
                return true;
            }
            catch (Exception ex)
            {
                // Every failure, including the format errors above, is rethrown as an
                // AramisException titled for this import.
                throw new AramisException(ex, "Import du paramétrage ARCAnH");
            }
        }

        /// <summary>
        /// Préfixe « dossier\FINESS.année.mois.horodatage. » de la paire d'archives (in.zip, out.zip) à importer :
        /// hors période de test, l'archive validée par la plateforme (nomArchivePMSI) ; en période de test, la plus récente de l'année.
        /// </summary>
        public string RecupereFichierValiderEPmsi(string finessGeo, ref Periode periode, string signaturePmsi, string nomArchivePMSI, string repertoireArchives, string x)
        {
            string prefixe = null;
            if (Directory.Exists(repertoireArchives))
            {
                // In test mode, the candidates are FINESS.year.*.in.zip files that have a matching
                // out.zip. Each prefix keeps the dot before in.zip, and the file name that comes
                // last in ordinal order wins.
                if (periode.ModeTest)
                    prefixe = Directory.GetFiles(repertoireArchives, finessGeo + "." + periode.Annee + ".*.in.zip")
                        .Select(f => f.Substring(0, f.Length - "in.zip".Length))
                        .Where(p => File.Exists(p + "out.zip"))
                        .OrderBy(p => Path.GetFileName(p), StringComparer.Ordinal).LastOrDefault();
                else
                    prefixe = ArchiveValidee(finessGeo, signaturePmsi, nomArchivePMSI, repertoireArchives);
            }
            // A missing folder and the absence of a matching pair both end here as an information
            // message; ArchiveValidee can also throw on its own when nothing was transmitted or
            // when the signature differs.
            if (prefixe == null)
                throw new AramisInfoException("Aucune archive PMSI (in.zip et out.zip) du FINESS " + finessGeo + " pour la période « " + periode + " » dans le dossier " + repertoireArchives);
            return prefixe;
        }
    }
}
