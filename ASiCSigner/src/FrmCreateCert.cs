/*
 * Builds a dialog that collects a subject name, a PFX path and a password, then generates an RSA
 * key pair and a self-signed certificate with BouncyCastle and writes both to a PKCS#12 file. On
 * Create, the inputs are validated first and CreateCertificate writes the file. Only after that is
 * the configuration at Txt.defaultConfigurationFile read, turned away from the Microsoft store to
 * this PFX file and password, and saved. Any exception along the way is shown as a warning and
 * leaves the dialog open, so the user can correct the input and try again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace ASiCSigner
{
    /// <summary>
    /// Creates a self-signed RSA certificate for signing documents, saves it as a password-protected PFX file and
    /// selects it as the signing certificate of the configuration.
    /// </summary>
    public class FrmCreateCert : Form
    {
        /// <summary>
        /// The four inputs are fields so that buttonOK_Click can read them, while the labels and
        /// buttons exist only inside the constructor.
        /// </summary>
        TextBox textBoxSubjectName = new TextBox { Location = new Point(150, 20), Size = new Size(300, 22) };
        TextBox textBoxPFXFile = new TextBox { Location = new Point(150, 55), Size = new Size(220, 22) };
        TextBox textBoxPassword = new TextBox { Location = new Point(150, 90), Size = new Size(300, 22), UseSystemPasswordChar = true };
        TextBox textBoxConfirmPassword = new TextBox { Location = new Point(150, 125), Size = new Size(300, 22), UseSystemPasswordChar = true };

        public FrmCreateCert()
        {
            Text = "Create a self-signed Digital Certificate";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(470, 205);

            Button buttonBrowse = new Button { Text = "Browse...", Location = new Point(375, 53), Size = new Size(75, 26) };
            buttonBrowse.Click += buttonBrowse_Click;
            // Create has no DialogResult, so pressing it does not close the dialog by itself;
            // buttonOK_Click closes it only after everything has succeeded.
            Button buttonOK = new Button { Text = "Create", Location = new Point(294, 165), Size = new Size(75, 27) };
            buttonOK.Click += buttonOK_Click;
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(375, 165), Size = new Size(75, 27) };
            Controls.AddRange(new Control[] {
                new Label { Text = "Subject name:", Location = new Point(20, 23), Size = new Size(125, 20) }, textBoxSubjectName,
                new Label { Text = "PFX file:", Location = new Point(20, 58), Size = new Size(125, 20) }, textBoxPFXFile, buttonBrowse,
                new Label { Text = "PFX password:", Location = new Point(20, 93), Size = new Size(125, 20) }, textBoxPassword,
                new Label { Text = "Confirm password:", Location = new Point(20, 128), Size = new Size(125, 20) }, textBoxConfirmPassword,
                buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        void buttonBrowse_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Digital certificate files|*.pfx";
            saveFileDialog.DefaultExt = ".pfx";
            saveFileDialog.Title = "Save the digital certificate";
            // Only a confirmed choice replaces the path box, so cancelling the save dialog keeps
            // whatever was typed.
            if (saveFileDialog.ShowDialog() == DialogResult.OK) textBoxPFXFile.Text = saveFileDialog.FileName;
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Validation throws plain Exceptions whose messages become the warning text.
                // Subject and path are trimmed, but the password is checked and compared
                // untrimmed, so a trailing space is part of it.
                if (textBoxSubjectName.Text.Trim().Length == 0) throw new Exception("Enter the subject name of the certificate.");
                if (textBoxPFXFile.Text.Trim().Length == 0) throw new Exception("Select the PFX file where the certificate is saved.");
                if (textBoxPassword.Text.Length == 0) throw new Exception("Enter the password of the PFX file.");
                if (textBoxPassword.Text != textBoxConfirmPassword.Text) throw new Exception("The passwords are not the same.");

                // GetFullPath turns a relative entry such as cert.pfx into an absolute path
                // against the current directory before it is written and stored in the
                // configuration.
                string pfxFile = Path.GetFullPath(textBoxPFXFile.Text.Trim());
                CreateCertificate(textBoxSubjectName.Text.Trim(), pfxFile, textBoxPassword.Text);

                // The certificate file is written before the configuration is touched, so a failed
                // creation leaves the settings unchanged.
                Settings settings = new Settings(Txt.defaultConfigurationFile);
                settings.ReadConfiguration();
                settings.UseCertificatesFromMicrosoftStore = false;
                settings.PFXFileDigitalCertificatePath = pfxFile;
                settings.PFXDigitalCertificatePassword = textBoxPassword.Text;
                settings.SaveConfiguration();

                MessageBox.Show("The digital certificate was created and selected for signing:\r\n\r\n" + pfxFile, Txt.MsgBox.information, MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, Txt.MsgBox.warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// A 2048-bit RSA certificate valid for three years, with the key usages Digital Signature and Non-Repudiation,
        /// saved in a PFX file protected with the password (3DES and SHA-1, which every .NET runtime reads).
        /// </summary>
        internal static void CreateCertificate(string subjectName, string pfxFile, string password)
        {
            SecureRandom random = new SecureRandom();
            RsaKeyPairGenerator keyGenerator = new RsaKeyPairGenerator();
            keyGenerator.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair keys = keyGenerator.GenerateKeyPair();

            // Commas are escaped so the whole text stays one CN value: a name like Smith, John
            // becomes CN=Smith\, John instead of being split at the comma.
            X509Name name = new X509Name("CN=" + subjectName.Replace(",", "\\,"));
            X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
            // A random 64-bit value lies between 0 and 2^64-1, and adding one gives 1 to 2^64, so
            // the serial number is never zero or negative.
            generator.SetSerialNumber(new BigInteger(64, random).Add(BigInteger.One));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            // Validity runs from one day before creation to three years after it; a certificate
            // created at noon UTC is valid from noon UTC the previous day.
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(3));
            generator.SetPublicKey(keys.Public);
            // The key usage extension is marked critical and limits the key to digital signatures
            // and non-repudiation.
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
            X509Certificate certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private, random));

            Pkcs12Store store = new Pkcs12StoreBuilder().Build();
            // The private key is stored under the subject name as its alias, with the new
            // certificate as its one-element chain.
            store.SetKeyEntry(subjectName, new AsymmetricKeyEntry(keys.Private), new[] { new X509CertificateEntry(certificate) });
            // File.Create overwrites any existing file at that path.
            using (FileStream stream = File.Create(pfxFile))
                store.Save(stream, password.ToCharArray(), random);
        }
    }
}
