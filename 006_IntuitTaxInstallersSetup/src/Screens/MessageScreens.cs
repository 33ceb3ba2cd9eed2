/*
 * Message-only screens. MessageScreen lays out a title and body text and hides Cancel, and each
 * subclass passes fixed wording into its constructor. ProductName reads the SKUName install
 * variable through the owner, so the owner must also implement IInstallerDataDictionary. With no
 * next screen, Next reads Finish, and the inherited Next handler passes the empty name on to the
 * owner. InstallerUIController's showScreen treats an empty name as closing the installer. The
 * finished and removal-complete screens also hide Back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// A screen that only tells something: a title and a text; Next (Finish) goes on as config.xml says,
    /// or closes the installer when nothing follows.
    /// </summary>
    public class MessageScreen : InstallerScreen
    {
        /// <summary>
        /// Takes two more arguments than the four the UI controller passes when it builds a screen
        /// by name. Only subclasses with the four-argument constructor can be named in the screen
        /// sequence.
        /// </summary>
        public MessageScreen(IInstallerScreenOwner owner, string name, string prev, string next, string title, string text)
            : base(owner, name, prev, next)
        {
            Label titleLabel = new Label();
            titleLabel.Font = FontManager.Instance.GetUIFont("Arial", 16F, FontStyle.Regular, GraphicsUnit.Point, 0);
            titleLabel.ForeColor = Color.FromArgb(0, 57, 166);
            titleLabel.Location = new Point(82, 38);
            titleLabel.Size = new Size(540, 32);
            titleLabel.Text = title;

            Label textLabel = new Label();
            textLabel.Font = FontManager.Instance.GetUIFont("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            textLabel.Location = new Point(86, 90);
            textLabel.Size = new Size(520, 160);
            textLabel.Text = text;

            m_screenContentPanel.Controls.Add(titleLabel);
            m_screenContentPanel.Controls.Add(textLabel);
            // An empty next name marks this as the last screen.
            if (string.IsNullOrEmpty(next))
            {
                m_nextButton.Text = "&Finish";
            }
        }

        /// <summary>
        /// Static so subclasses can call it inside their base-constructor arguments, before the
        /// instance exists. Without SKUName the text says "the product".
        /// </summary>
        protected static string ProductName(IInstallerScreenOwner owner)
        {
            InstallVariable sku = ((IInstallerDataDictionary)owner).getInstallVariableForKey<InstallVariable>("SKUName");
            return sku == null ? "the product" : sku.Value.ToString();
        }

        public override void screenAddedToForm(Form owner)
        {
            base.screenAddedToForm(owner);
            // A message screen has nothing to cancel.
            showControlWithTag(m_buttonAreaBackground, "Cancel", false);
        }
    }

    public class InstallFinishedScreen : MessageScreen
    {
        public InstallFinishedScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next, "Installation Complete",
                string.Format("Setup has installed {0} on your computer.\n\nClick Finish to close setup.", ProductName(owner)))
        {
        }

        public override void screenAddedToForm(Form owner)
        {
            // Back is hidden so the user cannot return to screens from before the completed
            // install.
            base.screenAddedToForm(owner);
            showControlWithTag(m_buttonAreaBackground, "Back", false);
        }
    }

    public class UninstallCompleteScreen : MessageScreen
    {
        public UninstallCompleteScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next, "Removal Complete",
                string.Format("{0} has been removed from your computer.", ProductName(owner)))
        {
        }

        public override void screenAddedToForm(Form owner)
        {
            // Same as the install-finished screen: after removal there is nothing to step back to.
            base.screenAddedToForm(owner);
            showControlWithTag(m_buttonAreaBackground, "Back", false);
        }
    }

    public class TTAppDetectedScreen : MessageScreen
    {
        public TTAppDetectedScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next, "Please Close the Program",
                string.Format("{0} is running. Save your work and close it, then run this setup again.", ProductName(owner)))
        {
        }
    }

    public class NoProductInstallDetectedScreen : MessageScreen
    {
        public NoProductInstallDetectedScreen(IInstallerScreenOwner owner, string name, string prev, string next)
            : base(owner, name, prev, next, "Program Not Found",
                "This setup adds to a program that is not installed on this computer. Install the program first, then run this setup again.")
        {
        }
    }
}
