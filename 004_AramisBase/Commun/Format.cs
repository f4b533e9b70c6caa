using System.Collections.Generic;
using System.Data;

namespace Quatevia.ENCC.AramisBase.Common
{
    /// <summary>Liste des champs d'une ligne (paramètres d'une requête)</summary>
    public class Format
    {
        public Format()
        {
            ChampFormat = new List<ChampFormat>();
        }

        public List<ChampFormat> ChampFormat { get; private set; }
    }

    /// <summary>Champ : nom du paramètre SQL, position (début -1 = valeur constante, 0/0 = ligne entière), type et valeur</summary>
    public class ChampFormat
    {
        public ChampFormat(string nom, int debut, int longueur, DbType type)
            : this(nom, debut, longueur, type, null)
        {
        }

        public ChampFormat(string nom, int debut, int longueur, DbType type, object valeur, object valeurDefaut = null)
        {
            Nom = nom;
            Debut = debut;
            Longueur = longueur;
            Type = type;
            Valeur = valeur ?? valeurDefaut;
        }

        public string Nom { get; set; }
        public int Debut { get; set; }
        public int Longueur { get; set; }
        public DbType Type { get; set; }
        public object Valeur { get; set; }
    }
}
