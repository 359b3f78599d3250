/*
 * Dialog in which the user picks the signing certificate, either from a Windows certificate store
 * (the current user's or the local machine's) or from a PFX/P12 file, and sets how revocation data
 * is gathered; the choice is kept in the shared configuration file. On load, setInitialValues
 * selects the first store, which fills signingCerts through the store combo's SelectedIndexChanged
 * handler, and only then does loadConfiguration look up the saved thumbprint in that list. The
 * certificate combo always starts with a 'no selection' item, so list position i maps to combo
 * index i + 1 throughout. Changing the selection clears or restores the saved PIN, refreshes the
 * information label and may warn about an unusable certificate. OK checks the choice in
 * verifyConfiguration before saveConfiguration writes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace ASiCSigner
{
    public partial class FrmCertificates : Form
    {
        // Thumbprint of the certificate already warned about, so that the reselection
        // of the same certificate does not warn twice (see warnIfCertificateNotValid)
        private string lastWarnedThumbprint;
        // Thumbprint of the certificate selected in the Windows certificate list, used to detect
        // a different (e.g. later loaded) certificate and clear the entered PIN with it
        private string selectedThumbprint;

        /// <summary>
        /// Signing certificates read from the chosen store, in combo order minus the leading 'no
        /// selection' item; showCertificatesFromStore replaces the whole list on every read.
        /// </summary>
        private List<X509Certificate2> signingCerts = new List<X509Certificate2>();

        public FrmCertificates()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Fills the store and revocation combos with their first items. Setting the store index
        /// raises comboBoxCertificateStore_SelectedIndexChanged, which loads the certificate list
        /// that loadConfiguration searches afterwards.
        /// </summary>
        private void setInitialValues()
        {
            try
            {
                comboBoxCertificateStore.SelectedIndex = 0;
                comboBoxRevocationData.Items.Clear();
                // The names shown here are matched by position with Txt.RevocationData.Ids when
                // saving, so both must stay in the same order.
                comboBoxRevocationData.Items.AddRange(Txt.RevocationData.Names);
                comboBoxRevocationData.SelectedIndex = 0;

            }
            catch
            {
            }
        }
        private void interfaceCheck()
        {
            try
            {
                // Only the group of the checked source accepts input; the other is greyed out but
                // keeps its values.
                groupBoxWindowsCertificateStore.Enabled = radioButtonWindowsCertificateStore.Checked;
                groupBoxPFXCertificate.Enabled = radioButtonPFXCertificate.Checked;
                // The PIN box is enabled only if the checkBox is checked and the token is inserted
                // (the checkBox itself is enabled only when a certificate of a token is selected)
                textBoxSmartCardPIN.Enabled = checkBoxSmartCardPIN.Checked && checkBoxSmartCardPIN.Enabled;

            }
            catch
            {
            }
        }

        /// <summary>
        /// Throws with a readable message when the current choice cannot sign: no certificate
        /// selected, PIN box empty while saving the PIN is on, no private key, or a validity error
        /// from Helper. Every error is rethrown with only its message, which buttonOK_Click and the
        /// PFX Details button show to the user.
        /// </summary>
        private void verifyConfiguration()
        {
            try
            {
                if (radioButtonWindowsCertificateStore.Checked)
                {
                    // Index 0 is the 'no selection' item and -1 is an empty combo; both are
                    // rejected here, which also keeps the SelectedIndex - 1 lookups below and in
                    // saveConfiguration within signingCerts.
                    if (comboBoxCertificates.SelectedIndex <= 0)
                    {
                        throw new Exception("Select a digital certificate from the list. A certificate on a token or smart card is shown when the token is inserted.");
                    }
                    if (checkBoxSmartCardPIN.Enabled && checkBoxSmartCardPIN.Checked && string.IsNullOrEmpty(textBoxSmartCardPIN.Text))
                    {
                        throw new Exception("Enter the PIN to save, or uncheck 'Save the PIN'.");
                    }
                    if (!signingCerts[comboBoxCertificates.SelectedIndex - 1].HasPrivateKey)
                    {
                        throw new Exception("The private key of the selected certificate cannot be found. The certificate cannot be used for digital signature operations.");
                    }
                    // A certificate that is not valid cannot be used to sign
                    string validityError = Helper.GetCertificateValidityError(signingCerts[comboBoxCertificates.SelectedIndex - 1]);
                    if (validityError != null)
                    {
                        throw new Exception(validityError + " Select a valid certificate.");
                    }
                }
                if (radioButtonPFXCertificate.Checked)
                {
                    if (string.IsNullOrEmpty(textBoxPFXFile.Text))
                    {
                        throw new Exception("Select the PFX certificate file.");
                    }
                    if (!File.Exists(textBoxPFXFile.Text))
                    {
                        throw new Exception("PFX certificate file not exists.");
                    }
                    X509Certificate2 pfxCertificate = null;
                    try
                    {
                        // The PFX is loaded only to check it; the using block below disposes it,
                        // and saveConfiguration stores just the path and password.
                        pfxCertificate = SignLib.Certificates.DigitalCertificate.LoadCertificate(File.ReadAllBytes(textBoxPFXFile.Text), textBoxPFXPassword.Text);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error obtaining the certificate from the PFX file. Probably PFX password is not correct or the PFX file is invalid: " + ex.Message);
                    }
                    // If LoadCertificate returned without throwing, pfxCertificate is the loaded
                    // certificate here; a load failure has already left the method through the
                    // catch above.
                    using (pfxCertificate)
                    {
                        if (!pfxCertificate.HasPrivateKey)
                        {
                            throw new Exception("The private key of the selected certificate cannot be found. The certificate cannot be used for digital signature operations.");
                        }
                        string validityError = Helper.GetCertificateValidityError(pfxCertificate);
                        if (validityError != null)
                        {
                            throw new Exception(validityError + " Select a valid certificate.");
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Reads the configuration file first and changes only this dialog's fields, so the order
        /// read, set, save keeps every other setting intact. It must follow verifyConfiguration,
        /// which guarantees a selected certificate for the Windows store branch.
        /// </summary>
        private void saveConfiguration()
        {
            try
            {
                Settings i_configuration = new Settings(Txt.defaultConfigurationFile);
                // Preserve the settings written by other dialogs
                i_configuration.ReadConfiguration();

                if (radioButtonWindowsCertificateStore.Checked)
                {
                    i_configuration.UseCertificatesFromMicrosoftStore = true;
                    i_configuration.CertificateStore = comboBoxCertificateStore.Text;
                    // Both the thumbprint and the subject's simple name are saved;
                    // loadConfiguration reselects the certificate by the thumbprint alone.
                    i_configuration.MicrosoftStoreDigitalCertificateThumbprint = signingCerts[comboBoxCertificates.SelectedIndex - 1].Thumbprint;
                    i_configuration.MicrosoftStoreDigitalCertificateName = signingCerts[comboBoxCertificates.SelectedIndex - 1].GetNameInfo(X509NameType.SimpleName, false);
                    i_configuration.UseSmartCardPIN = checkBoxSmartCardPIN.Checked;
                    // A PIN typed and then left unsaved is not written to the configuration
                    i_configuration.SmartCardPIN = checkBoxSmartCardPIN.Checked ? textBoxSmartCardPIN.Text : String.Empty;
                }
                if (radioButtonPFXCertificate.Checked)
                {
                    i_configuration.UseCertificatesFromMicrosoftStore = false;
                    i_configuration.PFXFileDigitalCertificatePath = textBoxPFXFile.Text;
                    i_configuration.PFXDigitalCertificatePassword = textBoxPFXPassword.Text;
                }

                // The combo index picks the matching id; for example the third name in the list
                // saves Txt.RevocationData.Ids[2].
                i_configuration.RevocationDataType = Txt.RevocationData.Ids[comboBoxRevocationData.SelectedIndex];
                i_configuration.RevocationDataSize = numericUpDownRevocationData.Value;

                i_configuration.SaveConfiguration();
            }
            catch (Exception ex)
            {
                throw new Exception("Error on saving configuration: " + ex.Message);
            }

        }
        /// <summary>
        /// Applies the saved settings to the controls; it needs signingCerts already filled, which
        /// is why the load handler calls setInitialValues first. Any error is rethrown with an
        /// 'Error on reading configuration' prefix.
        /// </summary>
        private void loadConfiguration()
        {
            try
            {
                Settings i_configuration = new Settings(Txt.defaultConfigurationFile);
                i_configuration.ReadConfiguration();
                comboBoxRevocationData.SelectedIndex = Txt.RevocationData.IndexOf(i_configuration.RevocationDataType);
                // Clamps the saved size into the control's 10 to 1000000 range before assigning,
                // since NumericUpDown rejects values outside it: a saved 5 becomes 10 and 2000000
                // becomes 1000000.
                numericUpDownRevocationData.Value = Math.Min(Math.Max(i_configuration.RevocationDataSize, numericUpDownRevocationData.Minimum), numericUpDownRevocationData.Maximum);

                if (i_configuration.UseCertificatesFromMicrosoftStore)
                {

                    radioButtonWindowsCertificateStore.Checked = i_configuration.UseCertificatesFromMicrosoftStore;
                    // If this differs from the current store, the store combo's handler reloads
                    // signingCerts before the thumbprint search below.
                    comboBoxCertificateStore.Text = i_configuration.CertificateStore;

                    if (!string.IsNullOrEmpty(i_configuration.MicrosoftStoreDigitalCertificateThumbprint))
                    {
                        bool certificateFound = false;
                        // The loop does not stop at a match, so if two entries share the
                        // thumbprint the later one stays selected.
                        for (int i = 0; i < signingCerts.Count; i++)
                        {
                            if (signingCerts[i].Thumbprint == i_configuration.MicrosoftStoreDigitalCertificateThumbprint)
                            {
                                // The item 0 is 'no selection': the thumbprint index starts from item 1
                                comboBoxCertificates.SelectedIndex = i + 1;
                                certificateFound = true;
                            }
                        }

                        //If the current certificate is not found, choose the <no certificate selected> option.
                        if (!certificateFound)
                        {
                            comboBoxCertificates.SelectedIndex = 0;
                        }
                    }
                    // Set after the selection, because selecting a certificate can clear the PIN
                    // fields through clearSmartCardPinOnCertificateChange;
                    // updatePinControls(false) then unchecks them again if the certificate is not
                    // on a token.
                    checkBoxSmartCardPIN.Checked = i_configuration.UseSmartCardPIN;
                    textBoxSmartCardPIN.Text = i_configuration.SmartCardPIN;
                    updatePinControls(false);
                }
                if (!i_configuration.UseCertificatesFromMicrosoftStore)
                {
                    // Checking this radio raises the CheckedChanged handler, which enables the PFX
                    // group and shows its information before the path below is set;
                    // showPFXCertificateInfo is called again once the path and password are in
                    // place.
                    radioButtonPFXCertificate.Checked = true;
                    textBoxPFXFile.Text = i_configuration.PFXFileDigitalCertificatePath;
                    textBoxPFXPassword.Text = i_configuration.PFXDigitalCertificatePassword;
                    showPFXCertificateInfo();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error on reading configuration: " + ex.Message);
            }

        }

        // Enables the save PIN option only for the certificates on a token or a smart card
        private void updatePinControls(bool clearPin)
        {
            // clearPin forces the PIN fields empty; otherwise they are kept only for a token
            // certificate. Every caller in this dialog passes false, relying on
            // clearSmartCardPinOnCertificateChange for clearing on a new selection.
            try
            {
                // The && chain stops at the index test, so signingCerts is never indexed for the
                // 'no selection' item or an empty combo.
                bool onToken = radioButtonWindowsCertificateStore.Checked &&
                               comboBoxCertificates.SelectedIndex > 0 &&
                               Helper.IsKeyOnToken(signingCerts[comboBoxCertificates.SelectedIndex - 1]);
                if (clearPin || !onToken)
                {
                    checkBoxSmartCardPIN.Checked = false;
                    textBoxSmartCardPIN.Clear();
                }
                checkBoxSmartCardPIN.Enabled = onToken;
                textBoxSmartCardPIN.Enabled = onToken && checkBoxSmartCardPIN.Checked;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Builds the text for the information label: subject, issuer, expiry date with Helper's
        /// markers, storage and, when present, a usage warning. A null certificate (an unreadable
        /// PFX) throws inside the try and yields the 'not available' text instead.
        /// </summary>
        private string getCertificateInfo(X509Certificate2 cert)
        {
            try
            {
                // The provider is shown only for the certificates in the Windows Certificate Store
                string keyProvider = Helper.GetKeyProviderName(cert);
                // The PFX path is passed only when the PFX source is chosen, so Helper can
                // describe a file location instead of a store.
                string storage = Helper.GetCertificateStorageDescription(cert, radioButtonPFXCertificate.Checked ? textBoxPFXFile.Text : null);
                if (!radioButtonPFXCertificate.Checked && !String.IsNullOrEmpty(keyProvider))
                {
                    storage = storage + " (" + keyProvider + ")";
                }
                // GetNameInfo with false reads the subject name and with true the issuer name.
                string i_info = "Issued to: " + cert.GetNameInfo(X509NameType.SimpleName, false) + Helper.GetQualifiedCertificateMarker(cert) +
                                "\r\nIssued by: " + cert.GetNameInfo(X509NameType.SimpleName, true) + ", valid until " + cert.NotAfter.ToShortDateString() + Helper.GetCertificateValidityMarker(cert) +
                                "\r\nStored " + storage;
                // A certificate that cannot be used to sign is shown with a warning
                string usageWarning = Helper.GetCertificateUsageWarning(cert);
                if (usageWarning != null)
                {
                    i_info = i_info + "\r\nWarning: " + usageWarning;
                }
                return i_info;
            }
            catch 
            {
                return Txt.DigitalCertificates.certificateInfoIsNotAvailable;
            }
        }

        // Warns when the selected certificate (Windows store or PFX file) cannot be used to sign.
        // A message is shown only once per distinct certificate (the reselection of the same one
        // does not warn again), unless alwaysWarn is set.
        private void warnIfCertificateNotValid(X509Certificate2 cert, bool alwaysWarn)
        {
            // A null certificate, as given for an unreadable PFX, produces no warning here; the
            // information label already shows that nothing could be read.
            if (cert == null)
            {
                return;
            }
            string error = Helper.GetCertificateValidityError(cert);
            if (error == null)
            {
                // A valid certificate resets the memory, so picking an invalid one afterwards
                // warns again even if it was warned about before.
                lastWarnedThumbprint = null;
                return;
            }
            // Example: leaving the PFX text boxes twice with the same expired file warns once,
            // since the second call has alwaysWarn false and a matching thumbprint; picking it
            // again through the file dialog passes true and warns again.
            if (!alwaysWarn && cert.Thumbprint == lastWarnedThumbprint)
            {
                return;
            }
            lastWarnedThumbprint = cert.Thumbprint;
            MessageBox.Show(error + " Select a valid certificate.", Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        /// <summary>
        /// Rereads the signing certificates of the named store and refills the combo, keeping the
        /// current selection and PIN settings when that certificate is still present. Any name
        /// other than "Current User" opens the local machine store.
        /// </summary>
        private void showCertificatesFromStore(string loadStore)
        {
            try
            {
                StoreLocation certStoreLocation = loadStore == "Current User" ? StoreLocation.CurrentUser : StoreLocation.LocalMachine;
                // Reading the certificates again (Refresh, the combo box is also cleared and refilled)
                // must not deselect the just selected certificate nor the other PIN settings
                string previousThumbprint = comboBoxCertificates.SelectedIndex > 0 && comboBoxCertificates.SelectedIndex <= signingCerts.Count
                                              ? signingCerts[comboBoxCertificates.SelectedIndex - 1].Thumbprint : null;
                // The PIN state is captured before the combo is cleared, because the selection
                // changes made while refilling can run clearSmartCardPinOnCertificateChange and
                // wipe it.
                bool previousPinChecked = checkBoxSmartCardPIN.Checked;
                string previousPin = textBoxSmartCardPIN.Text;
                // The result replaces signingCerts before the combo is rebuilt, so the index
                // mapping holds for the new items.
                signingCerts = Helper.GetSigningCertificates(certStoreLocation, true);
                comboBoxCertificates.Items.Clear();
                comboBoxCertificates.Items.Add("<No certificate selected>");
                foreach (X509Certificate2 cert in signingCerts)
                {
                    comboBoxCertificates.Items.Add(Helper.GetCertificateListItem(cert));
                }

                // Widen the dropdown list so the longest item is visible completely
                int dropDownWidth = comboBoxCertificates.Width;
                foreach (object item in comboBoxCertificates.Items)
                {
                    // Each item's rendered width plus a scrollbar's width is compared; for example
                    // a 389-pixel combo with a 450-pixel longest text gets a 450 + scrollbar width
                    // list.
                    dropDownWidth = Math.Max(dropDownWidth, TextRenderer.MeasureText(item.ToString(), comboBoxCertificates.Font).Width + SystemInformation.VerticalScrollBarWidth);
                }
                comboBoxCertificates.DropDownWidth = dropDownWidth;

                if (signingCerts.Count > 0)
                {
                    int index = previousThumbprint == null
                                  ? -1
                                  : signingCerts.FindIndex(delegate(X509Certificate2 certificate) { return certificate.Thumbprint == previousThumbprint; });
                    // Example: if the previous certificate is now third in signingCerts, index is
                    // 2 and the combo selects item 3; if it is gone, the first certificate (item
                    // 1) is selected.
                    comboBoxCertificates.SelectedIndex = index >= 0 ? index + 1 : 1;
                    // The PIN is restored only when the same certificate is reselected, so a PIN
                    // never moves to another certificate.
                    if (index >= 0)
                    {
                        checkBoxSmartCardPIN.Checked = previousPinChecked;
                        textBoxSmartCardPIN.Text = previousPin;
                        updatePinControls(false);
                    }
                }
                else
                {
                    // The first item is 'no selection'
                    comboBoxCertificates.SelectedIndex = 0;
                    // If the certificate is in a token or a smart card, it has to be inserted to be read
                    labelCertificateInformation.Text = "No signing certificate was found in the " + comboBoxCertificateStore.Text + " certificate store. If your certificate is on a token or smart card, insert it and click Refresh.";
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// After the creation dialog closes, the store is reread so a new certificate appears, and
        /// the saved configuration is applied again, replacing the dialog's unsaved choices.
        /// </summary>
        private void buttonCreateCertificate_Click(object sender, EventArgs e)
        {
            try
            {
                FrmCreateCert createCertificateForm = new FrmCreateCert();
                createCertificateForm.ShowDialog();
                showCertificatesFromStore(comboBoxCertificateStore.Text);
                loadConfiguration();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Any exception from the two steps is shown in a message box, and the form stays open.
        /// </summary>
        private void FrmCertificates_Load(object sender, EventArgs e)
        {
            try
            {
                setInitialValues();
                loadConfiguration();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Only refreshes enabled states; the PIN text is kept when the box is unchecked, and
        /// saveConfiguration writes it only while checked.
        /// </summary>
        private void checkBoxInterfaceCheck_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                interfaceCheck();
            }
            catch
            {
            }

        }

        private void buttonShowSigningCertificate_Click(object sender, EventArgs e)
        {
            try
            {
                if (radioButtonWindowsCertificateStore.Checked)
                {
                    if (comboBoxCertificates.SelectedIndex > 0)
                    {
                        // Nothing is shown for the 'no selection' item.
                        X509Certificate2UI.DisplayCertificate(new X509Certificate2(signingCerts[comboBoxCertificates.SelectedIndex - 1]));
                    }
                }
                else
                {
                    // Checks the PFX first, so a wrong path or password reaches the user as a
                    // message rather than an empty viewer; the loaded certificate is disposed once
                    // the viewer closes.
                    verifyConfiguration();
                    using (X509Certificate2 certificate = getCertificateFromPFX())
                    {
                        X509Certificate2UI.DisplayCertificate(certificate);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void buttonRefreshCertificates_Click(object sender, EventArgs e)
        {
            try
            {
                // The wait cursor covers the store read, which can take long with tokens; finally
                // restores it even after an error.
                Cursor = Cursors.WaitCursor;
                showCertificatesFromStore(comboBoxCertificateStore.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Raised both by the user and by the code (setInitialValues, loadConfiguration), and in
        /// every case reloads the list for the newly chosen store.
        /// </summary>
        private void comboBoxCertificateStore_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                showCertificatesFromStore(comboBoxCertificateStore.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // Clears the entered PIN when ANOTHER certificate is selected, so a certificate can never be
        // used with a PIN typed for another one from this dialog.
        private void clearSmartCardPinOnCertificateChange()
        {
            string selectedThumbprint = comboBoxCertificates.SelectedIndex > 0
                                          ? signingCerts[comboBoxCertificates.SelectedIndex - 1].Thumbprint
                                          : null;
            if (selectedThumbprint == this.selectedThumbprint)
            {
                return;
            }
            this.selectedThumbprint = selectedThumbprint;
            checkBoxSmartCardPIN.Checked = false;
            textBoxSmartCardPIN.Text = String.Empty;
        }
        /// <summary>
        /// Order matters: the PIN is cleared for a new certificate before updatePinControls sets
        /// the enabled states, and the label shows the info of the new selection or the 'not
        /// available' text for item 0.
        /// </summary>
        private void comboBoxCertificates_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                clearSmartCardPinOnCertificateChange();
                updatePinControls(false);
                if (comboBoxCertificates.SelectedIndex > 0)
                {
                    labelCertificateInformation.Text = getCertificateInfo(signingCerts[comboBoxCertificates.SelectedIndex - 1]);
                }
                else
                {
                    labelCertificateInformation.Text = Txt.DigitalCertificates.certificateInfoIsNotAvailable;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// SelectionChangeCommitted is raised only by a user's choice in the list, not by code that
        /// sets SelectedIndex, so loading or refreshing never shows this warning.
        /// </summary>
        private void comboBoxCertificates_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Warn when a certificate that cannot be used to sign is selected from the list
            try
            {
                if (comboBoxCertificates.SelectedIndex > 0)
                {
                    warnIfCertificateNotValid(signingCerts[comboBoxCertificates.SelectedIndex - 1], true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Both radios share this handler, so it runs for the unchecked radio and for the checked
        /// one on each switch, and each branch reads the source that is checked at that moment.
        /// </summary>
        private void radioButtonSelectCertificateLocation_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                interfaceCheck();
                if (radioButtonWindowsCertificateStore.Checked)
                {
                    showCertificatesFromStore(comboBoxCertificateStore.Text);
                }
                else
                {
                    showPFXCertificateInfo();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonSelectPFXCertificate_Click(object sender, EventArgs e)
        {
            try
            {
                // Only .pfx and .p12 files are offered, and only a confirmed choice replaces the
                // path.
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                openFileDialog.Filter = "Digital certificate files|*.pfx;*.p12";
                openFileDialog.Title = "Select the digital certificate";
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    textBoxPFXFile.Text = openFileDialog.FileName;
                    // Both flags are true, so an unusable certificate from a file the user has
                    // just picked is always reported.
                    showPFXCertificateInfo(true, true);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        /// <summary>
        /// Loads the PFX from the path and password in the text boxes; a read or password failure,
        /// or a certificate without a private key, returns null. A returned certificate belongs to
        /// the caller, which disposes it.
        /// </summary>
        private X509Certificate2 getCertificateFromPFX()
        {
            try
            {
                X509Certificate2 i_pfxCertificate = SignLib.Certificates.DigitalCertificate.LoadCertificate(File.ReadAllBytes(textBoxPFXFile.Text), textBoxPFXPassword.Text);
                if (i_pfxCertificate.HasPrivateKey)
                {
                    return i_pfxCertificate;
                }
                else
                {
                    // The certificate without a key is released before returning null.
                    i_pfxCertificate.Reset();
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Refreshes the label without any warning, as used when loading the configuration or
        /// switching to the PFX source.
        /// </summary>
        private void showPFXCertificateInfo()
        {
            showPFXCertificateInfo(false, false);
        }
        /// <summary>
        /// The certificate lives only for this call: it is read again from the file each time and
        /// disposed after the label and warning are done.
        /// </summary>
        private void showPFXCertificateInfo(bool warnIfNotValid, bool alwaysWarn)
        {
            using (X509Certificate2 i_pfxCertificate = getCertificateFromPFX())
            {
                labelCertificateInformation.Text = getCertificateInfo(i_pfxCertificate);
                if (warnIfNotValid)
                {
                    warnIfCertificateNotValid(i_pfxCertificate, alwaysWarn);
                }
            }
        }
        /// <summary>
        /// Shared by the path and password boxes, so the check runs after either is edited; with
        /// alwaysWarn false it relies on the thumbprint memory in warnIfCertificateNotValid.
        /// </summary>
        private void textBoxPFX_Leave(object sender, EventArgs e)
        {
            try 
            {
                // Warn when the entered PFX file / password cannot provide a usable certificate
                // (a record is shown only once per distinct certificate)
                showPFXCertificateInfo(true, false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The dialog closes only when both checking and saving succeed; otherwise the error is
        /// shown as a warning and the user can correct the choice.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                verifyConfiguration();
                saveConfiguration();
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
