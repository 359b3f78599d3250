/*
 * Lets the user edit the time-stamp server settings and keeps them in the configuration file
 * through Settings. On load, the two combo boxes first get a default selection, then the stored
 * values overwrite every field, and interfaceCheck enables only the inputs whose checkbox is
 * ticked. The authentication and policy checkboxes call interfaceCheck on every change, so the
 * enabled state follows them. OK runs validation and then saving, and the dialog closes only if
 * both succeed. Restore Defaults changes only the controls, so nothing reaches the file until OK.
 */
using System;
using System.Windows.Forms;

namespace ASiCSigner
{
    public partial class FrmTimeStamp : Form
    {
        
        public FrmTimeStamp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Picks the first item of each combo box so both show a value before loadConfiguration
        /// runs; any error is swallowed.
        /// </summary>
        private void setInitialValues()
        {
            try
            {
                comboBoxTimeStampServer.SelectedIndex = 0;
                comboBoxTimeStampHashAlgorithm.SelectedIndex = 0;
                
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Ties each dependent input's Enabled state to its checkbox: authentication controls the
        /// username and password pair, and the policy checkbox controls the policy field. Disabled
        /// fields keep their text, which is still saved.
        /// </summary>
        private void interfaceCheck()
        {
            try
            {
                // update visibility
                labelTimeStampUsername.Enabled = checkBoxTimeStampAuthentication.Checked;
                textBoxTimeStampUserName.Enabled = checkBoxTimeStampAuthentication.Checked;

                labelTimeStampPassword.Enabled = checkBoxTimeStampAuthentication.Checked;
                textBoxTimeStampPassword.Enabled = checkBoxTimeStampAuthentication.Checked;

                textBoxTimeStampServerPolicy.Enabled = checkBoxTimeStampServerPolicy.Checked;
            }
            catch
            {
                // ignore
            }
        }

        private void restoreDefaults()
        {
            try
            {
                // The server box takes free text, so the default URL is set through Text rather
                // than by index.
                comboBoxTimeStampServer.Text = Txt.TimeStamping.defaultTsaServer;
                // When the value actually changes, this raises CheckedChanged, and interfaceCheck
                // then disables the credential fields.
                checkBoxTimeStampAuthentication.Checked = false;
                textBoxTimeStampUserName.Clear();
                textBoxTimeStampPassword.Clear();
                

                checkBoxTimeStampServerPolicy.Checked = false;
                textBoxTimeStampServerPolicy.Clear();

                checkBoxTimeStampUseNonce.Checked = true;
                comboBoxTimeStampHashAlgorithm.SelectedIndex = 0;
            }
            catch
            {
                // ignore
            }
        }

        private void verifyConfiguration()
        {
            try
            {
                // Verify Time Stamp Server
                if (string.IsNullOrEmpty(comboBoxTimeStampServer.Text)) throw new Exception("Time Stamp Server URL cannot be empty.");
                try
                {
                    Uri check = new Uri(comboBoxTimeStampServer.Text);
                    if ((check.Scheme != Uri.UriSchemeHttp) && (check.Scheme != Uri.UriSchemeHttps)) throw new Exception("only http and https addresses are supported.");
                }
                catch (Exception e)
                {
                    throw new Exception("Time Stamp Server URL format is invalid: " + e.Message);
                }
                // Only the username is required when authentication is on; an empty password
                // passes.
                if ((checkBoxTimeStampAuthentication.Checked) && (string.IsNullOrEmpty(textBoxTimeStampUserName.Text))) throw new Exception("Username cannot be empty.");
                // verify time-stamp server policy
                if (checkBoxTimeStampServerPolicy.Checked)
                {
                    if (string.IsNullOrEmpty(textBoxTimeStampServerPolicy.Text)) throw new Exception("Time Stamp Server Policy cannot be empty.");
                    try
                    {
                        // The object is discarded. Building it only checks that the text parses as
                        // a dotted object identifier, and a text like "1.2.abc" fails.
                        new Org.BouncyCastle.Asn1.DerObjectIdentifier(textBoxTimeStampServerPolicy.Text);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Time Stamp Server Policy ID is not valid: " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Invalid settings: " + e.Message);
            }
        }

        /// <summary>
        /// Reads the existing file first, so settings this dialog does not show are written back
        /// unchanged. The fields are saved whatever their enabled state is.
        /// </summary>
        private void saveConfiguration()
        {
            try
            {
                Settings settings = new Settings(Txt.defaultConfigurationFile);
                settings.ReadConfiguration();
                
                settings.TimeStampServerURL = comboBoxTimeStampServer.Text;
                settings.TimeStampRequiresAuthentication = checkBoxTimeStampAuthentication.Checked;
                settings.TimeStampUserName = textBoxTimeStampUserName.Text;
                settings.TimeStampServerPassword = textBoxTimeStampPassword.Text;
                settings.TimeStampRequiresPolicy = checkBoxTimeStampServerPolicy.Checked;
                settings.TimeStampPolicy = textBoxTimeStampServerPolicy.Text;
                settings.TimeStampUseNonce = checkBoxTimeStampUseNonce.Checked;
                settings.TimeStampHashAlgorithm = comboBoxTimeStampHashAlgorithm.Text;

                settings.SaveConfiguration();
            }
            catch (Exception e)
            {
                throw new Exception("Error on saving configuration: " + e.Message);
            }
        }

        /// <summary>
        /// A failure partway leaves the earlier fields loaded and the later ones at their initial
        /// values.
        /// </summary>
        private void loadConfiguration()
        {
            try
            {
                Settings settings = new Settings(Txt.defaultConfigurationFile);
                settings.ReadConfiguration();

                comboBoxTimeStampServer.Text = settings.TimeStampServerURL;
                checkBoxTimeStampAuthentication.Checked = settings.TimeStampRequiresAuthentication;
                textBoxTimeStampUserName.Text = settings.TimeStampUserName;
                textBoxTimeStampPassword.Text = settings.TimeStampServerPassword;
                checkBoxTimeStampServerPolicy.Checked = settings.TimeStampRequiresPolicy;
                textBoxTimeStampServerPolicy.Text = settings.TimeStampPolicy;
                checkBoxTimeStampUseNonce.Checked = settings.TimeStampUseNonce;
                comboBoxTimeStampHashAlgorithm.Text = settings.TimeStampHashAlgorithm;

                // Setting Checked above may not raise CheckedChanged if the value is unchanged, so
                // enabled states are synced explicitly here.
                interfaceCheck();
            }
            catch (Exception e)
            {
                throw new Exception("Error on reading configuration: " + e.Message);
            }
        }

        private void FrmTimeStamp_Load(object sender, EventArgs e)
        {
            try
            {
                // The defaults must come first so that loaded values replace them.
                setInitialValues();
                loadConfiguration();
            }
            catch (Exception exception)
            {
                // The dialog still opens after a load error, showing whatever values were set.
                MessageBox.Show(exception.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void checkBoxInterfaceCheck_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                interfaceCheck();
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Defaults are applied only after confirmation and stay in memory until OK saves them.
        /// </summary>
        private void buttonRestoreDefaults_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show("Are you sure you want to restore default values?", Txt.MsgBox.warning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    restoreDefaults();
                    MessageBox.Show("Default values was loaded.", Txt.MsgBox.information, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Validation runs before saving, so invalid input never reaches the file.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // check data consistency
                verifyConfiguration();

                // save configuration to the local file
                saveConfiguration();
                
                // This is reached only when validation and saving both succeed.
                this.Close();
            }
            catch (Exception exception)
            {
                // On failure the dialog stays open so the user can correct the input.
                MessageBox.Show(exception.Message, Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
