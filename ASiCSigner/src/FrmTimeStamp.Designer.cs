using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ASiCSigner
{
    partial class FrmTimeStamp
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboBoxTimeStampHashAlgorithm = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.checkBoxTimeStampUseNonce = new System.Windows.Forms.CheckBox();
            this.checkBoxTimeStampServerPolicy = new System.Windows.Forms.CheckBox();
            this.comboBoxTimeStampServer = new System.Windows.Forms.ComboBox();
            this.labelTimeStampServer = new System.Windows.Forms.Label();
            this.textBoxTimeStampServerPolicy = new System.Windows.Forms.TextBox();
            this.checkBoxTimeStampAuthentication = new System.Windows.Forms.CheckBox();
            this.textBoxTimeStampPassword = new System.Windows.Forms.TextBox();
            this.labelTimeStampPassword = new System.Windows.Forms.Label();
            this.labelTimeStampUsername = new System.Windows.Forms.Label();
            this.textBoxTimeStampUserName = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonRestoreDefaults = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxTimeStampHashAlgorithm
            // 
            this.comboBoxTimeStampHashAlgorithm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTimeStampHashAlgorithm.FormattingEnabled = true;
            this.comboBoxTimeStampHashAlgorithm.Items.AddRange(new object[] {
            "SHA256",
            "SHA384",
            "SHA512"});
            this.comboBoxTimeStampHashAlgorithm.Location = new System.Drawing.Point(240, 195);
            this.comboBoxTimeStampHashAlgorithm.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxTimeStampHashAlgorithm.Name = "comboBoxTimeStampHashAlgorithm";
            this.comboBoxTimeStampHashAlgorithm.Size = new System.Drawing.Size(160, 24);
            this.comboBoxTimeStampHashAlgorithm.TabIndex = 11;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(19, 200);
            this.label9.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(199, 16);
            this.label9.TabIndex = 10;
            this.label9.Text = "Hash algorithm used for request:";
            // 
            // checkBoxTimeStampUseNonce
            // 
            this.checkBoxTimeStampUseNonce.AutoSize = true;
            this.checkBoxTimeStampUseNonce.Location = new System.Drawing.Point(468, 162);
            this.checkBoxTimeStampUseNonce.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxTimeStampUseNonce.Name = "checkBoxTimeStampUseNonce";
            this.checkBoxTimeStampUseNonce.Size = new System.Drawing.Size(105, 20);
            this.checkBoxTimeStampUseNonce.TabIndex = 9;
            this.checkBoxTimeStampUseNonce.Text = "Use NONCE";
            this.checkBoxTimeStampUseNonce.UseVisualStyleBackColor = true;
            // 
            // checkBoxTimeStampServerPolicy
            // 
            this.checkBoxTimeStampServerPolicy.AutoSize = true;
            this.checkBoxTimeStampServerPolicy.Location = new System.Drawing.Point(21, 163);
            this.checkBoxTimeStampServerPolicy.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxTimeStampServerPolicy.Name = "checkBoxTimeStampServerPolicy";
            this.checkBoxTimeStampServerPolicy.Size = new System.Drawing.Size(188, 20);
            this.checkBoxTimeStampServerPolicy.TabIndex = 7;
            this.checkBoxTimeStampServerPolicy.Text = "Time Stamp Server Policy:";
            this.checkBoxTimeStampServerPolicy.UseVisualStyleBackColor = true;
            this.checkBoxTimeStampServerPolicy.CheckedChanged += new System.EventHandler(this.checkBoxInterfaceCheck_CheckedChanged);
            // 
            // comboBoxTimeStampServer
            // 
            this.comboBoxTimeStampServer.FormattingEnabled = true;
            this.comboBoxTimeStampServer.Items.AddRange(new object[] {
            "https://freetsa.org/tsr",
            "https://ca.signfiles.com/TSAServer.aspx",
            "http://timestamp.entrust.net/TSS/RFC3161sha2TS",
            "https://timestamp.sectigo.com/qualified"});
            this.comboBoxTimeStampServer.Location = new System.Drawing.Point(192, 53);
            this.comboBoxTimeStampServer.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxTimeStampServer.Name = "comboBoxTimeStampServer";
            this.comboBoxTimeStampServer.Size = new System.Drawing.Size(384, 24);
            this.comboBoxTimeStampServer.TabIndex = 1;
            // 
            // labelTimeStampServer
            // 
            this.labelTimeStampServer.AutoSize = true;
            this.labelTimeStampServer.Location = new System.Drawing.Point(17, 57);
            this.labelTimeStampServer.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelTimeStampServer.Name = "labelTimeStampServer";
            this.labelTimeStampServer.Size = new System.Drawing.Size(156, 16);
            this.labelTimeStampServer.TabIndex = 0;
            this.labelTimeStampServer.Text = "Time Stamp Server URL:";
            // 
            // textBoxTimeStampServerPolicy
            // 
            this.textBoxTimeStampServerPolicy.Enabled = false;
            this.textBoxTimeStampServerPolicy.Location = new System.Drawing.Point(240, 159);
            this.textBoxTimeStampServerPolicy.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxTimeStampServerPolicy.Name = "textBoxTimeStampServerPolicy";
            this.textBoxTimeStampServerPolicy.Size = new System.Drawing.Size(216, 22);
            this.textBoxTimeStampServerPolicy.TabIndex = 8;
            // 
            // checkBoxTimeStampAuthentication
            // 
            this.checkBoxTimeStampAuthentication.AutoSize = true;
            this.checkBoxTimeStampAuthentication.Location = new System.Drawing.Point(21, 87);
            this.checkBoxTimeStampAuthentication.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxTimeStampAuthentication.Name = "checkBoxTimeStampAuthentication";
            this.checkBoxTimeStampAuthentication.Size = new System.Drawing.Size(282, 20);
            this.checkBoxTimeStampAuthentication.TabIndex = 2;
            this.checkBoxTimeStampAuthentication.Text = "Time Stamp Server requires authentication";
            this.checkBoxTimeStampAuthentication.UseVisualStyleBackColor = true;
            this.checkBoxTimeStampAuthentication.CheckedChanged += new System.EventHandler(this.checkBoxInterfaceCheck_CheckedChanged);
            // 
            // textBoxTimeStampPassword
            // 
            this.textBoxTimeStampPassword.Enabled = false;
            this.textBoxTimeStampPassword.Location = new System.Drawing.Point(400, 116);
            this.textBoxTimeStampPassword.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxTimeStampPassword.Name = "textBoxTimeStampPassword";
            this.textBoxTimeStampPassword.Size = new System.Drawing.Size(176, 22);
            this.textBoxTimeStampPassword.TabIndex = 6;
            this.textBoxTimeStampPassword.UseSystemPasswordChar = true;
            // 
            // labelTimeStampPassword
            // 
            this.labelTimeStampPassword.AutoSize = true;
            this.labelTimeStampPassword.Enabled = false;
            this.labelTimeStampPassword.Location = new System.Drawing.Point(319, 120);
            this.labelTimeStampPassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelTimeStampPassword.Name = "labelTimeStampPassword";
            this.labelTimeStampPassword.Size = new System.Drawing.Size(70, 16);
            this.labelTimeStampPassword.TabIndex = 5;
            this.labelTimeStampPassword.Text = "Password:";
            // 
            // labelTimeStampUsername
            // 
            this.labelTimeStampUsername.AutoSize = true;
            this.labelTimeStampUsername.Enabled = false;
            this.labelTimeStampUsername.Location = new System.Drawing.Point(44, 120);
            this.labelTimeStampUsername.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelTimeStampUsername.Name = "labelTimeStampUsername";
            this.labelTimeStampUsername.Size = new System.Drawing.Size(73, 16);
            this.labelTimeStampUsername.TabIndex = 3;
            this.labelTimeStampUsername.Text = "Username:";
            // 
            // textBoxTimeStampUserName
            // 
            this.textBoxTimeStampUserName.Enabled = false;
            this.textBoxTimeStampUserName.Location = new System.Drawing.Point(124, 116);
            this.textBoxTimeStampUserName.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxTimeStampUserName.Name = "textBoxTimeStampUserName";
            this.textBoxTimeStampUserName.Size = new System.Drawing.Size(176, 22);
            this.textBoxTimeStampUserName.TabIndex = 4;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(493, 274);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(97, 28);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(388, 274);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(4);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(97, 28);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonRestoreDefaults
            // 
            this.buttonRestoreDefaults.Location = new System.Drawing.Point(35, 274);
            this.buttonRestoreDefaults.Margin = new System.Windows.Forms.Padding(4);
            this.buttonRestoreDefaults.Name = "buttonRestoreDefaults";
            this.buttonRestoreDefaults.Size = new System.Drawing.Size(164, 28);
            this.buttonRestoreDefaults.TabIndex = 1;
            this.buttonRestoreDefaults.Text = "Restore Defaults";
            this.buttonRestoreDefaults.UseVisualStyleBackColor = true;
            this.buttonRestoreDefaults.Click += new System.EventHandler(this.buttonRestoreDefaults_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelTimeStampServer);
            this.groupBox1.Controls.Add(this.comboBoxTimeStampServer);
            this.groupBox1.Controls.Add(this.checkBoxTimeStampServerPolicy);
            this.groupBox1.Controls.Add(this.checkBoxTimeStampUseNonce);
            this.groupBox1.Controls.Add(this.checkBoxTimeStampAuthentication);
            this.groupBox1.Controls.Add(this.textBoxTimeStampPassword);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.labelTimeStampPassword);
            this.groupBox1.Controls.Add(this.comboBoxTimeStampHashAlgorithm);
            this.groupBox1.Controls.Add(this.labelTimeStampUsername);
            this.groupBox1.Controls.Add(this.textBoxTimeStampServerPolicy);
            this.groupBox1.Controls.Add(this.textBoxTimeStampUserName);
            this.groupBox1.Location = new System.Drawing.Point(15, 6);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(596, 250);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Time stamps of the XAdES-B-T/LT/LTA signatures and the archive time-stamps";
            // 
            // FrmTimeStamp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(621, 324);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonRestoreDefaults);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmTimeStamp";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Time Stamping";
            this.Load += new System.EventHandler(this.FrmTimeStamp_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ComboBox comboBoxTimeStampHashAlgorithm;
        private Label label9;
        private CheckBox checkBoxTimeStampUseNonce;
        private CheckBox checkBoxTimeStampServerPolicy;
        private ComboBox comboBoxTimeStampServer;
        private Label labelTimeStampServer;
        private TextBox textBoxTimeStampServerPolicy;
        private CheckBox checkBoxTimeStampAuthentication;
        private TextBox textBoxTimeStampPassword;
        private Label labelTimeStampPassword;
        private Label labelTimeStampUsername;
        private TextBox textBoxTimeStampUserName;
        private Button buttonCancel;
        private Button buttonOK;
        private Button buttonRestoreDefaults;
        private GroupBox groupBox1;
    }
}
