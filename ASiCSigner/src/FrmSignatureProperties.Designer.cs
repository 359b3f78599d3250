namespace ASiCSigner
{
    partial class FrmSignatureProperties
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox groupBoxCommitment;
        private System.Windows.Forms.Label labelCommitmentInfo;
        private System.Windows.Forms.ComboBox comboBoxCommitmentType;

        private System.Windows.Forms.GroupBox groupBoxPlace;
        private System.Windows.Forms.TextBox textBoxCountry;
        private System.Windows.Forms.Label labelCountry;
        private System.Windows.Forms.TextBox textBoxPostalCode;
        private System.Windows.Forms.Label labelPostalCode;
        private System.Windows.Forms.TextBox textBoxStateOrProvince;
        private System.Windows.Forms.Label labelStateOrProvince;
        private System.Windows.Forms.TextBox textBoxStreetAddress;
        private System.Windows.Forms.Label labelStreetAddress;
        private System.Windows.Forms.TextBox textBoxCity;
        private System.Windows.Forms.Label labelCity;

        private System.Windows.Forms.GroupBox groupBoxPolicy;
        private System.Windows.Forms.TextBox textBoxPolicyUrl;
        private System.Windows.Forms.Label labelPolicyUrl;
        private System.Windows.Forms.Button buttonComputePolicyDigest;
        private System.Windows.Forms.TextBox textBoxPolicyDigestValue;
        private System.Windows.Forms.Label labelPolicyDigestValue;
        private System.Windows.Forms.ComboBox comboBoxPolicyDigestAlgorithm;
        private System.Windows.Forms.Label labelPolicyDigestAlgorithm;
        private System.Windows.Forms.TextBox textBoxPolicyIdentifier;
        private System.Windows.Forms.Label labelPolicyIdentifier;
        private System.Windows.Forms.CheckBox checkBoxUseSignaturePolicy;

        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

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
            this.groupBoxCommitment = new System.Windows.Forms.GroupBox();
            this.labelCommitmentInfo = new System.Windows.Forms.Label();
            this.comboBoxCommitmentType = new System.Windows.Forms.ComboBox();
            this.groupBoxPlace = new System.Windows.Forms.GroupBox();
            this.textBoxCountry = new System.Windows.Forms.TextBox();
            this.labelCountry = new System.Windows.Forms.Label();
            this.textBoxPostalCode = new System.Windows.Forms.TextBox();
            this.labelPostalCode = new System.Windows.Forms.Label();
            this.textBoxStateOrProvince = new System.Windows.Forms.TextBox();
            this.labelStateOrProvince = new System.Windows.Forms.Label();
            this.textBoxStreetAddress = new System.Windows.Forms.TextBox();
            this.labelStreetAddress = new System.Windows.Forms.Label();
            this.textBoxCity = new System.Windows.Forms.TextBox();
            this.labelCity = new System.Windows.Forms.Label();
            this.groupBoxPolicy = new System.Windows.Forms.GroupBox();
            this.textBoxPolicyUrl = new System.Windows.Forms.TextBox();
            this.labelPolicyUrl = new System.Windows.Forms.Label();
            this.buttonComputePolicyDigest = new System.Windows.Forms.Button();
            this.textBoxPolicyDigestValue = new System.Windows.Forms.TextBox();
            this.labelPolicyDigestValue = new System.Windows.Forms.Label();
            this.comboBoxPolicyDigestAlgorithm = new System.Windows.Forms.ComboBox();
            this.labelPolicyDigestAlgorithm = new System.Windows.Forms.Label();
            this.textBoxPolicyIdentifier = new System.Windows.Forms.TextBox();
            this.labelPolicyIdentifier = new System.Windows.Forms.Label();
            this.checkBoxUseSignaturePolicy = new System.Windows.Forms.CheckBox();
            this.buttonClear = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxCommitment.SuspendLayout();
            this.groupBoxPlace.SuspendLayout();
            this.groupBoxPolicy.SuspendLayout();
            this.SuspendLayout();
            //
            // groupBoxCommitment
            //
            this.groupBoxCommitment.Controls.Add(this.labelCommitmentInfo);
            this.groupBoxCommitment.Controls.Add(this.comboBoxCommitmentType);
            this.groupBoxCommitment.Location = new System.Drawing.Point(12, 12);
            this.groupBoxCommitment.Name = "groupBoxCommitment";
            this.groupBoxCommitment.Size = new System.Drawing.Size(576, 92);
            this.groupBoxCommitment.TabIndex = 0;
            this.groupBoxCommitment.TabStop = false;
            this.groupBoxCommitment.Text = "Commitment type";
            //
            // comboBoxCommitmentType
            //
            this.comboBoxCommitmentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCommitmentType.FormattingEnabled = true;
            this.comboBoxCommitmentType.Location = new System.Drawing.Point(16, 26);
            this.comboBoxCommitmentType.Name = "comboBoxCommitmentType";
            this.comboBoxCommitmentType.Size = new System.Drawing.Size(544, 24);
            this.comboBoxCommitmentType.TabIndex = 0;
            //
            // labelCommitmentInfo
            //
            this.labelCommitmentInfo.Enabled = false;
            this.labelCommitmentInfo.Location = new System.Drawing.Point(13, 58);
            this.labelCommitmentInfo.Name = "labelCommitmentInfo";
            this.labelCommitmentInfo.Size = new System.Drawing.Size(547, 22);
            this.labelCommitmentInfo.TabIndex = 1;
            this.labelCommitmentInfo.Text = "What the signer declares by signing (optional). It is part of the signed data.";
            //
            // groupBoxPlace
            //
            this.groupBoxPlace.Controls.Add(this.textBoxCountry);
            this.groupBoxPlace.Controls.Add(this.labelCountry);
            this.groupBoxPlace.Controls.Add(this.textBoxPostalCode);
            this.groupBoxPlace.Controls.Add(this.labelPostalCode);
            this.groupBoxPlace.Controls.Add(this.textBoxStateOrProvince);
            this.groupBoxPlace.Controls.Add(this.labelStateOrProvince);
            this.groupBoxPlace.Controls.Add(this.textBoxStreetAddress);
            this.groupBoxPlace.Controls.Add(this.labelStreetAddress);
            this.groupBoxPlace.Controls.Add(this.textBoxCity);
            this.groupBoxPlace.Controls.Add(this.labelCity);
            this.groupBoxPlace.Location = new System.Drawing.Point(12, 112);
            this.groupBoxPlace.Name = "groupBoxPlace";
            this.groupBoxPlace.Size = new System.Drawing.Size(576, 150);
            this.groupBoxPlace.TabIndex = 1;
            this.groupBoxPlace.TabStop = false;
            this.groupBoxPlace.Text = "Signature production place (optional)";
            //
            // labelCity
            //
            this.labelCity.AutoSize = true;
            this.labelCity.Location = new System.Drawing.Point(13, 29);
            this.labelCity.Name = "labelCity";
            this.labelCity.Size = new System.Drawing.Size(35, 17);
            this.labelCity.TabIndex = 0;
            this.labelCity.Text = "City:";
            //
            // textBoxCity
            //
            this.textBoxCity.Location = new System.Drawing.Point(160, 26);
            this.textBoxCity.Name = "textBoxCity";
            this.textBoxCity.Size = new System.Drawing.Size(400, 22);
            this.textBoxCity.TabIndex = 1;
            //
            // labelStreetAddress
            //
            this.labelStreetAddress.AutoSize = true;
            this.labelStreetAddress.Location = new System.Drawing.Point(13, 57);
            this.labelStreetAddress.Name = "labelStreetAddress";
            this.labelStreetAddress.Size = new System.Drawing.Size(104, 17);
            this.labelStreetAddress.TabIndex = 2;
            this.labelStreetAddress.Text = "Street address:";
            //
            // textBoxStreetAddress
            //
            this.textBoxStreetAddress.Location = new System.Drawing.Point(160, 54);
            this.textBoxStreetAddress.Name = "textBoxStreetAddress";
            this.textBoxStreetAddress.Size = new System.Drawing.Size(400, 22);
            this.textBoxStreetAddress.TabIndex = 3;
            //
            // labelStateOrProvince
            //
            this.labelStateOrProvince.AutoSize = true;
            this.labelStateOrProvince.Location = new System.Drawing.Point(13, 85);
            this.labelStateOrProvince.Name = "labelStateOrProvince";
            this.labelStateOrProvince.Size = new System.Drawing.Size(119, 17);
            this.labelStateOrProvince.TabIndex = 4;
            this.labelStateOrProvince.Text = "State or province:";
            //
            // textBoxStateOrProvince
            //
            this.textBoxStateOrProvince.Location = new System.Drawing.Point(160, 82);
            this.textBoxStateOrProvince.Name = "textBoxStateOrProvince";
            this.textBoxStateOrProvince.Size = new System.Drawing.Size(400, 22);
            this.textBoxStateOrProvince.TabIndex = 5;
            //
            // labelPostalCode
            //
            this.labelPostalCode.AutoSize = true;
            this.labelPostalCode.Location = new System.Drawing.Point(13, 113);
            this.labelPostalCode.Name = "labelPostalCode";
            this.labelPostalCode.Size = new System.Drawing.Size(86, 17);
            this.labelPostalCode.TabIndex = 6;
            this.labelPostalCode.Text = "Postal code:";
            //
            // textBoxPostalCode
            //
            this.textBoxPostalCode.Location = new System.Drawing.Point(160, 110);
            this.textBoxPostalCode.Name = "textBoxPostalCode";
            this.textBoxPostalCode.Size = new System.Drawing.Size(130, 22);
            this.textBoxPostalCode.TabIndex = 7;
            //
            // labelCountry
            //
            this.labelCountry.AutoSize = true;
            this.labelCountry.Location = new System.Drawing.Point(310, 113);
            this.labelCountry.Name = "labelCountry";
            this.labelCountry.Size = new System.Drawing.Size(124, 17);
            this.labelCountry.TabIndex = 8;
            this.labelCountry.Text = "Country (e.g. RO):";
            //
            // textBoxCountry
            //
            this.textBoxCountry.Location = new System.Drawing.Point(440, 110);
            this.textBoxCountry.Name = "textBoxCountry";
            this.textBoxCountry.Size = new System.Drawing.Size(120, 22);
            this.textBoxCountry.TabIndex = 9;
            //
            // groupBoxPolicy
            //
            this.groupBoxPolicy.Controls.Add(this.textBoxPolicyUrl);
            this.groupBoxPolicy.Controls.Add(this.labelPolicyUrl);
            this.groupBoxPolicy.Controls.Add(this.buttonComputePolicyDigest);
            this.groupBoxPolicy.Controls.Add(this.textBoxPolicyDigestValue);
            this.groupBoxPolicy.Controls.Add(this.labelPolicyDigestValue);
            this.groupBoxPolicy.Controls.Add(this.comboBoxPolicyDigestAlgorithm);
            this.groupBoxPolicy.Controls.Add(this.labelPolicyDigestAlgorithm);
            this.groupBoxPolicy.Controls.Add(this.textBoxPolicyIdentifier);
            this.groupBoxPolicy.Controls.Add(this.labelPolicyIdentifier);
            this.groupBoxPolicy.Controls.Add(this.checkBoxUseSignaturePolicy);
            this.groupBoxPolicy.Location = new System.Drawing.Point(12, 270);
            this.groupBoxPolicy.Name = "groupBoxPolicy";
            this.groupBoxPolicy.Size = new System.Drawing.Size(576, 196);
            this.groupBoxPolicy.TabIndex = 2;
            this.groupBoxPolicy.TabStop = false;
            this.groupBoxPolicy.Text = "Signature policy";
            //
            // checkBoxUseSignaturePolicy
            //
            this.checkBoxUseSignaturePolicy.AutoSize = true;
            this.checkBoxUseSignaturePolicy.Location = new System.Drawing.Point(16, 26);
            this.checkBoxUseSignaturePolicy.Name = "checkBoxUseSignaturePolicy";
            this.checkBoxUseSignaturePolicy.Size = new System.Drawing.Size(500, 21);
            this.checkBoxUseSignaturePolicy.TabIndex = 0;
            this.checkBoxUseSignaturePolicy.Text = "Use an explicit signature policy (when a regulation or a relying party requires it)";
            this.checkBoxUseSignaturePolicy.UseVisualStyleBackColor = true;
            this.checkBoxUseSignaturePolicy.CheckedChanged += new System.EventHandler(this.checkBoxUseSignaturePolicy_CheckedChanged);
            //
            // labelPolicyIdentifier
            //
            this.labelPolicyIdentifier.AutoSize = true;
            this.labelPolicyIdentifier.Location = new System.Drawing.Point(13, 61);
            this.labelPolicyIdentifier.Name = "labelPolicyIdentifier";
            this.labelPolicyIdentifier.Size = new System.Drawing.Size(132, 17);
            this.labelPolicyIdentifier.TabIndex = 1;
            this.labelPolicyIdentifier.Text = "Identifier (OID/URI):";
            //
            // textBoxPolicyIdentifier
            //
            this.textBoxPolicyIdentifier.Location = new System.Drawing.Point(160, 58);
            this.textBoxPolicyIdentifier.Name = "textBoxPolicyIdentifier";
            this.textBoxPolicyIdentifier.Size = new System.Drawing.Size(400, 22);
            this.textBoxPolicyIdentifier.TabIndex = 2;
            //
            // labelPolicyDigestAlgorithm
            //
            this.labelPolicyDigestAlgorithm.AutoSize = true;
            this.labelPolicyDigestAlgorithm.Location = new System.Drawing.Point(13, 93);
            this.labelPolicyDigestAlgorithm.Name = "labelPolicyDigestAlgorithm";
            this.labelPolicyDigestAlgorithm.Size = new System.Drawing.Size(116, 17);
            this.labelPolicyDigestAlgorithm.TabIndex = 3;
            this.labelPolicyDigestAlgorithm.Text = "Digest algorithm:";
            //
            // comboBoxPolicyDigestAlgorithm
            //
            this.comboBoxPolicyDigestAlgorithm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPolicyDigestAlgorithm.FormattingEnabled = true;
            this.comboBoxPolicyDigestAlgorithm.Location = new System.Drawing.Point(160, 90);
            this.comboBoxPolicyDigestAlgorithm.Name = "comboBoxPolicyDigestAlgorithm";
            this.comboBoxPolicyDigestAlgorithm.Size = new System.Drawing.Size(130, 24);
            this.comboBoxPolicyDigestAlgorithm.TabIndex = 4;
            //
            // labelPolicyDigestValue
            //
            this.labelPolicyDigestValue.AutoSize = true;
            this.labelPolicyDigestValue.Location = new System.Drawing.Point(13, 126);
            this.labelPolicyDigestValue.Name = "labelPolicyDigestValue";
            this.labelPolicyDigestValue.Size = new System.Drawing.Size(141, 17);
            this.labelPolicyDigestValue.TabIndex = 5;
            this.labelPolicyDigestValue.Text = "Digest value (Base64):";
            //
            // textBoxPolicyDigestValue
            //
            this.textBoxPolicyDigestValue.Location = new System.Drawing.Point(160, 123);
            this.textBoxPolicyDigestValue.Name = "textBoxPolicyDigestValue";
            this.textBoxPolicyDigestValue.Size = new System.Drawing.Size(250, 22);
            this.textBoxPolicyDigestValue.TabIndex = 6;
            //
            // buttonComputePolicyDigest
            //
            this.buttonComputePolicyDigest.Location = new System.Drawing.Point(416, 121);
            this.buttonComputePolicyDigest.Name = "buttonComputePolicyDigest";
            this.buttonComputePolicyDigest.Size = new System.Drawing.Size(144, 27);
            this.buttonComputePolicyDigest.TabIndex = 7;
            this.buttonComputePolicyDigest.Text = "From document...";
            this.buttonComputePolicyDigest.UseVisualStyleBackColor = true;
            this.buttonComputePolicyDigest.Click += new System.EventHandler(this.buttonComputePolicyDigest_Click);
            //
            // labelPolicyUrl
            //
            this.labelPolicyUrl.AutoSize = true;
            this.labelPolicyUrl.Location = new System.Drawing.Point(13, 159);
            this.labelPolicyUrl.Name = "labelPolicyUrl";
            this.labelPolicyUrl.Size = new System.Drawing.Size(115, 17);
            this.labelPolicyUrl.TabIndex = 8;
            this.labelPolicyUrl.Text = "URL (optional):";
            //
            // textBoxPolicyUrl
            //
            this.textBoxPolicyUrl.Location = new System.Drawing.Point(160, 156);
            this.textBoxPolicyUrl.Name = "textBoxPolicyUrl";
            this.textBoxPolicyUrl.Size = new System.Drawing.Size(400, 22);
            this.textBoxPolicyUrl.TabIndex = 9;
            //
            // buttonClear
            //
            this.buttonClear.Location = new System.Drawing.Point(12, 478);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(130, 28);
            this.buttonClear.TabIndex = 3;
            this.buttonClear.Text = "Clear All";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            //
            // buttonOK
            //
            this.buttonOK.Location = new System.Drawing.Point(402, 478);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(90, 28);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            //
            // buttonCancel
            //
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(498, 478);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(90, 28);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            //
            // FrmSignatureProperties
            //
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(600, 518);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonClear);
            this.Controls.Add(this.groupBoxPolicy);
            this.Controls.Add(this.groupBoxPlace);
            this.Controls.Add(this.groupBoxCommitment);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSignatureProperties";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Signature Properties";
            this.Load += new System.EventHandler(this.FrmSignatureProperties_Load);
            this.groupBoxCommitment.ResumeLayout(false);
            this.groupBoxPlace.ResumeLayout(false);
            this.groupBoxPlace.PerformLayout();
            this.groupBoxPolicy.ResumeLayout(false);
            this.groupBoxPolicy.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
