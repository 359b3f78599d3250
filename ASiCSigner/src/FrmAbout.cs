/*
 * Builds a fixed-size dialog in code that shows the running application's product name and
 * version, a link to Txt.webSite and an OK button that closes it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ASiCSigner
{
    /// <summary>
    /// The About box of Help > About...: the product name, its version and the web site.
    /// </summary>
    public class FrmAbout : Form
    {
        public FrmAbout()
        {
            Text = "About " + Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 150);

            Label labelProduct = new Label { Text = Application.ProductName + "\r\nVersion " + Application.ProductVersion, Location = new Point(20, 20), Size = new Size(320, 40) };
            LinkLabel linkLabelWebSite = new LinkLabel { Text = Txt.webSite, Location = new Point(20, 70), Size = new Size(320, 20) };
            linkLabelWebSite.LinkClicked += delegate
            {
                try
                {
                    // Process.Start passes the address to the shell to open, and any exception
                    // from it is swallowed, so a failure to open the site shows no message and
                    // leaves the dialog open.
                    Process.Start(Txt.webSite);
                }
                catch
                {
                }
            };
            Button buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(265, 110), Size = new Size(75, 27) };
            Controls.AddRange(new Control[] { labelProduct, linkLabelWebSite, buttonOK });
            // OK is both the accept and the cancel button, so Enter and Escape both close the
            // dialog with DialogResult.OK.
            AcceptButton = buttonOK;
            CancelButton = buttonOK;
        }
    }
}
