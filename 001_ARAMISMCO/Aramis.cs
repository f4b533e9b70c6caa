/*
 * Builds the main window from a menu text. Each non-empty line becomes a top-level tree node,
 * tagged with its step when _etapesMenu has the line as a key. AccrocherEcrans then attaches a
 * screen factory to named nodes and adds sub-entries under "Eléments liés à votre établissement".
 * Selecting a node runs its factory once, keeps the created control in the node's Tag, shows it in
 * the right panel and raises its Enter event directly. The parameterless constructor builds no
 * controls and serves CalcCtlVersion, which hashes the installed binaries together with an
 * environment string.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis
{
    /// <summary>Fenêtre principale : le menu à gauche, l'écran de l'entrée choisie à droite</summary>
    public class Aramis : Form
    {
        /// <summary>Etape de chaque entrée du menu qui en a une ; les autres sont toujours actives</summary>
        private static readonly Dictionary<string, EnumEtape> _etapesMenu = new Dictionary<string, EnumEtape>
        {
            { "Import des données ARCANH", EnumEtape.ImportPMSIOuArcanH },
            { "Import des données PMSI", EnumEtape.ImportationDonneesPMSI },
            { "Eléments liés à votre établissement", EnumEtape.IdentificationSejour },
            { "Transmission vers la plateforme", EnumEtape.TransmissionBase }
        };

        private TreeView tvMenu;
        private Panel pnlEcran;
        private ucProgression ucProgressionEtape;

        /// <summary>Fenêtre sans menu, pour le calcul de la signature</summary>
        public Aramis()
        {
        }

        /// <summary>Fenêtre principale avec une entrée de menu par ligne de <paramref name="menu"/></summary>
        public Aramis(string menu)
        {
            this.tvMenu = new TreeView { Dock = DockStyle.Left, Width = 280, HideSelection = false };
            this.pnlEcran = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            this.ucProgressionEtape = new ucProgression { Dock = DockStyle.Bottom };
            // The fill panel is added before the docked tree and progression bar. WinForms docks
            // in reverse collection order, so the panel takes only the space the other two leave.
            this.Controls.Add(this.pnlEcran);
            this.Controls.Add(this.tvMenu);
            this.Controls.Add(this.ucProgressionEtape);
            this.Text = "ARAMIS MCO " + Etat.ANNEE_EN_COURS;
            this.Size = new Size(1200, 850);
            this.StartPosition = FormStartPosition.CenterScreen;
            // Grey nodes cannot be selected, so their screen is never created or shown; the grey
            // colour is the only test made here.
            this.tvMenu.BeforeSelect += (s, e) => e.Cancel = e.Node.ForeColor == Color.Gray;
            this.tvMenu.AfterSelect += this.tvMenu_AfterSelect;

            // The same TreeViewMenu instance is fetched again in AccrocherEcran after Initialiser
            // has bound it to this tree.
            TreeViewMenu treeViewMenu = TreeViewMenu.GetInstance();
            treeViewMenu.Initialiser(this.tvMenu);
            // Splitting on both CR and LF and dropping empty entries accepts CRLF or LF text; the
            // step is null when the line is not a key of _etapesMenu.
            foreach (string ligne in menu.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                EnumEtape etape;
                treeViewMenu.AjouterNoeud(this.tvMenu.Nodes, ligne, _etapesMenu.TryGetValue(ligne, out etape) ? etape : (EnumEtape?)null);
            }
            // Screens are attached only after the menu lines exist, because AccrocherEcran looks
            // top-level nodes up by key; a missing key yields null and setting its Tag then fails.
            this.AccrocherEcrans();
            // Etat.EtabEnCours is set only after the factories are attached; EcranFichier10 reads
            // it, which works because factories run at first selection, not when attached.
            Etat.EtabEnCours = new EtablissementSrv().RecupererEtabEnCours();
            treeViewMenu.GererAffichageMenu();
            this.tvMenu.ExpandAll();
        }

        /// <summary>Ecrans du menu, une ligne par écran, par exemple :
        /// AccrocherEcran("Paramétrage", () => new ucParamEpop());
        /// AccrocherEcran("Identification des séjours", () => new ucIdentificationSejour(), "Eléments liés à votre établissement", EnumEtape.IdentificationSejour);</summary>
        private void AccrocherEcrans()
        {
            AccrocherEcran("Paramétrage", () => new ucParamEpop());
            AccrocherEcran("Import des données ARCANH", () => new ucImportArcanh());
            AccrocherEcran("Import des données PMSI", () => new ucImportationEPmsi());
            AccrocherEcran("Identification des séjours", () => new ucIdentificationSejour(), "Eléments liés à votre établissement", EnumEtape.IdentificationSejour);
            AccrocherEcran("Correspondance UM-SA", () => new ucCorrespondanceUMSAC(), "Eléments liés à votre établissement", EnumEtape.Correspondance_UM_SA);
            AccrocherEcran("Consommation d'UO", () => new ucConsommationUO(), "Eléments liés à votre établissement", EnumEtape.CONSOMMATIONUO);
            AccrocherEcran("Charges directement affectées au séjour", () => new ucChargeSej(), "Eléments liés à votre établissement", EnumEtape.eImportFichierCharge);
            // A method group instead of a lambda: it builds a fully configured ucImportFichier on
            // first selection.
            AccrocherEcran("Informations sur le programme (fichier 10)", EcranFichier10, "Eléments liés à votre établissement", EnumEtape.eImportFichierCharge);
            AccrocherEcran("Transmission vers la plateforme", () => new ucTransmissionEPop());
        }

        /// <summary>Import du fichier 10, contrôlé par F0X_FichiersAnnexesSrv.ControleAnnexe</summary>
        private UserControl EcranFichier10()
        {
            ucImportFichier ecran = new ucImportFichier { TitreFichier = "Fichier 10 : Informations sur le programme", TitreRapport = "Résultat de l'import du fichier 10",
                EtapeEnCours = EnumEtape.eImportFichierCharge, FichierObligatoire = false, GererEnRepertoire = Etat.EtabEnCours.EstMultiFiness,
                FicImport = new FichierImportSrv().RecupererFichierImportParId(10), NomFichierHtml = new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurInfoProg.html") };
            // The CSV name is the HTML path with ".html" replaced, e.g. ...\ErreurInfoProg.html
            // gives ...\ErreurInfoProg_SYNTH.csv.
            ecran.NomFichierExportCSV = new FileInfo(ecran.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
            ecran.CheminTextBox = ecran.FicImport.CheminFichier;
            // The closure reads CheminTextBox when it runs, so a path changed on screen after
            // creation is the one checked; DsControle is filled before the CSV is written from it.
            ecran.MethodeImport = () =>
            {
                F0X_FichiersAnnexesSrv srv = new F0X_FichiersAnnexesSrv();
                ecran.DsControle = srv.ControleAnnexe(ecran.CheminTextBox);
                srv.GenererCSVStandard(ecran.DsControle, ecran.NomFichierExportCSV.FullName);
            };
            return ecran;
        }

        /// <summary>Accroche un écran, créé à la première ouverture, à l'entrée <paramref name="texte"/>
        /// (ou à une sous-entrée <paramref name="texte"/> ajoutée sous <paramref name="parent"/>)</summary>
        private void AccrocherEcran(string texte, Func<UserControl> creerEcran, string parent = null, EnumEtape? etape = null)
        {
            // With no parent the node must already exist as a top-level menu line; with a parent a
            // new sub-node carrying the step is added under that heading.
            TreeNode noeud = parent == null ? this.tvMenu.Nodes[texte]
                : TreeViewMenu.GetInstance().AjouterNoeud(this.tvMenu.Nodes[parent].Nodes, texte, etape);
            // The Tag holds the factory until the first selection, when tvMenu_AfterSelect
            // replaces it with the control it creates.
            noeud.Tag = creerEcran;
        }

        private void tvMenu_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // On first selection the factory's control replaces it in the Tag, so later selections
            // reuse the same instance and keep its state.
            Func<UserControl> creerEcran = e.Node.Tag as Func<UserControl>;
            if (creerEcran != null)
                e.Node.Tag = creerEcran();
            // The panel is cleared even for nodes without a screen, so selecting a bare heading
            // shows an empty panel.
            this.pnlEcran.Controls.Clear();
            UserControl ecran = e.Node.Tag as UserControl;
            if (ecran != null)
            {
                this.pnlEcran.Controls.Add(ecran);
                // Les écrans se chargent sur leur événement Enter : il est levé dès l'ouverture, sans donner le focus
                typeof(Control).GetMethod("OnEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ecran, new object[] { EventArgs.Empty });
            }
        }

        /// <summary>Ouvre l'écran de paramétrage</summary>
        public void OuvrirParametrage()
        {
            // Setting SelectedNode raises the same events as a click, so the screen opens through
            // tvMenu_AfterSelect; a grey node is refused by BeforeSelect.
            this.tvMenu.SelectedNode = this.tvMenu.Nodes["Paramétrage"];
        }

        /// <summary>Signature (SHA1) des .exe et .dll installés, pris par ordre de nom, et de l'environnement PMSI</summary>
        public string CalcCtlVersion(string environnementPMSI)
        {
            using (SHA1 sha = SHA1.Create())
            {
                // Only .exe and .dll files directly in Etat.CheminApplication count, with the
                // extension compared case-insensitively; ordinal name order makes the hash
                // independent of the order the file system returns them in.
                IEnumerable<string> fichiers = Directory.GetFiles(Etat.CheminApplication)
                    .Where(f => Path.GetExtension(f).ToLower() == ".exe" || Path.GetExtension(f).ToLower() == ".dll")
                    .OrderBy(f => f, StringComparer.Ordinal);
                foreach (string fichier in fichiers)
                {
                    byte[] contenu = File.ReadAllBytes(fichier);
                    // Files are fed whole in turn, so the result depends on their contents and
                    // their order.
                    sha.TransformBlock(contenu, 0, contenu.Length, null, 0);
                }
                // The environment string is the final block, and null hashes like an empty string.
                byte[] environnement = Encoding.UTF8.GetBytes(environnementPMSI ?? "");
                sha.TransformFinalBlock(environnement, 0, environnement.Length);
                // The result is 40 uppercase hex digits: the 20-byte SHA1 hash with BitConverter's
                // dashes removed.
                return BitConverter.ToString(sha.Hash).Replace("-", "");
            }
        }
    }
}
