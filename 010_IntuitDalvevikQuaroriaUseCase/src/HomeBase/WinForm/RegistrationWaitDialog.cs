/*
 * A fixed-size, centered form with no control box, a message and a Cancel button, whose click is
 * passed on as the RegistrationCancelButton event for its owner to handle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.WinForm
{
    /// <summary>
    /// Shown while the registration is sent; Cancel raises RegistrationCancelButton, and the
    /// registration view model closes the dialog when the submit ends.
    /// </summary>
    public class RegistrationWaitDialog : Form
    {
        public event EventHandler RegistrationCancelButton;

        public RegistrationWaitDialog()
        {
            Text = "Registration";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(320, 100);

            Label message = new Label();
            message.Text = "Sending your registration. Please wait...";
            message.SetBounds(12, 20, 296, 24);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            // Right-aligned at x 233 plus width 75 = 308, leaving the same 12-pixel margin as the
            // label's left edge.
            cancel.SetBounds(233, 62, 75, 26);
            cancel.Click += CancelButton_Click;
            Controls.Add(message);
            Controls.Add(cancel);
            // Esc now presses the same button, so it too raises RegistrationCancelButton.
            CancelButton = cancel;
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // With no subscriber, a click does nothing further here.
            if (RegistrationCancelButton != null)
            {
                RegistrationCancelButton(this, e);
            }
        }
    }
}
