/*
 * Lets the user edit the signature properties kept in the default configuration file: commitment
 * type, production place and an optional signature policy. On load, the combo boxes are filled
 * from the Txt lists and the saved Settings are copied into the controls; a read error is shown
 * but the dialog stays open. OK checks the fields first, then re-reads the configuration,
 * overwrites only these properties and saves, closing the form only if the save succeeds. The
 * policy checkbox decides which policy controls are enabled, and the digest button fills the
 * digest value by hashing a chosen file.
 */
namespace ASiCSigner
{
    using System.Windows.Forms;

    /// <summary>Dialog box of the ASiC signer to configure the XAdES signature qualifying properties.</summary>
    public partial class FrmSignatureProperties : Form
    {
        public FrmSignatureProperties()
        {
            InitializeComponent();
        }

        /// <summary>Fills the known values of the qualifying properties.</summary>
        private void setInitialValues()
        {
            // The lists are cleared before filling so that a second call does not duplicate the
            // entries.
            comboBoxCommitmentType.Items.Clear();
            comboBoxCommitmentType.Items.AddRange(Txt.CommitmentTypes.Names);
            // Index 0 stays selected if reading the configuration fails before loadConfiguration
            // sets its own index.
            comboBoxCommitmentType.SelectedIndex = 0;

            comboBoxPolicyDigestAlgorithm.Items.Clear();
            comboBoxPolicyDigestAlgorithm.Items.AddRange(Txt.PolicyDigestAlgorithms.Ids);
            comboBoxPolicyDigestAlgorithm.SelectedIndex = 0;
        }

        /// <summary>Enables or disables the signature policy controls, according to the user's choice.</summary>
        private void interfaceCheck()
        {
            bool useSignaturePolicy = checkBoxUseSignaturePolicy.Checked;
            foreach (var ctrl in new Control[] { labelPolicyIdentifier, textBoxPolicyIdentifier,
                labelPolicyDigestAlgorithm, comboBoxPolicyDigestAlgorithm,
                labelPolicyDigestValue, textBoxPolicyDigestValue, buttonComputePolicyDigest,
                labelPolicyUrl, textBoxPolicyUrl })
            {
                // Only the enabled state changes; the values stay in the boxes and are still saved
                // when the policy is unchecked.
                ctrl.Enabled = useSignaturePolicy;
            }
        }

        /// <summary>Loads the qualifying properties from the configuration file.</summary>
        private void loadConfiguration()
        {
            Settings settings = new Settings(Txt.defaultConfigurationFile);
            settings.ReadConfiguration();

            // If the stored value maps to index -1, the combo shows no selection and
            // saveConfiguration later falls back to the first id.
            this.comboBoxCommitmentType.SelectedIndex = Txt.CommitmentTypes.IndexOf(settings.CommitmentType);

            this.textBoxCity.Text = settings.ProductionPlaceCity;
            this.textBoxStreetAddress.Text = settings.ProductionPlaceStreetAddress;
            this.textBoxStateOrProvince.Text = settings.ProductionPlaceStateOrProvince;
            this.textBoxPostalCode.Text = settings.ProductionPlacePostalCode;
            this.textBoxCountry.Text = settings.ProductionPlaceCountryName;

            // Setting Checked raises CheckedChanged only when the value actually changes, so the
            // explicit interfaceCheck call below also covers an unchanged false value.
            this.checkBoxUseSignaturePolicy.Checked = settings.UseSignaturePolicy;
            this.textBoxPolicyIdentifier.Text = settings.SignaturePolicyIdentifier;
            this.comboBoxPolicyDigestAlgorithm.SelectedIndex = Txt.PolicyDigestAlgorithms.IndexOf(settings.SignaturePolicyDigestAlgorithm);
            this.textBoxPolicyDigestValue.Text = settings.SignaturePolicyDigestValue;
            this.textBoxPolicyUrl.Text = settings.SignaturePolicyUrl;

            interfaceCheck();
        }

        /// <summary>Verifies the consistency of the qualifying properties to be saved.</summary>
        private void verifyConfiguration()
        {
            // Only exactly one non-space character is rejected: an empty field passes because the
            // place is optional, "RO" passes as a code, and longer text is taken as a name; " R "
            // trims to "R" and fails.
            if (textBoxCountry.Text.Trim().Length == 1)
            {
                throw new System.Exception("The country must be an ISO 3166 code (e.g. RO) or a country name.");
            }

            // The policy fields are validated only when the policy is in use; a null result from
            // GetSignaturePolicyError means the values are acceptable.
            if (checkBoxUseSignaturePolicy.Checked)
            {
                // The algorithm is passed as the displayed text because the list holds the
                // algorithm ids themselves.
                string error = Settings.GetSignaturePolicyError(textBoxPolicyIdentifier.Text, comboBoxPolicyDigestAlgorithm.Text,
                    textBoxPolicyDigestValue.Text, textBoxPolicyUrl.Text);
                if (error != null)
                {
                    throw new System.Exception("The signature policy cannot be used: " + error);
                }
            }
        }

