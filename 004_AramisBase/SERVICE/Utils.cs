using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    public static class Utils
    {
        /// <summary>Nettoie les champs d'une ligne découpée : espaces et guillemets autour des valeurs</summary>
        public static void TransformationParametre(ref string[] champs, ref string ligne)
        {
            for (int i = 0; i < champs.Length; i++)
                champs[i] = champs[i].Trim().Trim('"').Trim();
            ligne = ligne.Trim();
        }

        /// <summary>Ecrit dans fichierSortie les lignes de tous les fichiers, à la suite</summary>
        public static void ConcatenerFichiersWriteAllLines(List<string> fichiers, string fichierSortie)
        {
            List<string> lignes = new List<string>();
            foreach (string fichier in fichiers)
                lignes.AddRange(File.ReadAllLines(fichier, Encoding.Default));
            File.WriteAllLines(fichierSortie, lignes, Encoding.Default);
        }
    }
}
