using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace ASiCViewer
{
    /// <summary>
    /// The window of ASiC Viewer: the container, its files, its signatures with their properties, and whether it is valid.
    /// </summary>
    public class FrmViewer : Form
    {
        ContainerReader container;
        TextBox textBoxSource = new TextBox { Location = new Point(140, 12), Size = new Size(555, 22), ReadOnly = true, Text = StringEN.labelNoFileSelected };
        Label labelStatus = new Label { Location = new Point(12, 42), Size = new Size(735, 36), Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        ListView listViewFiles = new ListView { Location = new Point(10, 22), Size = new Size(600, 160), View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
        ComboBox comboBoxSigners = new ComboBox { Location = new Point(80, 24), Size = new Size(460, 24), DropDownStyle = ComboBoxStyle.DropDownList };
        ListView listViewProperties = new ListView { Location = new Point(10, 56), Size = new Size(715, 250), View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.None };
        ToolStripStatusLabel toolStripStatusLabel = new ToolStripStatusLabel(StringEN.toolStripStatusLabel) { Spring = true, TextAlign = ContentAlignment.MiddleLeft };

        public FrmViewer(string containerPath)
        {
            Text = StringEN.formViewer;
            ClientSize = new Size(760, 662);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;

            Button buttonSelect = button("...", new Point(700, 10), 45, delegate { selectContainer(); });
            GroupBox groupBoxFiles = new GroupBox { Text = StringEN.groupBoxFiles, Location = new Point(10, 82), Size = new Size(740, 192) };
            listViewFiles.Columns.Add(StringEN.columnFileName, 380);
            listViewFiles.Columns.Add(StringEN.columnFileSize, 100, HorizontalAlignment.Right);
            listViewFiles.Columns.Add(StringEN.columnFileType, 100);
            groupBoxFiles.Controls.AddRange(new Control[] { listViewFiles,
                button(StringEN.buttonOpenFile, new Point(620, 22), 110, delegate { run(openFile); }),
                button(StringEN.buttonSaveFile, new Point(620, 56), 110, delegate { run(saveFile); }),
                button(StringEN.buttonExtractAll, new Point(620, 90), 110, delegate { run(extractAll); }) });

            GroupBox groupBoxSigners = new GroupBox { Text = StringEN.groupBoxSigners, Location = new Point(10, 280), Size = new Size(740, 316) };
            listViewProperties.Columns.Add(string.Empty, 190);
            listViewProperties.Columns.Add(string.Empty, 505);
            comboBoxSigners.SelectedIndexChanged += delegate { showSigner(); };
            groupBoxSigners.Controls.AddRange(new Control[] { new Label { Text = StringEN.labelSigners, Location = new Point(10, 27), Size = new Size(68, 20) }, comboBoxSigners,
                button(StringEN.buttonShowCertificate, new Point(550, 22), 175, delegate { run(showCertificate); }), listViewProperties });

            StatusStrip statusStrip = new StatusStrip();
            ToolStripStatusLabel link = new ToolStripStatusLabel(StringEN.LinkGalnoLixDotCom) { IsLink = true };
            link.Click += delegate { run(delegate { Process.Start(StringEN.LinkGalnoLixDotCom); }); };
            statusStrip.Items.AddRange(new ToolStripItem[] { toolStripStatusLabel, link });

            Controls.AddRange(new Control[] { new Label { Text = StringEN.labelSource, Location = new Point(12, 15), Size = new Size(125, 20) }, textBoxSource, buttonSelect, labelStatus,
                groupBoxFiles, groupBoxSigners,
                button(StringEN.buttonSaveReport, new Point(10, 604), 130, delegate { run(saveReport); }),
                button(StringEN.buttonAbout, new Point(150, 604), 100, delegate { run(delegate { new ASiCSigner.FrmAbout().ShowDialog(this); }); }),
                button(StringEN.buttonQuit, new Point(650, 604), 100, delegate { Close(); }), statusStrip });
            // The container is opened on Load, once the window exists, so its warning box has an
            // owner on screen.
            if (containerPath != null) Load += delegate { openContainer(containerPath); };
        }

        static Button button(string text, Point location, int width, EventHandler click)
        {
            Button button = new Button { Text = text, Location = location, Size = new Size(width, 28) };
            button.Click += click;
            return button;
        }

        // Runs a button's work; an error is shown as the signer's forms show theirs.
        void run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, StringEN.MessageBoxError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void selectContainer()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog { Title = StringEN.openContainerTitle, Filter = StringEN.openContainerFilter, Multiselect = false };
            if (openFileDialog.ShowDialog() == DialogResult.OK) openContainer(openFileDialog.FileName);
        }

        void openContainer(string path)
        {
            Cursor = Cursors.WaitCursor;
            // The full path is what the source box, the report and the default report name show.
            container = ContainerReader.Open(Path.GetFullPath(path));
            Cursor = Cursors.Default;
            textBoxSource.Text = container.Path;
            labelStatus.Text = container.Status;
            labelStatus.ForeColor = container.IsValid ? Color.DarkGreen : Color.DarkRed;
            listViewFiles.Items.Clear();
            foreach (var file in container.Files)
            {
                // The Tag keeps the entry name as stored in the container, which is how
                // selectedFile finds the data.
                ListViewItem item = new ListViewItem(file.Key) { Tag = file.Key };
                item.SubItems.Add(file.Value.Length.ToString("N0"));
                item.SubItems.Add(Path.GetExtension(file.Key).TrimStart('.').ToUpperInvariant());
                listViewFiles.Items.Add(item);
            }
            comboBoxSigners.Items.Clear();
            listViewProperties.Items.Clear();
            // The items are added in Signers order, so selectedSigner can use the combo index
            // directly.
            foreach (SignerInformations signer in container.Signers) comboBoxSigners.Items.Add(signer.SubjectName + " - " + signer.SignatureFile);
            if (comboBoxSigners.Items.Count > 0) comboBoxSigners.SelectedIndex = 0;
            // These are the files that at least one signer leaves unsigned, each listed once.
            List<string> notSigned = container.Signers.SelectMany(s => s.UnsignedFiles).Distinct().ToList();
            toolStripStatusLabel.Text = notSigned.Count > 0 ? StringEN.toolStripNotSigned + string.Join(", ", notSigned) : StringEN.toolStripSelectedFile + Path.GetFileName(container.Path);
            // The warning comes after the lists are filled, so whatever was read before the error
            // is visible.
            if (container.Error != null) MessageBox.Show(container.Error, StringEN.MessageBoxWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        SignerInformations selectedSigner()
        {
            return comboBoxSigners.SelectedIndex < 0 ? null : container.Signers[comboBoxSigners.SelectedIndex];
        }

        void showSigner()
        {
            listViewProperties.Items.Clear();
            SignerInformations signer = selectedSigner();
            if (signer == null) return;
            foreach (var property in Properties(signer, container.Files.Count))
                listViewProperties.Items.Add(new ListViewItem(new[] { property.Key, property.Value }) { ForeColor = property.Key == StringEN.listViewSignedFilePropertiesSignatureIntegrity && !signer.SignatureValid ? Color.DarkRed : SystemColors.WindowText });
        }

        /// <summary>The properties of one signature, as the window and the report show them.</summary>
        internal static List<KeyValuePair<string, string>> Properties(SignerInformations signer, int filesCount)
        {
            var list = new List<KeyValuePair<string, string>>();
            Action<string, string> add = (name, value) => list.Add(new KeyValuePair<string, string>(name, value ?? string.Empty));
            add(StringEN.listViewSignedFilePropertiesSubjectName, signer.SubjectName);
            add(StringEN.listViewSignedFilePropertiesIssuer, signer.CertificateIssuer);
            add(StringEN.listViewSignedFilePropertiesCertificateStatus, signer.CertificateError ?? signer.CertificateStatusText);
            // The signing time is the one the signer declared, not a time stamp.
            add(StringEN.listViewSignedFilePropertiesSigningDate, signer.SigningTime.HasValue ? signer.SigningTime.Value.ToString() + StringEN.signingTimeDeclared : SignerStatus.InformationUnknown);
            add(StringEN.listViewSignedFilePropertiesSigningAlgorithm, signer.SigningAlgorithm);
            add(StringEN.listViewSignedFilePropertiesSignatureFormat, signer.SignatureFormat);
            add(StringEN.listViewSignedFilePropertiesSignatureIntegrity, signer.SignatureValid ? SignerStatus.FileIsSignedOK : SignerStatus.FileIsNotSignedOK + (signer.SignatureError != null ? " - " + signer.SignatureError : ""));
            add(StringEN.listViewSignedFilePropertiesSignedFiles, signer.UnsignedFiles.Count == 0 ? string.Format(StringEN.allFilesSigned, filesCount)
                : string.Format(StringEN.filesNotSigned, signer.SignedFiles.Count, filesCount) + string.Join(", ", signer.UnsignedFiles));
            if (signer.ChangedFiles.Count + signer.MissingFiles.Count > 0)
                add(StringEN.listViewSignedFilePropertiesChangedFiles, string.Join("; ", new[] { signer.ChangedFiles.Count > 0 ? StringEN.signatureFilesChanged + string.Join(", ", signer.ChangedFiles) : null,
                    signer.MissingFiles.Count > 0 ? StringEN.signatureFilesMissing + string.Join(", ", signer.MissingFiles) : null }.Where(t => t != null)));
            foreach (TimestampDetails timestamp in signer.SignatureTimestamps)
                add(StringEN.listViewSignedFilePropertiesTimestamp, ContainerReader.TimestampText(timestamp));
            if (signer.ArchiveTimestamps.Count > 0)
                add(StringEN.listViewSignedFilePropertiesArchiveTimestamp, signer.ArchiveTimestamps.Count + StringEN.archiveTimestampLast + ContainerReader.TimestampText(signer.ArchiveTimestamps[signer.ArchiveTimestamps.Count - 1]));
            var validation = new List<string>();
            if (signer.CertificatesCount > 0) validation.Add(signer.CertificatesCount + " " + (signer.CertificatesCount == 1 ? StringEN.validationCertificate : StringEN.validationCertificates));
            if (signer.OcspResponsesCount > 0) validation.Add(signer.OcspResponsesCount + " " + (signer.OcspResponsesCount == 1 ? StringEN.validationOcspResponse : StringEN.validationOcspResponses));
            if (signer.CrlsCount > 0) validation.Add(signer.CrlsCount + " " + (signer.CrlsCount == 1 ? StringEN.validationCrl : StringEN.validationCrls));
            if (validation.Count > 0) add(StringEN.listViewSignedFilePropertiesValidationData, string.Join(", ", validation));
            if (signer.CounterSignaturesCount > 0) add(StringEN.listViewSignedFilePropertiesCounterSignatures, signer.CounterSignaturesCount + StringEN.counterSignaturesNotVerified);
            if (signer.CommitmentTypes.Count > 0) add(StringEN.listViewSignedFilePropertiesCommitmentType, string.Join(", ", signer.CommitmentTypes));
            if (!string.IsNullOrEmpty(signer.ProductionPlace)) add(StringEN.listViewSignedFilePropertiesProductionPlace, signer.ProductionPlace);
            if (signer.SignaturePolicy != null) add(StringEN.listViewSignedFilePropertiesSignaturePolicy, signer.SignaturePolicy);
            add(StringEN.listViewSignedFilePropertiesSignatureFile, signer.SignatureFile);
            return list;
        }

        string selectedFile()
        {
            // The entry is checked again, so a stale selection after a new container was opened is
            // reported instead of writing null.
            if (container == null || listViewFiles.SelectedItems.Count == 0) throw new Exception(StringEN.labelNoFileSelected);
            string name = (string)listViewFiles.SelectedItems[0].Tag;
            if (container.GetFile(name) == null) throw new Exception(StringEN.fileNotInContainer + name);
            return name;
        }

        void openFile()
        {
            string name = selectedFile();
            // Opening a file from a container that is not valid needs an explicit Yes.
            if (!container.IsValid && MessageBox.Show(StringEN.MessageBoxOpenNotValid, StringEN.MessageBoxWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            // A new folder for each opening keeps files of the same name apart.
            string folder = Path.Combine(Path.GetTempPath(), "ASiC Viewer", Guid.NewGuid().ToString("N"));
            // Entry names use '/', so they are turned into local folders under the temporary one.
            string file = Path.Combine(folder, name.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, container.GetFile(name));
            // The file is handed to the shell, which opens it with its associated program.
            Process.Start(file);
        }

        void saveFile()
        {
            string name = selectedFile();
            SaveFileDialog saveFileDialog = new SaveFileDialog { Title = StringEN.saveFileTitle, FileName = Path.GetFileName(name) };
            if (saveFileDialog.ShowDialog() != DialogResult.OK) return;
            File.WriteAllBytes(saveFileDialog.FileName, container.GetFile(name));
            MessageBox.Show(StringEN.MessageBoxFileSaved, StringEN.MessageBoxInformation, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        void extractAll()
        {
            if (container == null || container.Files.Count == 0) throw new Exception(StringEN.labelNoFileSelected);
            FolderBrowserDialog folderDialog = new FolderBrowserDialog { Description = StringEN.extractAllDescription };
            if (folderDialog.ShowDialog() != DialogResult.OK) return;
            string folder = folderDialog.SelectedPath;
            // Existing files are counted first, so the user is asked once for the whole
            // extraction.
            int existing = container.Files.Count(f => File.Exists(Path.Combine(folder, f.Key)));
            if (existing > 0 && MessageBox.Show(string.Format(StringEN.MessageBoxOverwrite, existing), StringEN.MessageBoxWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            foreach (var file in container.Files)
            {
                string path = Path.Combine(folder, file.Key.Replace('/', Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, file.Value);
            }
            MessageBox.Show(string.Format(StringEN.MessageBoxFilesExtracted, container.Files.Count, folder), StringEN.MessageBoxInformation, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        void saveReport()
        {
            if (container == null) throw new Exception(StringEN.labelNoFileSelected);
            SaveFileDialog saveFileDialog = new SaveFileDialog { Title = StringEN.saveReportTitle, Filter = StringEN.saveReportFilter, FileName = Path.GetFileNameWithoutExtension(container.Path) + ".txt" };
            if (saveFileDialog.ShowDialog() != DialogResult.OK) return;
            File.WriteAllText(saveFileDialog.FileName, Report(container));
            MessageBox.Show(StringEN.MessageBoxReportSaved, StringEN.MessageBoxInformation, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>What the window shows of the container, as text.</summary>
        internal static string Report(ContainerReader container)
        {
            StringBuilder report = new StringBuilder();
            report.AppendLine(StringEN.formViewer).AppendLine();
            report.AppendLine(StringEN.labelSource + " " + container.Path);
            report.AppendLine(container.Status).AppendLine();
            report.AppendLine(StringEN.groupBoxFiles + ":");
            foreach (var file in container.Files)
                report.AppendLine("  " + file.Key + " (" + file.Value.Length.ToString("N0") + ")");
            foreach (SignerInformations signer in container.Signers)
            {
                report.AppendLine().AppendLine(StringEN.labelSigners + " " + signer.SubjectName);
                foreach (var property in Properties(signer, container.Files.Count))
                    report.AppendLine("  " + property.Key + ": " + property.Value);
            }
            return report.ToString();
        }

        void showCertificate()
        {
            SignerInformations signer = selectedSigner();
            // The message says which is missing: a selected signer or its certificate.
            if (signer == null || signer.Certificate == null) throw new Exception(signer == null ? StringEN.containerNotSigned : StringEN.certificateNotFound);
            X509Certificate2UI.DisplayCertificate(signer.Certificate);
        }
    }
}