        /// <summary>Saves the qualifying properties to the configuration file.</summary>
        private void saveConfiguration()
        {
            Settings settings = new Settings(Txt.defaultConfigurationFile);
            // The existing file is read first so that settings not edited in this dialog keep
            // their values when SaveConfiguration writes them back.
            settings.ReadConfiguration();

            // The selected position in the displayed Names picks the entry from Ids, so both lists
            // must keep the same order; Max turns -1 (no selection) into 0.
            settings.CommitmentType = Txt.CommitmentTypes.Ids[System.Math.Max(this.comboBoxCommitmentType.SelectedIndex, 0)];

            settings.ProductionPlaceCity = this.textBoxCity.Text.Trim();
            settings.ProductionPlaceStreetAddress = this.textBoxStreetAddress.Text.Trim();
            settings.ProductionPlaceStateOrProvince = this.textBoxStateOrProvince.Text.Trim();
            settings.ProductionPlacePostalCode = this.textBoxPostalCode.Text.Trim();
            settings.ProductionPlaceCountryName = this.textBoxCountry.Text.Trim();

            settings.UseSignaturePolicy = this.checkBoxUseSignaturePolicy.Checked;
            settings.SignaturePolicyIdentifier = this.textBoxPolicyIdentifier.Text.Trim();
            settings.SignaturePolicyDigestAlgorithm = this.comboBoxPolicyDigestAlgorithm.Text;
            settings.SignaturePolicyDigestValue = this.textBoxPolicyDigestValue.Text.Trim();
            settings.SignaturePolicyUrl = this.textBoxPolicyUrl.Text.Trim();

            settings.SaveConfiguration();
        }

        /// <summary>Handler of the method to be performed when loading the form.</summary>
        /// <param name="sender">Sender of the event to verify when the form loads.</param>
        /// <param name="e">Event information.</param>
        private void FrmSignatureProperties_Load(object sender, System.EventArgs e)
        {
            try
            {
                // setInitialValues must run first, so that the combo items exist before
                // loadConfiguration selects their indices.
                setInitialValues();
                loadConfiguration();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error on reading configuration: " + ex.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void checkBoxUseSignaturePolicy_CheckedChanged(object sender, System.EventArgs e)
        {
            interfaceCheck();
        }

        /// <summary>Computes the digest of a signature policy document chosen by the user.</summary>
        private void buttonComputePolicyDigest_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialogOpenFile = new System.Windows.Forms.OpenFileDialog();
            try
            {
                dialogOpenFile.Multiselect = false;
                dialogOpenFile.Filter = "All files (*.*)|*.*";
                dialogOpenFile.Title = "Select the signature policy document";
                if (dialogOpenFile.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // The digest uses the algorithm selected at the time of the click; after changing
                // the algorithm, the digest has to be computed again. A failure while creating the
                // algorithm or reading the file ends up in the catch below.
                using (var hashAlgorithm = Txt.PolicyDigestAlgorithms.Create(this.comboBoxPolicyDigestAlgorithm.Text))
                using (var file = System.IO.File.OpenRead(dialogOpenFile.FileName))
                {
                    // The file is streamed into ComputeHash and the hash is stored as Base64, the
                    // format the digest value label asks for.
                    this.textBoxPolicyDigestValue.Text = System.Convert.ToBase64String(hashAlgorithm.ComputeHash(file));
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs also when the user cancels the file dialog and the method returns early.
                dialogOpenFile.Dispose();
            }
        }

        /// <summary>Restores the default state of the qualifying properties.</summary>
        private void buttonClear_Click(object sender, System.EventArgs e)
        {
            if (DialogResult.Yes !=
                MessageBox.Show("Are you sure you want to remove all the signature properties?", Txt.MsgBox.warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                return;
            }
            // Clearing changes only the controls; nothing reaches the file until OK saves.
            this.comboBoxCommitmentType.SelectedIndex = 0;
            foreach (var ctrl in new TextBox[] { this.textBoxCity, this.textBoxStreetAddress, this.textBoxStateOrProvince,
                this.textBoxPostalCode, this.textBoxCountry, this.textBoxPolicyIdentifier, this.textBoxPolicyDigestValue, this.textBoxPolicyUrl })
            {
                ctrl.Clear();
            }
            this.comboBoxPolicyDigestAlgorithm.SelectedIndex = 0;
            // If the box was checked, this raises CheckedChanged, which disables the policy
            // controls again.
            this.checkBoxUseSignaturePolicy.Checked = false;
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A validation error is shown as a warning and the method returns, so the dialog
                // stays open with the user's edits intact.
                verifyConfiguration();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                saveConfiguration();
                // The form is closed only after a successful save; on a save error it stays open
                // so the user can retry or cancel.
                Close();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Error on saving configuration: " + ex.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
