using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>Menu de l'application : grise les entrées dont l'étape n'est pas accessible</summary>
    public class TreeViewMenu
    {
        private static TreeViewMenu _instance;

        /// <summary>Etape de chaque entrée du menu qui en a une</summary>
        private readonly Dictionary<TreeNode, EnumEtape> _etapes = new Dictionary<TreeNode, EnumEtape>();

        private TreeViewMenu()
        {
        }

        public static TreeViewMenu GetInstance()
        {
            if (_instance == null)
                _instance = new TreeViewMenu();
            return _instance;
        }

        /// <summary>Vide l'arbre du menu et oublie les étapes des entrées</summary>
        public void Initialiser(TreeView menu)
        {
            menu.Nodes.Clear();
            _etapes.Clear();
        }

        /// <summary>Ajoute une entrée (clé = texte), liée à une étape ou toujours active</summary>
        public TreeNode AjouterNoeud(TreeNodeCollection noeuds, string texte, EnumEtape? etape)
        {
            TreeNode noeud = noeuds.Add(texte, texte);
            if (etape.HasValue)
                _etapes[noeud] = etape.Value;
            return noeud;
        }

        /// <summary>Grise les entrées dont l'étape n'est pas accessible (toutes sans établissement)</summary>
        public void GererAffichageMenu()
        {
            EtapeSrv srvEtape = new EtapeSrv();
            foreach (KeyValuePair<TreeNode, EnumEtape> etape in _etapes)
                etape.Key.ForeColor = srvEtape.RecupererEtape(etape.Value).Accessible ? SystemColors.WindowText : Color.Gray;
        }
    }
}
