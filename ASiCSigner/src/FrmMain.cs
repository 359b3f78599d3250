/*
 * Runs the main window of an ASiC container signer. The user picks an operation (sign a file list,
 * sign a folder, sign each file of a folder, co-sign or extend one container, or do either on a
 * folder of containers), then a source, a destination and signature options. The form checks these
 * and runs the operation through a ContainerSigner built by Helper. Choices are kept in the
 * default configuration file: loadConfiguration pushes the file's values into the controls and
 * calls interfaceCheck, which shows, hides and relabels controls for the operation. The
 * destination field follows the source automatically until the user edits it. A run validates,
 * saves the configuration, disables the form, then calls runSingleOperation or runFolderOperation;
 * the folder loop calls Application.DoEvents so Cancel or closing the window can stop it between
 * files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace ASiCSigner
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Text shown in the certificate panel, set by showSigningCertificate. It is also the
        /// message thrown by verifyConfiguration when a configured certificate cannot be found.
        /// </summary>
        string certificateInformation = string.Empty;
        /// <summary>
        /// Copied from the loaded settings only so showCertificateInformation can display it; the
        /// signer itself is built from the saved Settings, not from this field.
        /// </summary>
        string timeStampServerUrl = string.Empty;
        /// <summary>
        /// Revocation data id from the settings; showCertificateInformation turns it into a short
        /// name through Txt.RevocationData.IndexOf, so it must be an id that list knows.
        /// </summary>
        string revocationDataType = Txt.RevocationData.defaultId;
        /// <summary>
        /// True only after showSigningCertificate has opened the configured store certificate or
        /// PFX file; operations that need a certificate do not start while it is false.
        /// </summary>
        bool digitalCertificateIsAvailable = false;
        /// <summary>
        /// Set only when a store thumbprint is configured but no certificate matches it. This
        /// separates "configured but missing", which verifyConfiguration reports as an error, from
        /// "never chosen", which opens the certificate dialog instead.
        /// </summary>
        bool certificateNotFound = false;
        /// <summary>
        /// Set by the Cancel button or by closing the window during a run; runFolderOperation
        /// resets it at its start and checks it before each file.
        /// </summary>
        bool isCanceled = false;
        /// <summary>
        /// True between setSigningInProgress(true) and setSigningInProgress(false). The Sign
        /// handler refuses to start again while it is set, and FormClosing turns a close request
        /// into a cancel request.
        /// </summary>
        bool isSigning = false;
        /// <summary>
        /// True while the destination field holds a value computed by this code; once the user
        /// types or picks a destination it becomes false and updateAutomaticDestination stops
        /// overwriting it.
        /// </summary>
        bool destinationIsAutomatic = true;
        /// <summary>
        /// Operation id seen by the last SelectedIndexChanged; null before the first selection, so
        /// the initial selection does not clear source and destination.
        /// </summary>
        string currentOperation = null;
        /// <summary>
        /// Raised around writes this code makes to the destination text box, so
        /// textBoxDestinationPath_TextChanged does not mistake them for user edits.
        /// </summary>
        bool settingDestination = false;
        /// <summary>
        /// Designer Top of each control moved by layoutSource, captured on its first call so every
        /// later shift starts from the original layout and offsets never accumulate.
        /// </summary>
        Dictionary<Control, int> designTops = null;
        /// <summary>
        /// Designer height of the operation group box, captured with designTops.
        /// </summary>
        int designOperationHeight = 0;
        /// <summary>
        /// Designer client height of the form, captured with designTops; the form shrinks from this
        /// value by the same offset as the controls.
        /// </summary>
        int designClientHeight = 0;
        /// <summary>
        /// Paths passed when the form is created, opened by MainForm_Load after the configuration
        /// is loaded.
        /// </summary>
        string[] initialPaths;
        #region :: FrmMain

        /// <summary>
        /// Used by the designer and by the path-taking overload; it leaves initialPaths null, so
        /// nothing is opened at load.
        /// </summary>
        public FrmMain()
        {
            //Se requiere para admitir el Diseñador de Windows Forms
            InitializeComponent();
        }

        /// <summary>
        /// Starts the form with the paths to open when the form is loaded.
        /// </summary>
        public FrmMain(string[] initialPaths)
            : this()
        {
            // Stored only; the paths are opened in MainForm_Load once the combo boxes and
            // configuration are ready.
            this.initialPaths = initialPaths;
        }

        /// <summary>
        /// Restores the default configuration when the configuration file is damaged, so the form can
        /// always start with a valid state.
        /// </summary>
        void repairDamagedConfiguration()
        {
            // Reads the default configuration once only to find out whether it can be parsed; the
            // Settings object is discarded.
            try
            {
                // An XML or invalid-data error here means the file itself is damaged. Any other
                // exception is rethrown and reported by MainForm_Load.
                new Settings(Txt.defaultConfigurationFile).ReadConfiguration();
            }
            catch (Exception err)
            {
                // Only these two exception types count as damage, so I/O or permission errors are
                // not answered by resetting the configuration.
                if (!(err is System.Xml.XmlException) && !(err is InvalidDataException)) throw;

                // ResetDamagedConfiguration returns the path where the damaged file was kept, and
                // the message shows that path so the user can recover it.
                string resetFile = Settings.ResetDamagedConfiguration(Txt.defaultConfigurationFile);
                // The certificate choice is part of the reset configuration, which is why the
                // message asks for the certificate to be selected again.
                MessageBox.Show("The configuration file cannot be read because it is damaged. The default configuration was restored: select the digital certificate again.\r\n\r\nThe damaged file was kept as: " + resetFile + "\r\n\r\nError: " + err.Message, Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Load handler. The order matters: combo boxes are filled, a damaged configuration is
        /// repaired, settings are loaded into the controls, and only then are the startup paths
        /// opened.
        /// </summary>
        void MainForm_Load(object sender, EventArgs e)
        {
            // One failure here shows one message, and the steps after the failing one are skipped.
            try
            {
                // Shows the window before the configuration work, so message boxes raised by the
                // following steps appear over a visible form.
                Show();
                // Must come before loadConfiguration, which selects combo indexes that only exist
                // once the item lists are filled.
                setInitialValues();
                // Runs before loadConfiguration so a damaged file is replaced by defaults instead
                // of making the load fail.
                repairDamagedConfiguration();
                // false reads the saved file instead of using the default values.
                loadConfiguration(false);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Kept in its own try so startup paths are still opened when loading the configuration
            // failed.
            try
            {
                // selectInputPaths may switch the operation to match what was given, e.g. one
                // folder selects SignFolder.
                if (initialPaths != null) selectInputPaths(initialPaths);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shown handler. The registration check runs after the window is on screen, so its prompt
        /// and the title change appear on the visible form.
        /// </summary>
        void FrmMain_Shown(object sender, EventArgs e)
        {
            try
            {
                // checkRegistration returns false only for an unregistered copy whose expiration
                // date has passed.
                if (!checkRegistration())
                {
                    // Opens the product page only when the user answers Yes.
                    if (MessageBox.Show(Txt.MsgBox.purchaseRegisteredVersion, Txt.MsgBox.registration, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        Process.Start(Txt.productWebPage);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shared by the button and the Tools menu item wired to the same handler.
        /// </summary>
        void buttonSelectDigitalCertificate_Click(object sender, EventArgs e)
        {
            try
            {
                // Saves the form's choices, opens the certificate dialog and reloads the
                // configuration afterwards.
                selectTheDigitalCertificate();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shared with the Tools menu item for time stamp settings.
        /// </summary>
        void buttonTimeStampSettings_Click(object sender, EventArgs e)
        {
            try
            {
                // Writes the current choices to the default configuration file before the dialog
                // opens, so they are not lost when the configuration is read back.
                saveConfiguration();
                // The dialog is modal; loadConfiguration runs only after it closes.
                FrmTimeStamp f = new FrmTimeStamp();
                f.ShowDialog();
                // Re-reads the configuration, so the time stamp server shown in the certificate
                // panel reflects whatever the file holds now.
                loadConfiguration(false);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shared with the Tools menu item for signature properties; it follows the same save,
        /// dialog, reload sequence as the time stamp settings.
        /// </summary>
        void buttonSignatureProperties_Click(object sender, EventArgs e)
        {
            try
            {
                // Saves first so the reload after the dialog starts from the form's current
                // choices.
                saveConfiguration();
                // The dialog is modal; the reload runs only after it closes.
                FrmSignatureProperties f = new FrmSignatureProperties();
                f.ShowDialog();
                // The reload also refreshes the properties summary label through
                // showSignaturePropertiesSummary.
                loadConfiguration(false);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens ASiC Viewer, passing the current source only when it is an existing container
        /// file.
        /// </summary>
        void openViewerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Null starts the viewer with no container.
                string container = null;
                // Folder and file-list operations never pass their source, and neither does a
                // container path that does not exist yet.
                if (Txt.Operations.HasContainerSource(selectedOperation()) && File.Exists(textBoxSourcePath.Text))
                    container = textBoxSourcePath.Text;

                // openInViewer throws when the viewer executable is missing; that message is shown
                // below.
                openInViewer(container);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Also wired to the File menu Exit item; FormClosing decides whether the window really
        /// closes.
        /// </summary>
        void buttonExit_Click(object sender, EventArgs e)
        {
            // Goes through FrmMain_FormClosing, which saves the configuration or, during a run,
            // turns the close into a cancel request.
            Close();
        }

        /// <summary>
        /// Closing during a run does not close the window.
        /// </summary>
        void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The signing loop is still on the call stack through Application.DoEvents, so the
            // close is refused.
            if (isSigning)
            {
                // Refuses this close; the user must close again once the run has stopped.
                e.Cancel = true;
                // runFolderOperation sees this before its next file and stops.
                isCanceled = true;
                return;
            }

            // Saves the current choices on every normal close.
            try
            {
                // Errors are swallowed so a failed save never keeps the window open.
                saveConfiguration();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Shows the About dialog modally.
        /// </summary>
        void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing is read back from the dialog.
                FrmAbout f = new FrmAbout();
                f.ShowDialog();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Creates a self-signed certificate through FrmCreateCert, wrapped in the same save and
        /// reload sequence.
        /// </summary>
        void createDigitalCertificateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Saves first because the reload after the dialog replaces the form's values with
                // the file's values.
                saveConfiguration();
                // The dialog is modal; the reload runs only after it closes.
                FrmCreateCert f = new FrmCreateCert();
                f.ShowDialog();
                // The reload runs showSigningCertificate again, so a certificate chosen by the
                // dialog is shown at once.
                loadConfiguration(false);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the product page; failures to start the browser are ignored.
        /// </summary>
        void linkLabelBuy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Process.Start on the page address lets the system open it with its default
                // handler.
                Process.Start(Txt.productWebPage);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs for every selection change, including those made by loadConfiguration and
        /// selectInputPaths, so it must tolerate being called before the form is fully set up.
        /// </summary>
        void comboBoxOperation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any failure is swallowed, so a selection change never shows an error.
            try
            {
                // Compared with the new id to tell a real change from the first selection.
                string previousOperation = currentOperation;
                // Read from the index now selected.
                string operation = selectedOperation();

                // On a real change the old source and destination do not fit the new operation,
                // e.g. a container path left over after switching to SignFolder.
                if (previousOperation != null && previousOperation != operation)
                {
                    // The file list is not cleared here, so files added for SignFiles are still
                    // there when the user returns to it.
                    textBoxSourcePath.Clear();
                    // The flag makes the clear count as a programmatic write, not a user edit.
                    settingDestination = true;
                    // Clearing raises TextChanged, which the flag keeps from marking the
                    // destination as user-set.
                    textBoxDestinationPath.Clear();
                    // Lowered right after the write, so the next user edit is recognised.
                    settingDestination = false;
                    // An empty destination may be filled again from the next source.
                    destinationIsAutomatic = true;
                }

                // The status bar shows the new operation's name only on a real change, not at
                // startup.
                if (previousOperation != null && previousOperation != operation)
                    toolStripStatusLabel.Text = Txt.Operations.Names[comboBoxOperation.SelectedIndex];

                // Must be recorded before the calls below, which read the operation again.
                currentOperation = operation;
                // Defaults to in-place for operations that allow it; the change may run
                // checkBoxUpdateInPlace_CheckedChanged.
                checkBoxUpdateInPlace.Checked = Txt.Operations.CanUpdateInPlace(operation);
                // Fills the destination for the new operation when it is still automatic.
                updateAutomaticDestination();
                // Shows, hides and relabels the controls for the new operation.
                interfaceCheck();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The signature level decides whether the time stamp button is enabled and what the
        /// certificate panel shows.
        /// </summary>
        void comboBoxSignatureLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Recomputes enabled states and texts; interfaceCheck swallows its own errors.
            interfaceCheck();
        }

        /// <summary>
        /// Keeps the destination's extension in step with the chosen container extension.
        /// </summary>
        void comboBoxContainerExtension_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Errors here are swallowed.
            try
            {
                // A user-chosen container path is only re-extended for operations that create one
                // container, and only when it already ends with a container extension; automatic
                // destinations are handled by the call below.
                if (!destinationIsAutomatic && !Txt.Operations.HasFolderDestination(selectedOperation()) && Txt.Operations.CreatesContainer(selectedOperation()) && Txt.ContainerExtensions.IsContainer(textBoxDestinationPath.Text))
                {
                    // Marks the rewrite as programmatic, so the path stays user-set but is not
                    // re-marked by TextChanged.
                    settingDestination = true;
                    // e.g. C:\out\annexes.asice becomes C:\out\annexes.sce when .sce is chosen.
                    textBoxDestinationPath.Text = Path.ChangeExtension(textBoxDestinationPath.Text, selectedContainerExtension());
                    // Lowered so later typing counts as a user edit again.
                    settingDestination = false;
                }

                // Recomputes an automatic destination with the new extension; it returns at once
                // when the destination is user-set.
                updateAutomaticDestination();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs when the user toggles in-place and when the operation handler sets the box.
        /// </summary>
        void checkBoxUpdateInPlace_CheckedChanged(object sender, EventArgs e)
        {
            // Errors are swallowed.
            try
            {
                // In place means the result replaces the source, so the destination is the source
                // itself.
                if (checkBoxUpdateInPlace.Checked)
                {
                    // Marks the destination as automatic again, so a later source change updates
                    // it.
                    setAutomaticDestination(textBoxSourcePath.Text);
                }
                else
                {
                    // Unchecking empties the destination without marking it as a user edit;
                    // destinationIsAutomatic keeps its value.
                    settingDestination = true;
                    // Clearing raises TextChanged, which the flag keeps from changing
                    // destinationIsAutomatic.
                    textBoxDestinationPath.Clear();
                    // Lowered after the write.
                    settingDestination = false;
                }

                // Enables or disables the destination controls for the new in-place state.
                interfaceCheck();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The single place where destinationIsAutomatic becomes false from typing: any write made
        /// outside a settingDestination block counts as the user's choice.
        /// </summary>
        void textBoxDestinationPath_TextChanged(object sender, EventArgs e)
        {
            // Writes made by selectDestination and loadConfiguration also land here, since they do
            // not raise the flag.
            if (!settingDestination)
                destinationIsAutomatic = false;
        }

        /// <summary>
        /// A typed source is only picked up when the field loses focus.
        /// </summary>
        void textBoxSourcePath_Leave(object sender, EventArgs e)
        {
            // Errors are swallowed, since the source may be half typed.
            try
            {
                // Derives the destination from the typed source when it is still automatic.
                updateAutomaticDestination();
                // Counts the files or containers of the typed source.
                showSourceSummary();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the dialog that fits the operation: files, a container or a folder.
        /// </summary>
        void buttonSelectSource_Click(object sender, EventArgs e)
        {
            try
            {
                // selectSource decides which dialog to show from the operation.
                selectSource();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// File &gt; Open uses the same dialog as the source button.
        /// </summary>
        void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            buttonSelectSource_Click(sender, e);
        }

        /// <summary>
        /// Add Files... is only visible for file-list operations, where selectSource opens the
        /// multi-select file dialog.
        /// </summary>
        void buttonAddFiles_Click(object sender, EventArgs e)
        {
            buttonSelectSource_Click(sender, e);
        }

        /// <summary>
        /// Removes the selected rows of the file list.
        /// </summary>
        void buttonRemoveFiles_Click(object sender, EventArgs e)
        {
            try
            {
                // Also refreshes the automatic destination and the summary.
                removeSelectedFiles();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Empties the file list.
        /// </summary>
        void buttonClearFiles_Click(object sender, EventArgs e)
        {
            try
            {
                // With no files, an automatic SignFiles destination becomes empty.
                listViewFiles.Items.Clear();
                // Recomputed after the list changes.
                updateAutomaticDestination();
                // The summary becomes empty when the list has no items.
                showSourceSummary();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Delete removes the selected files, as the Remove button does.
        /// </summary>
        void listViewFiles_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete) buttonRemoveFiles_Click(sender, e);
        }

        /// <summary>
        /// Opens a folder dialog or a save dialog, depending on the operation.
        /// </summary>
        void buttonSelectDestination_Click(object sender, EventArgs e)
        {
            try
            {
                // The chosen path is written without settingDestination, so it counts as the
                // user's choice.
                selectDestination();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shared with the Tools menu item; it asks for confirmation before replacing the
        /// configuration.
        /// </summary>
        void buttonRestoreDefaults_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing changes unless the user answers Yes.
                if (MessageBox.Show("Are you sure you want to restore default values?", Txt.MsgBox.warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    // true skips ReadConfiguration, so the controls get the values of a newly
                    // constructed Settings object.
                    loadConfiguration(true);
                    // true writes that unread Settings object over the default configuration file
                    // instead of merging the form's values into it.
                    saveConfiguration(true);
                    // The status bar and the message box report the same result.
                    toolStripStatusLabel.Text = "Default values was loaded.";
                    // Shown after both steps succeed.
                    MessageBox.Show("Default values was loaded.", Txt.MsgBox.information, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Saves the configuration under a path the user picks.
        /// </summary>
        void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Returns without saving when the dialog is cancelled.
                saveXMLConfigurationFile();
            }
            catch (Exception err)
            {
                // Failures are shown in the status bar and in an error box.
                toolStripStatusLabel.Text = "An error has occured.";
                MessageBox.Show("An error has occured: " + err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Loads a configuration file picked by the user.
        /// </summary>
        void loadConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Throws a descriptive exception when the file is not a valid configuration,
                // leaving the current one unchanged.
                loadXMLConfigurationFile();
            }
            catch (Exception err)
            {
                // Load failures are shown as a warning, not an error.
                toolStripStatusLabel.Text = "An error has occured.";
                // Same text as the other configuration handlers.
                MessageBox.Show("An error has occured: " + err.Message, Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// File &gt; Save writes the current choices to the default configuration file.
        /// </summary>
        void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Merges the form's values into the existing file.
                saveConfiguration();
            }
            catch (Exception err)
            {
                // Save failures are also shown as a warning.
                toolStripStatusLabel.Text = "An error has occured.";
                // Same text as the other configuration handlers.
                MessageBox.Show("An error has occured: " + err.Message, Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Shared by the Register button and the Help menu item, which are only visible on an
        /// unregistered copy.
        /// </summary>
        void buttonRegister_Click(object sender, EventArgs e)
        {
            try
            {
                // The registration dialog is modal.
                FrmRegistration f = new FrmRegistration();
                // checkRegistration runs after the dialog closes.
                f.ShowDialog();
                // Refreshes the title and hides the purchase controls when the copy is now
                // registered; the return value is not used here.
                checkRegistration();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Files or folders dropped on the window go through the same path as startup arguments.
        /// </summary>
        void FrmMain_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // The as cast gives null when the drop is not a file list.
                string[] paths = e.Data.GetData(DataFormats.FileDrop) as string[];

                // Nothing happens for an empty drop or one without files.
                if (paths == null || paths.Length == 0) return;

                // Chooses the operation from what was dropped and fills the source.
                selectInputPaths(paths);
            }
            catch (Exception err)
            {
                // Errors are shown in an error box.
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Accepts only file drops, showing the copy cursor.
        /// </summary>
        void FrmMain_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                // Any other data shows the no-drop cursor.
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                    e.Effect = DragDropEffects.Copy;
                else
                    e.Effect = DragDropEffects.None;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only requests the stop; runFolderOperation acts on it at its next Application.DoEvents
        /// check, between files.
        /// </summary>
        void toolStripButtonCancel_Click(object sender, EventArgs e)
        {
            isCanceled = true;
        }

        #endregion

        #region :: Configuracion

        /// <summary>
        /// Maps the combo index to an operation id through Txt.Operations.Ids, which must keep the
        /// same order as Txt.Operations.Names used to fill the combo.
        /// </summary>
        string selectedOperation()
        {
            // With no selection, e.g. before setInitialValues fills the list, the form behaves as
            // SignFiles.
            if (comboBoxOperation.SelectedIndex < 0) return "SignFiles";

            // The index comes from the combo, filled from Txt.Operations.Names.
            return Txt.Operations.Ids[comboBoxOperation.SelectedIndex];
        }

        /// <summary>
        /// Same index-to-id mapping for signature levels, with XAdES-B as the fallback.
        /// </summary>
        string selectedSignatureFormat()
        {
            // The fallback is used before setInitialValues fills the list.
            if (comboBoxSignatureLevel.SelectedIndex < 0) return "XAdES-B";

            // Ids must keep the order of the Names used to fill the combo.
            return Txt.SignatureFormats.Ids[comboBoxSignatureLevel.SelectedIndex];
        }

        /// <summary>
        /// Extension fallback is .asice; the ids come from Txt.ContainerExtensions.Ids in combo
        /// order.
        /// </summary>
        string selectedContainerExtension()
        {
            // The fallback is used while nothing is selected.
            if (comboBoxContainerExtension.SelectedIndex < 0) return ".asice";

            // Ids must keep the order of the designer items.
            return Txt.ContainerExtensions.Ids[comboBoxContainerExtension.SelectedIndex];
        }

        /// <summary>
        /// Fills the operation and signature level combos and selects the first item of each;
        /// loadConfiguration later selects the saved values.
        /// </summary>
        void setInitialValues()
        {
            // Failures are swallowed, leaving the designer state.
            try
            {
                // Selecting index 0 raises the operation handler with currentOperation still null,
                // so no source or destination is cleared.
                comboBoxOperation.Items.Clear();
                // Names must keep the order of Txt.Operations.Ids.
                comboBoxOperation.Items.AddRange(Txt.Operations.Names);
                // Selects the first operation.
                comboBoxOperation.SelectedIndex = 0;

                // Filled the same way, from Txt.SignatureFormats.Names.
                comboBoxSignatureLevel.Items.Clear();
                // Names must keep the order of Txt.SignatureFormats.Ids.
                comboBoxSignatureLevel.Items.AddRange(Txt.SignatureFormats.Names);
                // Selects the first signature level.
                comboBoxSignatureLevel.SelectedIndex = 0;

                // The hash and extension items come from the designer, so index 0 is SHA256 and
                // .asice.
                comboBoxHashAlg.SelectedIndex = 0;
                // Also raises the extension handler.
                comboBoxContainerExtension.SelectedIndex = 0;

                // Stretches the columns of the file list to the whole width of the list.
                int totalWidth = listViewFiles.ClientSize.Width - 4;
                // Name gets 45%, size 18% and folder the rest, so rounding never leaves a gap,
                // e.g. a width of 400 gives 180, 72 and 148.
                columnHeaderName.Width = totalWidth * 45 / 100;
                // Integer division rounds down, and the folder column takes what is left.
                columnHeaderSize.Width = totalWidth * 18 / 100;
                // The leftover keeps the three columns summing exactly to totalWidth.
                columnHeaderFolder.Width = totalWidth - columnHeaderName.Width - columnHeaderSize.Width;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves the bottom of the layout up when there is no file list to show: the controls of the
        /// source panel belong together, and the form cannot be resized by the user.
        /// </summary>
        /// <param name="hasFileList">True when the file list is shown, false when the source is a folder or a container.</param>
        void layoutSource(bool hasFileList)
        {
            // Controls below the file list inside the operation group box; they move up by the
            // same offset.
            Control[] sourcePanelControls = new Control[] { labelDestination, buttonSelectDestination, textBoxDestinationPath, checkBoxUpdateInPlace };
            // Controls below the operation group box; they move up by the same offset.
            Control[] optionsPanelControls = new Control[] { groupBoxSignature, groupBoxCertificate, buttonApplyDigitalSignature, buttonExit, buttonRegister, linkLabelBuy };

            // The design positions are captured once, on the first call, before anything has been
            // shifted.
            if (designTops == null)
            {
                // Created once; later calls reuse these values.
                designTops = new Dictionary<Control, int>();
                // Original Top of each control in the group box.
                foreach (Control control in sourcePanelControls) designTops[control] = control.Top;
                // Original Top of each control below the group box.
                foreach (Control control in optionsPanelControls) designTops[control] = control.Top;
                // Original height of the operation group box.
                designOperationHeight = groupBoxOperation.Height;
                // Original client height of the form.
                designClientHeight = ClientSize.Height;
            }

            // The gap between the list's bottom and the source text box's bottom is removed, e.g.
            // with the designer sizes the list ends at 240 and the text box at 144, so everything
            // below moves up 96 pixels and the 740-pixel client height becomes 644.
            int offset = hasFileList ? 0 : listViewFiles.Bottom - textBoxSourcePath.Bottom;

            // Layout is suspended while the controls move and resumed once all are placed.
            SuspendLayout();
            // Each position is computed from the design value, so calling this again with the same
            // flag changes nothing.
            foreach (Control control in sourcePanelControls) control.Top = designTops[control] - offset;
            // The controls below the group box move by the same offset.
            foreach (Control control in optionsPanelControls) control.Top = designTops[control] - offset;
            // The group box shrinks by the offset.
            groupBoxOperation.Height = designOperationHeight - offset;
            // The form shrinks by the same offset, since the user cannot resize it.
            ClientSize = new Size(ClientSize.Width, designClientHeight - offset);
            // Resumes the layout suspended above.
            ResumeLayout();
        }

        /// <summary>
        /// Text shown under the operation combo.
        /// </summary>
        static string getOperationDescription(string operation)
        {
            // Each case matches an operation id from Txt.Operations.Ids.
            switch (operation)
            {
                // Folder signed into one container.
                case "SignFolder":
                    return "All the files of the folder and its subfolders are signed in one container, with their folders (e.g. annexes/annex1.pdf). Hidden and system files are skipped.";
                // One container per file of the folder.
                case "SignEachFile":
                    return "Every file of the folder (without the subfolders) is signed in its own container, saved in the destination folder as <name>.asice (or .sce).";
                // One container co-signed.
                case "CoSign":
                    return "A new signature of all the files is added to the container. The existing signatures are verified first: a changed container is not co-signed.";
                // Every container of a folder co-signed.
                case "CoSignFolder":
                    return "A new signature is added to every container (*.asice, *.sce) of the folder. The containers whose signatures are not valid are not co-signed.";
                // One container extended with an archive time-stamp.
                case "Extend":
                    return "A new archive time-stamp is added to the XAdES-B-LTA signatures, to keep them verifiable after the previous time-stamps expire. No certificate is used.";
                // Every container of a folder extended.
                case "ExtendFolder":
                    return "A new archive time-stamp is added to every XAdES-B-LTA container of the folder; the others are skipped. Run it periodically (command line: extend).";
                // Covers SignFiles and any id not listed above.
                default:
                    return "The selected files (of any type) are signed together in one ASiC-E container. Add them with Add Files... or drag them on the window.";
            }
        }

        /// <summary>
        /// Builds the text of the certificate panel from the cached certificate text and the
        /// settings last loaded.
        /// </summary>
        void showCertificateInformation()
        {
            // Read from the operation combo.
            string operation = selectedOperation();

            // Operations that need no certificate replace the certificate text with an
            // explanation.
            string information = Txt.Operations.RequiresCertificate(operation) ? certificateInformation : "The archive time-stamps are added by the time stamp server: the signing certificate is not used.";

            // The time stamp server is listed for extend operations, which always use it, or when
            // the level uses a time stamp and a certificate is available.
            if (Txt.Operations.IsExtend(operation) || (Txt.SignatureFormats.UsesTimeStamp(selectedSignatureFormat()) && digitalCertificateIsAvailable))
                information += "\r\nTime stamp server: " + Helper.GetDisplayUrl(timeStampServerUrl);

            // Revocation data is listed for extend operations, or for certificate operations whose
            // level uses revocation data once a certificate is available.
            if (Txt.Operations.IsExtend(operation) || (Txt.SignatureFormats.UsesRevocationData(selectedSignatureFormat()) && digitalCertificateIsAvailable && Txt.Operations.RequiresCertificate(operation)))
                information += "\r\nRevocation data: " + Txt.RevocationData.ShortNames[Txt.RevocationData.IndexOf(revocationDataType)];

            // Replaces the whole label text.
            labelDigitalCertificateInfo.Text = information;
        }

        /// <summary>
        /// Sets the summary of the signing options shown next to the Signature Properties... button.
        /// </summary>
        void showSignaturePropertiesSummary(Settings settings)
        {
            // A null summary falls back to the designer's default text.
            string summary = Helper.GetSignaturePropertiesSummary(settings);
            // The fallback repeats the designer text.
            labelSignaturePropertiesSummary.Text = summary ?? "No commitment, place or policy";
        }

        /// <summary>
        /// Brings every control in line with the selected operation; it is called after most
        /// changes, and its failures are swallowed.
        /// </summary>
        void interfaceCheck()
        {
            // Errors are swallowed.
            try
            {
                // Read once and used for every decision below.
                string operation = selectedOperation();
                // The file list replaces the source path field for file-list operations.
                bool hasFileListSource = Txt.Operations.HasFileListSource(operation);
                // Decides the signature group and certificate button states.
                bool requiresCertificate = Txt.Operations.RequiresCertificate(operation);

                // Description under the combo.
                labelOperationInfo.Text = getOperationDescription(operation);

                // The list and its three buttons are shown together, and the path field with its
                // browse button is hidden, and the other way round.
                listViewFiles.Visible = hasFileListSource;
                // Shown with the list.
                buttonAddFiles.Visible = hasFileListSource;
                // Shown with the list.
                buttonRemoveFiles.Visible = hasFileListSource;
                // Shown with the list.
                buttonClearFiles.Visible = hasFileListSource;
                // The browse button is hidden for file-list operations.
                buttonSelectSource.Visible = !hasFileListSource;
                // The path field is hidden for file-list operations.
                textBoxSourcePath.Visible = !hasFileListSource;

                // Moves the lower controls up when the list is hidden.
                layoutSource(hasFileListSource);

                // The checkbox is only shown for operations that can replace their source.
                checkBoxUpdateInPlace.Visible = Txt.Operations.CanUpdateInPlace(operation);
                // A hidden checkbox never counts as checked, even when its Checked value is still
                // set.
                bool inPlace = checkBoxUpdateInPlace.Visible && checkBoxUpdateInPlace.Checked;
                // In place, the destination is forced to the source, so the user cannot edit it.
                textBoxDestinationPath.Enabled = !inPlace;
                // Disabled together with the field.
                buttonSelectDestination.Enabled = !inPlace;

                // Label follows the destination kind.
                labelDestination.Text = Txt.Operations.HasFolderDestination(operation) ? "Destination folder:" : "Destination container:";
                // Label follows the source kind.
                labelSource.Text = Txt.Operations.HasFolderSource(operation) ? "Source folder:" : Txt.Operations.HasContainerSource(operation) ? "Source container:" : "Files to sign:";

                // Enables every control of the signature group, including the extension combo; the
                // two lines after this override that combo, so they must stay after the loop.
                foreach (Control c in groupBoxSignature.Controls) c.Enabled = requiresCertificate;

                // Only operations that create a container use the extension.
                labelContainerExtension.Enabled = Txt.Operations.CreatesContainer(operation);
                // Same condition as its label.
                comboBoxContainerExtension.Enabled = Txt.Operations.CreatesContainer(operation);

                // The certificate button and its menu item follow the certificate need.
                buttonSelectDigitalCertificate.Enabled = requiresCertificate;
                // Same state as the button.
                customizeToolStripMenuItem.Enabled = requiresCertificate;
                // Extend operations always use the time stamp server; signing operations use it
                // only when the level includes a time stamp.
                buttonTimeStampSettings.Enabled = Txt.Operations.IsExtend(operation) || (requiresCertificate && Txt.SignatureFormats.UsesTimeStamp(selectedSignatureFormat()));
                // The menu item mirrors the button.
                timeStampSettingsToolStripMenuItem.Enabled = buttonTimeStampSettings.Enabled;

                // The button text names the action: container-creating operations sign, co-sign
                // operations co-sign, and the rest add archive time-stamps.
                if (Txt.Operations.CreatesContainer(operation)) buttonApplyDigitalSignature.Text = "Sign";
                else if (Txt.Operations.IsCoSign(operation)) buttonApplyDigitalSignature.Text = "Co-sign";
                else buttonApplyDigitalSignature.Text = "Add Archive Time-Stamp";

                // The panel text depends on the operation and level just read.
                showCertificateInformation();
                // The summary depends on the operation's source kind.
                showSourceSummary();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the number of files (or containers) of the source, and their total size, above the source field.
        /// </summary>
        void showSourceSummary()
        {
            // Read from the operation combo.
            string operation = selectedOperation();
            // Stays empty when no source is set or when counting fails.
            string summary = string.Empty;

            // Errors leave the summary empty; the label is still updated below.
            try
            {
                // File-list sizes come from the Tag of the size column, set to a long by
                // addFilesToSign, so the sum needs no file access.
                if (Txt.Operations.HasFileListSource(operation))
                {
                    // Running total in bytes.
                    long totalSize = 0;
                    // The cast to long matches the type stored by addFilesToSign.
                    foreach (ListViewItem item in listViewFiles.Items) totalSize += (long)item.SubItems[1].Tag;
                    // An empty list leaves the summary empty.
                    if (listViewFiles.Items.Count > 0) summary = listViewFiles.Items.Count + " file(s), " + Helper.FormatSize(totalSize);
                }
                else if (Txt.Operations.HasFolderSource(operation) && Directory.Exists(textBoxSourcePath.Text))
                {
                    // For SignFolder, counts and sizes every file Helper.GetFolderFiles returns.
                    if (operation == "SignFolder")
                    {
                        // The same list verifyOperationConfiguration checks for being empty.
                        List<FileInfo> files = Helper.GetFolderFiles(textBoxSourcePath.Text);
                        // Running total in bytes.
                        long totalSize = 0;
                        // Sums the length of each file.
                        foreach (FileInfo info in files) totalSize += info.Length;
                        // Shows the count and the formatted total.
                        summary = files.Count + " file(s), " + Helper.FormatSize(totalSize);
                    }
                    else if (operation == "SignEachFile")
                    {
                        // SignEachFile shows only the number of files to sign.
                        summary = Helper.GetFilesToSignEach(textBoxSourcePath.Text).Length + " file(s) to sign";
                    }
                    else
                    {
                        // Container folder operations show the number of containers.
                        summary = Helper.GetContainerFiles(textBoxSourcePath.Text).Length + " container(s)";
                    }
                }
            }
            catch
            {
            }

            // Set outside the try, so a failed count clears the old summary.
            labelSourceSummary.Text = summary;
        }

        /// <summary>
        /// Sets the destination field automatically, so it can still be updated when the source changes.
        /// </summary>
        void setAutomaticDestination(string path)
        {
            // The programmatic write is wrapped in settingDestination so TextChanged does not mark
            // it as a user edit.
            settingDestination = true;
            // The write raises TextChanged while the flag is up.
            textBoxDestinationPath.Text = path;
            // Lowered right after the write.
            settingDestination = false;
            // Set explicitly because an earlier user edit may have cleared it.
            destinationIsAutomatic = true;
        }

        /// <summary>
        /// Fills the destination with the default value of the selected operation, when it was not changed by the user.
        /// </summary>
        void updateAutomaticDestination()
        {
            // A destination set by the user is never overwritten here.
            if (!destinationIsAutomatic) return;

            // Read from the operation combo.
            string operation = selectedOperation();

            // Errors are swallowed; the in-place step below still runs.
            try
            {
                // SignFiles derives the container path from the first file of the list; an empty
                // list empties the destination.
                if (operation == "SignFiles")
                {
                    // The first item's Tag holds the full path.
                    if (listViewFiles.Items.Count > 0)
                        setAutomaticDestination(Helper.GetDefaultContainerPath((string)listViewFiles.Items[0].Tag, false, selectedContainerExtension()));
                    else
                        setAutomaticDestination(string.Empty);
                }

                // SignFolder derives the container path from the folder; false above and true here
                // tell the helper which kind of path it gets.
                if (operation == "SignFolder" && Directory.Exists(textBoxSourcePath.Text))
                    setAutomaticDestination(Helper.GetDefaultContainerPath(textBoxSourcePath.Text, true, selectedContainerExtension()));

                // SignEachFile writes its containers into the source folder by default.
                if (operation == "SignEachFile" && Directory.Exists(textBoxSourcePath.Text))
                    setAutomaticDestination(textBoxSourcePath.Text);
            }
            catch
            {
            }

            // For in-place operations the destination is the source; this runs after the switch
            // and overrides it.
            if (Txt.Operations.CanUpdateInPlace(operation) && checkBoxUpdateInPlace.Checked)
                setAutomaticDestination(textBoxSourcePath.Text);
        }

        /// <summary>
        /// Adds the given file paths to the list of files to sign, skipping the files already included on the list.
        /// </summary>
        void addFilesToSign(IEnumerable<string> paths)
        {
            // Collects the files left out, each with its reason, for one message at the end.
            List<string> rejectedFiles = new List<string>();

            // Each path is made absolute; paths that are not existing files are skipped without a
            // message.
            foreach (string path in paths)
            {
                // Relative paths are resolved against the current directory.
                string fullPath = Path.GetFullPath(path);
                // Folders and missing files are skipped silently.
                if (!File.Exists(fullPath)) continue;

                // Scans the current list for a clash.
                bool exists = false;
                // Each existing item is checked for the same path and for the same name.
                foreach (ListViewItem item in listViewFiles.Items)
                {
                    // Same full path, compared case-insensitively: the file is already listed and
                    // is skipped silently.
                    if (string.Equals((string)item.Tag, fullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        // Silent skip.
                        exists = true;
                        // No need to check further items.
                        break;
                    }
                    // Same file name from another folder is rejected, since the container needs
                    // unique names.
                    if (string.Equals(item.Text, Path.GetFileName(fullPath), StringComparison.OrdinalIgnoreCase))
                    {
                        // e.g. C:\a\report.pdf listed and C:\b\report.pdf added: the second is
                        // rejected.
                        rejectedFiles.Add(fullPath + " (a file with the same name is already on the list)");
                        // Skips the file.
                        exists = true;
                        // No need to check further items.
                        break;
                    }
                }
                // Both silent skips and rejections continue here.
                if (exists) continue;

                // Names that CheckContainerName refuses are rejected with its message.
                try
                {
                    // Only the file name is checked.
                    Helper.CheckContainerName(Path.GetFileName(fullPath));
                }
                catch (Exception err)
                {
                    // The exception's message becomes the reason.
                    rejectedFiles.Add(fullPath + " (" + err.Message + ")");
                    // The file is not added.
                    continue;
                }

                // Read once for the name, size and folder.
                FileInfo fileInfo = new FileInfo(fullPath);
                // Shows the file name in the first column.
                ListViewItem listItem = new ListViewItem(fileInfo.Name);
                // The full path in Tag is what getFilesToSign and updateAutomaticDestination read.
                listItem.Tag = fullPath;
                // Shows the full path when hovered.
                listItem.ToolTipText = fullPath;
                // Display text is formatted, while the raw length in the sub-item Tag feeds
                // showSourceSummary.
                listItem.SubItems.Add(Helper.FormatSize(fileInfo.Length)).Tag = fileInfo.Length;
                // Folder column.
                listItem.SubItems.Add(fileInfo.DirectoryName);
                // Adds the row.
                listViewFiles.Items.Add(listItem);
            }

            // Updates once after the whole batch, not per file.
            updateAutomaticDestination();
            // Summary for the whole list.
            showSourceSummary();

            // The status bar shows the list count after each batch.
            if (listViewFiles.Items.Count > 0)
                toolStripStatusLabel.Text = "Files to sign: " + listViewFiles.Items.Count;

            // One warning lists every rejected file.
            if (rejectedFiles.Count > 0)
                MessageBox.Show("These files were not added, because the files of a container must have different names:\r\n\r\n" + string.Join("\r\n", rejectedFiles.ToArray()), Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Returns the full paths of the list in display order, read from each item's Tag.
        /// </summary>
        List<string> getFilesToSign()
        {
            // A new list on every call.
            List<string> paths = new List<string>();
            // Each Tag was set by addFilesToSign.
            foreach (ListViewItem item in listViewFiles.Items) paths.Add((string)item.Tag);

            return paths;
        }

        /// <summary>
        /// Removes the selected rows.
        /// </summary>
        void removeSelectedFiles()
        {
            // The selection is copied first because removing items changes SelectedItems while it
            // would be enumerated.
            List<ListViewItem> selected = new List<ListViewItem>();
            // Copy of the selection.
            foreach (ListViewItem item in listViewFiles.SelectedItems) selected.Add(item);

            // Removes each copied item.
            foreach (ListViewItem item in selected) listViewFiles.Items.Remove(item);

            // The first file may have changed, so an automatic SignFiles destination is
            // recomputed.
            updateAutomaticDestination();
            // Recounts the list.
            showSourceSummary();
        }

        /// <summary>
        /// Checks that a user selected path is valid before the operation starts.
        /// </summary>
        static void checkPath(string path, string description)
        {
            // Only checks that the path can be resolved; it does not check that it exists.
            try
            {
                // The result is discarded.
                Path.GetFullPath(path);
            }
            catch (Exception err)
            {
                // Rethrown with the field's description, e.g. "The destination folder path is
                // invalid: ...".
                throw new Exception("The " + description + " is invalid: " + err.Message);
            }
        }

        /// <summary>
        /// Checks a single-container destination. isSource is true when the destination equals the
        /// source, where replacing the file is the purpose and no confirmation is asked.
        /// </summary>
        void verifyDestinationContainer(string destination, bool isSource)
        {
            // Each failure throws with the text shown to the user.
            if (string.IsNullOrEmpty(destination)) throw new Exception("Select the destination container.");
            // Unresolvable paths stop here.
            checkPath(destination, "destination container path");

            // Only .asice or .sce paths are accepted.
            if (!Txt.ContainerExtensions.IsContainer(destination))
                throw new Exception("The destination container must have the extension .asice or .sce: " + destination);

            // The parent folder must already exist; it is not created.
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(destination))))
                throw new Exception("The destination folder does not exist: " + Path.GetDirectoryName(Path.GetFullPath(destination)));

            // A folder named like a container is refused.
            if (Directory.Exists(destination)) throw new Exception("The destination is a folder: select a container file.");

            // Replacing an existing file other than the source needs the user's confirmation; a No
            // aborts the run.
            if (!isSource && File.Exists(destination))
            {
                // Any answer other than Yes stops the run.
                if (MessageBox.Show("The destination container already exists:\r\n" + destination + "\r\n\r\nWould you like to replace it?", Txt.MsgBox.warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    throw new Exception("The destination container already exists.");
            }
        }

        /// <summary>
        /// Source folder must be given, resolvable and existing.
        /// </summary>
        void verifySourceFolder(string folder)
        {
            // Empty text is reported first.
            if (string.IsNullOrEmpty(folder)) throw new Exception("Select the source folder.");
            // Unresolvable paths stop here.
            checkPath(folder, "source folder path");
            // The folder must exist.
            if (!Directory.Exists(folder)) throw new Exception("The source folder does not exist: " + folder);
        }

        /// <summary>
        /// Destination folder checks, identical to the source folder checks.
        /// </summary>
        void verifyDestinationFolder(string folder)
        {
            // Empty text is reported first.
            if (string.IsNullOrEmpty(folder)) throw new Exception("Select the destination folder.");
            // Unresolvable paths stop here.
            checkPath(folder, "destination folder path");
            // The folder is not created.
            if (!Directory.Exists(folder)) throw new Exception("The destination folder does not exist: " + folder);
        }

        /// <summary>
        /// Asks for confirmation when the destination folder already contains containers with the same names.
        /// </summary>
        /// <param name="names">The file names of the containers that will be created.</param>
        void confirmOverwrite(string destinationFolder, IEnumerable<string> names, string description)
        {
            // Counts output names that already exist in the folder.
            int count = 0;
            // Each name is combined with the folder.
            foreach (string name in names)
            {
                // Existing files are counted.
                if (File.Exists(Path.Combine(destinationFolder, name))) count++;
            }

            // No prompt when nothing would be replaced.
            if (count == 0) return;

            // e.g. 2 of 5 names already exist: the prompt reports 2 container(s) and a No throws,
            // stopping the run before any file is written.
            if (MessageBox.Show(count + " " + description + " with the same name already exist in the destination folder and will be replaced. Would you like to continue?", Txt.MsgBox.warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                throw new Exception("The destination folder already contains " + description + " with the same name.");
        }

        /// <summary>
        /// Checks the source and destination of the selected operation, throwing on the first
        /// problem; some checks ask the user, and a No throws too.
        /// </summary>
        void verifyOperationConfiguration()
        {
            // Read from the operation combo.
            string operation = selectedOperation();
            // Trimmed, as in runSingleOperation and runFolderOperation.
            string source = textBoxSourcePath.Text.Trim();
            // Trimmed the same way.
            string destination = textBoxDestinationPath.Text.Trim();
            // Same in-place test the run uses.
            bool inPlace = Txt.Operations.CanUpdateInPlace(operation) && checkBoxUpdateInPlace.Checked;

            // Each case matches an operation id.
            switch (operation)
            {
                // Signs the files of the list, in one new container.
                case "SignFiles":
                    // An empty list is refused.
                    if (listViewFiles.Items.Count == 0) throw new Exception("Add the files to sign.");

                    // Every listed file must still exist, and none may be the destination itself.
                    foreach (string file in getFilesToSign())
                    {
                        // Files deleted since they were added are caught here.
                        if (!File.Exists(file)) throw new Exception("The file to sign does not exist: " + file);
                        // Only checked when a destination is given.
                        if (!string.IsNullOrEmpty(destination) && Helper.IsSamePath(file, destination))
                            throw new Exception("The destination container cannot be one of the files to sign.");
                    }

                    // false: replacing an existing container asks for confirmation.
                    verifyDestinationContainer(destination, false);
                    // SignFiles checks done.
                    break;

                // Signs every file of the folder (and its subfolders), in one new container.
                case "SignFolder":
                    // The folder must exist.
                    verifySourceFolder(source);

                    // Folders with nothing signable are refused.
                    if (Helper.GetFolderFiles(source).Count == 0) throw new Exception("The source folder has no files to sign (the hidden and system files are not signed).");

                    // false: replacing an existing container asks for confirmation.
                    verifyDestinationContainer(destination, false);

                    // A destination inside the source folder is refused, because a later signing
                    // of the folder would include it.
                    if (Helper.IsInsideFolder(destination, source))
                        throw new Exception("The destination container cannot be inside the signed folder: it would be signed too the next time. Select a destination outside the folder.");
                    // SignFolder checks done.
                    break;

                // Signs each file of the folder, without the subfolders, in its own container.
                case "SignEachFile":
                    // The folder must exist.
                    verifySourceFolder(source);
                    // The same file list runFolderOperation signs.
                    FileInfo[] files = Helper.GetFilesToSignEach(source);
                    // Folders with nothing to sign are refused.
                    if (files.Length == 0) throw new Exception("The source folder has no files to sign (the subfolders, the containers, and the hidden and system files are not signed).");

                    // The destination must be an existing folder.
                    verifyDestinationFolder(destination);
                    // Output names come from the same helper runFolderOperation uses, so the
                    // confirmation covers exactly the files that will be written.
                    confirmOverwrite(destination, Helper.GetEachContainerNames(files, selectedContainerExtension()), "container(s)");
                    // SignEachFile checks done.
                    break;

                // Adds a signature or a time-stamp to a container (in place, or to an output container).
                case "CoSign":
                // Extend shares the CoSign checks.
                case "Extend":
                    // Empty text is reported first.
                    if (string.IsNullOrEmpty(source)) throw new Exception("Select the source container.");
                    // Unresolvable paths stop here.
                    checkPath(source, "source container path");
                    // The source container must exist.
                    if (!File.Exists(source)) throw new Exception("The source container does not exist: " + source);

                    // In place the destination is the source, so no destination checks are needed.
                    if (inPlace) break;

                    // Destination equal to source counts as a source replacement, so no
                    // confirmation is asked.
                    verifyDestinationContainer(destination, Helper.IsSamePath(source, destination));
                    // Single-container checks done.
                    break;

                // Adds a signature or a time-stamp to the containers of a folder (in place, or to an output folder).
                case "CoSignFolder":
                // ExtendFolder shares the CoSignFolder checks.
                case "ExtendFolder":
                    // The folder must exist.
                    verifySourceFolder(source);

                    // The same list runFolderOperation processes.
                    FileInfo[] containers = Helper.GetContainerFiles(source);
                    // Folders without containers are refused.
                    if (containers.Length == 0) throw new Exception("The source folder has no containers (*.asice, *.sce).");

                    // In place no destination checks are needed.
                    if (inPlace) break;

                    // The destination must be an existing folder.
                    verifyDestinationFolder(destination);

                    // Writing back into the source folder replaces each container by its own
                    // result, so no confirmation is asked.
                    if (Helper.IsSamePath(source, destination)) break;

                    // Outputs keep the source file names.
                    List<string> outputNames = new List<string>();
                    // One name per container.
                    foreach (FileInfo container in containers) outputNames.Add(container.Name);

                    // Asks before replacing existing containers.
                    confirmOverwrite(destination, outputNames, "container(s)");
                    // Folder container checks done.
                    break;
            }
        }

        /// <summary>
        /// Saves the current choices, lets the user pick a certificate, then reloads so
        /// showSigningCertificate reads the new choice.
        /// </summary>
        void selectTheDigitalCertificate()
        {
            // Saves first so the reload keeps the form's choices.
            saveConfiguration();
            // The dialog is modal.
            FrmCertificates f = new FrmCertificates();
            // The reload runs after it closes.
            f.ShowDialog();
            // Reload refreshes the certificate flags and panel.
            loadConfiguration(false);
        }

        /// <summary>
        /// Full pre-run check: the operation's paths first, then the certificate.
        /// </summary>
        void verifyConfiguration()
        {
            // Throws on the first path problem.
            verifyOperationConfiguration();

            // Only certificate operations need an available certificate.
            if (Txt.Operations.RequiresCertificate(selectedOperation()) && !digitalCertificateIsAvailable)
            {
                // A configured but missing certificate is an error; the certificate panel text
                // explains it.
                if (certificateNotFound)
                    throw new Exception(certificateInformation);

                // With no certificate chosen, the user is sent to the picker; the caller checks
                // digitalCertificateIsAvailable again afterwards and returns silently when still
                // false.
                MessageBox.Show(Txt.MainForm.certificateInfoIsNotAvailable, Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The picker saves and reloads the configuration.
                selectTheDigitalCertificate();
            }
        }

        /// <summary>
        /// Writes to the default configuration file; true writes an unread Settings object, false
        /// merges the form's values.
        /// </summary>
        Settings saveConfiguration(bool overwriteExistingConfiguration)
        {
            // The flag is passed through.
            return saveConfiguration(Txt.defaultConfigurationFile, overwriteExistingConfiguration);
        }

        /// <summary>
        /// Merges the form's choices into the default configuration file and returns the resulting
        /// Settings, which the Sign handler passes to the signer.
        /// </summary>
        Settings saveConfiguration()
        {
            // Merge mode.
            return saveConfiguration(Txt.defaultConfigurationFile, false);
        }

        /// <summary>
        /// Writes a configuration to path. The Settings object is always built on the default file,
        /// so a merge reads the default file and only the write goes to path.
        /// </summary>
        Settings saveConfiguration(string path, bool overwriteExistingConfiguration)
        {
            // Errors are rethrown with a prefix.
            try
            {
                // Built on the default file in both branches.
                Settings settings = new Settings(Txt.defaultConfigurationFile);

                // true writes the unread Settings object.
                if (overwriteExistingConfiguration)
                {
                    // No ReadConfiguration call here.
                    settings.SaveConfiguration(path);
                }
                else
                {
                    // Reading first keeps every value this form does not edit, such as certificate
                    // and time stamp settings.
                    settings.ReadConfiguration();

                    // Operation id from the combo.
                    settings.Operation = selectedOperation();
                    // Source and destination are stored only for folder-source operations, so file
                    // lists and container paths are never saved.
                    if (Txt.Operations.HasFolderSource(settings.Operation))
                    {
                        // The source text as typed.
                        settings.SourcePath = textBoxSourcePath.Text;
                        // The destination text as typed.
                        settings.DestinationPath = textBoxDestinationPath.Text;
                    }
                    // Signature level id.
                    settings.SignatureFormat = selectedSignatureFormat();
                    // The combo text is one of SHA256, SHA384 or SHA512.
                    settings.HashAlgorithm = comboBoxHashAlg.Text;
                    // Extension id.
                    settings.ContainerExtension = selectedContainerExtension();
                    // Writes to the requested path.
                    settings.SaveConfiguration(path);
                }

                // The caller uses the Settings written.
                return settings;
            }
            catch (Exception err)
            {
                // Every failure becomes one message with a prefix.
                throw new Exception("Error on saving configuration: " + err.Message);
            }
        }

        /// <summary>
        /// Sets certificateInformation, digitalCertificateIsAvailable and certificateNotFound from
        /// the settings, opening the configured store certificate or PFX file.
        /// </summary>
        void showSigningCertificate(Settings settings)
        {
            // Reset first, so only the store branch below can set it.
            certificateNotFound = false;

            // Any failure marks the certificate unavailable.
            try
            {
                // Store certificates are looked up by thumbprint; PFX files are opened with their
                // password.
                if (settings.UseCertificatesFromMicrosoftStore)
                {
                    // Stays null without a thumbprint.
                    X509Certificate2 certificate = null;
                    // No lookup without a thumbprint.
                    if (!string.IsNullOrEmpty(settings.MicrosoftStoreDigitalCertificateThumbprint))
                        certificate = Helper.GetCertificateFromStore(settings.CertificateStore, settings.MicrosoftStoreDigitalCertificateThumbprint);

                    // A null result sets certificateNotFound only when a thumbprint was
                    // configured; with no thumbprint the certificate was never chosen.
                    if (certificate == null)
                    {
                        // Distinguishes "missing" from "never chosen".
                        certificateNotFound = !string.IsNullOrEmpty(settings.MicrosoftStoreDigitalCertificateThumbprint);
                        // The helper builds the message from the settings.
                        certificateInformation = Helper.GetCertificateNotFoundMessage(settings);
                        // Unavailable in both cases.
                        digitalCertificateIsAvailable = false;
                        // Returns before the flag is set to true.
                        return;
                    }

                    // null means no file path is shown.
                    certificateInformation = Helper.getCertificateInfo(certificate, null);
                }
                else
                {
                    // The PFX certificate is opened only to describe it and is disposed by the
                    // using block; signing loads it again through the signer.
                    using (X509Certificate2 certificate = SignLib.Certificates.DigitalCertificate.LoadCertificate(settings.PFXFileDigitalCertificatePath, settings.PFXDigitalCertificatePassword))
                    {
                        // The file path is passed for display.
                        certificateInformation = Helper.getCertificateInfo(certificate, settings.PFXFileDigitalCertificatePath);
                    }
                }

                // Reached only when a certificate was opened.
                digitalCertificateIsAvailable = true;
            }
            catch
            {
                // Any exception, including a wrong PFX password, leaves the certificate
                // unavailable, with a message for the kind of source.
                certificateInformation = settings.UseCertificatesFromMicrosoftStore ? Txt.MainForm.certificateInfoIsNotAvailable : "The PFX certificate file cannot be opened. Select the digital certificate again.";
                // Sign refuses certificate operations while this is false.
                digitalCertificateIsAvailable = false;
            }
        }

        /// <summary>
        /// Loads the default configuration file.
        /// </summary>
        Settings loadConfiguration(bool loadDefaults)
        {
            // Delegates with the default path.
            return loadConfiguration(loadDefaults, Txt.defaultConfigurationFile);
        }

        /// <summary>
        /// Reads a configuration, or uses defaults, and pushes every value into the form; it ends
        /// with interfaceCheck.
        /// </summary>
        Settings loadConfiguration(bool loadDefaults, string path)
        {
            // Errors are rethrown with a prefix.
            try
            {
                // Built on the given path.
                Settings settings = new Settings(path);

                // With loadDefaults the Settings object is never read, so it keeps its constructed
                // values.
                if (!loadDefaults)
                {
                    // Reads the file.
                    settings.ReadConfiguration();
                    // Values the reader refused are replaced by defaults and listed to the user.
                    if (settings.InvalidValues.Count > 0)
                    {
                        // Lists each invalid value.
                        MessageBox.Show("The configuration contains values that are not valid. The default values are used instead of them:\r\n\r\n" + settings.GetInvalidValuesMessage(), Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        // Fixes the invalid values on the configuration file.
                        settings.SaveConfiguration(path);
                    }
                }

                // The saved operation is selected only when it differs from the current one, so
                // the operation handler's clearing runs only on a real change.
                int operationIndex = Txt.Operations.IndexOf(settings.Operation);
                // Compared before assigning.
                if (comboBoxOperation.SelectedIndex != operationIndex) comboBoxOperation.SelectedIndex = operationIndex;
                // Index looked up from the saved id.
                comboBoxSignatureLevel.SelectedIndex = Txt.SignatureFormats.IndexOf(settings.SignatureFormat);
                // Setting Text selects the matching item of the list.
                comboBoxHashAlg.Text = settings.HashAlgorithm;
                // Index looked up from the saved id.
                comboBoxContainerExtension.SelectedIndex = Txt.ContainerExtensions.IndexOf(settings.ContainerExtension);

                // Restores the last source and destination only when no source is selected.
                if (Txt.Operations.HasFolderSource(settings.Operation) && string.IsNullOrEmpty(textBoxSourcePath.Text))
                {
                    // Only for folder-source operations with an empty source field, so a source
                    // already chosen, e.g. by startup paths, is kept.
                    textBoxSourcePath.Text = settings.SourcePath;
                    // A saved destination is treated as the user's choice.
                    if (!string.IsNullOrEmpty(settings.DestinationPath))
                    {
                        // Written directly, not through setAutomaticDestination.
                        textBoxDestinationPath.Text = settings.DestinationPath;
                        // Set explicitly so updateAutomaticDestination does not replace it.
                        destinationIsAutomatic = false;
                    }
                }

                // Cached for showCertificateInformation.
                timeStampServerUrl = settings.TimeStampServerURL;
                // Cached for showCertificateInformation.
                revocationDataType = settings.RevocationDataType;
                // Must run before interfaceCheck, which shows the text it sets.
                showSigningCertificate(settings);
                // Refreshes the properties label.
                showSignaturePropertiesSummary(settings);

                // Brings every control in line with the loaded values.
                interfaceCheck();

                // Returned to callers that need it.
                return settings;
            }
            catch (Exception err)
            {
                // Every failure becomes one message with a prefix.
                throw new Exception("Error on reading configuration: " + err.Message);
            }
        }

        /// <summary>
        /// Saves the form's configuration to a user-chosen XML file; cancelling the dialog does
        /// nothing.
        /// </summary>
        void saveXMLConfigurationFile()
        {
            // Shows only XML files.
            SaveFileDialog saveConfigurationFileDialog = new SaveFileDialog();
            // Adds the extension when the user omits it.
            saveConfigurationFileDialog.AddExtension = true;
            // XML only.
            saveConfigurationFileDialog.Filter = "XML Documents *.xml|*.xml";
            // Dialog title.
            saveConfigurationFileDialog.Title = "Save the configuration file";

            // Cancelled: nothing is saved.
            if (saveConfigurationFileDialog.ShowDialog() != DialogResult.OK) return;

            // Merge mode, so the file gets the default configuration with the form's values on
            // top.
            saveConfiguration(saveConfigurationFileDialog.FileName, false);
            // Status shows the file name.
            toolStripStatusLabel.Text = "Configuration file was saved on the file " + Path.GetFileName(saveConfigurationFileDialog.FileName);
            // Confirmation.
            MessageBox.Show("Configuration file was saved succesfully.", Txt.MsgBox.information, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Loads a user-chosen configuration file by copying it into the default configuration file
        /// and reloading the form from there.
        /// </summary>
        void loadXMLConfigurationFile()
        {
            // Single XML file.
            OpenFileDialog openConfigurationFileDialog = new OpenFileDialog();
            // One file only.
            openConfigurationFileDialog.Multiselect = false;
            // XML only.
            openConfigurationFileDialog.Filter = "XML Documents *.xml|*.xml";
            // Dialog title.
            openConfigurationFileDialog.Title = "Load configuration file";

            // Cancelled: nothing changes.
            if (openConfigurationFileDialog.ShowDialog() != DialogResult.OK) return;

            // Reading happens before anything is written, so an unreadable file leaves the current
            // configuration untouched.
            Settings settings = new Settings(openConfigurationFileDialog.FileName);
            // Parse errors are translated below.
            try
            {
                // Reads the chosen file.
                settings.ReadConfiguration();
            }
            catch (Exception err)
            {
                // Parse errors get a message stating the configuration was not changed; other
                // errors are rethrown as they are.
                if (err is System.Xml.XmlException || err is InvalidDataException)
                    throw new Exception("The selected file is not a valid ASiC Signer configuration file. The current configuration was not changed.\r\n\r\n" + err.Message);

                // Rethrown unchanged.
                throw;
            }
            // The chosen file becomes the default configuration.
            settings.SaveConfiguration(Txt.defaultConfigurationFile);

            // Cleared so loadConfiguration restores the loaded source and destination, which it
            // only does when the source is empty.
            textBoxSourcePath.Clear();
            // Reloads the form from the new default file.
            loadConfiguration(false, Txt.defaultConfigurationFile);

            // Base message.
            string message = "Configuration file was loaded.";

            // Invalid values of the chosen file are listed too.
            if (settings.InvalidValues.Count > 0)
                message += "\r\n\r\nThe configuration file contains values that are not valid. The default values are used instead of them:\r\n\r\n" + settings.GetInvalidValuesMessage();

            // Status shows the file name.
            toolStripStatusLabel.Text = "Configuration file was loaded from file " + Path.GetFileName(openConfigurationFileDialog.FileName);

            // A warning when some values were replaced, information otherwise.
            if (settings.InvalidValues.Count > 0)
                MessageBox.Show(message, Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else
                MessageBox.Show(message, Txt.MsgBox.information, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Lets the user select the source according to the operation: files, a folder, or a container.
        /// </summary>
        void selectSource()
        {
            // Read from the operation combo.
            string operation = selectedOperation();

            // File-list operations add any number of files to the list.
            if (Txt.Operations.HasFileListSource(operation))
            {
                // Any file type.
                OpenFileDialog openFilesDialog = new OpenFileDialog();
                // Several files at once.
                openFilesDialog.Multiselect = true;
                // No type restriction.
                openFilesDialog.Filter = "All files (*.*)|*.*";
                // Dialog title.
                openFilesDialog.Title = "Select the files to sign";

                // Cancelled: nothing is added.
                if (openFilesDialog.ShowDialog() != DialogResult.OK) return;

                // Adds the chosen files, skipping duplicates.
                addFilesToSign(openFilesDialog.FileNames);
                // Done.
                return;
            }

            // Container operations take one container file.
            if (Txt.Operations.HasContainerSource(operation))
            {
                // Container filter from Txt.
                OpenFileDialog openContainerDialog = new OpenFileDialog();
                // One container only.
                openContainerDialog.Multiselect = false;
                // Filter from Txt.
                openContainerDialog.Filter = Txt.ContainerFileFilter;
                // Dialog title.
                openContainerDialog.Title = "Select the container";

                // Cancelled: nothing changes.
                if (openContainerDialog.ShowDialog() != DialogResult.OK) return;

                // Updates source, destination and summary.
                setSourcePath(openContainerDialog.FileName);
                // Done.
                return;
            }

            // The remaining operations take a folder.
            FolderBrowserDialog selectFolderDialog = new FolderBrowserDialog();
            // The preset is set in a try, since text that is not a usable path may throw.
            try
            {
                // Starts at the current source.
                selectFolderDialog.SelectedPath = textBoxSourcePath.Text;
            }
            catch
            {
            }
            // The folder must already exist.
            selectFolderDialog.ShowNewFolderButton = false;
            // The description names what the folder should hold.
            selectFolderDialog.Description = (operation == "SignFolder" || operation == "SignEachFile") ? "Select the folder with the files to sign" : "Select the folder with the containers";

            // Cancelled: nothing changes.
            if (selectFolderDialog.ShowDialog() != DialogResult.OK) return;

            // Updates source, destination and summary.
            setSourcePath(selectFolderDialog.SelectedPath);
        }

        /// <summary>
        /// Sets the source, derives an automatic destination and reports the source in the status
        /// bar.
        /// </summary>
        void setSourcePath(string path)
        {
            // Writing the source does not touch destinationIsAutomatic.
            textBoxSourcePath.Text = path;
            // Derived from the new source.
            updateAutomaticDestination();
            // Counts the new source.
            showSourceSummary();

            // The summary, e.g. "12 file(s), 3 MB", is preferred; otherwise the selected name is
            // shown.
            if (!string.IsNullOrEmpty(labelSourceSummary.Text))
                toolStripStatusLabel.Text = labelSourceSummary.Text;
            else
                toolStripStatusLabel.Text = "Selected: " + Path.GetFileName(path);
        }

        /// <summary>
        /// Destination dialog for the operation's destination kind; the chosen path is written
        /// without settingDestination, so it counts as a user choice.
        /// </summary>
        void selectDestination()
        {
            // Read from the operation combo.
            string operation = selectedOperation();

            // Folder destinations use a folder dialog starting at the current destination, or at
            // the source when the destination is empty.
            if (Txt.Operations.HasFolderDestination(operation))
            {
                // Folder dialog.
                FolderBrowserDialog destinationFolderDialog = new FolderBrowserDialog();
                // The preset is set in a try, since the text may not be a usable path.
                try
                {
                    // Falls back to the source.
                    destinationFolderDialog.SelectedPath = !string.IsNullOrEmpty(textBoxDestinationPath.Text) ? textBoxDestinationPath.Text : textBoxSourcePath.Text;
                }
                catch
                {
                }
                // Dialog description.
                destinationFolderDialog.Description = "Select the destination folder of the containers";

                // Cancelled: nothing changes.
                if (destinationFolderDialog.ShowDialog() != DialogResult.OK) return;

                // Marks the destination as user-set.
                textBoxDestinationPath.Text = destinationFolderDialog.SelectedPath;
                // Done.
                return;
            }

            // Container destinations use a save dialog.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // The presets are set in a try, since the text may not be a usable path.
            try
            {
                // The current destination, or the source when empty.
                string currentPath = !string.IsNullOrEmpty(textBoxDestinationPath.Text) ? textBoxDestinationPath.Text : textBoxSourcePath.Text;
                // Starts in the folder of that path.
                if (!string.IsNullOrEmpty(currentPath)) saveFileDialog.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(currentPath));
                // Suggests that name with the selected extension, e.g. C:\docs\report.pdf gives
                // report.asice in C:\docs.
                if (!string.IsNullOrEmpty(currentPath)) saveFileDialog.FileName = Path.GetFileNameWithoutExtension(currentPath) + selectedContainerExtension();
            }
            catch
            {
            }
            // Adds the selected extension when the user omits it.
            saveFileDialog.AddExtension = true;
            // The selected extension.
            saveFileDialog.DefaultExt = selectedContainerExtension();
            // Container filter from Txt.
            saveFileDialog.Filter = Txt.ContainerFileFilter;
            // No prompt here; verifyDestinationContainer asks before an existing container is
            // replaced.
            saveFileDialog.OverwritePrompt = false;
            // Dialog title.
            saveFileDialog.Title = "Save the container";

            // Cancelled: nothing changes.
            if (saveFileDialog.ShowDialog() != DialogResult.OK) return;

            // Marks the destination as user-set.
            textBoxDestinationPath.Text = saveFileDialog.FileName;
        }

        /// <summary>
        /// Opens the given paths (dropped on the form or given when the form starts): one folder becomes the
        /// source folder, one container becomes the source container, other files are added to the list.
        /// </summary>
        void selectInputPaths(string[] paths)
        {
            // Nothing to open.
            if (paths == null || paths.Length == 0) return;

            // Rewrites the caller's array in place with absolute paths.
            for (int i = 0; i < paths.Length; i++) paths[i] = Path.GetFullPath(paths[i]);
            // Read before any switch below, so the checks use the operation that was selected.
            string operation = selectedOperation();

            // One folder: switches to SignFolder unless the operation already takes a folder
            // source.
            if (paths.Length == 1 && Directory.Exists(paths[0]))
            {
                // The switch runs the operation handler, which clears the source and destination
                // before setSourcePath fills them.
                if (!Txt.Operations.HasFolderSource(operation)) comboBoxOperation.SelectedIndex = Array.IndexOf(Txt.Operations.Ids, "SignFolder");
                // Fills source, destination and summary.
                setSourcePath(paths[0]);
                // Done.
                return;
            }

            // One container: switches to CoSign unless the operation already takes a container.
            // With SignFiles and files already listed, it falls through and is added to the list
            // instead.
            if (paths.Length == 1 && File.Exists(paths[0]) && Txt.ContainerExtensions.IsContainer(paths[0]))
            {
                // A non-empty SignFiles list keeps the container as a file to sign.
                if (operation != "SignFiles" || listViewFiles.Items.Count == 0)
                {
                    // The switch clears source and destination first.
                    if (!Txt.Operations.HasContainerSource(operation)) comboBoxOperation.SelectedIndex = Array.IndexOf(Txt.Operations.Ids, "CoSign");
                    // Fills source, destination and summary.
                    setSourcePath(paths[0]);
                    // Done.
                    return;
                }
            }

            // Every remaining case keeps only existing files; folders among several paths are
            // ignored.
            List<string> filePaths = new List<string>();
            // Each path is checked.
            foreach (string path in paths)
            {
                // Only existing files are kept.
                if (File.Exists(path)) filePaths.Add(path);
            }

            // Nothing to add.
            if (filePaths.Count == 0) return;

            // Switches to SignFiles when needed; the list itself is not cleared, so new files join
            // any already listed.
            if (operation != "SignFiles") comboBoxOperation.SelectedIndex = Array.IndexOf(Txt.Operations.Ids, "SignFiles");
            // Adds them, skipping duplicates.
            addFilesToSign(filePaths);
        }

        /// <summary>
        /// Verifies the registration of the program and shows its state on the title of the form.
        /// </summary>
        /// <returns>True when the program can be used.</returns>
        bool checkRegistration()
        {
            // Any failure is rethrown with a prefix.
            try
            {
                // Becomes false only in the expired branch.
                bool canRegister = true;

                // The constant shortcut marks the copy as registered without creating a
                // Registration.
                if (Registration._IS_DEFAULT_REGISTERED_)
                {
                    // Title only; the purchase controls keep their state.
                    this.Text = "ASiC Signer - Registered version";
                    // Returns true.
                    return canRegister;
                }

                // Registration is built from the application's product name and version.
                Registration registration = new Registration(Application.ProductName, Application.ProductVersion);
                // Registered copies hide the three purchase controls.
                if (registration.IsRegistered)
                {
                    // Hidden.
                    linkLabelBuy.Visible = false;
                    // Hidden.
                    buttonRegister.Visible = false;
                    // Hidden.
                    registerNowToolStripMenuItem.Visible = false;

                    // The title shows the registered name when it is not blank.
                    if (!string.IsNullOrEmpty(registration.RegisteredTo.Trim())) this.Text = "ASiC Signer - Registered to " + registration.RegisteredTo;
                    else this.Text = "ASiC Signer - Registered version";
                }
                else
                {
                    // Unregistered copies show the purchase controls.
                    linkLabelBuy.Visible = true;
                    // Shown.
                    buttonRegister.Visible = true;
                    // Shown.
                    registerNowToolStripMenuItem.Visible = true;

                    // Days is truncated, e.g. 2 days and 20 hours left shows "Expires in 2 days".
                    if (registration.GetExpirationDate() > DateTime.Now)
                    {
                        // Title shows the days left.
                        this.Text = "ASiC Signer - Expires in " + (registration.GetExpirationDate() - DateTime.Now).Days + " days";
                    }
                    else
                    {
                        // After expiration the title shows the date and the method returns false.
                        this.Text = "ASiC Signer - Expired on " + registration.GetExpirationDate().ToShortDateString();
                        // The only false result.
                        canRegister = false;
                    }
                }

                // True unless the expired branch ran.
                return canRegister;
            }
            catch (Exception err)
            {
                // Every failure gets a prefix.
                throw new Exception("Registration error: " + err.Message);
            }
        }

        /// <summary>
        /// Sets the status text and repaints the strip at once, since the UI thread stays busy with
        /// the operation that follows.
        /// </summary>
        void showMessageOnToolsStrip(string message)
        {
            // Status text.
            toolStripStatusLabel.Text = message;
            // Immediate repaint.
            statusStrip.Refresh();
        }

        /// <summary>
        /// Disables the controls of the form, except the status strip, while the operation runs.
        /// </summary>
        void setSigningInProgress(bool inProgress)
        {
            // Also guards re-entry into the Sign handler and turns a close request into a cancel
            // request.
            isSigning = inProgress;
            // Drops are refused during a run.
            this.AllowDrop = !inProgress;

            // Every top-level control, including the menu strip, is disabled except the status
            // strip, which holds the Cancel button.
            foreach (Control control in this.Controls)
            {
                // The status strip stays enabled.
                if (control == statusStrip) continue;
                // Disabled during a run, re-enabled after.
                control.Enabled = !inProgress;
            }
        }

        /// <summary>
        /// The viewer is looked for only next to this executable; null when it is not there.
        /// </summary>
        static string getViewerPath()
        {
            // Txt.ViewerExecutable in the executable's folder.
            string viewerPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), Txt.ViewerExecutable);
            // Missing: null.
            if (!File.Exists(viewerPath)) return null;

            // Existing path.
            return viewerPath;
        }

        /// <summary>
        /// Opens ASiC Viewer, with the container when a container is given. ASiC Viewer must be on the same folder.
        /// </summary>
        static void openInViewer(string container)
        {
            // Looked up next to this executable.
            string viewerPath = getViewerPath();
            // A missing viewer throws, and callers show the message.
            if (viewerPath == null) throw new Exception("ASiC Viewer is not installed in the folder of ASiC Signer.");

            // Without a container the viewer starts empty.
            if (string.IsNullOrEmpty(container))
                Process.Start(viewerPath);
            else
                Process.Start(viewerPath, "\"" + container + "\"");
        }

        /// <summary>
        /// Shows the result of a signing with one container, offering to open it in ASiC Viewer.
        /// </summary>
        void showContainerResult(string message, string container)
        {
            // The status bar reports the end before the message box blocks.
            showMessageOnToolsStrip("Operation finished.");

            // Without the viewer, only the result is shown.
            if (getViewerPath() == null)
            {
                // Information box with the container path.
                MessageBox.Show(message + "\r\n\r\n" + container, Txt.MsgBox.information, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Done.
                return;
            }

            // With the viewer, the user is asked whether to open the result.
            DialogResult response = MessageBox.Show(message + "\r\n\r\n" + container + "\r\n\r\nWould you like to open it in ASiC Viewer?", Txt.MsgBox.information, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
            // Only a Yes opens it.
            if (response == DialogResult.Yes)
            {
                // A viewer failure gets its own error box and does not hide that the operation
                // succeeded.
                try
                {
                    // Opens the result.
                    openInViewer(container);
                }
                catch (Exception err)
                {
                    // Viewer errors only.
                    MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Shows the result of a signing over many containers.
        /// </summary>
        void showFolderSummary(int totalFiles, int processedFiles, int skippedFiles, List<string> errors, string processedDescription)
        {
            // e.g. 7 of 10 containers were co-signed.
            string message = processedFiles + " of " + totalFiles + " " + processedDescription + ".";
            // Skipped containers come only from ExtendFolder, through NoArchiveTimestampException.
            if (skippedFiles > 0) message += "\r\n" + skippedFiles + " container(s) without XAdES-B-LTA signatures were skipped.";

            // Becomes a warning on cancel or errors.
            MessageBoxIcon icon = MessageBoxIcon.Information;
            // Overridden below on cancel or errors.
            toolStripStatusLabel.Text = "Operation finished.";

            // A cancel is mentioned first in the message.
            if (isCanceled)
            {
                // Prefix.
                message = "Operation was cancelled by the user. " + message;
                // Warning icon.
                icon = MessageBoxIcon.Warning;
                // Status text.
                toolStripStatusLabel.Text = "Operation was cancelled.";
            }

            if (errors.Count > 0)
            {
                // At most the first 10 errors are listed, e.g. 13 errors show 10 lines followed by
                // "...".
                message += "\r\n\r\nErrors (" + errors.Count + "):\r\n" + string.Join("\r\n", errors.GetRange(0, Math.Min(errors.Count, 10)).ToArray());
                // More than 10: an ellipsis.
                if (errors.Count > 10) message += "\r\n...";
                // Points to the log file path.
                message += "\r\n\r\nAll the errors were saved on the file: " + Path.Combine(Application.UserAppDataPath, "errorlog.txt");
                // Warning icon.
                icon = MessageBoxIcon.Warning;
                // Errors win over cancellation in the status text, since this runs last.
                toolStripStatusLabel.Text = "Operation finished with errors.";
            }

            // The caption follows the icon.
            MessageBox.Show(message, icon == MessageBoxIcon.Information ? Txt.MsgBox.information : Txt.MsgBox.warning, MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// Runs one of the single-container operations; its errors are logged and shown here, so
        /// they do not reach the Sign handler's catch.
        /// </summary>
        void runSingleOperation(ContainerSigner signer, Settings settings, string operation)
        {
            // Trimmed as in verifyOperationConfiguration.
            string source = textBoxSourcePath.Text.Trim();
            // Trimmed the same way.
            string destination = textBoxDestinationPath.Text.Trim();
            // In place, the result is written over the source container.
            if (Txt.Operations.CanUpdateInPlace(operation) && checkBoxUpdateInPlace.Checked) destination = source;

            // Used in the failure log: the file count for SignFiles, the source path otherwise.
            string sourceDescription = operation == "SignFiles" ? listViewFiles.Items.Count + " file(s)" : source;

            // Errors are logged and shown below.
            try
            {
                // Each case matches an operation id.
                switch (operation)
                {
                    // One container from the listed files.
                    case "SignFiles":
                        // Status message names the time stamp when the level uses one.
                        showMessageOnToolsStrip(signingMessage(settings));
                        // The list is read again here, so it reflects the files as they are now.
                        signer.CreateContainer(getFilesToSign(), destination);
                        // Logs the signed files and the container.
                        Helper.WriteLog("The files " + string.Join(", ", getFilesToSign().ToArray()) + " were signed (" + settings.SignatureFormat + ") in the container " + destination, false);
                        // Offers to open the result.
                        showContainerResult("The container was signed successfully (" + listViewFiles.Items.Count + " file(s)):", destination);
                        // Done.
                        break;

                    // One container from the folder.
                    case "SignFolder":
                        // Same status message as SignFiles.
                        showMessageOnToolsStrip(signingMessage(settings));
                        // The signer returns how many files it put in the container.
                        int signedFiles = signer.CreateContainerFromFolder(source, destination);
                        // Logs the folder and the count.
                        Helper.WriteLog("The folder " + source + " (" + signedFiles + " files) was signed (" + settings.SignatureFormat + ") in the container " + destination, false);
                        // Offers to open the result.
                        showContainerResult("The container was signed successfully (" + signedFiles + " file(s) of the folder):", destination);
                        // Done.
                        break;

                    // Adds a signature to one container.
                    case "CoSign":
                        // Status message.
                        showMessageOnToolsStrip("Verifying the container and adding the signature.");
                        // Writes the co-signed container to the destination.
                        signer.CoSignContainer(source, destination);
                        // Logs source and result.
                        Helper.WriteLog("The container " + source + " was co-signed (" + settings.SignatureFormat + ") and the resulting container is " + destination, false);
                        // Offers to open the result.
                        showContainerResult("The signature was added to the container:", destination);
                        // Done.
                        break;

                    // Adds an archive time-stamp to one container.
                    case "Extend":
                        // Status message.
                        showMessageOnToolsStrip("Adding the archive time-stamp.");
                        // Writes the extended container to the destination.
                        signer.ExtendContainer(source, destination);
                        // Logs source and result.
                        Helper.WriteLog("An archive time-stamp was added to the container " + source + " and the resulting container is " + destination, false);
                        // Offers to open the result.
                        showContainerResult("The archive time-stamp was added to the container:", destination);
                        // Done.
                        break;
                }
            }
            catch (Exception err)
            {
                // true marks the log entry as an error.
                Helper.WriteLog("The operation " + operation + " on " + sourceDescription + " failed. The error message is: " + err.Message, true);
                // Status text.
                showMessageOnToolsStrip("An error has occured.");
                // Error box.
                MessageBox.Show("An error has occured: " + err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Status text during signing.
        /// </summary>
        static string signingMessage(Settings settings)
        {
            // Mentions the time stamp only for levels that use one.
            if (Txt.SignatureFormats.UsesTimeStamp(settings.SignatureFormat))
                return "Applying the digital signature and the time stamp.";

            // Plain wording.
            return "Applying the digital signature.";
        }

        /// <summary>
        /// Runs the operation for every file or container of the source folder: signing each file, co-signing, or adding the
        /// archive time-stamp to each container (the containers without XAdES-B-LTA signatures are skipped).
        /// </summary>
        void runFolderOperation(ContainerSigner signer, Settings settings, string operation)
        {
            // Trimmed as in verifyOperationConfiguration.
            string source = textBoxSourcePath.Text.Trim();
            // In place, outputs go back into the source folder under the same names, replacing
            // each container.
            string destination = (checkBoxUpdateInPlace.Visible && checkBoxUpdateInPlace.Checked) ? source : textBoxDestinationPath.Text.Trim();

            // SignEachFile takes files; the other folder operations take containers.
            FileInfo[] files = operation == "SignEachFile" ? Helper.GetFilesToSignEach(source) : Helper.GetContainerFiles(source);
            // One output name per input, by index.
            string[] outputNames = new string[files.Length];
            // SignEachFile derives container names from the files.
            if (operation == "SignEachFile")
            {
                // Uses the extension saved in settings, the same helper
                // verifyOperationConfiguration used for its overwrite check.
                outputNames = Helper.GetEachContainerNames(files, settings.ContainerExtension);
            }
            else
            {
                // Containers keep their own names.
                for (int i = 0; i < files.Length; i++) outputNames[i] = files[i].Name;
            }

            // Reset so a cancel from an earlier run does not stop this one.
            isCanceled = false;
            // Maximum is count + 1 because the value starts at 1 and is raised before each file,
            // e.g. 3 files give values 2, 3 and 4, with 4 as the maximum.
            toolStripProgressBarSign.Maximum = files.Length + 1;
            // Shown during the run.
            toolStripProgressBarSign.Visible = true;
            // Shown during the run.
            toolStripButtonCancel.Visible = true;
            // Drives both the label and the bar.
            int progress = 1;
            // Succeeded inputs.
            int processed = 0;
            // Containers without XAdES-B-LTA signatures.
            int skipped = 0;
            // One line per failed input.
            List<string> errors = new List<string>();

            // Inputs are processed in array order.
            for (int i = 0; i < files.Length; i++)
            {
                // Current input.
                FileInfo file = files[i];
                // Lets pending clicks on Cancel and close requests run, so isCanceled can change
                // between files.
                Application.DoEvents();
                // A cancel stops before the next file; finished outputs stay.
                if (isCanceled) break;

                // Label shows the number before the increment, the bar the number after.
                toolStripStatusLabel.Text = "Progress: file " + (progress++) + " of " + files.Length;
                // Bar value after the increment.
                toolStripProgressBarSign.Value = progress;
                // Repaints the strip.
                statusStrip.Refresh();

                // Output name with the same index.
                string outputPath = Path.Combine(destination, outputNames[i]);
                // One file's failure does not stop the loop, except for the case below.
                try
                {
                    // Each case matches an operation id.
                    switch (operation)
                    {
                        // One container per file.
                        case "SignEachFile":
                            // One file in its own container.
                            signer.CreateContainer(new string[] { file.FullName }, outputPath);
                            // Log entry.
                            Helper.WriteLog("The file " + file.FullName + " was signed (" + settings.SignatureFormat + ") in the container " + outputPath, false);
                            // Done.
                            break;
                        // Co-signs each container.
                        case "CoSignFolder":
                            // Writes the co-signed result.
                            signer.CoSignContainer(file.FullName, outputPath);
                            // Log entry.
                            Helper.WriteLog("The container " + file.FullName + " was co-signed (" + settings.SignatureFormat + ") and the resulting container is " + outputPath, false);
                            // Done.
                            break;
                        // Extends each container.
                        case "ExtendFolder":
                            // Writes the extended result.
                            signer.ExtendContainer(file.FullName, outputPath);
                            // Log entry.
                            Helper.WriteLog("An archive time-stamp was added to the container " + file.FullName + " and the resulting container is " + outputPath, false);
                            // Done.
                            break;
                    }
                    // Counted only when no exception was thrown.
                    processed++;
                }
                catch (NoArchiveTimestampException)
                {
                    // Counted as skipped, not as an error.
                    skipped++;
                }
                catch (Exception err)
                {
                    // Recorded for the summary.
                    errors.Add(file.Name + ": " + err.Message);
                    // true marks the log entry as an error.
                    Helper.WriteLog("The operation " + operation + " on the file " + file.FullName + " failed. The error message is: " + err.Message, true);
                    // The loop stops when Helper.IsPinRejected reports so for these settings,
                    // instead of trying the remaining files.
                    if (Helper.IsPinRejected(settings)) break;
                }
            }

            // Verb phrase for the summary, by operation.
            string processedDescription = operation == "SignEachFile" ? "files were signed" : operation == "CoSignFolder" ? "containers were co-signed" : "containers were extended with an archive time-stamp";
            // Shows counts, skips, cancellation and errors.
            showFolderSummary(files.Length, processed, skipped, errors, processedDescription);
        }

        /// <summary>
        /// Shared with the Run the Operation menu item. It validates first, saves the settings the
        /// signer uses, and only then disables the form and runs.
        /// </summary>
        void buttonApplyDigitalSignature_Click(object sender, EventArgs e)
        {
            // Guards against a second start during a run.
            if (isSigning) return;

            // Set by saveConfiguration below.
            Settings settings = null;
            // Read once and used for the whole run.
            string operation = selectedOperation();

            // Failures during the checks are shown as warnings and stop the run.
            try
            {
                // An expired copy offers the product page and stops.
                if (!checkRegistration())
                {
                    // Opens the page on Yes.
                    if (MessageBox.Show(Txt.MsgBox.purchaseRegisteredVersion, Txt.MsgBox.registration, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        Process.Start(Txt.productWebPage);

                    // Stops after the prompt.
                    return;
                }

                // May open the certificate dialog, which saves and reloads the configuration.
                verifyConfiguration();
                // The signer is built from these saved settings, so everything chosen on the form
                // is written first.
                settings = saveConfiguration();

                // Still no certificate after the dialog: the run stops without a message.
                if (Txt.Operations.RequiresCertificate(operation) && !digitalCertificateIsAvailable) return;
            }
            catch (Exception err)
            {
                // Validation messages and declined confirmations are shown as warnings.
                MessageBox.Show(err.Message, Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Stops the run.
                return;
            }

            // From here on the finally block always re-enables the form.
            setSigningInProgress(true);
            // Wait cursor during the run.
            this.Cursor = Cursors.WaitCursor;

            // Signer failures are shown below.
            try
            {
                // The signer is disposed when the using block ends; false means it is built
                // without a certificate.
                using (ContainerSigner signer = Helper.BuildContainerSigner(settings, Txt.Operations.RequiresCertificate(operation)))
                {
                    // Folder destinations process many inputs; the rest write one container.
                    if (Txt.Operations.HasFolderDestination(operation))
                        runFolderOperation(signer, settings, operation);
                    else
                        runSingleOperation(signer, settings, operation);
                }
            }
            catch (Exception err)
            {
                // Reached by failures outside the two run methods, e.g. building the signer.
                showMessageOnToolsStrip("An error has occured.");
                // Error box.
                MessageBox.Show("An error has occured: " + err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Hidden again.
                toolStripProgressBarSign.Visible = false;
                // Hidden again.
                toolStripButtonCancel.Visible = false;
                // Normal cursor.
                this.Cursor = Cursors.Arrow;
                // Re-enables the form and clears isSigning.
                setSigningInProgress(false);
                // Restores the enabled state interfaceCheck decides, since setSigningInProgress
                // enabled every top-level control.
                interfaceCheck();
            }
        }

        #endregion
    }
}
