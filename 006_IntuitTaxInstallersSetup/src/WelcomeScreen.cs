/*
 * Sets up the first installer screen and decides where the Next button leads. The constructor
 * sizes the state text label, hides the Back button, and picks the flavor image and text from
 * install variables. ADDFEATURE decides between the state-add and update layouts. When ADDFEATURE
 * is absent, TTAPPHOME and EASYSTART pick a flavor image. Next refuses systems older than WinXP,
 * reveals two parent-window controls, and then routes on ADDFEATURE. It goes to the normal next
 * screen, an alternate screen from the owner, or "TTAppDetectedScreen" when a running-program
 * check succeeds. screenAddedToForm shows the tick-count label and hides the logo, and Next shows
 * the logo again.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

namespace Intuit.Tax.Installers.Setup
{
	public class WelcomeScreen : InstallerScreen
	{
        System.ComponentModel.IContainer components;
        PictureBox m_flavorPictureBox;
        Label m_stateWelcomTextLabel;
        Label m_welcomeTextLabel;
     
      
		public WelcomeScreen(IInstallerScreenOwner owner,  string name, string prev, string next): base(owner, name, prev, next)
		{
            InitializeComponent();
            Size screenSize = m_screenContentPanel.Size;
            // Integer division keeps five sixths of the panel width, for example a width of 600
            // gives 600 - 100 = 500.
            int textlabelmaxwidth = Convert.ToInt32(screenSize.Width-(m_screenContentPanel.Size.Width/6));
            Size size1 = m_screenContentPanel.Size;
            // A panel height of 300 gives 300 / 6 = 50, which caps the label so its wrapped text
            // cannot grow past a sixth of the panel.
            var textlabelmaxheight = Convert.ToInt32(size1.Height/6);
            m_stateWelcomTextLabel.MaximumSize = new Size(textlabelmaxwidth, textlabelmaxheight);
            // DeluxeFlavor is the default. The branches below overwrite it, and it stays only when
            // no branch picks another image.
            m_flavorPictureBox.BackgroundImage = Intuit.Tax.Installers.Setup.Properties.Resources.DeluxeFlavor;
            // The Back button is hidden because nothing comes before this screen.
            showControlWithTag(m_buttonAreaBackground, "Back", false);
            m_welcomeTextLabel.Visible = false;
            // Convert.ToInt32 rounds half to even, so a width of 640 and a label width of 403 give
            // 0.5 * 237 = 118.5, which becomes 118.
            int dlxStartX = Convert.ToInt32(0.50f * (Bounds.Width - m_welcomeTextLabel.Bounds.Width));
            m_welcomeTextLabel.Location = new Point(dlxStartX, m_welcomeTextLabel.Location.Y);

                //If ADDFEATURE == 2, we are running the install to add a new state, display the state flavor graphic, change the Welcome text screen
                RuntimeVariable variable = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                // A null ADDFEATURE leads to the flavor selection by install path in the else
                // branch. Any value, including "0" and "1", enters this branch.
                if (variable != null)
                {
                    if (variable.Value.ToString() == "2")
                    {
                        m_flavorPictureBox.Visible = true;
                        m_stateWelcomTextLabel.Visible = true;
                        Point screenlocation = m_screenContentPanel.Location;
                        // The text starts an eighth of the panel width in from the panel's X, for
                        // example X 0 and width 640 give 80.
                        var stateStartX = Convert.ToInt32(screenlocation.X + (m_screenContentPanel.Size.Width / 8));
                        m_stateWelcomTextLabel.Location = new Point(stateStartX, m_stateWelcomTextLabel.Location.Y);

                        m_stateWelcomTextLabel.Text = "This application will update your TurboTax 2015 program. We recommend that you save your tax forms and close your TurboTax 2015 program before running this updater.";
                        m_flavorPictureBox.BackgroundImage = Intuit.Tax.Installers.Setup.Properties.Resources.StateFlavor;


                    }
                    else
                    {
                        // Every value other than "2" lands here. It keeps the designer's state
                        // text and uses a sixth of the width instead, so 640 gives 106.
                        m_flavorPictureBox.Visible = true;
                        m_stateWelcomTextLabel.Visible = true;
                        Point screenlocation = m_screenContentPanel.Location;
                        var stateStartX = Convert.ToInt32(screenlocation.X + (m_screenContentPanel.Size.Width / 6));
                        m_stateWelcomTextLabel.Location = new Point(stateStartX, m_stateWelcomTextLabel.Location.Y);
                        m_flavorPictureBox.BackgroundImage = Intuit.Tax.Installers.Setup.Properties.Resources.StateFlavor;

                    }
                }
                else
                {
                    var TTAPPHomevariable = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<MsiInstallVariable>("TTAPPHOME") as MsiInstallVariable;
                    RuntimeVariable easyStart = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<RuntimeVariable>("EASYSTART") as RuntimeVariable;
                    // Without TTAPPHOME the Deluxe default set above remains.
                    if (TTAPPHomevariable != null)
                    {

                        var ttapphome = TTAPPHomevariable.Value.ToString();
                        // EASYSTART takes priority over the install path, and any value containing
                        // the character "1" counts, not only exactly "1".
                        if (easyStart != null && easyStart.Value.ToString().Contains("1"))
                        {
                            m_flavorPictureBox.BackgroundImage = Intuit.Tax.Installers.Setup.Properties.Resources.EasyStartFlavor;
                        }
                        else if (ttapphome.Contains("Basic"))
                        {
                            m_flavorPictureBox.BackgroundImage = Intuit.Tax.Installers.Setup.Properties.Resources.BasicFlavor;

                        }
                        else if (ttapphome.Contains("Home"))
                        {
                            m_flavorPictureBox.BackgroundImage = Intuit.Tax.Installers.Setup.Properties.Resources.HomeAndBizFlavor;

                        }
                        else if (ttapphome.Contains("Business"))
                        {
                            m_flavorPictureBox.BackgroundImage = Intuit.Tax.Installers.Setup.Properties.Resources.BusinessFlavor;

                        }
                        else if (ttapphome.Contains("Premier"))
                        {
                            m_flavorPictureBox.BackgroundImage = Intuit.Tax.Installers.Setup.Properties.Resources.PremierFlavor;
                        }
                    }
                }
           
        }

		protected override void nextButton_Click(object sender, System.EventArgs e)
		{
            WinOSVersionsUtility.OSVersionInfo curversion = ApplicationUtils.getCurrentOSVersionInfo();
            // The ordering operator on OSVersionInfo decides support. The return stops the rest of
            // the click logic from running after the exit message.
            if (curversion < WinOSVersionsUtility.OSVersionInfo.WinXP)
            {
                Owner.displayRuntimeErrorMessageAndExit("TurboTax 2015 does not support Windows 2000. It requires Windows XP or higher system.", "Not Supported System");
                return;
            }
			// Both tag lookups may return null, so each control is changed only when found. The
			// logo hidden in screenAddedToForm is shown again here.
			Control control= Owner.ParentWindow.getControlWithTag("Tick Count Text Label");
			if (control!= null)
			{
                control.Visible = true;
			}

            Control control1 = Owner.ParentWindow.getControlWithTag("TurboTax Logo Icon");
            if (control1 != null)
            {
                control1.Visible = true;
            }

            RuntimeVariable variable = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
            // With ADDFEATURE missing or "0", the base class moves to the configured next screen.
            if (variable == null || variable.Value.ToString() == "0")
            {
                base.nextButton_Click(sender, e);
            }
            else
            {
                if (variable.Value.ToString() != "0")
                {

                    // The owner may replace the configured next screen, and a different name
                    // returned skips the running-program checks.
                    string nextscreen = Owner.getAlternateScreenFromOwner(NextScreenName);

                    if (nextscreen == NextScreenName)
                    {
                        if (variable.Value.ToString() == "1")
                        {
                            // For value "1" a positive IsAssociatedTurboTaxRunning check diverts
                            // to the detection screen, passing null as the screen to come back
                            // from.
                            if (ApplicationUtils.IsAssociatedTurboTaxRunning())
                            {
                                Owner.displayInstallerScreen(null, "TTAppDetectedScreen", false);
                            }
                            else
                            {
                                base.nextButton_Click(sender, e);

                            }
                        }
                        else if (variable.Value.ToString() == "2")
                        {
                            // For value "2" the IsATurboTaxRunning check is used instead. A value
                            // other than "1" or "2" falls through both tests and the click does
                            // nothing.
                            if (ApplicationUtils.IsATurboTaxRunning())
                            {
                                Owner.displayInstallerScreen(null, "TTAppDetectedScreen", false);
                            }
                            else
                            {
                                base.nextButton_Click(sender, e);

                            }
                        }
                    }
                    else
                    {
                        // Unlike the detection screen, this passes the current screen, so the
                        // alternate screen knows its predecessor.
                        Owner.displayInstallerScreen(this, nextscreen, false);
                    }


                }
            }

		}

        /// <summary>
        /// It uses a case-sensitive substring match on ProcessName and returns at the first hit. An
        /// empty name matches any running process.
        /// </summary>
        public bool IsProcessOpen(string name)
        {
            //look through all running processes for one whose name contains the given name
            foreach (Process clsProcess in Process.GetProcesses())
            {
                if (clsProcess.ProcessName.Contains(name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The base call runs first so the screen is attached before the parent window's tagged
        /// controls are changed.
        /// </summary>
        public override void screenAddedToForm(Form owner)
        {

            base.screenAddedToForm(owner);
            Control control = Owner.ParentWindow.getControlWithTag("Tick Count Text Label");
            if (control != null)
            {
                control.Visible = true;
            }

            Control control1 = Owner.ParentWindow.getControlWithTag("TurboTax Logo Icon");
            if (control1 != null)
            {
                control1.Visible = false;
            }
        }

		#region Windows Form Designer generated code

		protected override void Dispose( bool disposing )
        {
			if( disposing )
			{
                if (components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
		}

		/// <summary>
		/// The state label starts hidden and anchored to the bottom edge, so only the ADDFEATURE
		/// branches of the constructor make it visible. The panel background comes from this
		/// class's resource file.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WelcomeScreen));
            this.m_flavorPictureBox = new System.Windows.Forms.PictureBox();
            this.m_stateWelcomTextLabel = new System.Windows.Forms.Label();
            this.m_welcomeTextLabel = new System.Windows.Forms.Label();
            this.m_buttonAreaBackground.SuspendLayout();
            this.m_screenContentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_flavorPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_screenContentPanel
            // 
            this.m_screenContentPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_screenContentPanel.BackgroundImage")));
            this.m_screenContentPanel.Controls.Add(this.m_welcomeTextLabel);
            this.m_screenContentPanel.Controls.Add(this.m_stateWelcomTextLabel);
            this.m_screenContentPanel.Controls.Add(this.m_flavorPictureBox);
            // 
            // m_flavorPictureBox
            // 
            this.m_flavorPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_flavorPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.m_flavorPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_flavorPictureBox.Location = new System.Drawing.Point(191, 52);
            this.m_flavorPictureBox.Name = "m_flavorPictureBox";
            this.m_flavorPictureBox.Size = new System.Drawing.Size(294, 219);
            this.m_flavorPictureBox.TabIndex = 11;
            this.m_flavorPictureBox.TabStop = false;
            // 
            // m_stateWelcomTextLabel
            // 
            this.m_stateWelcomTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_stateWelcomTextLabel.AutoSize = true;
            this.m_stateWelcomTextLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_stateWelcomTextLabel.Font = FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_stateWelcomTextLabel.Location = new System.Drawing.Point(47, 269);
            this.m_stateWelcomTextLabel.Name = "m_stateWelcomTextLabel";
            this.m_stateWelcomTextLabel.Size = new System.Drawing.Size(583, 19);
            this.m_stateWelcomTextLabel.TabIndex = 12;
            this.m_stateWelcomTextLabel.Text = "The TurboTax State setup program will install a state product on your computer.";
            this.m_stateWelcomTextLabel.Visible = false;
            // 
            // m_welcomeTextLabel
            // 
            this.m_welcomeTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_welcomeTextLabel.AutoSize = true;
            this.m_welcomeTextLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_welcomeTextLabel.Font = FontManager.Instance.GetUIFont("Arial", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_welcomeTextLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(54)))), ((int)(((byte)(141)))));
            this.m_welcomeTextLabel.Location = new System.Drawing.Point(176, 22);
            this.m_welcomeTextLabel.Name = "m_welcomeTextLabel";
            this.m_welcomeTextLabel.Size = new System.Drawing.Size(403, 35);
            this.m_welcomeTextLabel.TabIndex = 10;
            this.m_welcomeTextLabel.Tag = "";
            this.m_welcomeTextLabel.Text = "Welcome to TurboTax 2015";
            this.m_welcomeTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // WelcomeScreen
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Name = "WelcomeScreen";
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.m_buttonAreaBackground.ResumeLayout(false);
            this.m_buttonAreaBackground.PerformLayout();
            this.m_screenContentPanel.ResumeLayout(false);
            this.m_screenContentPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_flavorPictureBox)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
