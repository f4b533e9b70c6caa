/*
 * Builds the full set of export files for the current establishment in one export directory. It
 * copies source files found in the PMSI directory, writes text exports from the per-file data
 * services, copies or creates placeholder files, and renders an HTML error summary through XSLT.
 * The constructor creates the export directory and loads the import status list.
 * GenererFichiersSortie then calls the generators in a fixed order and returns every produced path
 * in an ArrayList. Most generators check one entry of that list, by position, through its ImportOK
 * flag: if set they export rows, otherwise they still write the file but leave it empty. Several
 * consumption exports and the charge export share a smoothing scheme that appends a group size and
 * a main/secondary flag to each exported line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Xsl;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.Windows.Forms;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// The export directory and file prefix are read from Etat.EtabEnCours when the instance is
    /// created. An instance therefore keeps writing for the establishment that was current at that
    /// moment, even if Etat changes afterwards.
    /// </summary>
    public class FichierSortieMCOSrv
    {
        #region Proprietes

        /// <summary>
        /// Import status entries, indexed by position. The generators read positions 1 to 11
        /// directly, so the list must hold at least 12 entries or an ArgumentOutOfRangeException is
        /// thrown.
        /// </summary>
        private List<FichierImport> _listeFicImp;
        /// <summary>
        /// Returns the list object itself, not a copy. After GenererFichiersSortie reloads the
        /// list, callers must read the property again to see the new list.
        /// </summary>
        public List<FichierImport> ListeFicImp
        {
            get { return _listeFicImp; }
        }

        /// <summary>
        /// Every output name is the export directory, then this prefix, then a suffix. For example,
        /// suffix "dsp" gives "&lt;FINESS&gt;.&lt;ANNEE_EN_COURS&gt;.encmco.dsp" inside the export
        /// directory.
        /// </summary>
        public string PrefFichierENC
        {
            get { return _prefFichierEnc; }
        }

        #endregion

        #region Attributs

        /// <summary>
        /// Number of DSP lines written by the most recent GenererFichier2_Dsp call; it is zero
        /// until that method runs.
        /// </summary>
        private int _iCptDsp = 0;
        /// <summary>
        /// Concatenated directly with file names, with no separator added. The value must therefore
        /// end with a path separator, or the files land beside the directory instead of inside it.
        /// </summary>
        private string _repExport = Etat.EtabEnCours.RepExportENC;
        private string _prefFichierEnc = Etat.EtabEnCours.FINESS + "." + Etat.ANNEE_EN_COURS + ".encmco.";
        /// <summary>
        /// Source of the import status list, read in the constructor and again during
        /// GenererFichiersSortie.
        /// </summary>
        private FichierImportSrv _srvFicImport = new FichierImportSrv();

        #endregion

        #region Methodes

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent directories. The existence
        /// check only skips the call when the directory is already there.
        /// </summary>
        public FichierSortieMCOSrv()
        {
            if (!Directory.Exists(_repExport))
                Directory.CreateDirectory(_repExport);

            // Loaded once here, so ListeFicImp is usable before any export runs.
            _listeFicImp = _srvFicImport.RecupererFichierImporter();
        }

        /// <summary>
        /// Produces every output file in a fixed order and returns their full paths in that order.
        /// The first failure stops the run, and the exception is wrapped in an AramisException
        /// tagged "GenererFichierSortie". Files written before the failure stay on disk.
        /// </summary>
        public ArrayList GenererFichiersSortie(string signatureLogiciel)
        {
            DateTime dt1 = DateTime.Now;

            try
            {
                // The seven PMSI copies come first, and the list initializer keeps their order in
                // the result. A failure in any one of them aborts the whole run.
                ArrayList resultat = new ArrayList() { 
                    GenererFichierPMSI(".rsa", _repExport + _prefFichierEnc + "rsa_enc"),
                    GenererFichierPMSI(".rsfa", _repExport + _prefFichierEnc + "rsfa_enc"),
                    GenererFichierPMSI(".ano", _repExport + _prefFichierEnc + "ano"),
                    GenererFichierPMSI(".leg", _repExport + _prefFichierEnc + "leg"),
                    GenererFichierPMSI(".med", _repExport + _prefFichierEnc + "med"),
                    GenererFichierPMSI(".dmi", _repExport + _prefFichierEnc + "dmi"),     
                    GenererFichierPMSI(".medatu", _repExport + _prefFichierEnc + "medatu")                    
                };

                // Unlike the generated files, export_phase6 is never overwritten. An existing file
                // keeps its content, and only a missing one is created empty so that its path can
                // always be returned.
                string chemInb = _repExport + _prefFichierEnc + "export_phase6";
                if (!System.IO.File.Exists(chemInb))
                {
                    creeFichierVide(chemInb);
                }

                resultat.Add(chemInb);

                // Same rule as export_phase6: an existing export_rtc is left untouched.
                string chemRtc = _repExport + _prefFichierEnc + "export_rtc";
                if (!System.IO.File.Exists(chemRtc))
                {
                    creeFichierVide(chemRtc);
                }

                resultat.Add(chemRtc);
                // Reloaded so that the positional ImportOK checks below reflect the import state
                // at export time, not the state when the instance was built.
                _listeFicImp = _srvFicImport.RecupererFichierImporter();
                // These generators receive only prefix plus suffix, because each one prepends
                // _repExport itself.
                resultat.Add(GenererFichier2_Dsp(_prefFichierEnc + "dsp"));
                resultat.Add(GenererFichier3_SamtHorsLabo(_prefFichierEnc + "uomt"));
                resultat.Add(GenererFichier4_SamtLabo(_prefFichierEnc + "uolabo"));
                resultat.Add(GenererFichier4b_acteshtn(_prefFichierEnc + "acteshtn"));
                resultat.Add(GenererFichier5_SamxRea(_prefFichierEnc + "uorea"));
                resultat.Add(GenererFichier6_ConsoSIIPS(_prefFichierEnc + "siips"));

                string chemdst = _repExport + _prefFichierEnc + "sejcompta";
                // If file 7 is not imported, sejcompta is truncated to an empty file. If it is
                // imported, this method does not create the file: it must already exist in the
                // export directory, otherwise the run fails with a message asking for a re-import.
                if(!ListeFicImp[7].ImportOK)
                    creeFichierVide(chemdst);
                else if(!System.IO.File.Exists(chemdst))
                    throw new AramisException("Le fichier .sejcompta correspondant au fichier 7 n'existe plus. Veuillez refaire son import afin de le recréer", "Génération fichiers de sortie");
                resultat.Add(chemdst);

                string chemdst1 = _repExport + _prefFichierEnc + "sejtiers";
                // Same rule as sejcompta, applied to import entry 8 and the sejtiers file.
                if (!ListeFicImp[8].ImportOK)
                    creeFichierVide(chemdst1);
                else if (!System.IO.File.Exists(chemdst1))
                    throw new AramisException("Le fichier .sejtiers correspondant au fichier 8 n'existe plus. Veuillez refaire son import afin de le recréer", "Génération fichiers de sortie");
                resultat.Add(chemdst1);

                string chemdst2= _repExport + _prefFichierEnc + "sejph";
                // Same rule again, for import entry 9 and the sejph file.
                if (!ListeFicImp[9].ImportOK)
                    creeFichierVide(chemdst2);
                else if (!System.IO.File.Exists(chemdst2))
                    throw new AramisException("Le fichier .sejph correspondant au fichier 9 n'existe plus. Veuillez refaire son import afin de le recréer", "Génération fichiers de sortie");
                resultat.Add(chemdst2);

                // The remaining generators do not depend on each other's output, but their order
                // still fixes the order of paths in the result.
                resultat.Add(GenererFichier20_InfoProg(_prefFichierEnc + "programme"));
                resultat.Add(GenererFichierDSPErreur(_prefFichierEnc + "17dsperr.html"));
                resultat.Add(GenererFichierErreur(_prefFichierEnc + "16erraramis.html"));
                resultat.Add(GenererFichierDateRUM(_prefFichierEnc + "daterum"));
                resultat.Add(GenererFichierVerPmsi(_prefFichierEnc + "verpmsi", signatureLogiciel));
                resultat.Add(GenererFichierlisteEtabGeo(_prefFichierEnc + "etabgeo"));
                return resultat;
            }
            catch (Exception e)
            {
                // Every failure, including AramisExceptions already raised by the generators, is
                // wrapped once more with this tag.
                throw new AramisException(e, "GenererFichierSortie");
            }
            finally
            {
                DateTime dt2 = DateTime.Now;
            }
        }

        /// <summary>
        /// Copies the given file to the leg output name, overwriting any previous copy. Unlike most
        /// copy methods here, a missing source raises an error instead of producing an empty file.
        /// </summary>
        public string GenererFichierLEG(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "leg";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                } else
                {
                    throw new Exception("Aucun fichier LEG récupéré");
                }
                
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierLEG");
            }
            return nomFichierSortie;
        }

        /// <summary>
        /// Gathers the source files with the given extension from the PMSI directory of the current
        /// establishment and writes them to nomFichierSortie. In multi-FINESS mode, files matching
        /// any geographic FINESS are concatenated. Otherwise one file matching the main FINESS is
        /// copied. Returns nomFichierSortie.
        /// </summary>
        public string GenererFichierPMSI(string extensionFic, string nomFichierSortie)
        {
            try
            {
                // The directory path is the establishment path joined directly with the REP_PMSI
                // app setting. A missing directory makes GetFiles throw, which ends in the catch
                // below.
                string cheminEtabPMSI = Etat.EtabEnCours.CheminEtablissement + ConfigurationManager.AppSettings["REP_PMSI"];
                var di = new System.IO.DirectoryInfo(cheminEtabPMSI);
                // The name tests that follow re-check the prefix and extension. With a
                // three-letter extension the wildcard pattern can also match longer extensions,
                // and the EndsWith test filters those out.
                System.IO.FileInfo[] listefile = di.GetFiles("*" + extensionFic);
                if (Etat.EtabEnCours.EstMultiFiness)
                {
                    List<string> toConcat = new List<string>();
                    // The outer loop runs over the geographic establishments, so the concatenated
                    // output follows the order of ListEtabGeo rather than the order of the
                    // directory listing.
                    foreach (EtablissementGeo etabGeo in Etat.EtabEnCours.ListEtabGeo)
                        foreach (System.IO.FileInfo fil in listefile)
                            if (fil.Name.StartsWith(etabGeo.FinessGeo) && fil.Name.EndsWith(extensionFic))
                                toConcat.Add(fil.FullName);
                    DateTime dt1 = DateTime.Now;
                    // An empty file is created only when the directory has no file with this
                    // extension at all. Otherwise toConcat is passed as built, whatever its size.
                    if (listefile.Count() == 0)
                        creeFichierVide(nomFichierSortie);
                    else
                        Utils.ConcatenerFichiersWriteAllLines(toConcat, nomFichierSortie);
                }
                else
                {
                    string cheminFic = string.Empty;
                    // If several files start with the FINESS, the one that comes last in the
                    // returned array is copied.
                    foreach (System.IO.FileInfo fil in listefile)
                    {
                        if (fil.Name.StartsWith(Etat.EtabEnCours.FINESS) && fil.Name.EndsWith(extensionFic))
                        {
                            cheminFic = fil.FullName;
                        }
                    }
                    if (cheminFic != string.Empty)
                    {
                        File.Copy(cheminFic, nomFichierSortie, true);
                    }
                    else
                    {
                        creeFichierVide(nomFichierSortie);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as a missing directory, a locked file or a copy error, is
                // reported with this single message about the extension. The original exception is
                // not attached.
                throw new Exception("Aucun fichier avec l'extension" + extensionFic + " présent dans le répertoire PMSI");
            }
            return nomFichierSortie;
        }

        /// <summary>
        /// Copies the given file to the rsa_enc name. A missing source is an error rather than an
        /// empty file.
        /// </summary>
        public string GenererFichierRSA(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "rsa_enc";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }               
                else
                {
                    throw new Exception("Aucun fichier RSA récupéré");
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierRSA");
            }
            return nomFichierSortie;
        }

        /// <summary>
        /// Copies the source if it exists, otherwise creates an empty output. It writes to the same
        /// rsfa_enc name as the PMSI copy in GenererFichiersSortie, so whichever runs last decides
        /// the content.
        /// </summary>
        public string GenererFichierRSFA(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "rsfa_enc";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierRSFA");
            }
            return nomFichierSortie;
        }

        /// <summary>
        /// Same copy-or-empty rule. The target name med is shared with the ".med" PMSI copy made in
        /// GenererFichiersSortie.
        /// </summary>
        public string GenererFichierMED(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "med";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierMED");
            }
            return nomFichierSortie;
        }

        /// <summary>
        /// Same copy-or-empty rule. The target suffix is "dmip", a different file from the "dmi"
        /// output written by GenererFichiersSortie.
        /// </summary>
        public string GenererFichierDMI(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "dmip";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierDMI");
            }
            return nomFichierSortie;
        }

        /// <summary>
        /// Copy-or-empty rule with the "porg" suffix.
        /// </summary>
        public string GenererFichierPORG(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "porg";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierPORG");
            }
            return nomFichierSortie;
        }

        /// <summary>
        /// Copy-or-empty rule with the "pie" suffix.
        /// </summary>
        public string GenererFichierPIE(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "pie";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierPIE");
            }
            return nomFichierSortie;
        }

        /// <summary>
        /// Copy-or-empty rule with the "enq" suffix.
        /// </summary>
        public string GenererFichierENQ(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "enq";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierENQ");
            }
            return nomFichierSortie;
        }
        /// <summary>
        /// Copy-or-empty rule with the "dialp" suffix.
        /// </summary>
        public string GenererFichierDIALP(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "dialp";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierDIALP");
            }
            return nomFichierSortie;
        }
        /// <summary>
        /// Copy-or-empty rule. The target name medatu is shared with the ".medatu" PMSI copy in
        /// GenererFichiersSortie.
        /// </summary>
        public string GenererFichierMEDATU(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "medatu";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierMEDATU");
            }
            return nomFichierSortie;
        }

        /// <summary>
        /// Copy-or-empty rule with the "medthrombo" suffix.
        /// </summary>
        public string GenererFichierMEDTHROMBO(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "medthrombo";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierMEDTHROMBO");
            }
            return nomFichierSortie;
        }

        /// <summary>
        /// Copy-or-empty rule with the "orp" suffix.
        /// </summary>
        public string GenererFichierORP(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "orp";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierORP");
            }
            return nomFichierSortie;
        }
        /// <summary>
        /// Copy-or-empty rule with the "pip" suffix.
        /// </summary>
        public string GenererFichierPIP(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "pip";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierPIP");
            }
            return nomFichierSortie;
        }
        /// <summary>
        /// Copy-or-empty rule with the "ium" suffix.
        /// </summary>
        public string GenererFichierIUM(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "ium";
                if (System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierIUM");
            }
            return nomFichierSortie;
        }

        /// <summary>
        /// Copy-or-empty rule with the "ctl" suffix.
        /// </summary>
        public string GenererFichierCTL(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "ctl";
                if(System.IO.File.Exists(nomfichier))
                {
                    System.IO.File.Copy(nomfichier, nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierCTL");
            }
            return nomFichierSortie;
        }

        /// <summary>
        /// Copies without any existence check. A missing source makes File.Copy throw
        /// FileNotFoundException, which is then wrapped.
        /// </summary>
        public string GenererFichierANO(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + _prefFichierEnc + "ano";
                System.IO.File.Copy(nomfichier, nomFichierSortie, true);
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierANO");
            }
            return nomFichierSortie;
        }

        /// <summary>
        /// Writes one line per DSP record, using ToString_Export, to the export directory. Which
        /// service query supplies the rows depends on how UM-SA correspondences were imported. The
        /// count is kept in _iCptDsp.
        /// </summary>
        public string GenererFichier2_Dsp(string nomfichierdsp)
        {
            System.IO.StreamWriter sw = null;
            string urldsp = null;
            try
            {
                // When the establishment takes part in the collection, at least one of import
                // entries 1 or 2 must be done. With neither, the method fails before any file is
                // opened.
                if (Etat.EtabEnCours != null && Etat.EtabEnCours.ParticipationEnc == true && _listeFicImp[1].ImportOK == false && _listeFicImp[2].ImportOK == false)
                {
                    throw new Exception("Aucun option correspondance UM-SA enregistrée");
                }

                urldsp = _repExport + nomfichierdsp;
                // StreamWriter with append false truncates an existing file. The output is
                // therefore emptied even if no rows are exported. Encoding.Default is the platform
                // default, which on .NET Framework is the system ANSI code page.
                sw = new System.IO.StreamWriter(urldsp, false, Encoding.Default);
                F02_DSPSrv dspSrv = new F02_DSPSrv();
                List<DSP> lignesdsp = new List<DSP>();
                // The UM-SA import type selects the source. FichierPatient reads DSP data and
                // needs entry 2. Manuel and FichierCorresp read UM-SA data and need entry 1. Any
                // other type, or a missing import, leaves the list empty.
                VerPMSISRV.TypeImportUMSAC typeUMSAC = new VerPMSISRV().ObtenirTypeUmSac();
                if (typeUMSAC == VerPMSISRV.TypeImportUMSAC.FichierPatient)
                {
                    if (_listeFicImp[2].ImportOK)
                        lignesdsp = dspSrv.ExportDonneesDSP();

                }
                else if (typeUMSAC == VerPMSISRV.TypeImportUMSAC.Manuel || typeUMSAC == VerPMSISRV.TypeImportUMSAC.FichierCorresp)
                {
                    if (_listeFicImp[1].ImportOK)
                        lignesdsp = dspSrv.ExportDonneesUMSAC();
                }
                _iCptDsp = lignesdsp.Count;
                foreach (DSP lignedsp in lignesdsp)
                {
                    sw.WriteLine(lignedsp.ToString_Export());
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichier2_Dsp");
            }
            finally
            {
                // sw stays null if the StreamWriter constructor failed, and the check avoids a
                // NullReferenceException in that case.
                if (sw != null)
                    sw.Close();
            }
            return urldsp;
        }

        /// <summary>
        /// Writes the ToString form of every RUM date record from RSSSrv, with no dependency on
        /// import status, and returns the full path.
        /// </summary>
        public string GenererFichierDateRUM(string nomFichier)
        {
            System.IO.StreamWriter sw = null;
            string urlDater = null;
            try
            {
                urlDater = _repExport + nomFichier;

                sw = new System.IO.StreamWriter(urlDater, false, Encoding.Default);
                RSSSrv rssSrv = new RSSSrv();
                List<Date_RUM> lignesdaterum = rssSrv.ExportDonneesDateRUM();
                foreach (Date_RUM lignedaterum in lignesdaterum)
                {
                    sw.WriteLine(lignedaterum.ToString());
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierDateRUM");
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
            return urlDater;
        }

        /// <summary>
        /// Writes the charge export for import file idFichier to the prefix plus
        /// ExtensionFicSortie. When smoothing exists, every line whose key is in the duplicate
        /// dictionary is followed by its sibling stays. Each line ends with ";count;flag", where
        /// flag is 1 for the listed line and 0 for the added siblings.
        /// </summary>
        public void GenererFichierSortieCHARGE(int idFichier, string ExtensionFicSortie, List<ChargesCOMMUN> lstChargesCommunes, bool lissageExiste)
        {
            try
            {
                using (System.IO.StreamWriter sw = new StreamWriter(_repExport + _prefFichierEnc + ExtensionFicSortie, false, Encoding.Default))
                {
                    // Sorts the caller's list in place, so the caller sees the new order after the
                    // call.
                    lstChargesCommunes.Sort(ChargesCOMMUN.TriChargesCOMMUN(true));
                    int nbDoublons = 0;
                    F0X_ChargesCOMMUNSrv fxSrv = new F0X_ChargesCOMMUNSrv();
                    // Fetched even when lissageExiste is false, in which case it is never
                    // consulted.
                    Dictionary<string, ChargesCOMMUN> dicoCharge = fxSrv.ExportTousDoublonsPourLissage(idFichier);
                    foreach (ChargesCOMMUN ligne in lstChargesCommunes)
                    {
                        if (lissageExiste)
                        {
                            // The key is FINESS, stay id and expense type joined with "|". A line
                            // takes part in smoothing only if the dictionary holds this exact key.
                            string clef = ligne.Finess + "|" + ligne.IdSejour + "|" + ligne.TypeDepense;
                            if (dicoCharge.ContainsKey(clef))
                            {
                                string numAdminCharge = dicoCharge[clef].NumAdmin;
                                List<ChargesCOMMUN> listDoublonsCharge = new List<ChargesCOMMUN>();
                                // Siblings are the dictionary entries that share the
                                // administrative number of the matched entry, the FINESS and the
                                // expense type, but belong to a different stay.
                                foreach (ChargesCOMMUN chargeDoublon in dicoCharge.Values)
                                {
                                    if (chargeDoublon.NumAdmin == numAdminCharge && chargeDoublon.Finess == ligne.Finess && chargeDoublon.TypeDepense == ligne.TypeDepense
                                        && chargeDoublon.IdSejour != ligne.IdSejour)
                                        listDoublonsCharge.Add(chargeDoublon);
                                }
                                // Example: if two sibling stays are found, the count is 3. The
                                // current line is written with ";3;1" and each sibling with
                                // ";3;0".
                                nbDoublons = listDoublonsCharge.Count + 1;
                                sw.WriteLine(ligne.LigneExport(idFichier) + ";" + nbDoublons + ";" + 1);
                                foreach (ChargesCOMMUN chargeDoublon in listDoublonsCharge)
                                {
                                    sw.WriteLine(chargeDoublon.LigneExport(idFichier) + ";" + nbDoublons + ";" + 0);
                                }
                                nbDoublons = 0;
                                continue;
                            }
                        }
                        // A line with no smoothing data, or any line when smoothing is off, forms
                        // a group of one: ";1;1".
                        sw.WriteLine(ligne.LigneExport(idFichier) + ";" + 1 + ";" + 1);
                        nbDoublons = 0;
                    }
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierSortieCHARGE_" + idFichier);
            }
        }

        /// <summary>
        /// Consumption export for import entry 3, with the same smoothing scheme as the charge
        /// export. Here the key and sibling match use SA instead of the expense type. The file is
        /// always written, and it is empty when entry 3 is not imported.
        /// </summary>
        public string GenererFichier3_SamtHorsLabo(string nomfichiersamthorslabo)
        {
            System.IO.StreamWriter sw = null;
            string urlsamthorslabo = null;
            int nbDoublons = 0;
            try
            {
                urlsamthorslabo = _repExport + nomfichiersamthorslabo;

                sw = new System.IO.StreamWriter(urlsamthorslabo, false, Encoding.Default);
                // Queried before the import check, so this call runs even when entry 3 is not
                // imported.
                bool lissageExiste = F0X_ConsoCOMMUNSrv.LissageConsoExiste(3);
                if (_listeFicImp[3].ImportOK)
                {
                    F03_ConsoSAMT_HorsLAboSrv fSrv = new F03_ConsoSAMT_HorsLAboSrv();
                    List<ConsoCOMMUN> lignesSamt = fSrv.ExportDonnees();
                    Dictionary<string, ConsoCOMMUN> dicoLissage = fSrv.ExportTousDoublonsPourLissage(3);
                    foreach (ConsoCOMMUN ligne in lignesSamt)
                    {
                        if (lissageExiste)
                        {
                            // The key format is FINESS|stay id|SA. The siblings must match on
                            // NumAdmin, FINESS and SA, and differ on stay id.
                            string clef = ligne.Finess + "|" + ligne.IdSejour + "|" + ligne.SA;
                            if (dicoLissage.ContainsKey(clef))
                            {
                                string numAdminCons = dicoLissage[clef].NumAdmin;
                                List<ConsoCOMMUN> listDoublons = new List<ConsoCOMMUN>();
                                foreach (ConsoCOMMUN consoDoublon in dicoLissage.Values)
                                {
                                    if (consoDoublon.NumAdmin == numAdminCons && consoDoublon.Finess == ligne.Finess && consoDoublon.SA == ligne.SA
                                        && consoDoublon.IdSejour != ligne.IdSejour)
                                        listDoublons.Add(consoDoublon);
                                }
                                // Example: one sibling gives the line ";2;1" followed by the
                                // sibling's ";2;0".
                                nbDoublons = listDoublons.Count + 1;
                                sw.WriteLine(ligne.ToString() + ";" + nbDoublons + ";" + 1);
                                foreach (ConsoCOMMUN consoDoublon in listDoublons)
                                {
                                    sw.WriteLine(consoDoublon.ToString() + ";" + nbDoublons + ";" + 0);
                                }
                                nbDoublons = 0;
                                continue;
                            }
                        }
                        sw.WriteLine(ligne.ToString() + ";" + 1 + ";" + 1);
                        nbDoublons = 0;
                    }
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichier3_SamtHorsLabo");
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
            return urlsamthorslabo;
        }

        /// <summary>
        /// Same smoothing export, driven by the TypeFichier.ConsoSAMT_Labo value. That value is
        /// used both as the position in the import list and as the file id for smoothing, so the
        /// enum value must match the list position.
        /// </summary>
        public string GenererFichier4_SamtLabo(string nomfichiersamtlabo)
        {
            System.IO.StreamWriter sw = null;
            string urlsamtlabo = null;
            int nbDoublons = 0;
            try
            {
                urlsamtlabo = _repExport + nomfichiersamtlabo;

                sw = new System.IO.StreamWriter(urlsamtlabo, false, Encoding.Default);
                // The smoothing flag and dictionary are only fetched inside this branch, unlike in
                // the entry-3 export.
                if (_listeFicImp[(int)TypeFichier.ConsoSAMT_Labo].ImportOK)
                {
                    F04_ConsoSAMT_LaboSrv fSrv = new F04_ConsoSAMT_LaboSrv();
                    List<ConsoSAMT_Labo> lignesSamtLabo = fSrv.ExportDonnees();

                    bool lissageExiste = F0X_ConsoCOMMUNSrv.LissageConsoExiste((int)TypeFichier.ConsoSAMT_Labo);
                    Dictionary<string, ConsoSAMT_Labo> dicoLissage = fSrv.ExportTousDoublonsPourLissage((int)TypeFichier.ConsoSAMT_Labo);
                    foreach (ConsoSAMT_Labo ligne in lignesSamtLabo)
                    {
                        if (lissageExiste)
                        {
                            // The key uses SAMT_Labo as its third part, and the sibling match
                            // compares that same field.
                            string clef = ligne.Finess + "|" + ligne.IdSejour + "|" + ligne.SAMT_Labo;
                            if (dicoLissage.ContainsKey(clef))
                            {
                                string numAdminCons = dicoLissage[clef].NumAdmin;
                                List<ConsoSAMT_Labo> listDoublons = new List<ConsoSAMT_Labo>();
                                foreach (ConsoSAMT_Labo consoDoublon in dicoLissage.Values)
                                {
                                    if (consoDoublon.NumAdmin == numAdminCons && consoDoublon.Finess == ligne.Finess && consoDoublon.SAMT_Labo== ligne.SAMT_Labo
                                        && consoDoublon.IdSejour != ligne.IdSejour)
                                        listDoublons.Add(consoDoublon);
                                }
                                nbDoublons = listDoublons.Count + 1;
                                sw.WriteLine(ligne.ToString() + ";" + nbDoublons + ";" + 1);
                                foreach (ConsoSAMT_Labo consoDoublon in listDoublons)
                                {
                                    sw.WriteLine(consoDoublon.ToString() + ";" + nbDoublons + ";" + 0);
                                }
                                nbDoublons = 0;
                                continue;
                            }
                        }
                        sw.WriteLine(ligne.ToString() + ";" + 1 + ";" + 1);
                        nbDoublons = 0;
                    }
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichier4_SamtLabo");
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
            return urlsamtlabo;
        }


        /// <summary>
        /// Writes import entry 11's records one per line with no smoothing. The file is always
        /// written, and it is empty when entry 11 is not imported.
        /// </summary>
        public string GenererFichier4b_acteshtn(string nomfichieracteshtn)
        {
            System.IO.StreamWriter sw = null;
            string urlhtn = null;
            try
            {
                urlhtn = _repExport + nomfichieracteshtn;

                sw = new System.IO.StreamWriter(urlhtn, false, Encoding.Default);
                if (_listeFicImp[11].ImportOK)
                {
                    F04_bisSrv fSrv = new F04_bisSrv();
                    List<RecueilActesHTN> lignesHTN = fSrv.ExportDonnees();
                    foreach (RecueilActesHTN ligne in lignesHTN)
                    {
                        sw.WriteLine(ligne.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichier4b_acteshtn");
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
            return urlhtn;
        }
        
        /// <summary>
        /// Smoothing export for import entry 5. The key and sibling match use SAC_Rea.
        /// </summary>
        public string GenererFichier5_SamxRea(string nomfichiersamxrea)
        {
            System.IO.StreamWriter sw = null;
            string urlsamxrea = null;
            int nbDoublons = 0;
            try
            {
                urlsamxrea = _repExport + nomfichiersamxrea;

                sw = new System.IO.StreamWriter(urlsamxrea, false, Encoding.Default);
                bool lissageExite = F0X_ConsoCOMMUNSrv.LissageConsoExiste(5);
                if (_listeFicImp[5].ImportOK)
                {
                    F05_ConsoSAMX_ReaSrv fSrv = new F05_ConsoSAMX_ReaSrv();
                    List<ConsoSAMX_Rea> lignesSamtRea = fSrv.ExportDonnees();
                    Dictionary<string, ConsoSAMX_Rea> dicoLissage = fSrv.ExportTousDoublonsPourLissage(5);
                    foreach (ConsoSAMX_Rea ligne in lignesSamtRea)
                    {
                        if (lissageExite)
                        {
                            string clef = ligne.Finess + "|" + ligne.IdSejour + "|" + ligne.SAC_Rea;
                            if (dicoLissage.ContainsKey(clef))
                            {
                                string numAdminCons = dicoLissage[clef].NumAdmin;
                                List<ConsoSAMX_Rea> listDoublons = new List<ConsoSAMX_Rea>();
                                foreach (ConsoSAMX_Rea consoDoublon in dicoLissage.Values)
                                {
                                    if (consoDoublon.NumAdmin == numAdminCons && consoDoublon.Finess == ligne.Finess && consoDoublon.SAC_Rea == ligne.SAC_Rea
                                        && consoDoublon.IdSejour != ligne.IdSejour)
                                        listDoublons.Add(consoDoublon);
                                }
                                // The count includes the current line. With no siblings found the
                                // line gets ";1;1", the same as a line with no smoothing data.
                                nbDoublons = listDoublons.Count + 1;
                                sw.WriteLine(ligne.ToString() + ";" + nbDoublons + ";" + 1);
                                foreach (ConsoSAMX_Rea consoDoublon in listDoublons)
                                {
                                    sw.WriteLine(consoDoublon.ToString() + ";" + nbDoublons + ";" + 0);
                                }
                                nbDoublons = 0;
                                continue;
                            }
                        }
                        sw.WriteLine(ligne.ToString() + ";" + 1 + ";" + 1);
                        nbDoublons = 0;
                    }
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichier5_SamxRea");
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
            return urlsamxrea;
        }

        /// <summary>
        /// Writes import entry 6's records one per line with no smoothing. The output is empty when
        /// the entry is not imported.
        /// </summary>
        public string GenererFichier6_ConsoSIIPS(string nomfichierConsoSIIPS)
        {
            System.IO.StreamWriter sw = null;
            string urlsiips = null;
            try
            {
                urlsiips = _repExport + nomfichierConsoSIIPS;

                sw = new System.IO.StreamWriter(urlsiips, false, Encoding.Default);
                if (_listeFicImp[6].ImportOK)
                {
                    F06_ConsoSiipsSrv fSrv = new F06_ConsoSiipsSrv();
                    List<ConsoSiips> listeSiips = fSrv.ExportDonnees();
                    foreach (ConsoSiips ligne in listeSiips)
                    {
                        sw.WriteLine(ligne.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichier6_ConsoSIIPS");
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
            return urlsiips;
        }

        /// <summary>
        /// Writes import entry 10's records one per line. The error tag "GenererFichier20" differs
        /// from the method name.
        /// </summary>
        public string GenererFichier20_InfoProg(string nomFichier)
        {
            System.IO.StreamWriter sw = null;
            string urlInbao = null;
            try
            {
                urlInbao = _repExport + nomFichier;
                sw = new System.IO.StreamWriter(urlInbao, false, Encoding.Default);
                if (_listeFicImp[10].ImportOK)//Inbao
                {
                    F0X_FichiersAnnexesSrv fSrv = new F0X_FichiersAnnexesSrv();
                    List<InfoProg> donnees = fSrv.ExportDonnees();
                    foreach (InfoProg ligne in donnees)
                    {
                        sw.WriteLine(ligne.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichier20");
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
            return urlInbao;
        }

        /// <summary>
        /// Copies ErreurDSP.html from the establishment files path, joined without a separator, or
        /// creates an empty file when it is absent.
        /// </summary>
        public string GenererFichierDSPErreur(string nomfichier)
        {
            string nomFichierSortie = null;
            try
            {
                nomFichierSortie = _repExport + nomfichier;
                if (System.IO.File.Exists(Etat.EtabEnCours.CheminFichiers + "ErreurDSP.html"))
                {
                    System.IO.File.Copy(Etat.EtabEnCours.CheminFichiers + "ErreurDSP.html", nomFichierSortie, true);
                }
                else
                {
                    creeFichierVide(nomFichierSortie);
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierDSPErreur");
            }
            return nomFichierSortie;
        }


        /// <summary>
        /// Builds an HTML error summary with one report per imported file: the error code, label,
        /// count, rate and blocking flag for each error. The data set is written as XML next to the
        /// output, transformed with SyntheseErreur.xslt into the HTML file, and then the XML is
        /// deleted. There is no catch here, so errors reach the caller unwrapped.
        /// </summary>
        public string GenererFichierErreur(string nomfichier)
        {
            string nomFichierSortie = _repExport + nomfichier;
            dsControle _dsControle = new dsControle();
            // A placeholder import entry with id 0 is set as the file under control. Entries with
            // id 0 from the list are skipped below.
            _dsControle.FichierEnControl = new FichierImport(0, "Synthèse d'erreur");
            ControlerSrv _srvControle = new ControlerSrv();
            ErreurSrv _erreurSrv = new ErreurSrv();
            foreach (FichierImport fic in _listeFicImp)
            {
                // Only imported files with a positive id get a report, so files never imported
                // produce no section.
                if (fic.Id > 0 && fic.ImportOK)
                {
                    Rapport myRapport = new Rapport();
                    myRapport.NumRapport = "Fichier " + fic.Id.ToString();
                    myRapport.Description = fic.TitreFichier;
                    DataTable myDataTable = new DataTable();
                    myDataTable.Columns.Add("Code erreur");
                    myDataTable.Columns.Add("Libellé");
                    myDataTable.Columns.Add("Nombre");
                    myDataTable.Columns.Add("Taux");
                    myDataTable.Columns.Add("Bloquant");
                    // Each row is read by position: 0 is the code, 1 the label, 2 the count and 3
                    // the blocking flag.
                    foreach (List<object> myLigne in _erreurSrv.RecupererListeErreurSynthese(fic.Id))
                    {
                        DataRow myNewRow = myDataTable.NewRow();
                        myNewRow[0] = Convert.ToString(myLigne[0]);
                        myNewRow[1] = Convert.ToString(myLigne[1]);
                        myNewRow[2] = Convert.ToInt32(myLigne[2]);
                        // The rate is the error count over the file's line count, as a decimal.
                        // Example: 12 errors over 400 lines gives 0.03, shown as "3.00 %". A
                        // NbLignes of zero makes the decimal division throw DivideByZeroException.
                        decimal d = Convert.ToDecimal(myLigne[2]) / fic.NbLignes;
                        myNewRow[3] = (d * 100).ToString("0.00") + " %";
                        myNewRow[4] = Convert.ToBoolean(myLigne[3]);
                        myDataTable.Rows.Add(myNewRow);
                    }
                    myRapport.DonneesRapport = myDataTable;
                    _srvControle.AjouterRapportDsControl(ref _dsControle, myRapport);
                }
            }

            // The XML goes to the output name with ".xml" appended, for example
            // "...16erraramis.html.xml". If the transform fails, this file is left behind.
            _dsControle.WriteXml(nomFichierSortie + ".xml");
            XslCompiledTransform xslt = new XslCompiledTransform();

            // The stylesheet is loaded from the IHM folder under the application startup path, so
            // that file must ship with the application.
            xslt.Load(System.Windows.Forms.Application.StartupPath + @"\IHM\SyntheseErreur.xslt");
            xslt.Transform(nomFichierSortie + ".xml", nomFichierSortie);
            if (File.Exists(nomFichierSortie + ".xml"))
            {
                File.Delete(nomFichierSortie + ".xml");
            }

            return nomFichierSortie;
        }

        /// <summary>
        /// Writes a header line and one data line: period, application version, signature, stay
        /// identification code and UM-SA mode. Example in non-test mode: "M3
        /// &lt;PeriodeAnnee&gt;;&lt;version&gt;;&lt;signature&gt;;2;1;". In test mode the period
        /// becomes "TEST &lt;PeriodeAnnee&gt;".
        /// </summary>
        public string GenererFichierVerPmsi(string nomfichier, string edSignatureApp)
        {
            System.IO.StreamWriter sw = null;
            try
            {
                sw = new System.IO.StreamWriter(_repExport + nomfichier, false, Encoding.Default);
                VerPMSISRV verPMSISRV = new VerPMSISRV();
                // The header and the data line both end with ";", which leaves an empty last
                // field.
                sw.WriteLine("periode;version;signature_logiciel;identifiant;parcours;");
                string contenuLigne = string.Empty;
                if (Etat.EtabEnCours.PeriodeModeTest == true)
                {
                    contenuLigne = "TEST " + Etat.EtabEnCours.PeriodeAnnee + ";" + System.Windows.Forms.Application.ProductVersion + ";" + edSignatureApp + ";";
                }
                else
                {
                    contenuLigne = "M" + Etat.EtabEnCours.PeriodeMois + " " + Etat.EtabEnCours.PeriodeAnnee + ";" + System.Windows.Forms.Application.ProductVersion + ";" + edSignatureApp + ";";
                }

                // NIEnJi gives 1, NdaEnJi gives 2, and any other identification type gives 3.
                if (Etat.EtabEnCours.IdentSej == TypeIdentSejour.NIEnJi)
                {
                    contenuLigne += "1;";
                }
                else if (Etat.EtabEnCours.IdentSej == TypeIdentSejour.NdaEnJi)
                {
                    contenuLigne += "2;";
                }
                else
                {
                    contenuLigne += "3;";
                }

                // ObtenirTypeUmSac is called again for each test. FichierPatient gives "1;",
                // Manuel or FichierCorresp give "2;", and ValeurNull gives an empty field. Any
                // other value appends nothing, which leaves the line one field short.
                if (verPMSISRV.ObtenirTypeUmSac() == VerPMSISRV.TypeImportUMSAC.FichierPatient)
                {
                    contenuLigne += "1;";
                }
                
                if (verPMSISRV.ObtenirTypeUmSac() == VerPMSISRV.TypeImportUMSAC.Manuel || verPMSISRV.ObtenirTypeUmSac() == VerPMSISRV.TypeImportUMSAC.FichierCorresp)
                {
                    contenuLigne += "2;";
                }

                if (verPMSISRV.ObtenirTypeUmSac() == VerPMSISRV.TypeImportUMSAC.ValeurNull)
                {
                    contenuLigne += ";";
                }
                
                sw.WriteLine(contenuLigne);
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierVerPmsi");
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
            // Returns the path built from the same parts as the writer, without recording it
            // beforehand.
            return _repExport + nomfichier;
        }


        /// <summary>
        /// Writes a "FinessGeo;SignaturePMSI" header followed by one line per geographic
        /// establishment. A single-FINESS establishment gets one line with its own FINESS and
        /// signature instead.
        /// </summary>
        public string GenererFichierlisteEtabGeo(string nomfichier)
        {
            System.IO.StreamWriter sw = null;
            try
            {
                sw = new System.IO.StreamWriter(_repExport + nomfichier, false, Encoding.Default);
                EtablissementGeoSrv serv = new EtablissementGeoSrv();
                sw.WriteLine("FinessGeo;SignaturePMSI");

                if (Etat.EtabEnCours.EstMultiFiness)
                {
                    // The list comes from a service lookup by FINESS, not from
                    // Etat.EtabEnCours.ListEtabGeo as in GenererFichierPMSI.
                    List<EtablissementGeo> tabGeo = serv.ObtenirListeEtabGeo(Etat.EtabEnCours.FINESS);
                    foreach (EtablissementGeo etab in tabGeo)
                    {
                        sw.WriteLine(etab.FinessGeo + ";" + etab.SignaturePmsi);
                    }
                }
                else
                {
                    sw.WriteLine(Etat.EtabEnCours.FINESS + ";" + Etat.EtabEnCours.SignaturePmsi);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererFichierlisteEtabGeo");
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
            return _repExport + nomfichier;
        }


        #endregion


        #region Methodes Privées
        /// <summary>
        /// Creates the file, or truncates an existing one to zero length, and returns the same
        /// path. Failures are wrapped with the tag "creeFichierVide".
        /// </summary>
        private string creeFichierVide(string sNomFichier)
        {
            try
            {
                // File.Create returns an open FileStream. Closing it at once releases the handle
                // so that later copies or writers can open the file.
                System.IO.File.Create(sNomFichier).Close();
                return sNomFichier; 
            }
            catch (Exception e)
            {
                throw new AramisException(e, "creeFichierVide");
            }
        }
        #endregion
    }
}
