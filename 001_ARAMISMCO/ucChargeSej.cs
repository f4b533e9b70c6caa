/*
 * A user control hosting three import panels, one each for charge files 7, 8 and 9. The
 * constructor points each panel at its own import method, using a service of its own, and at one
 * shared cancel handler. Each import checks the file named in the panel's text box and hands the
 * check result back to the panel. It then writes a CSV summary beside the panel's HTML error
 * report. Load enables either panel 8 or panel 9 from the establishment status, and Enter warns
 * about unfinished prerequisite steps before running Load again.
 */
namespace Quatevia.ENCC.Aramis
{
	using Quatevia.ENCC.AramisBase.COMMON;
	using Quatevia.ENCC.AramisBase.DOMAINE;
	using Quatevia.ENCC.AramisBase.IHM;
	using Quatevia.ENCC.AramisBase.SERVICE;
	using Quatevia.ENCC.Aramis.Service;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.IO;

	/// <summary>
	/// Contrôle utilisateur "ucChargeSej".<br/>
	/// Gère les charges directement suivies au séjour.<br/>
	/// </summary>
	public class ucChargeSej : ucBase
	{
		/// <summary>
		/// One check service per file; each import method calls only its own service.
		/// </summary>
		private F07_ChargesMedComptaExploitSrv srvChargesComptaExploit = new F07_ChargesMedComptaExploitSrv();
		private F08_ChargesCompteTiers srvChargesCompteTiers = new F08_ChargesCompteTiers();
    private F09_ChargesHonorairesRemunActe srvChargesHonoraires = new F09_ChargesHonorairesRemunActe();
		private EtapeSrv _srvEtape = new EtapeSrv();
		/// <summary>
		/// The step this control represents: Enter asks for its missing prerequisites, and the
		/// cancel handler validates it.
		/// </summary>
		private EnumEtape _etapeEnCours = EnumEtape.eImportFichierCharge;

		private FichierImportSrv _srvfiimport = new FichierImportSrv();

		/// <summary>
		/// Latest check result for each file, replaced on every import of that file and shared with
		/// the matching panel.
		/// </summary>
		private dsControle _dsControleChargesComptaExploit;
		private dsControle _dsControleChargesCompteTiers;
    private dsControle _dsControleChargesHonoraires;
    /// <summary>
    /// Report file names are appended to this directory with no separator added, so the value needs
    /// a trailing separator for the files to land inside it.
    /// </summary>
    private string _repTrav;
    private string _repExportArcanh = "";

		private IContainer components;
		private ucImportFichier ifChargesCompteTiers;
		private ucImportFichier ifChargesHonoraires;
		private Label lblTitre;
		private Button button1;
		private ucImportFichier ifChargesComptaExploit;
		private Button btExportArcanh;

