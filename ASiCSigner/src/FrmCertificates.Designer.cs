namespace ASiCSigner
{
    partial class FrmCertificates
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelSelectTheDigitalCertificate = new System.Windows.Forms.Label();
            this.radioButtonPFXCertificate = new System.Windows.Forms.RadioButton();
            this.radioButtonWindowsCertificateStore = new System.Windows.Forms.RadioButton();
            this.groupBoxPFXCertificate = new System.Windows.Forms.GroupBox();
            this.PFXFilePassword = new System.Windows.Forms.Label();
            this.buttonSelectPFXCertificate = new System.Windows.Forms.Button();
            this.textBoxPFXPassword = new System.Windows.Forms.TextBox();
            this.textBoxPFXFile = new System.Windows.Forms.TextBox();
            this.buttonShowSigningCertificatePFX = new System.Windows.Forms.Button();
            this.groupBoxWindowsCertificateStore = new System.Windows.Forms.GroupBox();
            this.comboBoxCertificateStore = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonRefreshCertificates = new System.Windows.Forms.Button();
            this.comboBoxCertificates = new System.Windows.Forms.ComboBox();
            this.checkBoxSmartCardPIN = new System.Windows.Forms.CheckBox();
            this.buttonShowSigningCertificateStore = new System.Windows.Forms.Button();
            this.textBoxSmartCardPIN = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCreateCertificate = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelCertificateInformation = new System.Windows.Forms.Label();
            this.labelRevocationData = new System.Windows.Forms.Label();
            this.comboBoxRevocationData = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDownRevocationData = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxPFXCertificate.SuspendLayout();
            this.groupBoxWindowsCertificateStore.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRevocationData)).BeginInit();
            this.SuspendLayout();
            // 
            // labelSelectTheDigitalCertificate
            // 
            this.labelSelectTheDigitalCertificate.AutoSize = true;
            this.labelSelectTheDigitalCertificate.Location = new System.Drawing.Point(13, 17);
            this.labelSelectTheDigitalCertificate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSelectTheDigitalCertificate.Name = "labelSelectTheDigitalCertificate";
            this.labelSelectTheDigitalCertificate.Size = new System.Drawing.Size(313, 16);
            this.labelSelectTheDigitalCertificate.TabIndex = 0;
            this.labelSelectTheDigitalCertificate.Text = "Select the certificate used to sign the files";
            // 
            // radioButtonPFXCertificate
            // 
            this.radioButtonPFXCertificate.AutoSize = true;
            this.radioButtonPFXCertificate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonPFXCertificate.Location = new System.Drawing.Point(28, 242);
            this.radioButtonPFXCertificate.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonPFXCertificate.Name = "radioButtonPFXCertificate";
            this.radioButtonPFXCertificate.Size = new System.Drawing.Size(211, 21);
            this.radioButtonPFXCertificate.TabIndex = 3;
            this.radioButtonPFXCertificate.Text = "PFX digital certificate file";
            this.radioButtonPFXCertificate.UseVisualStyleBackColor = true;
            this.radioButtonPFXCertificate.CheckedChanged += new System.EventHandler(this.radioButtonSelectCertificateLocation_CheckedChanged);
            // 
            // radioButtonWindowsCertificateStore
            // 
            this.radioButtonWindowsCertificateStore.AutoSize = true;
            this.radioButtonWindowsCertificateStore.Checked = true;
            this.radioButtonWindowsCertificateStore.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonWindowsCertificateStore.Location = new System.Drawing.Point(28, 48);
            this.radioButtonWindowsCertificateStore.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonWindowsCertificateStore.Name = "radioButtonWindowsCertificateStore";
            this.radioButtonWindowsCertificateStore.Size = new System.Drawing.Size(215, 21);
            this.radioButtonWindowsCertificateStore.TabIndex = 1;
            this.radioButtonWindowsCertificateStore.TabStop = true;
            this.radioButtonWindowsCertificateStore.Text = "Windows Certificate Store";
            this.radioButtonWindowsCertificateStore.UseVisualStyleBackColor = true;
            this.radioButtonWindowsCertificateStore.CheckedChanged += new System.EventHandler(this.radioButtonSelectCertificateLocation_CheckedChanged);
            // 
            // groupBoxPFXCertificate
            // 
            this.groupBoxPFXCertificate.Controls.Add(this.PFXFilePassword);
            this.groupBoxPFXCertificate.Controls.Add(this.buttonSelectPFXCertificate);
            this.groupBoxPFXCertificate.Controls.Add(this.textBoxPFXPassword);
            this.groupBoxPFXCertificate.Controls.Add(this.textBoxPFXFile);
            this.groupBoxPFXCertificate.Controls.Add(this.buttonShowSigningCertificatePFX);
            this.groupBoxPFXCertificate.Enabled = false;
            this.groupBoxPFXCertificate.Location = new System.Drawing.Point(17, 273);
            this.groupBoxPFXCertificate.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxPFXCertificate.Name = "groupBoxPFXCertificate";
            this.groupBoxPFXCertificate.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxPFXCertificate.Size = new System.Drawing.Size(505, 107);
            this.groupBoxPFXCertificate.TabIndex = 4;
            this.groupBoxPFXCertificate.TabStop = false;
            this.groupBoxPFXCertificate.Text = "PFX Certificate File";
            // 
            // PFXFilePassword
            // 
            this.PFXFilePassword.AutoSize = true;
            this.PFXFilePassword.Location = new System.Drawing.Point(11, 69);
            this.PFXFilePassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.PFXFilePassword.Name = "PFXFilePassword";
            this.PFXFilePassword.Size = new System.Drawing.Size(117, 16);
            this.PFXFilePassword.TabIndex = 2;
            this.PFXFilePassword.Text = "PFX file password:";
            // 
            // buttonSelectPFXCertificate
            // 
            this.buttonSelectPFXCertificate.Location = new System.Drawing.Point(11, 27);
            this.buttonSelectPFXCertificate.Margin = new System.Windows.Forms.Padding(4);
            this.buttonSelectPFXCertificate.Name = "buttonSelectPFXCertificate";
            this.buttonSelectPFXCertificate.Size = new System.Drawing.Size(43, 25);
            this.buttonSelectPFXCertificate.TabIndex = 0;
            this.buttonSelectPFXCertificate.Text = "...";
            this.buttonSelectPFXCertificate.UseVisualStyleBackColor = true;
            this.buttonSelectPFXCertificate.Click += new System.EventHandler(this.buttonSelectPFXCertificate_Click);
            // 
            // textBoxPFXPassword
            // 
            this.textBoxPFXPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxPFXPassword.Location = new System.Drawing.Point(144, 64);
            this.textBoxPFXPassword.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxPFXPassword.Name = "textBoxPFXPassword";
            this.textBoxPFXPassword.Size = new System.Drawing.Size(257, 23);
            this.textBoxPFXPassword.TabIndex = 3;
            this.textBoxPFXPassword.UseSystemPasswordChar = true;
            this.textBoxPFXPassword.Leave += new System.EventHandler(this.textBoxPFX_Leave);
            // 
            // textBoxPFXFile
            // 
            this.textBoxPFXFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxPFXFile.Location = new System.Drawing.Point(61, 27);
            this.textBoxPFXFile.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxPFXFile.Name = "textBoxPFXFile";
            this.textBoxPFXFile.Size = new System.Drawing.Size(435, 23);
            this.textBoxPFXFile.TabIndex = 1;
            this.textBoxPFXFile.Leave += new System.EventHandler(this.textBoxPFX_Leave);
            // 
            // buttonShowSigningCertificatePFX
            // 
            this.buttonShowSigningCertificatePFX.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonShowSigningCertificatePFX.Location = new System.Drawing.Point(411, 63);
            this.buttonShowSigningCertificatePFX.Margin = new System.Windows.Forms.Padding(4);
            this.buttonShowSigningCertificatePFX.Name = "buttonShowSigningCertificatePFX";
            this.buttonShowSigningCertificatePFX.Size = new System.Drawing.Size(87, 28);
            this.buttonShowSigningCertificatePFX.TabIndex = 4;
            this.buttonShowSigningCertificatePFX.Text = "Details...";
            this.buttonShowSigningCertificatePFX.UseVisualStyleBackColor = true;
            this.buttonShowSigningCertificatePFX.Click += new System.EventHandler(this.buttonShowSigningCertificate_Click);
            // 
            // groupBoxWindowsCertificateStore
            // 
            this.groupBoxWindowsCertificateStore.Controls.Add(this.comboBoxCertificateStore);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.label1);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.buttonRefreshCertificates);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.comboBoxCertificates);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.checkBoxSmartCardPIN);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.buttonShowSigningCertificateStore);
            this.groupBoxWindowsCertificateStore.Controls.Add(this.textBoxSmartCardPIN);
            this.groupBoxWindowsCertificateStore.Location = new System.Drawing.Point(17, 79);
            this.groupBoxWindowsCertificateStore.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxWindowsCertificateStore.Name = "groupBoxWindowsCertificateStore";
            this.groupBoxWindowsCertificateStore.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxWindowsCertificateStore.Size = new System.Drawing.Size(505, 146);
            this.groupBoxWindowsCertificateStore.TabIndex = 2;
            this.groupBoxWindowsCertificateStore.TabStop = false;
            this.groupBoxWindowsCertificateStore.Text = "Windows certificates (including the inserted tokens)";
            // 
            // comboBoxCertificateStore
            // 
            this.comboBoxCertificateStore.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCertificateStore.FormattingEnabled = true;
            this.comboBoxCertificateStore.Items.AddRange(new object[] {
            "Current User",
            "Local Machine"});
            this.comboBoxCertificateStore.Location = new System.Drawing.Point(133, 32);
            this.comboBoxCertificateStore.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxCertificateStore.Name = "comboBoxCertificateStore";
            this.comboBoxCertificateStore.Size = new System.Drawing.Size(124, 24);
            this.comboBoxCertificateStore.TabIndex = 1;
            this.toolTip.SetToolTip(this.comboBoxCertificateStore, "Current User contains your certificates and it is the right choice in most cases.");
            this.comboBoxCertificateStore.SelectedIndexChanged += new System.EventHandler(this.comboBoxCertificateStore_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 36);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(104, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Certificate Store:";
            // 
            // buttonRefreshCertificates
            // 
            this.buttonRefreshCertificates.Location = new System.Drawing.Point(277, 29);
            this.buttonRefreshCertificates.Margin = new System.Windows.Forms.Padding(4);
            this.buttonRefreshCertificates.Name = "buttonRefreshCertificates";
            this.buttonRefreshCertificates.Size = new System.Drawing.Size(124, 28);
            this.buttonRefreshCertificates.TabIndex = 2;
            this.buttonRefreshCertificates.Text = "Refresh";
            this.toolTip.SetToolTip(this.buttonRefreshCertificates, "Reads the certificates again: use it after you insert a token or a smart card.");
            this.buttonRefreshCertificates.UseVisualStyleBackColor = true;
            this.buttonRefreshCertificates.Click += new System.EventHandler(this.buttonRefreshCertificates_Click);
            // 
            // comboBoxCertificates
            // 
            this.comboBoxCertificates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCertificates.FormattingEnabled = true;
            this.comboBoxCertificates.Location = new System.Drawing.Point(12, 69);
            this.comboBoxCertificates.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxCertificates.Name = "comboBoxCertificates";
            this.comboBoxCertificates.Size = new System.Drawing.Size(389, 24);
            this.comboBoxCertificates.TabIndex = 3;
            this.comboBoxCertificates.SelectedIndexChanged += new System.EventHandler(this.comboBoxCertificates_SelectedIndexChanged);
            this.comboBoxCertificates.SelectionChangeCommitted += new System.EventHandler(this.comboBoxCertificates_SelectionChangeCommitted);
            // 
            // checkBoxSmartCardPIN
            // 
            this.checkBoxSmartCardPIN.AutoSize = true;
            this.checkBoxSmartCardPIN.Location = new System.Drawing.Point(16, 111);
            this.checkBoxSmartCardPIN.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxSmartCardPIN.Name = "checkBoxSmartCardPIN";
            this.checkBoxSmartCardPIN.Size = new System.Drawing.Size(215, 20);
            this.checkBoxSmartCardPIN.TabIndex = 5;
            this.checkBoxSmartCardPIN.Text = "Save the PIN (no PIN prompt):";
            this.toolTip.SetToolTip(this.checkBoxSmartCardPIN, "The PIN of the token is saved (encrypted) on this computer and it is not asked anymore. Use it only when the files are signed without a user (e.g. from the command line). Otherwise leave it unchecked: Windows asks the PIN.");
            this.checkBoxSmartCardPIN.UseVisualStyleBackColor = true;
            this.checkBoxSmartCardPIN.CheckedChanged += new System.EventHandler(this.checkBoxInterfaceCheck_CheckedChanged);
            // 
            // buttonShowSigningCertificateStore
            // 
            this.buttonShowSigningCertificateStore.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonShowSigningCertificateStore.Location = new System.Drawing.Point(411, 66);
            this.buttonShowSigningCertificateStore.Margin = new System.Windows.Forms.Padding(4);
            this.buttonShowSigningCertificateStore.Name = "buttonShowSigningCertificateStore";
            this.buttonShowSigningCertificateStore.Size = new System.Drawing.Size(87, 28);
            this.buttonShowSigningCertificateStore.TabIndex = 4;
            this.buttonShowSigningCertificateStore.Text = "Details...";
            this.buttonShowSigningCertificateStore.UseVisualStyleBackColor = true;
            this.buttonShowSigningCertificateStore.Click += new System.EventHandler(this.buttonShowSigningCertificate_Click);
            // 
            // textBoxSmartCardPIN
            // 
            this.textBoxSmartCardPIN.Enabled = false;
            this.textBoxSmartCardPIN.Location = new System.Drawing.Point(240, 108);
            this.textBoxSmartCardPIN.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxSmartCardPIN.Name = "textBoxSmartCardPIN";
            this.textBoxSmartCardPIN.Size = new System.Drawing.Size(161, 22);
            this.textBoxSmartCardPIN.TabIndex = 6;
            this.textBoxSmartCardPIN.UseSystemPasswordChar = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(408, 642);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 28);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(300, 642);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(4);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(100, 28);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCreateCertificate
            // 
            this.buttonCreateCertificate.Location = new System.Drawing.Point(19, 642);
            this.buttonCreateCertificate.Margin = new System.Windows.Forms.Padding(4);
            this.buttonCreateCertificate.Name = "buttonCreateCertificate";
            this.buttonCreateCertificate.Size = new System.Drawing.Size(223, 28);
            this.buttonCreateCertificate.TabIndex = 6;
            this.buttonCreateCertificate.Text = "Create a self-signed Certificate...";
            this.buttonCreateCertificate.UseVisualStyleBackColor = true;
            this.buttonCreateCertificate.Click += new System.EventHandler(this.buttonCreateCertificate_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelCertificateInformation);
            this.groupBox1.Location = new System.Drawing.Point(19, 388);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(504, 132);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Certificate Information";
            // 
            // labelCertificateInformation
            // 
            this.labelCertificateInformation.Location = new System.Drawing.Point(11, 21);
            this.labelCertificateInformation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelCertificateInformation.Name = "labelCertificateInformation";
            this.labelCertificateInformation.Size = new System.Drawing.Size(479, 100);
            this.labelCertificateInformation.TabIndex = 0;
            this.labelCertificateInformation.Text = "label3";
            // 
            // labelRevocationData
            // 
            this.labelRevocationData.AutoSize = true;
            this.labelRevocationData.Location = new System.Drawing.Point(25, 530);
            this.labelRevocationData.Name = "labelRevocationData";
            this.labelRevocationData.Size = new System.Drawing.Size(404, 16);
            this.labelRevocationData.TabIndex = 9;
            this.labelRevocationData.Text = "Revocation data of the XAdES-B-LT and XAdES-B-LTA signatures:";
            // 
            // comboBoxRevocationData
            // 
            this.comboBoxRevocationData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRevocationData.FormattingEnabled = true;
            this.comboBoxRevocationData.Location = new System.Drawing.Point(28, 552);
            this.comboBoxRevocationData.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxRevocationData.Name = "comboBoxRevocationData";
            this.comboBoxRevocationData.Size = new System.Drawing.Size(480, 24);
            this.comboBoxRevocationData.TabIndex = 14;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(25, 589);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(196, 16);
            this.label2.TabIndex = 15;
            this.label2.Text = "Maximum size of a CRL:";
            // 
            // numericUpDownRevocationData
            // 
            this.numericUpDownRevocationData.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownRevocationData.Location = new System.Drawing.Point(231, 586);
            this.numericUpDownRevocationData.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numericUpDownRevocationData.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownRevocationData.Name = "numericUpDownRevocationData";
            this.numericUpDownRevocationData.Size = new System.Drawing.Size(80, 22);
            this.numericUpDownRevocationData.TabIndex = 16;
            this.numericUpDownRevocationData.Value = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(315, 588);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(61, 16);
            this.label3.TabIndex = 17;
            this.label3.Text = "kilobytes";
            // 
            // FrmCertificates
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(536, 696);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numericUpDownRevocationData);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxRevocationData);
            this.Controls.Add(this.labelRevocationData);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonCreateCertificate);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelSelectTheDigitalCertificate);
            this.Controls.Add(this.radioButtonPFXCertificate);
            this.Controls.Add(this.radioButtonWindowsCertificateStore);
            this.Controls.Add(this.groupBoxPFXCertificate);
            this.Controls.Add(this.groupBoxWindowsCertificateStore);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmCertificates";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Digital Certificates";
            this.Load += new System.EventHandler(this.FrmCertificates_Load);
            this.groupBoxPFXCertificate.ResumeLayout(false);
            this.groupBoxPFXCertificate.PerformLayout();
            this.groupBoxWindowsCertificateStore.ResumeLayout(false);
            this.groupBoxWindowsCertificateStore.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRevocationData)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label labelSelectTheDigitalCertificate;
        private System.Windows.Forms.RadioButton radioButtonPFXCertificate;
        private System.Windows.Forms.RadioButton radioButtonWindowsCertificateStore;
        private System.Windows.Forms.GroupBox groupBoxPFXCertificate;
        private System.Windows.Forms.Label PFXFilePassword;
        private System.Windows.Forms.Button buttonSelectPFXCertificate;
        private System.Windows.Forms.TextBox textBoxPFXPassword;
        private System.Windows.Forms.TextBox textBoxPFXFile;
        private System.Windows.Forms.GroupBox groupBoxWindowsCertificateStore;
        private System.Windows.Forms.ComboBox comboBoxCertificates;
        private System.Windows.Forms.Button buttonShowSigningCertificateStore;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCreateCertificate;
        private System.Windows.Forms.ComboBox comboBoxCertificateStore;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxSmartCardPIN;
        private System.Windows.Forms.TextBox textBoxSmartCardPIN;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelCertificateInformation;
        private System.Windows.Forms.Button buttonShowSigningCertificatePFX;
        private System.Windows.Forms.Label labelRevocationData;
        private System.Windows.Forms.ComboBox comboBoxRevocationData;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numericUpDownRevocationData;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button buttonRefreshCertificates;
        private System.Windows.Forms.ToolTip toolTip;
    }
}
