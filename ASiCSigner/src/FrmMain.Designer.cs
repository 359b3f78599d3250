using System.Drawing;
using System.Windows.Forms;

namespace ASiCSigner
{
    partial class FrmMain
    {
        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Elimina los recursos que se estén usando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.groupBoxOperation = new System.Windows.Forms.GroupBox();
            this.checkBoxUpdateInPlace = new System.Windows.Forms.CheckBox();
            this.buttonClearFiles = new System.Windows.Forms.Button();
            this.buttonRemoveFiles = new System.Windows.Forms.Button();
            this.buttonAddFiles = new System.Windows.Forms.Button();
            this.listViewFiles = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSize = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFolder = new System.Windows.Forms.ColumnHeader();
            this.labelSourceSummary = new System.Windows.Forms.Label();
            this.labelOperationInfo = new System.Windows.Forms.Label();
            this.comboBoxOperation = new System.Windows.Forms.ComboBox();
            this.labelOperation = new System.Windows.Forms.Label();
            this.buttonSelectDestination = new System.Windows.Forms.Button();
            this.labelDestination = new System.Windows.Forms.Label();
            this.textBoxDestinationPath = new System.Windows.Forms.TextBox();
            this.labelSource = new System.Windows.Forms.Label();
            this.buttonSelectSource = new System.Windows.Forms.Button();
            this.textBoxSourcePath = new System.Windows.Forms.TextBox();
            this.groupBoxSignature = new System.Windows.Forms.GroupBox();
            this.labelSignaturePropertiesSummary = new System.Windows.Forms.Label();
            this.buttonSignatureProperties = new System.Windows.Forms.Button();
            this.comboBoxContainerExtension = new System.Windows.Forms.ComboBox();
            this.labelContainerExtension = new System.Windows.Forms.Label();
            this.comboBoxSignatureLevel = new System.Windows.Forms.ComboBox();
            this.labelSignatureLevel = new System.Windows.Forms.Label();
            this.comboBoxHashAlg = new System.Windows.Forms.ComboBox();
            this.labelHashAlgorithm = new System.Windows.Forms.Label();
            this.labelDigitalCertificateInfo = new System.Windows.Forms.Label();
            this.buttonSelectDigitalCertificate = new System.Windows.Forms.Button();
            this.buttonTimeStampSettings = new System.Windows.Forms.Button();
            this.timeStampSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonCancel = new System.Windows.Forms.ToolStripButton();
            this.groupBoxCertificate = new System.Windows.Forms.GroupBox();
            this.buttonApplyDigitalSignature = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyDigitalSignatureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.customizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.signaturePropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createDigitalCertificateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.openViewerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.restoreDefaultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.registerNowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBarSign = new System.Windows.Forms.ToolStripProgressBar();
            this.linkLabelBuy = new System.Windows.Forms.LinkLabel();
            this.buttonRegister = new System.Windows.Forms.Button();
            this.groupBoxOperation.SuspendLayout();
            this.groupBoxSignature.SuspendLayout();
            this.groupBoxCertificate.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxOperation
            // 
            this.groupBoxOperation.Controls.Add(this.checkBoxUpdateInPlace);
            this.groupBoxOperation.Controls.Add(this.buttonClearFiles);
            this.groupBoxOperation.Controls.Add(this.buttonRemoveFiles);
            this.groupBoxOperation.Controls.Add(this.buttonAddFiles);
            this.groupBoxOperation.Controls.Add(this.listViewFiles);
            this.groupBoxOperation.Controls.Add(this.labelSourceSummary);
            this.groupBoxOperation.Controls.Add(this.labelOperationInfo);
            this.groupBoxOperation.Controls.Add(this.comboBoxOperation);
            this.groupBoxOperation.Controls.Add(this.labelOperation);
            this.groupBoxOperation.Controls.Add(this.buttonSelectDestination);
            this.groupBoxOperation.Controls.Add(this.labelDestination);
            this.groupBoxOperation.Controls.Add(this.textBoxDestinationPath);
            this.groupBoxOperation.Controls.Add(this.labelSource);
            this.groupBoxOperation.Controls.Add(this.buttonSelectSource);
            this.groupBoxOperation.Controls.Add(this.textBoxSourcePath);
            this.groupBoxOperation.Location = new System.Drawing.Point(12, 32);
            this.groupBoxOperation.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxOperation.Name = "groupBoxOperation";
            this.groupBoxOperation.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxOperation.Size = new System.Drawing.Size(576, 330);
            this.groupBoxOperation.TabIndex = 0;
            this.groupBoxOperation.TabStop = false;
            // 
            // labelOperation
            // 
            this.labelOperation.AutoSize = true;
            this.labelOperation.Location = new System.Drawing.Point(12, 27);
            this.labelOperation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOperation.Name = "labelOperation";
            this.labelOperation.Size = new System.Drawing.Size(75, 17);
            this.labelOperation.TabIndex = 0;
            this.labelOperation.Text = "Operation:";
            // 
            // comboBoxOperation
            // 
            this.comboBoxOperation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOperation.FormattingEnabled = true;
            this.comboBoxOperation.Location = new System.Drawing.Point(110, 23);
            this.comboBoxOperation.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxOperation.Name = "comboBoxOperation";
            this.comboBoxOperation.Size = new System.Drawing.Size(452, 24);
            this.comboBoxOperation.TabIndex = 1;
            this.comboBoxOperation.SelectedIndexChanged += new System.EventHandler(this.comboBoxOperation_SelectedIndexChanged);
            // 
            // labelOperationInfo
            // 
            this.labelOperationInfo.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelOperationInfo.Location = new System.Drawing.Point(12, 54);
            this.labelOperationInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOperationInfo.Name = "labelOperationInfo";
            this.labelOperationInfo.Size = new System.Drawing.Size(552, 38);
            this.labelOperationInfo.TabIndex = 2;
            this.labelOperationInfo.Text = "-";
            // 
            // labelSource
            // 
            this.labelSource.AutoSize = true;
            this.labelSource.Location = new System.Drawing.Point(12, 98);
            this.labelSource.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSource.Name = "labelSource";
            this.labelSource.Size = new System.Drawing.Size(57, 17);
            this.labelSource.TabIndex = 3;
            this.labelSource.Text = "Source:";
            // 
            // labelSourceSummary
            // 
            this.labelSourceSummary.Location = new System.Drawing.Point(110, 98);
            this.labelSourceSummary.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSourceSummary.Name = "labelSourceSummary";
            this.labelSourceSummary.Size = new System.Drawing.Size(452, 17);
            this.labelSourceSummary.TabIndex = 4;
            this.labelSourceSummary.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // listViewFiles
            // 
            this.listViewFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderSize,
            this.columnHeaderFolder});
            this.listViewFiles.FullRowSelect = true;
            this.listViewFiles.HideSelection = false;
            this.listViewFiles.Location = new System.Drawing.Point(12, 120);
            this.listViewFiles.Margin = new System.Windows.Forms.Padding(4);
            this.listViewFiles.Name = "listViewFiles";
            this.listViewFiles.ShowItemToolTips = true;
            this.listViewFiles.Size = new System.Drawing.Size(452, 120);
            this.listViewFiles.TabIndex = 5;
            this.listViewFiles.UseCompatibleStateImageBehavior = false;
            this.listViewFiles.View = System.Windows.Forms.View.Details;
            this.listViewFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewFiles_KeyDown);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "File";
            this.columnHeaderName.Width = 190;
            // 
            // columnHeaderSize
            // 
            this.columnHeaderSize.Text = "Size";
            this.columnHeaderSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeaderSize.Width = 80;
            // 
            // columnHeaderFolder
            // 
            this.columnHeaderFolder.Text = "Folder";
            this.columnHeaderFolder.Width = 155;
            // 
            // buttonAddFiles
            // 
            this.buttonAddFiles.Location = new System.Drawing.Point(472, 120);
            this.buttonAddFiles.Margin = new System.Windows.Forms.Padding(4);
            this.buttonAddFiles.Name = "buttonAddFiles";
            this.buttonAddFiles.Size = new System.Drawing.Size(90, 28);
            this.buttonAddFiles.TabIndex = 6;
            this.buttonAddFiles.Text = "Add Files...";
            this.buttonAddFiles.UseVisualStyleBackColor = true;
            this.buttonAddFiles.Click += new System.EventHandler(this.buttonAddFiles_Click);
            // 
            // buttonRemoveFiles
            // 
            this.buttonRemoveFiles.Location = new System.Drawing.Point(472, 154);
            this.buttonRemoveFiles.Margin = new System.Windows.Forms.Padding(4);
            this.buttonRemoveFiles.Name = "buttonRemoveFiles";
            this.buttonRemoveFiles.Size = new System.Drawing.Size(90, 28);
            this.buttonRemoveFiles.TabIndex = 7;
            this.buttonRemoveFiles.Text = "Remove";
            this.buttonRemoveFiles.UseVisualStyleBackColor = true;
            this.buttonRemoveFiles.Click += new System.EventHandler(this.buttonRemoveFiles_Click);
            // 
            // buttonClearFiles
            // 
            this.buttonClearFiles.Location = new System.Drawing.Point(472, 188);
            this.buttonClearFiles.Margin = new System.Windows.Forms.Padding(4);
            this.buttonClearFiles.Name = "buttonClearFiles";
            this.buttonClearFiles.Size = new System.Drawing.Size(90, 28);
            this.buttonClearFiles.TabIndex = 8;
            this.buttonClearFiles.Text = "Clear";
            this.buttonClearFiles.UseVisualStyleBackColor = true;
            this.buttonClearFiles.Click += new System.EventHandler(this.buttonClearFiles_Click);
            // 
            // buttonSelectSource
            // 
            this.buttonSelectSource.Location = new System.Drawing.Point(12, 120);
            this.buttonSelectSource.Margin = new System.Windows.Forms.Padding(4);
            this.buttonSelectSource.Name = "buttonSelectSource";
            this.buttonSelectSource.Size = new System.Drawing.Size(43, 25);
            this.buttonSelectSource.TabIndex = 9;
            this.buttonSelectSource.Text = "...";
            this.buttonSelectSource.UseVisualStyleBackColor = true;
            this.buttonSelectSource.Click += new System.EventHandler(this.buttonSelectSource_Click);
            // 
            // textBoxSourcePath
            // 
            this.textBoxSourcePath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxSourcePath.Location = new System.Drawing.Point(62, 121);
            this.textBoxSourcePath.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxSourcePath.Name = "textBoxSourcePath";
            this.textBoxSourcePath.Size = new System.Drawing.Size(500, 23);
            this.textBoxSourcePath.TabIndex = 10;
            this.textBoxSourcePath.Leave += new System.EventHandler(this.textBoxSourcePath_Leave);
            // 
            // labelDestination
            // 
            this.labelDestination.AutoSize = true;
            this.labelDestination.Location = new System.Drawing.Point(12, 250);
            this.labelDestination.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelDestination.Name = "labelDestination";
            this.labelDestination.Size = new System.Drawing.Size(83, 17);
            this.labelDestination.TabIndex = 11;
            this.labelDestination.Text = "Destination:";
            // 
            // buttonSelectDestination
            // 
            this.buttonSelectDestination.Location = new System.Drawing.Point(12, 272);
            this.buttonSelectDestination.Margin = new System.Windows.Forms.Padding(4);
            this.buttonSelectDestination.Name = "buttonSelectDestination";
            this.buttonSelectDestination.Size = new System.Drawing.Size(43, 25);
            this.buttonSelectDestination.TabIndex = 12;
            this.buttonSelectDestination.Text = "...";
            this.buttonSelectDestination.UseVisualStyleBackColor = true;
            this.buttonSelectDestination.Click += new System.EventHandler(this.buttonSelectDestination_Click);
            // 
            // textBoxDestinationPath
            // 
            this.textBoxDestinationPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxDestinationPath.Location = new System.Drawing.Point(62, 273);
            this.textBoxDestinationPath.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxDestinationPath.Name = "textBoxDestinationPath";
            this.textBoxDestinationPath.Size = new System.Drawing.Size(500, 23);
            this.textBoxDestinationPath.TabIndex = 13;
            this.textBoxDestinationPath.TextChanged += new System.EventHandler(this.textBoxDestinationPath_TextChanged);
            // 
            // checkBoxUpdateInPlace
            // 
            this.checkBoxUpdateInPlace.AutoSize = true;
            this.checkBoxUpdateInPlace.Location = new System.Drawing.Point(62, 302);
            this.checkBoxUpdateInPlace.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxUpdateInPlace.Name = "checkBoxUpdateInPlace";
            this.checkBoxUpdateInPlace.Size = new System.Drawing.Size(420, 21);
            this.checkBoxUpdateInPlace.TabIndex = 14;
            this.checkBoxUpdateInPlace.Text = "Update the source (replaced only after the result is verified)";
            this.checkBoxUpdateInPlace.UseVisualStyleBackColor = true;
            this.checkBoxUpdateInPlace.CheckedChanged += new System.EventHandler(this.checkBoxUpdateInPlace_CheckedChanged);
            // 
            // groupBoxSignature
            // 
            this.groupBoxSignature.Controls.Add(this.labelSignaturePropertiesSummary);
            this.groupBoxSignature.Controls.Add(this.buttonSignatureProperties);
            this.groupBoxSignature.Controls.Add(this.comboBoxContainerExtension);
            this.groupBoxSignature.Controls.Add(this.labelContainerExtension);
            this.groupBoxSignature.Controls.Add(this.comboBoxSignatureLevel);
            this.groupBoxSignature.Controls.Add(this.labelSignatureLevel);
            this.groupBoxSignature.Controls.Add(this.comboBoxHashAlg);
            this.groupBoxSignature.Controls.Add(this.labelHashAlgorithm);
            this.groupBoxSignature.Location = new System.Drawing.Point(12, 370);
            this.groupBoxSignature.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxSignature.Name = "groupBoxSignature";
            this.groupBoxSignature.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxSignature.Size = new System.Drawing.Size(576, 124);
            this.groupBoxSignature.TabIndex = 1;
            this.groupBoxSignature.TabStop = false;
            this.groupBoxSignature.Text = "Signature";
            // 
            // labelSignatureLevel
            // 
            this.labelSignatureLevel.AutoSize = true;
            this.labelSignatureLevel.Location = new System.Drawing.Point(12, 27);
            this.labelSignatureLevel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSignatureLevel.Name = "labelSignatureLevel";
            this.labelSignatureLevel.Size = new System.Drawing.Size(108, 17);
            this.labelSignatureLevel.TabIndex = 0;
            this.labelSignatureLevel.Text = "Signature level:";
            // 
            // comboBoxSignatureLevel
            // 
            this.comboBoxSignatureLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSignatureLevel.FormattingEnabled = true;
            this.comboBoxSignatureLevel.Location = new System.Drawing.Point(150, 23);
            this.comboBoxSignatureLevel.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxSignatureLevel.Name = "comboBoxSignatureLevel";
            this.comboBoxSignatureLevel.Size = new System.Drawing.Size(412, 24);
            this.comboBoxSignatureLevel.TabIndex = 1;
            this.comboBoxSignatureLevel.SelectedIndexChanged += new System.EventHandler(this.comboBoxSignatureLevel_SelectedIndexChanged);
            // 
            // labelHashAlgorithm
            // 
            this.labelHashAlgorithm.AutoSize = true;
            this.labelHashAlgorithm.Location = new System.Drawing.Point(12, 59);
            this.labelHashAlgorithm.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelHashAlgorithm.Name = "labelHashAlgorithm";
            this.labelHashAlgorithm.Size = new System.Drawing.Size(108, 17);
            this.labelHashAlgorithm.TabIndex = 2;
            this.labelHashAlgorithm.Text = "Hash algorithm:";
            // 
            // comboBoxHashAlg
            // 
            this.comboBoxHashAlg.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHashAlg.FormattingEnabled = true;
            this.comboBoxHashAlg.Items.AddRange(new object[] {
            "SHA256",
            "SHA384",
            "SHA512"});
            this.comboBoxHashAlg.Location = new System.Drawing.Point(150, 55);
            this.comboBoxHashAlg.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxHashAlg.Name = "comboBoxHashAlg";
            this.comboBoxHashAlg.Size = new System.Drawing.Size(130, 24);
            this.comboBoxHashAlg.TabIndex = 3;
            // 
            // labelContainerExtension
            // 
            this.labelContainerExtension.AutoSize = true;
            this.labelContainerExtension.Location = new System.Drawing.Point(300, 59);
            this.labelContainerExtension.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelContainerExtension.Name = "labelContainerExtension";
            this.labelContainerExtension.Size = new System.Drawing.Size(138, 17);
            this.labelContainerExtension.TabIndex = 4;
            this.labelContainerExtension.Text = "Container extension:";
            // 
            // comboBoxContainerExtension
            // 
            this.comboBoxContainerExtension.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxContainerExtension.FormattingEnabled = true;
            this.comboBoxContainerExtension.Items.AddRange(new object[] {
            ".asice",
            ".sce"});
            this.comboBoxContainerExtension.Location = new System.Drawing.Point(462, 55);
            this.comboBoxContainerExtension.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxContainerExtension.Name = "comboBoxContainerExtension";
            this.comboBoxContainerExtension.Size = new System.Drawing.Size(100, 24);
            this.comboBoxContainerExtension.TabIndex = 5;
            this.comboBoxContainerExtension.SelectedIndexChanged += new System.EventHandler(this.comboBoxContainerExtension_SelectedIndexChanged);
            // 
            // buttonSignatureProperties
            // 
            this.buttonSignatureProperties.Location = new System.Drawing.Point(12, 87);
            this.buttonSignatureProperties.Margin = new System.Windows.Forms.Padding(4);
            this.buttonSignatureProperties.Name = "buttonSignatureProperties";
            this.buttonSignatureProperties.Size = new System.Drawing.Size(200, 28);
            this.buttonSignatureProperties.TabIndex = 6;
            this.buttonSignatureProperties.Text = "Signature Properties...";
            this.buttonSignatureProperties.UseVisualStyleBackColor = true;
            this.buttonSignatureProperties.Click += new System.EventHandler(this.buttonSignatureProperties_Click);
            // 
            // labelSignaturePropertiesSummary
            // 
            this.labelSignaturePropertiesSummary.AutoEllipsis = true;
            this.labelSignaturePropertiesSummary.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelSignaturePropertiesSummary.Location = new System.Drawing.Point(220, 93);
            this.labelSignaturePropertiesSummary.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSignaturePropertiesSummary.Name = "labelSignaturePropertiesSummary";
            this.labelSignaturePropertiesSummary.Size = new System.Drawing.Size(342, 20);
            this.labelSignaturePropertiesSummary.TabIndex = 7;
            this.labelSignaturePropertiesSummary.Text = "No commitment, place or policy";
            // 
            // labelDigitalCertificateInfo
            // 
            this.labelDigitalCertificateInfo.Location = new System.Drawing.Point(12, 52);
            this.labelDigitalCertificateInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelDigitalCertificateInfo.Name = "labelDigitalCertificateInfo";
            this.labelDigitalCertificateInfo.Size = new System.Drawing.Size(552, 106);
            this.labelDigitalCertificateInfo.TabIndex = 2;
            this.labelDigitalCertificateInfo.Text = "Digital certificate is not available. In order to sign files, select a digital cer" +
    "tificate.";
            // 
            // buttonSelectDigitalCertificate
            // 
            this.buttonSelectDigitalCertificate.Location = new System.Drawing.Point(12, 18);
            this.buttonSelectDigitalCertificate.Margin = new System.Windows.Forms.Padding(4);
            this.buttonSelectDigitalCertificate.Name = "buttonSelectDigitalCertificate";
            this.buttonSelectDigitalCertificate.Size = new System.Drawing.Size(270, 28);
            this.buttonSelectDigitalCertificate.TabIndex = 0;
            this.buttonSelectDigitalCertificate.Text = "Select the Digital Certificate...";
            this.buttonSelectDigitalCertificate.UseVisualStyleBackColor = true;
            this.buttonSelectDigitalCertificate.Click += new System.EventHandler(this.buttonSelectDigitalCertificate_Click);
            // 
            // buttonTimeStampSettings
            // 
            this.buttonTimeStampSettings.Location = new System.Drawing.Point(292, 18);
            this.buttonTimeStampSettings.Margin = new System.Windows.Forms.Padding(4);
            this.buttonTimeStampSettings.Name = "buttonTimeStampSettings";
            this.buttonTimeStampSettings.Size = new System.Drawing.Size(270, 28);
            this.buttonTimeStampSettings.TabIndex = 1;
            this.buttonTimeStampSettings.Text = "Time Stamp Settings...";
            this.buttonTimeStampSettings.UseVisualStyleBackColor = true;
            this.buttonTimeStampSettings.Click += new System.EventHandler(this.buttonTimeStampSettings_Click);
            // 
            // groupBoxCertificate
            // 
            this.groupBoxCertificate.Controls.Add(this.buttonTimeStampSettings);
            this.groupBoxCertificate.Controls.Add(this.buttonSelectDigitalCertificate);
            this.groupBoxCertificate.Controls.Add(this.labelDigitalCertificateInfo);
            this.groupBoxCertificate.Location = new System.Drawing.Point(12, 502);
            this.groupBoxCertificate.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxCertificate.Name = "groupBoxCertificate";
            this.groupBoxCertificate.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxCertificate.Size = new System.Drawing.Size(576, 164);
            this.groupBoxCertificate.TabIndex = 2;
            this.groupBoxCertificate.TabStop = false;
            // 
            // buttonApplyDigitalSignature
            // 
            this.buttonApplyDigitalSignature.Location = new System.Drawing.Point(312, 676);
            this.buttonApplyDigitalSignature.Margin = new System.Windows.Forms.Padding(4);
            this.buttonApplyDigitalSignature.Name = "buttonApplyDigitalSignature";
            this.buttonApplyDigitalSignature.Size = new System.Drawing.Size(188, 28);
            this.buttonApplyDigitalSignature.TabIndex = 6;
            this.buttonApplyDigitalSignature.Text = "Sign";
            this.buttonApplyDigitalSignature.UseVisualStyleBackColor = true;
            this.buttonApplyDigitalSignature.Click += new System.EventHandler(this.buttonApplyDigitalSignature_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Location = new System.Drawing.Point(508, 676);
            this.buttonExit.Margin = new System.Windows.Forms.Padding(4);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(80, 28);
            this.buttonExit.TabIndex = 7;
            this.buttonExit.Text = "Exit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // menuStrip
            // 
            this.menuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Padding = new System.Windows.Forms.Padding(8, 2, 0, 2);
            this.menuStrip.Size = new System.Drawing.Size(600, 28);
            this.menuStrip.TabIndex = 61;
            this.menuStrip.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.applyDigitalSignatureToolStripMenuItem,
            this.toolStripSeparator,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.loadConfigurationToolStripMenuItem,
            this.toolStripSeparator2,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(44, 24);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("openToolStripMenuItem.Image")));
            this.openToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(260, 26);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // applyDigitalSignatureToolStripMenuItem
            // 
            this.applyDigitalSignatureToolStripMenuItem.Name = "applyDigitalSignatureToolStripMenuItem";
            this.applyDigitalSignatureToolStripMenuItem.Size = new System.Drawing.Size(260, 26);
            this.applyDigitalSignatureToolStripMenuItem.Text = "Run the Operation";
            this.applyDigitalSignatureToolStripMenuItem.Click += new System.EventHandler(this.buttonApplyDigitalSignature_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new System.Drawing.Size(257, 6);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripMenuItem.Image")));
            this.saveToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(260, 26);
            this.saveToolStripMenuItem.Text = "Save Configuration";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(260, 26);
            this.saveAsToolStripMenuItem.Text = "&Save Configuration As...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // loadConfigurationToolStripMenuItem
            // 
            this.loadConfigurationToolStripMenuItem.Name = "loadConfigurationToolStripMenuItem";
            this.loadConfigurationToolStripMenuItem.Size = new System.Drawing.Size(260, 26);
            this.loadConfigurationToolStripMenuItem.Text = "Load Configuration...";
            this.loadConfigurationToolStripMenuItem.Click += new System.EventHandler(this.loadConfigurationToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(257, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(260, 26);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.customizeToolStripMenuItem,
            this.timeStampSettingsToolStripMenuItem,
            this.signaturePropertiesToolStripMenuItem,
            this.createDigitalCertificateToolStripMenuItem,
            this.toolStripSeparator3,
            this.openViewerToolStripMenuItem,
            this.toolStripMenuItem1,
            this.restoreDefaultsToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(56, 24);
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // customizeToolStripMenuItem
            // 
            this.customizeToolStripMenuItem.Name = "customizeToolStripMenuItem";
            this.customizeToolStripMenuItem.Size = new System.Drawing.Size(346, 26);
            this.customizeToolStripMenuItem.Text = "Select the Digital Certificate...";
            this.customizeToolStripMenuItem.Click += new System.EventHandler(this.buttonSelectDigitalCertificate_Click);
            // 
            // timeStampSettingsToolStripMenuItem
            // 
            this.timeStampSettingsToolStripMenuItem.Name = "timeStampSettingsToolStripMenuItem";
            this.timeStampSettingsToolStripMenuItem.Size = new System.Drawing.Size(346, 26);
            this.timeStampSettingsToolStripMenuItem.Text = "Time Stamp Settings...";
            this.timeStampSettingsToolStripMenuItem.Click += new System.EventHandler(this.buttonTimeStampSettings_Click);
            // 
            // signaturePropertiesToolStripMenuItem
            // 
            this.signaturePropertiesToolStripMenuItem.Name = "signaturePropertiesToolStripMenuItem";
            this.signaturePropertiesToolStripMenuItem.Size = new System.Drawing.Size(346, 26);
            this.signaturePropertiesToolStripMenuItem.Text = "Signature Properties...";
            this.signaturePropertiesToolStripMenuItem.Click += new System.EventHandler(this.buttonSignatureProperties_Click);
            // 
            // createDigitalCertificateToolStripMenuItem
            // 
            this.createDigitalCertificateToolStripMenuItem.Name = "createDigitalCertificateToolStripMenuItem";
            this.createDigitalCertificateToolStripMenuItem.Size = new System.Drawing.Size(346, 26);
            this.createDigitalCertificateToolStripMenuItem.Text = "Create a self-signed Digital Certificate...";
            this.createDigitalCertificateToolStripMenuItem.Click += new System.EventHandler(this.createDigitalCertificateToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(343, 6);
            // 
            // openViewerToolStripMenuItem
            // 
            this.openViewerToolStripMenuItem.Name = "openViewerToolStripMenuItem";
            this.openViewerToolStripMenuItem.Size = new System.Drawing.Size(346, 26);
            this.openViewerToolStripMenuItem.Text = "Open ASiC Viewer (view and verify containers)...";
            this.openViewerToolStripMenuItem.Click += new System.EventHandler(this.openViewerToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(343, 6);
            // 
            // restoreDefaultsToolStripMenuItem
            // 
            this.restoreDefaultsToolStripMenuItem.Name = "restoreDefaultsToolStripMenuItem";
            this.restoreDefaultsToolStripMenuItem.Size = new System.Drawing.Size(346, 26);
            this.restoreDefaultsToolStripMenuItem.Text = "Restore Defaults";
            this.restoreDefaultsToolStripMenuItem.Click += new System.EventHandler(this.buttonRestoreDefaults_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem,
            this.registerNowToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(53, 24);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(182, 26);
            this.aboutToolStripMenuItem.Text = "&About...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // registerNowToolStripMenuItem
            // 
            this.registerNowToolStripMenuItem.Name = "registerNowToolStripMenuItem";
            this.registerNowToolStripMenuItem.Size = new System.Drawing.Size(182, 26);
            this.registerNowToolStripMenuItem.Text = "Register Now...";
            this.registerNowToolStripMenuItem.Visible = false;
            this.registerNowToolStripMenuItem.Click += new System.EventHandler(this.buttonRegister_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel,
            this.toolStripProgressBarSign,
            this.toolStripButtonCancel});
            this.statusStrip.Location = new System.Drawing.Point(0, 715);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.statusStrip.Size = new System.Drawing.Size(600, 25);
            this.statusStrip.TabIndex = 8;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(84, 20);
            this.toolStripStatusLabel.Text = "ASiC Signer";
            // 
            // toolStripProgressBarSign
            // 
            this.toolStripProgressBarSign.Minimum = 1;
            this.toolStripProgressBarSign.Name = "toolStripProgressBarSign";
            this.toolStripProgressBarSign.Size = new System.Drawing.Size(133, 20);
            this.toolStripProgressBarSign.Value = 1;
            this.toolStripProgressBarSign.Visible = false;
            // 
            // toolStripButtonCancel
            // 
            this.toolStripButtonCancel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCancel.Name = "toolStripButtonCancel";
            this.toolStripButtonCancel.Size = new System.Drawing.Size(47, 23);
            this.toolStripButtonCancel.Text = "Cancel";
            this.toolStripButtonCancel.Visible = false;
            this.toolStripButtonCancel.Click += new System.EventHandler(this.toolStripButtonCancel_Click);
            // 
            // linkLabelBuy
            // 
            this.linkLabelBuy.AutoSize = true;
            this.linkLabelBuy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelBuy.Location = new System.Drawing.Point(16, 682);
            this.linkLabelBuy.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.linkLabelBuy.Name = "linkLabelBuy";
            this.linkLabelBuy.Size = new System.Drawing.Size(74, 17);
            this.linkLabelBuy.TabIndex = 4;
            this.linkLabelBuy.TabStop = true;
            this.linkLabelBuy.Text = "Buy Now!";
            this.linkLabelBuy.Visible = false;
            this.linkLabelBuy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelBuy_LinkClicked);
            // 
            // buttonRegister
            // 
            this.buttonRegister.Location = new System.Drawing.Point(100, 676);
            this.buttonRegister.Margin = new System.Windows.Forms.Padding(4);
            this.buttonRegister.Name = "buttonRegister";
            this.buttonRegister.Size = new System.Drawing.Size(124, 28);
            this.buttonRegister.TabIndex = 5;
            this.buttonRegister.Text = "Register Now";
            this.buttonRegister.UseVisualStyleBackColor = true;
            this.buttonRegister.Visible = false;
            this.buttonRegister.Click += new System.EventHandler(this.buttonRegister_Click);
            // 
            // FrmMain
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 740);
            this.Controls.Add(this.buttonRegister);
            this.Controls.Add(this.linkLabelBuy);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.buttonApplyDigitalSignature);
            this.Controls.Add(this.groupBoxCertificate);
            this.Controls.Add(this.groupBoxSignature);
            this.Controls.Add(this.groupBoxOperation);
            this.Controls.Add(this.menuStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ASiC Signer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.FrmMain_Shown);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.FrmMain_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.FrmMain_DragEnter);
            this.groupBoxOperation.ResumeLayout(false);
            this.groupBoxOperation.PerformLayout();
            this.groupBoxSignature.ResumeLayout(false);
            this.groupBoxSignature.PerformLayout();
            this.groupBoxCertificate.ResumeLayout(false);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxOperation;
        private System.Windows.Forms.Label labelOperation;
        private System.Windows.Forms.ComboBox comboBoxOperation;
        private System.Windows.Forms.Label labelOperationInfo;
        private System.Windows.Forms.Label labelSource;
        private System.Windows.Forms.Label labelSourceSummary;
        private System.Windows.Forms.ListView listViewFiles;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderSize;
        private System.Windows.Forms.ColumnHeader columnHeaderFolder;
        private System.Windows.Forms.Button buttonAddFiles;
        private System.Windows.Forms.Button buttonRemoveFiles;
        private System.Windows.Forms.Button buttonClearFiles;
        private System.Windows.Forms.Button buttonSelectSource;
        private System.Windows.Forms.TextBox textBoxSourcePath;
        private System.Windows.Forms.Label labelDestination;
        private System.Windows.Forms.Button buttonSelectDestination;
        private System.Windows.Forms.TextBox textBoxDestinationPath;
        private System.Windows.Forms.CheckBox checkBoxUpdateInPlace;
        private System.Windows.Forms.GroupBox groupBoxSignature;
        private System.Windows.Forms.Label labelSignatureLevel;
        private System.Windows.Forms.ComboBox comboBoxSignatureLevel;
        private System.Windows.Forms.Label labelHashAlgorithm;
        private System.Windows.Forms.ComboBox comboBoxHashAlg;
        private System.Windows.Forms.Label labelContainerExtension;
        private System.Windows.Forms.ComboBox comboBoxContainerExtension;
        private System.Windows.Forms.Button buttonSignatureProperties;
        private System.Windows.Forms.Label labelSignaturePropertiesSummary;
        private System.Windows.Forms.Label labelDigitalCertificateInfo;
        private System.Windows.Forms.Button buttonSelectDigitalCertificate;
        private System.Windows.Forms.GroupBox groupBoxCertificate;
        private System.Windows.Forms.Button buttonApplyDigitalSignature;
        private System.Windows.Forms.Button buttonExit;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;

        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem customizeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem signaturePropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem openViewerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBarSign;
        private System.Windows.Forms.ToolStripMenuItem loadConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applyDigitalSignatureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createDigitalCertificateToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.LinkLabel linkLabelBuy;
        private System.Windows.Forms.ToolStripMenuItem restoreDefaultsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.Button buttonRegister;
        private System.Windows.Forms.ToolStripMenuItem registerNowToolStripMenuItem;
        private System.Windows.Forms.Button buttonTimeStampSettings;
        private System.Windows.Forms.ToolStripMenuItem timeStampSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButtonCancel;
    }
}
