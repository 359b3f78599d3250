/*
 * Builds a small dialog in code whose OK hands the trimmed licence code and user name to a
 * Registration made for the running product's name and version. It closes only when
 * RegisterLibrary accepts them, and otherwise reports the failure and stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ASiCSigner
{
    /// <summary>
    /// Register Now: the licence code and the user name entered by the user are checked and stored by
    /// Registration.RegisterLibrary. The caller reads the registration state again afterwards.
    /// </summary>
    public class FrmRegistration : Form
    {
        /// <summary>
        /// Fields so that buttonOK_Click can read the two inputs.
        /// </summary>
        TextBox textBoxLicenseCode = new TextBox { Location = new Point(130, 20), Size = new Size(250, 22) };
        TextBox textBoxUserName = new TextBox { Location = new Point(130, 55), Size = new Size(250, 22) };

        public FrmRegistration()
        {
            Text = "Register " + Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 135);

            // OK has no DialogResult, so the dialog closes only through Close() after a successful
            // registration.
            Button buttonOK = new Button { Text = "OK", Location = new Point(224, 95), Size = new Size(75, 27) };
            buttonOK.Click += buttonOK_Click;
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(305, 95), Size = new Size(75, 27) };
            Controls.AddRange(new Control[] {
                new Label { Text = "License code:", Location = new Point(20, 23), Size = new Size(105, 20) }, textBoxLicenseCode,
                new Label { Text = "User name:", Location = new Point(20, 58), Size = new Size(105, 20) }, textBoxUserName,
                buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                Registration registration = new Registration(Application.ProductName, Application.ProductVersion);
                // A false result means the code was rejected; the dialog stays open with the
                // entries so they can be corrected.
                if (!registration.RegisterLibrary(textBoxLicenseCode.Text.Trim(), textBoxUserName.Text.Trim()))
                {
                    MessageBox.Show("The license code is not valid. " + Application.ProductName + " was not registered.", Txt.MsgBox.registration, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                MessageBox.Show(Application.ProductName + " was registered successfully. Thank you!", Txt.MsgBox.registration, MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
            catch (Exception err)
            {
                // An exception from Registration is shown as an error rather than a warning, and
                // the dialog likewise stays open.
                MessageBox.Show(err.Message, Txt.MsgBox.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
