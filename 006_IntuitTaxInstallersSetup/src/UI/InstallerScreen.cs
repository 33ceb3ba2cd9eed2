using System;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Tax.Installers.Setup.UI;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// What a screen asks of the window that shows it.
    /// </summary>
    public interface IInstallerScreenOwner
    {
        InstallerForm ParentWindow { get; }

        void displayInstallerScreen(InstallerScreen currentScreen, string screenName, bool back);

        void displayErrorMessage(string message, string title);

        void displayRuntimeErrorMessageAndExit(string message, string title);

        void displayInfoWindow(string title, string rtfFile);

        void displayInfoWindowText(string title, string text);

        string getAlternateScreenFromOwner(string origScreen);

        void setInstallVariableForKey(string key, InstallVariable var);

        /// <summary>
        /// Starts installing, or removing when the installer runs to uninstall.
        /// </summary>
        void startInstallProcess();

        /// <summary>
        /// Closes the installer; when the user asks while packages are being installed, the install is cancelled instead.
        /// </summary>
        void exitUI(bool force);
    }

    /// <summary>
    /// A page of the installer: a content panel over a button area with Back, Next and Cancel. Next and Back
    /// go to the screens config.xml names after and before this one.
    /// </summary>
    public class InstallerScreen : UserControl
    {
        protected Panel m_screenContentPanel;
        protected Panel m_buttonAreaBackground;
        protected Button m_backButton;
        protected Button m_nextButton;
        protected Button m_cancelButton;

        /// <summary>
        /// For the designer only.
        /// </summary>
        public InstallerScreen()
        {
            m_screenContentPanel = new Panel();
            m_buttonAreaBackground = new Panel();
            m_backButton = new Button();
            m_nextButton = new Button();
            m_cancelButton = new Button();

            m_screenContentPanel.BackColor = Color.White;
            m_screenContentPanel.Location = new Point(0, 0);
            m_screenContentPanel.Size = new Size(680, 404);
            m_screenContentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_screenContentPanel.Name = "m_screenContentPanel";

            m_buttonAreaBackground.BackColor = Color.FromArgb(236, 236, 236);
            m_buttonAreaBackground.Dock = DockStyle.Bottom;
            m_buttonAreaBackground.Height = 56;
            m_buttonAreaBackground.Name = "m_buttonAreaBackground";

            InitButton(m_backButton, "< &Back", "Back", 392, 0);
            InitButton(m_nextButton, "&Next >", "Next", 484, 1);
            InitButton(m_cancelButton, "Cancel", "Cancel", 580, 2);
            m_backButton.Click += (s, e) => backButton_Click(s, e);
            m_nextButton.Click += (s, e) => nextButton_Click(s, e);
            m_cancelButton.Click += (s, e) => cancelButton_Click(s, e);

            BackColor = Color.White;
            Size = new Size(680, 460);
            Controls.Add(m_screenContentPanel);
            Controls.Add(m_buttonAreaBackground);
        }

        public InstallerScreen(IInstallerScreenOwner owner, string name, string prev, string next) : this()
        {
            Owner = owner;
            PreviousScreenName = prev;
            NextScreenName = next;
            Name = name;
        }

        private void InitButton(Button button, string text, string tag, int x, int tabIndex)
        {
            button.Text = text;
            button.Tag = tag;
            button.Size = new Size(86, 28);
            button.Location = new Point(x, 14);
            button.TabIndex = tabIndex;
            button.UseVisualStyleBackColor = true;
            m_buttonAreaBackground.Controls.Add(button);
        }

        public IInstallerScreenOwner Owner { get; private set; }

        public string PreviousScreenName { get; private set; }

        public string NextScreenName { get; private set; }

        protected virtual void nextButton_Click(object sender, EventArgs e)
        {
            Owner.displayInstallerScreen(this, NextScreenName, false);
        }

        protected virtual void backButton_Click(object sender, EventArgs e)
        {
            Owner.displayInstallerScreen(this, PreviousScreenName, true);
        }

        protected virtual void cancelButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Do you want to quit setup?", "Setup", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Owner.exitUI(false);
            }
        }

        /// <summary>
        /// Called once the screen is shown in the installer window. Back is offered where there is a screen to go back to.
        /// </summary>
        public virtual void screenAddedToForm(Form owner)
        {
            m_backButton.Enabled = !string.IsNullOrEmpty(PreviousScreenName);
            owner.AcceptButton = m_nextButton;
            m_nextButton.Focus();
        }

        /// <summary>
        /// Shows or hides the child of container whose Tag is tag.
        /// </summary>
        protected void showControlWithTag(Control container, string tag, bool visible)
        {
            foreach (Control control in container.Controls)
            {
                if (tag.Equals(control.Tag))
                {
                    control.Visible = visible;
                }
            }
        }
    }
}
