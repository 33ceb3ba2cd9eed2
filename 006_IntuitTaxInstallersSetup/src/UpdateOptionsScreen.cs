/*
 * Builds the installer screen where the user picks how updates arrive: automatically, by asking
 * first, or by manual download. The constructor runs the designer layout and locks the combo box
 * to its three listed items. Changing the selection updates the explanatory link label and the
 * shared ApplicationUtils.UpdateType. For the "BIZ" product class, it also rewrites the
 * ConnectionPref install variable. Only the manual option makes part of the label a link, which
 * opens a support page in the default browser after a network check that can prompt the user.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Net.NetworkInformation;

namespace Intuit.Tax.Installers.Setup
{
	public class UpdateOptionsScreen : InstallerScreen
	{
        System.ComponentModel.IContainer components;
        Label m_updatesTextHeaderLabel;
        LinkLabel m_aboutProgramsLabel;
        LinkLabel m_autoDnldDetails;
        /// <summary>
        /// Its SelectedIndex of 0, 1 or 2 is the only input comboBox1_SelectedIndexChanged switches
        /// on, matching the three items added in InitializeComponent.
        /// </summary>
        ComboBox m_comboBox;
      
		public UpdateOptionsScreen(IInstallerScreenOwner owner,  string name, string prev, string next): base(owner, name, prev, next)
		{
            InitializeComponent();
            // DropDownList stops the user typing free text, so SelectedIndex can only be one of
            // the three listed items or -1.
            m_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		}

        private void aboutUpdates_Clicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Trace.WriteLine("About Programs Link clicked");
            // The owner shows this text in its own info window; this screen keeps no state for it.
            Owner.displayInfoWindowText("About Updates", 
                "The Updater sends anonymous system information to help us make updating easier for you. You can turn off this feature in your TurboTax preferences after installation.");
        }

		protected override void nextButton_Click(object sender, System.EventArgs e)
		{
            base.nextButton_Click(sender, e);
			return;
		}

		protected override void backButton_Click(object sender, System.EventArgs e)
		{
            base.backButton_Click(sender,e);
		}

        private void ResizeAndRepositionContents(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Each index sets three things together: the detail text, whether it has a link span, and
        /// ApplicationUtils.UpdateType. An index outside 0 to 2, such as -1, matches no case and
        /// leaves all of them unchanged.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox1 = (ComboBox)sender;
            // PRODUCTCLASS is read again on every selection change, and its Value is compared by
            // its string form in each case below.
            RuntimeVariable m = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;
         
            switch(comboBox1.SelectedIndex)
            {
                case 0:
                    // A zero-length LinkArea means no part of the text can be clicked, so the link
                    // left over from the manual option goes dead when the user switches back.
                    m_autoDnldDetails.LinkArea = new LinkArea(0, 0);
                    m_autoDnldDetails.Text = "Download updates without interrupting you, even when you’re not using TurboTax.(Recommended)";
                    ApplicationUtils.UpdateType = ApplicationUtils.UPDATE_TYPE.Automatic;
                    if(m.Value.ToString() == "BIZ")
                    {
                        var checkupdatepref = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<IniVariable>("ConnectionPref") as IniVariable;
                        // A new IniVariable replaces the stored one under the same key, with the
                        // same ini file and section; only the value changes, here "0" for the
                        // automatic option.
                        Owner.setInstallVariableForKey("ConnectionPref", new IniVariable("ConnectionPref" , "0" , checkupdatepref.IniFile , checkupdatepref.Section));
                    }
                    break;
                case 1:
                    m_autoDnldDetails.LinkArea = new LinkArea(0, 0);
                    m_autoDnldDetails.Text = "Prompt you to check for updates at launch. You choose when to download.";
                    ApplicationUtils.UpdateType = ApplicationUtils.UPDATE_TYPE.AskFirst;
                    if (m.Value.ToString() == "BIZ")
                    {
                        var checkupdatepref = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<IniVariable>("ConnectionPref") as IniVariable;
                        // Same replacement as the automatic case, with value "1" for the ask-first
                        // option.
                        Owner.setInstallVariableForKey("ConnectionPref", new IniVariable("ConnectionPref", "1", checkupdatepref.IniFile, checkupdatepref.Section));
                    }
                    break;
                case 2:
                    m_autoDnldDetails.Text = "To get updates on your own, you'll need to manually download and store them on an external storage device, such as a Flash drive. Learn More";
                    // This span of the new text becomes clickable, so the text must be set first
                    // for the span to apply to it.
                    m_autoDnldDetails.LinkArea = new LinkArea(130, 139);
                    // Removing before adding keeps exactly one subscription, so choosing the
                    // manual option several times does not open the page several times per click.
                    m_autoDnldDetails.LinkClicked -= m_autoDnldDetails_LinkClicked;
                    m_autoDnldDetails.LinkClicked += m_autoDnldDetails_LinkClicked;
                    ApplicationUtils.UpdateType = ApplicationUtils.UPDATE_TYPE.Manual;
                    if (m.Value.ToString() == "BIZ")
                    {
                        var checkupdatepref = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<IniVariable>("ConnectionPref") as IniVariable;
                        // Value "2" marks the manual option in the rewritten ConnectionPref.
                        Owner.setInstallVariableForKey("ConnectionPref", new IniVariable("ConnectionPref", "2", checkupdatepref.IniFile, checkupdatepref.Section));
                    }
                    break;
            }
        }

        /// <summary>
        /// It opens the page only when CheckInternetConnection returns true. A failure from
        /// Process.Start is logged and not rethrown, so the screen stays usable.
        /// </summary>
        void m_autoDnldDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (CheckInternetConnection())
            {
                try
                {
                    Process.Start("https://support.product.example/redirect/manual-update-2012-win");
                }
                catch (Exception ex)
                {
                    ApplicationUtils.WriteLiteLog(string.Format("Failed to open url using default browser with error {0}", ex.Message));
                }
            }
            else
            {
                ApplicationUtils.WriteLiteLog("CheckInternetConnection function faield");
            }
        }

        /// <summary>
        /// It returns true at once when any network interface is available. Otherwise it shows a
        /// modal OK/Cancel prompt, and Cancel returns false.
        /// </summary>
        private bool CheckInternetConnection()
        {
            if(!NetworkInterface.GetIsNetworkAvailable())
            {
                DialogResult conn = MessageBox.Show(this, "Please connect to Internet, then click OK.", "Internet Connection Required", 
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);

                // Clicking OK falls through to return true without testing the network again.
                if (conn == DialogResult.Cancel)
                {
                    return false;
                }
            }
            return true;            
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

		private void InitializeComponent()
		{
            this.m_updatesTextHeaderLabel = new System.Windows.Forms.Label();
            this.m_aboutProgramsLabel = new System.Windows.Forms.LinkLabel();
            this.m_autoDnldDetails = new System.Windows.Forms.LinkLabel();
            this.m_comboBox = new System.Windows.Forms.ComboBox();
            this.m_buttonAreaBackground.SuspendLayout();
            this.m_screenContentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_screenContentPanel
            // 
            this.m_screenContentPanel.Controls.Add(this.m_comboBox);
            this.m_screenContentPanel.Controls.Add(this.m_autoDnldDetails);
            this.m_screenContentPanel.Controls.Add(this.m_aboutProgramsLabel);
            this.m_screenContentPanel.Controls.Add(this.m_updatesTextHeaderLabel);
            // 
            // m_updatesTextHeaderLabel
            // 
            this.m_updatesTextHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_updatesTextHeaderLabel.AutoSize = true;
            this.m_updatesTextHeaderLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_updatesTextHeaderLabel.Font = FontManager.Instance.GetUIFont("Arial", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_updatesTextHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(57)))), ((int)(((byte)(166)))));
            this.m_updatesTextHeaderLabel.Location = new System.Drawing.Point(82, 38);
            this.m_updatesTextHeaderLabel.Name = "m_updatesTextHeaderLabel";
            this.m_updatesTextHeaderLabel.Size = new System.Drawing.Size(448, 32);
            this.m_updatesTextHeaderLabel.TabIndex = 6;
            this.m_updatesTextHeaderLabel.Text = "How Do You Want to Get Updates?";
            // 
            // m_aboutProgramsLabel
            // 
            this.m_aboutProgramsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_aboutProgramsLabel.AutoSize = true;
            this.m_aboutProgramsLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_aboutProgramsLabel.Font = FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_aboutProgramsLabel.ForeColor = System.Drawing.Color.Black;
            this.m_aboutProgramsLabel.LinkArea = new System.Windows.Forms.LinkArea(160, 170);
            this.m_aboutProgramsLabel.Location = new System.Drawing.Point(92, 74);
            this.m_aboutProgramsLabel.MaximumSize = new System.Drawing.Size(640, 0);
            this.m_aboutProgramsLabel.MinimumSize = new System.Drawing.Size(0, 40);
            this.m_aboutProgramsLabel.Name = "m_aboutProgramsLabel";
            this.m_aboutProgramsLabel.Size = new System.Drawing.Size(484, 62);
            this.m_aboutProgramsLabel.TabIndex = 6;
            this.m_aboutProgramsLabel.TabStop = true;
            this.m_aboutProgramsLabel.Text = "TurboTax needs to be updated as tax forms become available. \r\nThe TurboTax Updat" +
                "er is always running on your computer to \r\nensure you get the latest revisions. " +
                "Learn More\r\n";
            this.m_aboutProgramsLabel.UseCompatibleTextRendering = true;
            this.m_aboutProgramsLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.aboutUpdates_Clicked);
            // 
            // m_autoDnldDetails
            // 
            this.m_autoDnldDetails.AutoEllipsis = true;
            this.m_autoDnldDetails.AutoSize = true;
            this.m_autoDnldDetails.BackColor = System.Drawing.Color.Transparent;
            this.m_autoDnldDetails.Font = FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_autoDnldDetails.ForeColor = System.Drawing.Color.Black;
            this.m_autoDnldDetails.Location = new System.Drawing.Point(93, 173);
            this.m_autoDnldDetails.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.m_autoDnldDetails.MaximumSize = new System.Drawing.Size(532, 0);
            this.m_autoDnldDetails.MinimumSize = new System.Drawing.Size(532, 0);
            this.m_autoDnldDetails.Name = "m_autoDnldDetails";
            this.m_autoDnldDetails.Size = new System.Drawing.Size(532, 43);
            this.m_autoDnldDetails.TabIndex = 10;
            this.m_autoDnldDetails.TabStop = true;
            this.m_autoDnldDetails.Text = "Download updates without interrupting you, even when you’re not using TurboTax. (" +
                "Recommended)\r\n";
            this.m_autoDnldDetails.UseCompatibleTextRendering = true;
            // 
            // m_comboBox
            // 
            this.m_comboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_comboBox.FormattingEnabled = true;
            this.m_comboBox.Items.AddRange(new object[] {
            "Automatic",
            "Ask me first",
            "I want to get updates on my own"});
            this.m_comboBox.Location = new System.Drawing.Point(95, 136);
            this.m_comboBox.Name = "m_comboBox";
            this.m_comboBox.Size = new System.Drawing.Size(194, 24);
            this.m_comboBox.TabIndex = 13;
            this.m_comboBox.Text = "Automatic";
            this.m_comboBox.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // UpdateOptionsScreen
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "UpdateOptionsScreen";
            this.SizeChanged += new System.EventHandler(this.ResizeAndRepositionContents);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.m_buttonAreaBackground.ResumeLayout(false);
            this.m_buttonAreaBackground.PerformLayout();
            this.m_screenContentPanel.ResumeLayout(false);
            this.m_screenContentPanel.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
