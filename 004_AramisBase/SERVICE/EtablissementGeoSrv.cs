/*
 * Manages the geographic sites of the establishment held in Etat.EtabEnCours. Updates change that
 * object and save it through EtablissementSrv.
 */
using System.Collections.Generic;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Etablissements géographiques de l'établissement en cours</summary>
    public class EtablissementGeoSrv
    {
        /// <summary>Met à jour l'établissement géographique de même FINESS et enregistre l'établissement</summary>
        public void MAJEtablissementGeo(EtablissementGeo etabGeo)
        {
            // Sites are matched by FinessGeo. An unknown site is added as the same object. A known
            // site only gets its signature, archive name and dialysis flag copied. Saving also
            // rewrites the current-establishment pointer.
            EtablissementGeo existant = Etat.EtabEnCours.ObtenirEtabGeo(etabGeo.FinessGeo);
            if (existant == null)
                Etat.EtabEnCours.ListEtabGeo.Add(etabGeo);
            else
            {
                existant.SignaturePmsi = etabGeo.SignaturePmsi;
                existant.NomArchivePMSI = etabGeo.NomArchivePMSI;
                existant.EstDialyseSansSejour = etabGeo.EstDialyseSansSejour;
            }
            new EtablissementSrv().Enregistrer(Etat.EtabEnCours);
        }

        public List<EtablissementGeo> ObtenirListeEtabGeo(string finessJuridique)
        {
            Etablissement etab = Etat.EtabEnCours;
            // The live list is returned only for a matching FINESS. Otherwise a new empty list is
            // returned, and adding to it changes nothing.
            return etab != null && etab.FINESS == finessJuridique ? etab.ListEtabGeo : new List<EtablissementGeo>();
        }
    }
}
