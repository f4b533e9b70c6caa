namespace Quatevia.ENCC.Aramis
{
    partial class ucImportationEPmsi
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas le contenu de cette méthode 
        /// avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucImportationEPmsi));
            this.lblPeriode = new System.Windows.Forms.Label();
            this.cbxPeriode = new System.Windows.Forms.ComboBox();
            this.lblEmplacementFichierSauvegarde = new System.Windows.Forms.Label();
            this.txtEmplacementSauvegarde = new System.Windows.Forms.TextBox();
            this.btnCheminSauvegarde = new System.Windows.Forms.Button();
            this.btnImporter = new System.Windows.Forms.Button();
            this.fbdSauvegarde = new System.Windows.Forms.FolderBrowserDialog();
            this.lblTitre = new System.Windows.Forms.Label();
            this.lblCodeAcces = new System.Windows.Forms.Label();
            this.txtCodeAcces = new System.Windows.Forms.TextBox();
            this.lkRapportLEG = new System.Windows.Forms.LinkLabel();
            this.lnkRapportUnicite = new System.Windows.Forms.LinkLabel();
            this.lnkParamEpop = new System.Windows.Forms.LinkLabel();
            this.gbInfoPMSI = new System.Windows.Forms.GroupBox();
            this.lnkVerifNomArchiv = new System.Windows.Forms.LinkLabel();
            this.rtbInfo = new System.Windows.Forms.RichTextBox();
            this.lkLabErrFmt = new System.Windows.Forms.LinkLabel();
            this.btnClear = new System.Windows.Forms.Button();
            this.lnkRapportUm = new System.Windows.Forms.LinkLabel();
            this.gbInfoPMSI.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPeriode
            // 
            this.lblPeriode.AutoSize = true;
            this.lblPeriode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblPeriode.Location = new System.Drawing.Point(1, 45);
            this.lblPeriode.Name = "lblPeriode";
            this.lblPeriode.Size = new System.Drawing.Size(131, 15);
            this.lblPeriode.TabIndex = 0;
            this.lblPeriode.Text = "Période de traitement :";
            // 
            // cbxPeriode
            // 
            this.cbxPeriode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPeriode.FormattingEnabled = true;
            this.cbxPeriode.Location = new System.Drawing.Point(149, 43);
            this.cbxPeriode.Name = "cbxPeriode";
            this.cbxPeriode.Size = new System.Drawing.Size(152, 21);
            this.cbxPeriode.TabIndex = 1;
            this.cbxPeriode.SelectedIndexChanged += new System.EventHandler(this.cbxPeriode_SelectedIndexChanged);
            // 
            // lblEmplacementFichierSauvegarde
            // 
            this.lblEmplacementFichierSauvegarde.AutoSize = true;
            this.lblEmplacementFichierSauvegarde.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEmplacementFichierSauvegarde.Location = new System.Drawing.Point(7, 302);
            this.lblEmplacementFichierSauvegarde.Name = "lblEmplacementFichierSauvegarde";
            this.lblEmplacementFichierSauvegarde.Size = new System.Drawing.Size(572, 15);
            this.lblEmplacementFichierSauvegarde.TabIndex = 2;
            this.lblEmplacementFichierSauvegarde.Text = "Emplacement des archives PMSI générées par GENRSA ou AGRAF  (fichiers « *.in.zip »" +
    " et « *.out.zip »):";
            // 
            // txtEmplacementSauvegarde
            // 
            this.txtEmplacementSauvegarde.Location = new System.Drawing.Point(10, 321);
            this.txtEmplacementSauvegarde.Name = "txtEmplacementSauvegarde";
            this.txtEmplacementSauvegarde.Size = new System.Drawing.Size(644, 20);
            this.txtEmplacementSauvegarde.TabIndex = 3;
            // 
            // btnCheminSauvegarde
            // 
            this.btnCheminSauvegarde.Image = ((System.Drawing.Image)(resources.GetObject("btnCheminSauvegarde.Image")));
            this.btnCheminSauvegarde.Location = new System.Drawing.Point(660, 305);
            this.btnCheminSauvegarde.Name = "btnCheminSauvegarde";
            this.btnCheminSauvegarde.Size = new System.Drawing.Size(38, 36);
            this.btnCheminSauvegarde.TabIndex = 4;
            this.btnCheminSauvegarde.UseVisualStyleBackColor = true;
            this.btnCheminSauvegarde.Click += new System.EventHandler(this.btnCheminSauvegarde_Click);
            // 
            // btnImporter
            // 
            this.btnImporter.Location = new System.Drawing.Point(659, 343);
            this.btnImporter.Name = "btnImporter";
            this.btnImporter.Size = new System.Drawing.Size(81, 23);
            this.btnImporter.TabIndex = 5;
            this.btnImporter.Text = "Enregistrer";
            this.btnImporter.UseVisualStyleBackColor = true;
            this.btnImporter.Click += new System.EventHandler(this.btnImporter_Click);
            // 
            // lblTitre
            // 
            this.lblTitre.AutoSize = true;
            this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblTitre.Location = new System.Drawing.Point(0, 0);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(217, 20);
            this.lblTitre.TabIndex = 49;
            this.lblTitre.Text = "Import des données PMSI";
            // 
            // lblCodeAcces
            // 
            this.lblCodeAcces.AutoSize = true;
            this.lblCodeAcces.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCodeAcces.Location = new System.Drawing.Point(330, 44);
            this.lblCodeAcces.Name = "lblCodeAcces";
            this.lblCodeAcces.Size = new System.Drawing.Size(87, 15);
            this.lblCodeAcces.TabIndex = 50;
            this.lblCodeAcces.Text = "Code d\'accès :";
            // 
            // txtCodeAcces
            // 
            this.txtCodeAcces.Location = new System.Drawing.Point(419, 43);
            this.txtCodeAcces.MaxLength = 32;
            this.txtCodeAcces.Name = "txtCodeAcces";
            this.txtCodeAcces.Size = new System.Drawing.Size(235, 20);
            this.txtCodeAcces.TabIndex = 51;
            // 
            // lkRapportLEG
            // 
            this.lkRapportLEG.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lkRapportLEG.AutoSize = true;
            this.lkRapportLEG.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lkRapportLEG.LinkColor = System.Drawing.Color.Blue;
            this.lkRapportLEG.Location = new System.Drawing.Point(7, 344);
            this.lkRapportLEG.Name = "lkRapportLEG";
            this.lkRapportLEG.Size = new System.Drawing.Size(299, 15);
            this.lkRapportLEG.TabIndex = 52;
            this.lkRapportLEG.TabStop = true;
            this.lkRapportLEG.Text = "Synthèse des erreurs du non respect des règles PMSI";
            this.lkRapportLEG.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbRapport_LinkClicked);
            // 
            // lnkRapportUnicite
            // 
            this.lnkRapportUnicite.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkRapportUnicite.AutoSize = true;
            this.lnkRapportUnicite.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lnkRapportUnicite.LinkColor = System.Drawing.Color.Blue;
            this.lnkRapportUnicite.Location = new System.Drawing.Point(8, 363);
            this.lnkRapportUnicite.Name = "lnkRapportUnicite";
            this.lnkRapportUnicite.Size = new System.Drawing.Size(232, 15);
            this.lnkRapportUnicite.TabIndex = 53;
            this.lnkRapportUnicite.TabStop = true;
            this.lnkRapportUnicite.Text = "Liste des séjours avec problème d\'unicité";
            this.lnkRapportUnicite.Visible = false;
            this.lnkRapportUnicite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRapportUnicite_LinkClicked);
            // 
            // lnkParamEpop
            // 
            this.lnkParamEpop.AutoSize = true;
            this.lnkParamEpop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lnkParamEpop.Location = new System.Drawing.Point(7, 433);
            this.lnkParamEpop.Name = "lnkParamEpop";
            this.lnkParamEpop.Size = new System.Drawing.Size(242, 15);
            this.lnkParamEpop.TabIndex = 55;
            this.lnkParamEpop.TabStop = true;
            this.lnkParamEpop.Text = "Paramètres de connexion à la plateforme...";
            this.lnkParamEpop.Visible = false;
            this.lnkParamEpop.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkParamEpop_LinkClicked);
            // 
            // gbInfoPMSI
            // 
            this.gbInfoPMSI.Controls.Add(this.lnkVerifNomArchiv);
            this.gbInfoPMSI.Controls.Add(this.rtbInfo);
            this.gbInfoPMSI.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.gbInfoPMSI.Location = new System.Drawing.Point(3, 103);
            this.gbInfoPMSI.Name = "gbInfoPMSI";
            this.gbInfoPMSI.Size = new System.Drawing.Size(735, 154);
            this.gbInfoPMSI.TabIndex = 58;
            this.gbInfoPMSI.TabStop = false;
            this.gbInfoPMSI.Text = "Information :";
            // 
            // lnkVerifNomArchiv
            // 
            this.lnkVerifNomArchiv.AutoSize = true;
            this.lnkVerifNomArchiv.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lnkVerifNomArchiv.Location = new System.Drawing.Point(363, 20);
            this.lnkVerifNomArchiv.Name = "lnkVerifNomArchiv";
            this.lnkVerifNomArchiv.Size = new System.Drawing.Size(63, 15);
            this.lnkVerifNomArchiv.TabIndex = 62;
            this.lnkVerifNomArchiv.TabStop = true;
            this.lnkVerifNomArchiv.Text = "Cliquez ici";
            this.lnkVerifNomArchiv.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkVerifNomArchiv_LinkClicked);
            // 
            // rtbInfo
            // 
            this.rtbInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbInfo.Location = new System.Drawing.Point(15, 20);
            this.rtbInfo.Name = "rtbInfo";
            this.rtbInfo.ReadOnly = true;
            this.rtbInfo.Size = new System.Drawing.Size(714, 128);
            this.rtbInfo.TabIndex = 62;
            this.rtbInfo.Text = "Nom des dernières archives PMSI transmises pour la période :";
            // 
            // lkLabErrFmt
            // 
            this.lkLabErrFmt.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lkLabErrFmt.AutoSize = true;
            this.lkLabErrFmt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lkLabErrFmt.LinkColor = System.Drawing.Color.Blue;
            this.lkLabErrFmt.Location = new System.Drawing.Point(8, 378);
            this.lkLabErrFmt.Name = "lkLabErrFmt";
            this.lkLabErrFmt.Size = new System.Drawing.Size(207, 15);
            this.lkLabErrFmt.TabIndex = 59;
            this.lkLabErrFmt.TabStop = true;
            this.lkLabErrFmt.Text = "Liste des séjours en erreur de format";
            this.lkLabErrFmt.Visible = false;
            this.lkLabErrFmt.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkLabErrFmt_LinkClicked);
            // 
            // btnClear
            // 
            this.btnClear.Image = ((System.Drawing.Image)(resources.GetObject("btnClear.Image")));
            this.btnClear.Location = new System.Drawing.Point(701, 305);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(38, 36);
            this.btnClear.TabIndex = 60;
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // lnkRapportUm
            // 
            this.lnkRapportUm.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkRapportUm.AutoSize = true;
            this.lnkRapportUm.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lnkRapportUm.LinkColor = System.Drawing.Color.Blue;
            this.lnkRapportUm.Location = new System.Drawing.Point(8, 394);
            this.lnkRapportUm.Name = "lnkRapportUm";
            this.lnkRapportUm.Size = new System.Drawing.Size(239, 15);
            this.lnkRapportUm.TabIndex = 61;
            this.lnkRapportUm.TabStop = true;
            this.lnkRapportUm.Text = "Liste des séjours avec UM non renseignée";
            this.lnkRapportUm.Visible = false;
            this.lnkRapportUm.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRapportUm_LinkClicked);
            // 
            // ucImportationEPmsi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lnkRapportUm);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.lkLabErrFmt);
            this.Controls.Add(this.gbInfoPMSI);
            this.Controls.Add(this.lnkParamEpop);
            this.Controls.Add(this.lnkRapportUnicite);
            this.Controls.Add(this.lkRapportLEG);
            this.Controls.Add(this.txtCodeAcces);
            this.Controls.Add(this.lblCodeAcces);
            this.Controls.Add(this.lblTitre);
            this.Controls.Add(this.btnImporter);
            this.Controls.Add(this.btnCheminSauvegarde);
            this.Controls.Add(this.txtEmplacementSauvegarde);
            this.Controls.Add(this.lblEmplacementFichierSauvegarde);
            this.Controls.Add(this.cbxPeriode);
            this.Controls.Add(this.lblPeriode);
            this.Name = "ucImportationEPmsi";
            this.Size = new System.Drawing.Size(744, 509);
            this.Load += new System.EventHandler(this.ucImportationEPmsi_Load);
            this.Enter += new System.EventHandler(this.ucImportationEPmsi_Enter);
            this.gbInfoPMSI.ResumeLayout(false);
            this.gbInfoPMSI.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblPeriode;
        private System.Windows.Forms.ComboBox cbxPeriode;
        private System.Windows.Forms.Label lblEmplacementFichierSauvegarde;
        private System.Windows.Forms.TextBox txtEmplacementSauvegarde;
        private System.Windows.Forms.Button btnCheminSauvegarde;
        private System.Windows.Forms.Button btnImporter;
        private System.Windows.Forms.FolderBrowserDialog fbdSauvegarde;
        private System.Windows.Forms.Label lblTitre;
        private System.Windows.Forms.Label lblCodeAcces;
        private System.Windows.Forms.TextBox txtCodeAcces;
        private System.Windows.Forms.LinkLabel lkRapportLEG;
        private System.Windows.Forms.LinkLabel lnkRapportUnicite;
        private System.Windows.Forms.LinkLabel lnkParamEpop;
        private System.Windows.Forms.GroupBox gbInfoPMSI;
        private System.Windows.Forms.LinkLabel lkLabErrFmt;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.LinkLabel lnkRapportUm;
        private System.Windows.Forms.RichTextBox rtbInfo;
        private System.Windows.Forms.LinkLabel lnkVerifNomArchiv;
    }
}
