/*
 * Two screens built on InstallerScreen's layout. InstallProgressScreen hides all buttons and, once
 * added to the window, posts startProcess so the owner's install starts after showing completes;
 * the owner then reports through showProgress. RollbackScreen reuses that layout but empties
 * startProcess, so showing it starts nothing. It is driven from outside: startRollback fills in
 * the error and either ends at once or asks the owner to undo the install, and rollbackFinished
 * turns Next into a Close button that ends the installer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Tax.Installers.Setup.UI;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Shows the packages being installed (or removed); the install starts when the screen is shown.
    /// </summary>
    public class InstallProgressScreen : InstallerScreen
    {
        protected Label m_titleLabel;
        protected Label m_statusLabel;
        protected ProgressBar m_progressBar;

        public InstallProgressScreen(IInstallerScreenOwner owner, string name, string prev, string next) : base(owner, name, prev, next)
        {
            m_titleLabel = new Label();
            m_titleLabel.Font = FontManager.Instance.GetUIFont("Arial", 16F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_titleLabel.ForeColor = Color.FromArgb(0, 57, 166);
            m_titleLabel.Location = new Point(82, 38);
            m_titleLabel.Size = new Size(520, 32);
            m_titleLabel.Text = "Installing";

            m_progressBar = new ProgressBar();
            m_progressBar.Location = new Point(86, 150);
            m_progressBar.Size = new Size(500, 24);

            m_statusLabel = new Label();
            m_statusLabel.Font = FontManager.Instance.GetUIFont("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_statusLabel.Location = new Point(86, 184);
            m_statusLabel.Size = new Size(500, 60);

            m_screenContentPanel.Controls.Add(m_titleLabel);
            m_screenContentPanel.Controls.Add(m_progressBar);
            m_screenContentPanel.Controls.Add(m_statusLabel);
        }

        public override void screenAddedToForm(Form owner)
        {
            base.screenAddedToForm(owner);
            // Hiding all three buttons leaves no way to navigate away while the process runs.
            showControlWithTag(m_buttonAreaBackground, "Back", false);
            showControlWithTag(m_buttonAreaBackground, "Next", false);
            showControlWithTag(m_buttonAreaBackground, "Cancel", false);
            InstallerUIController ui = Owner as InstallerUIController;
            // The title follows the owner's mode; an owner that is not InstallerUIController keeps
            // "Installing".
            m_titleLabel.Text = ui != null && ui.Removing ? "Removing" : "Installing";
            // Posted rather than called, so startProcess runs on the UI thread only after
            // screenAddedToForm and the form's showScreen have returned.
            BeginInvoke(new MethodInvoker(startProcess));
        }

        /// <summary>
        /// Overridable hook; RollbackScreen overrides it with an empty body.
        /// </summary>
        protected virtual void startProcess()
        {
            Owner.startInstallProcess();
        }

        public void showProgress(string text, int percent)
        {
            m_statusLabel.Text = text;
            // Clamped to the bar's default 0–100 range, since a Value outside Minimum..Maximum
            // throws; for example 130 shows as 100 and -5 as 0.
            m_progressBar.Value = Math.Max(0, Math.Min(100, percent));
        }
    }

    /// <summary>
    /// Tells what went wrong and undoes the installation (an error while removing is only told).
    /// </summary>
    public class RollbackScreen : InstallProgressScreen
    {
        private LinkLabel m_errorLabel;
        /// <summary>
        /// Read by the link handler at click time, so it opens whatever startRollback last set.
        /// </summary>
        private string m_solutionUrl;

        public RollbackScreen(IInstallerScreenOwner owner, string name, string prev, string next) : base(owner, name, prev, next)
        {
            m_errorLabel = new LinkLabel();
            m_errorLabel.Font = FontManager.Instance.GetUIFont("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_errorLabel.Location = new Point(86, 76);
            m_errorLabel.Size = new Size(520, 70);
            m_errorLabel.LinkClicked += (s, e) => ApplicationUtils.openUrlWithDefaultBrowser(m_solutionUrl);
            m_screenContentPanel.Controls.Add(m_errorLabel);
        }

        protected override void startProcess()
        {
        }

        internal void startRollback(InstallationError error, bool gracefulExit)
        {
            // gracefulExit changes only the title's wording.
            m_titleLabel.Text = gracefulExit ? "Setup Stopped: " + error.ErrorDescription : "Setup Failed: " + error.ErrorDescription;
            m_solutionUrl = error.ErrorSolutionURL;
            string help = "More help";
            m_errorLabel.Text = string.Format("{0} (error {1})\n{2}", error.ErrorDetails, error.ErrorCode, help);
            // The link covers just the trailing "More help", counted from the end. For a text of
            // length 60 the link starts at 51 and spans 9 characters. With no URL the link area is
            // empty.
            m_errorLabel.LinkArea = string.IsNullOrEmpty(m_solutionUrl) ? new LinkArea(0, 0) : new LinkArea(m_errorLabel.Text.Length - help.Length, help.Length);
            // The owner must also be an IInstallerDataDictionary or this cast throws. When
            // MSIERRORROLLBACK holds "2", the undo step is skipped and the screen goes straight to
            // its finished state.
            InstallVariable rollback = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<RuntimeVariable>("MSIERRORROLLBACK");
            if (rollback != null && "2".Equals(rollback.Value))
            {
                rollbackFinished();
                return;
            }
            // Otherwise the owner, which must be an InstallerUIController, removes the packages in
            // the background. rollbackFinished is called from its progress handler when that ends.
            m_statusLabel.Text = "Undoing the changes made by setup...";
            ((InstallerUIController)Owner).startRollback();
        }

        internal void rollbackFinished()
        {
            m_statusLabel.Text = "Setup did not complete. The changes made by setup were undone.";
            m_progressBar.Value = 0;
            // Next becomes Close, and nextButton_Click below makes it a forced exit, so no
            // confirmation is asked.
            m_nextButton.Text = "&Close";
            showControlWithTag(m_buttonAreaBackground, "Next", true);
        }

        protected override void nextButton_Click(object sender, EventArgs e)
        {
            Owner.exitUI(true);
        }
    }
}
