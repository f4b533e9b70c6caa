/*
 * Shows the outcome of an RSS check: the error table of a dsControle in a read-only grid, an
 * explanation above it and the impacted files below. The base constructor is protected, so every
 * use goes through a subclass that fixes the title and explanation. Callers then set CtrlRSS and
 * ListFichierImpact.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis
{
    /// <summary>Dialogue montrant les erreurs d'un contrôle des RSS après l'import PMSI et les fichiers impactés</summary>
    public class msgControleRSS : Form
    {
        private readonly DataGridView _grille = new DataGridView();
        private readonly ListBox _lstFichiers = new ListBox();

        protected msgControleRSS(string titre, string explication)
        {
            Text = titre;
            Size = new Size(760, 480);
            StartPosition = FormStartPosition.CenterParent;
            Label lblExplication = new Label { Text = explication, Dock = DockStyle.Top, Height = 48, Padding = new Padding(6) };
            _grille.Dock = DockStyle.Fill;
            _grille.ReadOnly = true;
            _grille.AllowUserToAddRows = false;
            _grille.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            _lstFichiers.Dock = DockStyle.Bottom;
            _lstFichiers.Height = 70;
            Button btnFermer = new Button { Text = "Fermer", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            // The grid, docked Fill, is added first so it takes only what the label, list and
            // button leave; the button, added last, sits at the very bottom under the list.
            Controls.Add(_grille);
            Controls.Add(lblExplication);
            Controls.Add(_lstFichiers);
            Controls.Add(btnFermer);
            AcceptButton = btnFermer;
        }

        /// <summary>Résultat du contrôle : ses erreurs sont listées</summary>
        public dsControle CtrlRSS
        {
            // Only the "ERREUR" table is bound; any other table of the result is not shown.
            set { _grille.DataSource = value.Tables["ERREUR"]; }
        }

        /// <summary>Fichiers de l'établissement à réimporter à cause de ces erreurs</summary>
        public List<string> ListFichierImpact
        {
            set
            {
                _lstFichiers.Items.Clear();
                // A header line always comes first; an empty list shows only the no-impact
                // sentence.
                _lstFichiers.Items.Add(value.Count == 0 ? "Aucun fichier de l'établissement n'est impacté." : "Fichiers impactés :");
                foreach (string fichier in value)
                    _lstFichiers.Items.Add(fichier);
            }
        }
    }

    /// <summary>
    /// Each subclass supplies only a title and an explanation; all behaviour comes from
    /// msgControleRSS.
    /// </summary>
    public class msgErreurFormat : msgControleRSS
    {
        public msgErreurFormat()
            : base("Séjours en erreur de format", "Les RSS suivants n'ont pas produit de RSA (erreur de format) : ils ne sont pas importés.")
        {
        }
    }

    public class msgDoublonSejour : msgControleRSS
    {
        public msgDoublonSejour()
            : base("N° administratifs en doublon", "Les n° de séjour administratifs suivants portent plusieurs n° de RSS : l'identification des séjours par n° administratif n'est pas possible.")
        {
        }
    }

    public class msgUm : msgControleRSS
    {
        public msgUm()
            : base("RSS sans UM", "Les séjours suivants ont une UM non renseignée : la correspondance UM-SA se fera par le fichier 2.")
        {
        }
    }
}