		/// <summary>
		/// Initialise une nouvelle instance de la classe <see cref="ucChargeSej"/>.<br/>
		/// </summary>
		public ucChargeSej()
		{
			// Cet appel est requis par le Concepteur Windows Form
      InitializeComponent();

      // Taken from the current establishment; all three report paths below are built from it.
      _repTrav = Etat.EtabEnCours.CheminFichiers;
 
      lblTitre.Text = "Charges directement affectées au séjour";
			// The wider title applies only to establishments flagged as dialysis without stay.
			if(Etat.EtabEnCours != null && Etat.EtabEnCours.AvecEtabDialyseSansSejour)
			{
				lblTitre.Text = "Charges directement affectées au séjour ou à la facture";
			}

			// Fichier numéro 7 : charges médicales issues de la comptabilité d'exploitation
			ifChargesComptaExploit.TitreFichier = "Fichier 7 : Charges médicales issues de la comptabilité d'exploitation";
			ifChargesComptaExploit.TitreRapport = "Résultat de l'import du fichier 7";
			ifChargesComptaExploit.MethodeImport = new ucImportFichier.DelegImportFichier(this.ImporterFichier7);
			ifChargesComptaExploit.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(this.AnnulerImportFichier);
			// Overrides the designer, which marks file 7 as mandatory.
			ifChargesComptaExploit.FichierObligatoire = false;
			// Loads the stored import record with id 7. When none exists, the text box starts
			// empty (see CheminTextBox below).
			ifChargesComptaExploit.FicImport = _srvfiimport.RecupererFichierImportParId(7);
			ifChargesComptaExploit.NomFichierHtml = new FileInfo(_repTrav + "ErreurChargesComptaExploit.html");
			// The CSV name is derived from the HTML name, e.g. "ErreurChargesComptaExploit.html"
			// gives "ErreurChargesComptaExploit_SYNTH.csv" in the same directory.
			ifChargesComptaExploit.NomFichierExportCSV = new FileInfo(ifChargesComptaExploit.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
			ifChargesComptaExploit.CheminTextBox = (ifChargesComptaExploit.FicImport != null ? ifChargesComptaExploit.FicImport.CheminFichier : string.Empty);
			ifChargesComptaExploit.Enabled = true;
			ifChargesComptaExploit.BtEnregistrerVisible = true;
			// Directory mode is turned on only for multi-site (EstMultiFiness) establishments.
			ifChargesComptaExploit.GererEnRepertoire = Etat.EtabEnCours.EstMultiFiness;

			// Fichier numéro 8 : autres dépenses médicales issues des comptes tiers
			ifChargesCompteTiers.TitreFichier = "Fichier 8 : Autres dépenses médicales issues des comptes tiers pour les établissements ex-OQN";
			ifChargesCompteTiers.TitreRapport = "Résultat de l'import du fichier 8";
			ifChargesCompteTiers.MethodeImport = new ucImportFichier.DelegImportFichier(this.ImporterFichier8);
			ifChargesCompteTiers.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(this.AnnulerImportFichier);
			ifChargesCompteTiers.FichierObligatoire = false;
			ifChargesCompteTiers.FicImport = _srvfiimport.RecupererFichierImportParId(8);
			ifChargesCompteTiers.NomFichierHtml = new FileInfo(_repTrav + "ErreurChargesComptesTiers.html");
			ifChargesCompteTiers.NomFichierExportCSV = new FileInfo(ifChargesCompteTiers.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
			ifChargesCompteTiers.CheminTextBox = (ifChargesCompteTiers.FicImport != null ? ifChargesCompteTiers.FicImport.CheminFichier : string.Empty);
			// Only provisional: Load decides whether panel 8 stays enabled.
			ifChargesCompteTiers.Enabled = true;
			ifChargesCompteTiers.BtEnregistrerVisible = true;
			ifChargesCompteTiers.GererEnRepertoire = Etat.EtabEnCours.EstMultiFiness;

      // Fichier numéro 9 : honoraires des PH ou rémunération à l'acte
      ifChargesHonoraires.TitreFichier = "Fichier 9 : Honoraires des PH ou rémunération à l'acte pour les établissements ex-DG";
      ifChargesHonoraires.TitreRapport = "Résultat de l'import du fichier 9";
      ifChargesHonoraires.MethodeImport = new ucImportFichier.DelegImportFichier(this.ImporterFichier9);
      ifChargesHonoraires.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(this.AnnulerImportFichier);
      ifChargesHonoraires.FichierObligatoire = false;
      ifChargesHonoraires.FicImport = _srvfiimport.RecupererFichierImportParId(9);
      ifChargesHonoraires.NomFichierHtml = new FileInfo(_repTrav + "ErreurChargesHonoraires.html");
      ifChargesHonoraires.NomFichierExportCSV = new FileInfo(ifChargesHonoraires.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
      ifChargesHonoraires.CheminTextBox = (ifChargesHonoraires.FicImport != null ? ifChargesHonoraires.FicImport.CheminFichier : string.Empty);
      // Only provisional: Load decides whether panel 9 stays enabled.
      ifChargesHonoraires.Enabled = true;
      ifChargesHonoraires.BtEnregistrerVisible = true;
      ifChargesHonoraires.GererEnRepertoire = Etat.EtabEnCours.EstMultiFiness;
    }

		/// <summary>
		/// Active ou désactive les fichiers 8 et 9 selon le statut de l'établissement.<br/>
		/// </summary>
		private void ucChargeSej_Load(object sender, EventArgs e)
		{
			try
			{
        // Status eOqnCE enables file 8 and disables file 9; any other status does the reverse.
        // Panel 7 is left untouched, so it stays enabled.
        if (Etat.EtabEnCours.Statut == Statut.eOqnCE)
        {
          ifChargesCompteTiers.Enabled = true;
          ifChargesHonoraires.Enabled = false; 
      
        }
        else
        {
          ifChargesCompteTiers.Enabled = false;
          ifChargesHonoraires.Enabled = true; 
        }
			}
			catch (Exception Ex)
			{
				// Errors are shown to the user and not passed on to the caller.
				this.AfficherErreur(Ex);
			}
		}

		/// <summary>
		/// Signale les étapes requises non réalisées puis met à jour les contrôles.<br/>
		/// </summary>
		private void ucChargeSej_Enter(object sender, EventArgs e)
		{
			try
			{
				string msg = string.Empty;
				string msgEntete = "Pour activer l'étape Import des charges directement suivies au séjour, les étapes suivantes doivent être réalisées :\n";

				// An empty string means every prerequisite step is done. Otherwise the returned
				// list is appended to the header.
				msg = _srvEtape.GererMessageEtape(_etapeEnCours);

				if (msg != string.Empty)
				{
					//Les étapes requises ne sont pas complètes
					MessageEnc.MessageError("Etape indisponible", msgEntete + msg);
				}

				// Runs again on every entry so the panel states follow the current establishment
				// status. The warning above only informs the user; it does not stop this refresh
				// or lock the panels.
				ucChargeSej_Load(this, new EventArgs());  
			}
			catch (Exception Ex)
			{
				this.AfficherErreur(Ex);
			}
		}

		/// <summary>Annule l'import et valide l'étape associée si tous les imports sont corrects.</summary>
		private void AnnulerImportFichier()
		{
			try
			{
				// A fresh service instance is used here, not the _srvfiimport field.
				FichierImportSrv srv = new FichierImportSrv();

				//Validation de l'étape associée
				if (srv.VerifImportToutOk())
					_srvEtape.ValiderEtape(_etapeEnCours);
      
			}
			catch (Exception Ex)
			{
				// Here, and in the import methods below, errors go to TraiterErreur, whereas the
				// Load and Enter handlers use AfficherErreur.
				this.TraiterErreur(Ex);
			}
		}

    /// <summary>F7 - Contrôle et importe le fichier des "Charges médicales issues de la comptabilité d'exploitation".</summary>
    private void ImporterFichier7()
    {
      try
      {
        // The path comes from the panel's text box, so the file the user has just chosen is the
        // one checked.
        _dsControleChargesComptaExploit = srvChargesComptaExploit.ControlerChargesCOMMUN(ifChargesComptaExploit.CheminTextBox);
        ifChargesComptaExploit.DsControle = _dsControleChargesComptaExploit;
        // The CSV name is computed again from the current HTML name before writing, so it follows
        // any change made to NomFichierHtml since construction.
        ifChargesComptaExploit.NomFichierExportCSV = new FileInfo(ifChargesComptaExploit.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
        // The CSV is written from the same check result just given to the panel, so the two always
        // match.
        srvChargesComptaExploit.GenererCSVStandard(_dsControleChargesComptaExploit, ifChargesComptaExploit.NomFichierExportCSV.FullName);
      }
      catch (Exception ex)
      {
        this.TraiterErreur(ex);
      }
    }

		/// <summary>F8 - Contrôle et importe le fichier des "Autres dépenses médicales issues des comptes tiers".</summary>
		private void ImporterFichier8()
		{
			try
			{
				// Same sequence as file 7: check, hand the result to the panel, recompute the CSV
				// name, then write the CSV.
				_dsControleChargesCompteTiers = srvChargesCompteTiers.ControlerChargesCOMMUN(ifChargesCompteTiers.CheminTextBox);
				ifChargesCompteTiers.DsControle = _dsControleChargesCompteTiers;
				ifChargesCompteTiers.NomFichierExportCSV = new FileInfo(ifChargesCompteTiers.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
				srvChargesCompteTiers.GenererCSVStandard(_dsControleChargesCompteTiers, ifChargesCompteTiers.NomFichierExportCSV.FullName);
			}
			catch (Exception ex)
			{
				this.TraiterErreur(ex);
			}
		}

		/// <summary>F9 - Contrôle et importe le fichier des "Honoraires des PH ou rémunération à l'acte".</summary>
		private void ImporterFichier9()
		{
			try
			{
				// Same sequence as file 7, using the honoraria service and panel.
				_dsControleChargesHonoraires = srvChargesHonoraires.ControlerChargesCOMMUN(ifChargesHonoraires.CheminTextBox);
				ifChargesHonoraires.DsControle = _dsControleChargesHonoraires;
				ifChargesHonoraires.NomFichierExportCSV = new FileInfo(ifChargesHonoraires.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
				srvChargesHonoraires.GenererCSVStandard(_dsControleChargesHonoraires, ifChargesHonoraires.NomFichierExportCSV.FullName);
			}
			catch (Exception ex)
			{
				this.TraiterErreur(ex);
			}
		}

		/// <summary>
		/// Libère les ressources utilisées.<br/>
		/// </summary>
		/// <param name="disposing">true si les ressources managées doivent être libérées ; sinon, false.</param>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose, never from
			// finalisation.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur.<br/>
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ucChargeSej));
			this.ifChargesHonoraires = new ucImportFichier();
			this.ifChargesCompteTiers = new ucImportFichier();
			this.lblTitre = new Label();
			this.button1 = new Button();
			this.ifChargesComptaExploit = new ucImportFichier();
			this.btExportArcanh = new Button();
			this.SuspendLayout();
			// 
			// ifChargesHonoraires
			// 
			this.ifChargesHonoraires.BtEnregistrerVisible = false;
			this.ifChargesHonoraires.CheminTextBox = "";
			this.ifChargesHonoraires.Enabled = false;
			this.ifChargesHonoraires.EtapeEnCours = EnumEtape.eImportFichierCharge;
			this.ifChargesHonoraires.FichierObligatoire = false;
			this.ifChargesHonoraires.FicImport = null;
			this.ifChargesHonoraires.Location = new Point(0, 232);
			this.ifChargesHonoraires.MethodeAnnulerFichier = null;
			this.ifChargesHonoraires.MethodeImport = null;
			this.ifChargesHonoraires.Name = "ifChargesHonoraires";
			this.ifChargesHonoraires.NomFichierExportCSV = null;
			this.ifChargesHonoraires.NomFichierHtml = null;
			this.ifChargesHonoraires.Size = new Size(737, 100);
			this.ifChargesHonoraires.TabIndex = 2;
			this.ifChargesHonoraires.TitreRapport = null;
			// 
			// ifChargesCompteTiers
			// 
			this.ifChargesCompteTiers.BtEnregistrerVisible = false;
			this.ifChargesCompteTiers.CheminTextBox = "";
			this.ifChargesCompteTiers.Enabled = false;
			this.ifChargesCompteTiers.EtapeEnCours = EnumEtape.eImportFichierCharge;
			this.ifChargesCompteTiers.FichierObligatoire = false;
			this.ifChargesCompteTiers.FicImport = null;
			this.ifChargesCompteTiers.Location = new Point(0, 134);
			this.ifChargesCompteTiers.MethodeAnnulerFichier = null;
			this.ifChargesCompteTiers.MethodeImport = null;
			this.ifChargesCompteTiers.Name = "ifChargesCompteTiers";
			this.ifChargesCompteTiers.NomFichierExportCSV = null;
			this.ifChargesCompteTiers.NomFichierHtml = null;
			this.ifChargesCompteTiers.Size = new Size(737, 94);
			this.ifChargesCompteTiers.TabIndex = 1;
			this.ifChargesCompteTiers.TitreRapport = null;
			// 
			// lblTitre
			// 
			this.lblTitre.AutoSize = true;
			this.lblTitre.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.lblTitre.ForeColor = SystemColors.HotTrack;
			this.lblTitre.Location = new Point(0, 0);
			this.lblTitre.Name = "lblTitre";
			this.lblTitre.Size = new Size(336, 20);
			this.lblTitre.TabIndex = 52;
			this.lblTitre.Text = "Charges directement affectées au séjour";
			// 
			// button1
			// 
			this.button1.Location = new Point(336, 310);
			this.button1.Name = "button1";
			this.button1.Size = new Size(121, 23);
			this.button1.TabIndex = 54;
			this.button1.Text = "Générer Fichiers Tests";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Visible = false;
			// 
			// ifChargesComptaExploit
			// 
			this.ifChargesComptaExploit.BtEnregistrerVisible = true;
			this.ifChargesComptaExploit.CheminTextBox = "";
			this.ifChargesComptaExploit.EtapeEnCours = EnumEtape.eImportFichierCharge;
			this.ifChargesComptaExploit.FichierObligatoire = true;
			this.ifChargesComptaExploit.FicImport = null;
			this.ifChargesComptaExploit.Location = new Point(0, 36);
			this.ifChargesComptaExploit.MethodeAnnulerFichier = null;
			this.ifChargesComptaExploit.MethodeImport = null;
			this.ifChargesComptaExploit.Name = "ifChargesComptaExploit";
			this.ifChargesComptaExploit.NomFichierExportCSV = null;
			this.ifChargesComptaExploit.NomFichierHtml = null;
			this.ifChargesComptaExploit.Size = new Size(783, 92);
			this.ifChargesComptaExploit.TabIndex = 55;
			this.ifChargesComptaExploit.TitreRapport = null;
			// 
			// btExportArcanh
			// 
			this.btExportArcanh.BackColor = SystemColors.Control;
			this.btExportArcanh.Cursor = Cursors.Default;
			this.btExportArcanh.Font = new Font("Microsoft Sans Serif", 9F);
			this.btExportArcanh.ForeColor = SystemColors.ControlText;
			this.btExportArcanh.Location = new Point(2, 309);
			this.btExportArcanh.Name = "btExportArcanh";
			this.btExportArcanh.Size = new Size(277, 23);
			this.btExportArcanh.TabIndex = 56;
			this.btExportArcanh.Text = "Export des données du fichier 7 vers ARCAnH ";
			this.btExportArcanh.UseVisualStyleBackColor = false;
			this.btExportArcanh.Visible = false;
			// 
			// ucChargeSej
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.btExportArcanh);
			this.Controls.Add(this.ifChargesComptaExploit);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.lblTitre);
			this.Controls.Add(this.ifChargesHonoraires);
			this.Controls.Add(this.ifChargesCompteTiers);
			this.Name = "ucChargeSej";
			this.Size = new Size(740, 369);
			this.Load += new EventHandler(this.ucChargeSej_Load);
			this.Enter += new EventHandler(this.ucChargeSej_Enter);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
