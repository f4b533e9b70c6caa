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
            List<EtablissementGeo> liste = Etat.EtabEnCours.ListEtabGeo;
            int index = liste.FindIndex(g => g.FinessGeo == etabGeo.FinessGeo);
            if (index >= 0)
                liste[index] = etabGeo;
            else
                liste.Add(etabGeo);
            new EtablissementSrv().Enregistrer(Etat.EtabEnCours);
        }

        public List<EtablissementGeo> ObtenirListeEtabGeo(string finessJuridique)
        {
            Etablissement etab = Etat.EtabEnCours;
            return etab != null && etab.FINESS == finessJuridique ? etab.ListEtabGeo : new List<EtablissementGeo>();
        }
    }
}
