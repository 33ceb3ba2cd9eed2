/*
 * Shows a message in a fixed-size, centered window with an OK button. Only when an address is
 * given does it add a link line that opens that address in the default browser.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup.UI.Subclasses
{
    /// <summary>
    /// An error message with a link to a help page (no link when no address is given).
    /// </summary>
    public class ErrorMessageWithLink : Form
    {
        public ErrorMessageWithLink(string message, string url, string linkText)
        {
            Text = "Setup";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(440, 150);

            Label text = new Label { Location = new Point(12, 12), Size = new Size(416, 60), Text = message };
            Controls.Add(text);
            if (!string.IsNullOrEmpty(url))
            {
                // When linkText is null, the link shows the address itself.
                LinkLabel link = new LinkLabel { Location = new Point(12, 78), Size = new Size(416, 20), Text = linkText ?? url };
                link.LinkClicked += (s, e) => ApplicationUtils.openUrlWithDefaultBrowser(url);
                Controls.Add(link);
            }
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(348, 110), Size = new Size(80, 28) };
            Controls.Add(ok);
            // OK is both the accept and the cancel button, so Enter and Escape each close the
            // window with DialogResult.OK.
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}
