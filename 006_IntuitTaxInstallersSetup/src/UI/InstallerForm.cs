/*
 * Hosts exactly one InstallerScreen at a time. showScreen adds the new screen, removes and
 * disposes the previous one, then tells the new screen it is shown. A close from the title bar is
 * intercepted unless ClosingAllowed is set, and the request goes to the owner's exitUI instead.
 * exitUI may cancel an install, or set the flag and close the window itself. Tag lookup walks the
 * whole control tree depth first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup.UI
{
    /// <summary>
    /// The installer's window: it shows one screen at a time.
    /// </summary>
    public class InstallerForm : Form
    {
        private IInstallerScreenOwner m_owner;
        private InstallerScreen m_screen;

        public InstallerForm(IInstallerScreenOwner owner, string title)
        {
            m_owner = owner;
            Text = title;
            Icon = Properties.Resources.ApplicationIcon;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(680, 460);
            BackColor = Color.White;
        }

        /// <summary>
        /// Set once the installer may close without asking.
        /// </summary>
        internal bool ClosingAllowed { get; set; }

        internal InstallerScreen Screen
        {
            get { return m_screen; }
        }

        internal void showScreen(InstallerScreen screen)
        {
            SuspendLayout();
            // The new screen is added before the old one is removed, all while layout is
            // suspended.
            InstallerScreen old = m_screen;
            m_screen = screen;
            screen.Dock = DockStyle.Fill;
            Controls.Add(screen);
            if (old != null)
            {
                Controls.Remove(old);
                // After disposal a screen object cannot be shown again; each visit builds a new
                // one.
                old.Dispose();
            }
            ResumeLayout(true);
            // Called after layout resumes, so the screen sets AcceptButton and focus on a laid-out
            // window.
            screen.screenAddedToForm(this);
        }

        /// <summary>
        /// Enables or disables the window's close button.
        /// </summary>
        public void toggleFormCloseButton(bool enable)
        {
            // Can be called from a worker thread: it reposts itself to the UI thread and returns
            // without waiting.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => toggleFormCloseButton(enable)));
                return;
            }
            ControlBox = enable;
        }

        /// <summary>
        /// The first control of the window whose Tag is tag, or null.
        /// </summary>
        public Control getControlWithTag(string tag)
        {
            return FindTag(this, tag);
        }

        private static Control FindTag(Control parent, string tag)
        {
            foreach (Control control in parent.Controls)
            {
                // string.Equals matches only string Tags, so a null Tag never matches. Children
                // are searched before later siblings, so the first match in depth-first order
                // wins.
                if (tag.Equals(control.Tag))
                {
                    return control;
                }
                Control found = FindTag(control, tag);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Close() called from code also reports UserClosing, which is why exitUI sets
            // ClosingAllowed before closing.
            if (!ClosingAllowed && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                // exitUI(false) may cancel the running install rather than close the window.
                m_owner.exitUI(false);
            }
            base.OnFormClosing(e);
        }
    }
}
