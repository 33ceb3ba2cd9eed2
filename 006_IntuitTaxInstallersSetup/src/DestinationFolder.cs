/*
 * Shows an installer screen where the user picks the install folder, either by keeping the shown
 * default or by opening a folder tree to browse and make new folders. The constructor settles a
 * default folder and creates it on disk, and the path label carries the chosen path with every &
 * doubled for display. Opening the tree starts a timer-driven loading picture and posts the tree
 * load to the message queue; folder changes in the tree flow back into the label. On Next, the
 * label path is unescaped and mapped to the OS Program Files folder when it matches the 64-bit
 * one. It is then checked for length, drive state and validity, given the product folder name if
 * it lacks one, and stored as the INSTALLDIR variable before the base screen moves on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Intuit.Spc.Esd.WinClient.Api.Install;
using ShellDll;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.InteropServices;



namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// One wizard screen on top of InstallerScreen; it reads and writes installer variables through
    /// Owner cast to IInstallerDataDictionary, so the owner must implement that interface or the
    /// cast throws.
    /// </summary>
    public class DestinationFolder : InstallerScreen
    {
        /* Controls (which will be added to base class elements) */
        #region InstallerControlMembers

        private bool m_showBrowser;
        /// <summary>
        /// Ticks every 20 ms only while the tree loads, to repaint the loading picture;
        /// toggleShellView_Click starts it, and it stops when the tree finishes loading or is
        /// hidden.
        /// </summary>
        private System.Windows.Forms.Timer m_loadAnimation;
        /// <summary>
        /// Folder that the Use Default button and the tree fall back to; it is set once in the
        /// constructor, which either makes sure the folder exists on disk or throws.
        /// </summary>
        private string m_defaultDestinationFolder;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_installLocationTextHeaderLabel;
        private Intuit.Tax.Installers.Setup.Browser m_browserView;
        private ShellDll.ShellBrowser m_shellBrowser;
        /// <summary>
        /// Holds the chosen path with each &amp; doubled so the label does not treat it as a
        /// mnemonic; code reading it must turn &amp;&amp; back into &amp;.
        /// </summary>
        private Intuit.Tax.Installers.Setup.TransparentLabel m_installLocationPath;
        private System.Windows.Forms.LinkLabel m_aboutProgramsLink;
        private Intuit.Tax.Installers.Setup.GlassButton m_toggleFileBrowser;
        private System.Windows.Forms.PictureBox m_hardDiskPict;
        private System.Windows.Forms.PictureBox m_browserViewSeparator;
        private Intuit.Tax.Installers.Setup.TransparentLabel m_browseInstructions;
        private Intuit.Tax.Installers.Setup.BitmapButton m_defaultLocationButton;
        private Intuit.Tax.Installers.Setup.BitmapButton m_newFolderButton;
        private System.Windows.Forms.PictureBox m_loadingAnimation;
        #endregion


        #region Constructors

        public DestinationFolder(
                IInstallerScreenOwner owner,
                string name,
                string prev,
                string next)
            : base(owner, name, prev, next)
        {
            try
            {
                m_showBrowser = false;
                InitializeComponent();

                m_loadingAnimation.Visible = false;
                m_loadAnimation = new System.Windows.Forms.Timer();
                // 20 ms gives about 50 repaints a second for the animation.
                m_loadAnimation.Interval = 20;
                m_loadAnimation.Tick += new EventHandler(LoadingAnimation);

                // Returning customers start from their last install location; everyone else starts
                // from the INSTALLDIR variable.
                if (ApplicationUtils.CustomerType() == ApplicationUtils.CUSTOMER_TYPE.ReturningCustomer)
                {
                    m_defaultDestinationFolder = ApplicationUtils.PreviousInstallLocation();
                }
                else
                {
                    m_defaultDestinationFolder =
                        ((IInstallerDataDictionary)
                                Owner).getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
                }

                DirectoryInfo defaultDestinationDirectory;
                // DirectoryInfo throws on a malformed path string, so a bad previous location
                // falls back to INSTALLDIR; a bad INSTALLDIR throws on to the outer catch.
                try
                {
                    defaultDestinationDirectory = new DirectoryInfo(m_defaultDestinationFolder);
                }
                catch (Exception)  // Invalid path in registry.
                {
                    m_defaultDestinationFolder =
                        ((IInstallerDataDictionary)
                                Owner).getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
                    defaultDestinationDirectory = new DirectoryInfo(m_defaultDestinationFolder);
                }
                // The default folder is created now, so the tree and later Directory.Exists checks
                // can find it. Only IOException takes the INSTALLDIR fallback; other failures,
                // such as access denial, go straight to the outer catch.
                if (!defaultDestinationDirectory.Exists)
                {
                    try
                    {
                        defaultDestinationDirectory.Create();
                    }
                    catch (IOException e)
                    {
                        ApplicationUtils.WriteLiteLog("Info: Unable to create directory folder in " + m_defaultDestinationFolder + "from previous year's install. Switching to default folder " + e);
                        m_defaultDestinationFolder =
                            ((IInstallerDataDictionary)
                                    Owner).getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
                        defaultDestinationDirectory = new DirectoryInfo(m_defaultDestinationFolder);

                        // Try to create one in default path else fail
                        try
                        {
                            defaultDestinationDirectory.Create();

                        }
                        catch (Exception exe)
                        {
                            ApplicationUtils.WriteLiteLog("Exception in the creation of  directory folder in " + m_defaultDestinationFolder + e);
                            // No usable folder is left, so construction of the screen fails.
                            throw new InstallerException(String.Format("Failed to create Destination Folder when set to default folder {0}", exe.Message), exe);
                        }
                    }
                }


                // Caps the path label at two thirds of the panel width and one seventh of its
                // height, using integer division: a 600 by 350 panel gives 400 by 50, and
                // AutoEllipsis trims longer paths.
                int labelWidth = Convert.ToInt32(m_screenContentPanel.Size.Width - m_screenContentPanel.Size.Width / 3);
                int labelHeight = Convert.ToInt32(m_screenContentPanel.Size.Height / 7);
                m_installLocationPath.MaximumSize = new Size(labelWidth, labelHeight);
            }
            catch (Exception ex)
            {
                ApplicationUtils.WriteLiteLog("Exception in the creation of  directory folder in " + m_defaultDestinationFolder + ex);
                // Every failure during construction, including the exception thrown above, is
                // logged and wrapped again, so callers see one InstallerException type.
                throw new InstallerException(String.Format("Failed to create Destination Folder Screen: {0}", ex.Message), ex);
            }
        }

        #endregion

        /* Event Handling */
        #region InstallerControlEventHandlers
        private void newFolderButton_Click(object sender, EventArgs e)
        {
            // The parent of the new folder is the tree's selected node, resolved through its
            // ShellItem tag to a file system path.
            string strParentPath = ShellItem.GetRealPath((ShellItem)m_browserView.SelectedNode.Tag);

            // Only a drive that GetInstallationDriveStatus reports as Ready may get a new folder;
            // any other state shows an error and stops.
            if (ApplicationUtils.GetInstallationDriveStatus(strParentPath) != InstallationDriveStatus.Ready)
            {
                Owner.displayErrorMessage(
                    "New Folder cannot be created here, Please select valid Installation Path",
                    "Invalid Installation Path");
                return;
            }

            System.Windows.Forms.TreeNode currentNode = m_browserView.SelectedNode;
            // The same dialog instance is reused on each retry, so its parent directory is set
            // only once.
            var inputFolderNameForm = new CustomInputTextDialog(Owner.ParentWindow);

            inputFolderNameForm.setParentDirectory(strParentPath);

            bool retry = true;
            // Loops until the user cancels or a folder is made; a name whose full path exceeds 80
            // characters gets an error from pathLengthIsOK, and the dialog shows again.
            while (retry == true)
            {
                DialogResult newFolderResult = inputFolderNameForm.ShowDialog(this.ParentForm);
                if (newFolderResult == DialogResult.OK)
                {
                    if (pathLengthIsOK(strParentPath + @"\" + inputFolderNameForm.newFolderName()))
                    {
                        DirectoryInfo newFolderPath = new DirectoryInfo(strParentPath + @"\" + inputFolderNameForm.newFolderName());

                        // Create the folder.
                        newFolderPath.Create();

                        // Add a corresponding node to the tree.
                        m_browserView.AddNewFolder(m_browserView.SelectedNode, newFolderPath.FullName);

                        // Select the original node again, to force an update in the browser.
                        m_browserView.SelectedNode = currentNode;

                        // Select the newly created node. 
                        m_browserView.SelectPath(newFolderPath.FullName, true);
                        retry = false;
                    }
                    // If the name is too long (i.e. the path is too long) then retry using the retry flag.
                }
                else
                {
                    retry = false;
                }
            }
        }



        private void defaultLocationButton_Click(object sender, EventArgs e)
        {
            // Moves the tree selection to the default folder; the label changes only if the tree
            // raises SelectedFolderChanged for that selection.
            m_browserView.SelectPath(m_defaultDestinationFolder, true);
        }

        protected override void backButton_Click(object sender, EventArgs e)
        {
            base.backButton_Click(sender, e);
        }


        /// <summary>
        /// Returns false only when the drive of the TTSRCMSICACHE path reports NotEnoughFreeSpace,
        /// after showing an error; a missing variable, any other status or any exception lets
        /// installation go on.
        /// </summary>
        private bool IsSpaceAvailableOnDisk()
        {
            try
            {
                MsiInstallVariable TTSRCMSICACHE = (MsiInstallVariable)((IInstallerDataDictionary)Owner).getInstallVariableForKey<MsiInstallVariable>("TTSRCMSICACHE") as MsiInstallVariable;
                if (TTSRCMSICACHE != null)
                {
                    string TTSRCMSICACHE_PATH = TTSRCMSICACHE.Value as string;
                    if (ApplicationUtils.GetInstallationDriveStatus(TTSRCMSICACHE_PATH) == InstallationDriveStatus.NotEnoughFreeSpace)
                    {
                        string oops = "Oops. We can’t install turbotax because there isn't enough space in " + Path.GetPathRoot(TTSRCMSICACHE_PATH) + ". Please free up 500MB of disk space and then try again";
                        Owner.displayErrorMessage(oops, "Low Disk Space");
                        return false;
                    }

                }
            }
            catch (Exception ex)
            {
                // logging purpose. No need to stop the flow.
                ApplicationUtils.WriteLiteLog("IsSpaceAvailableOnDisk", ex);
            }
            return true;
        }
        protected override void nextButton_Click(object sender, EventArgs e)
        {
            // The cache-drive check runs first, so a full cache drive blocks Next whatever folder
            // is chosen.
            if (!IsSpaceAvailableOnDisk()) return;

            // Undoes the && escaping of the label text to recover the real path.
            String path = m_installLocationPath.Text.Replace("&&", "&");
            MsiInstallVariable turboTaxVersion = ((IInstallerDataDictionary)
                    Owner).getInstallVariableForKey<MsiInstallVariable>("PRODUCTVERSION") as MsiInstallVariable;

            // Receives the 64-bit Program Files folder. Where that variable is undefined, Windows
            // leaves the %ProgramW6432% text unexpanded, which never equals a real path, so the
            // mapping below does nothing.
            StringBuilder sb = new StringBuilder(260); // maxlen of path 260 chars.
            ExpandEnvironmentStrings(
                "%ProgramW6432%",
                sb,
                sb.Capacity);

            //On a 32bit machine, ProgramW6432 env var is not present, so cannot compare.

            String programFilesVal = ApplicationUtils.getProgramFilesPath();
            // cutPath keeps the path up to the first backslash at or after index 14: C:\Program
            // Files\Sub has that backslash at index 16, giving C:\Program Files. Shorter paths, or
            // paths with no such backslash, leave cutPath empty.
            String cutPath = "";

            //cut the string at the first "\" found from the 14th character on
            if (path.Length >= 14 && path.IndexOf('\\', 14) > 0)
            {
                cutPath = (path.Substring(0, path.IndexOf('\\', 14))).ToString();
            }

            // When the path is not already the OS Program Files folder but equals the 64-bit one,
            // or starts with it as cutPath, the whole path becomes programFilesVal, so any
            // subfolder after the cut is dropped.
            if (programFilesVal.CompareTo(path) != 0)//if both path are same then no need to changed..
            {
                if ((sb.ToString().CompareTo(cutPath) == 0) || (sb.ToString().CompareTo(path) == 0))
                {
                    path = programFilesVal;//this variable contains the program files path based on the OS.
                }
            }

            // A path that is too long has already shown its error inside pathLengthIsOK; a missing
            // PRODUCTVERSION variable makes Next do nothing, with no message.
            if (path != null && pathLengthIsOK(path) && turboTaxVersion != null)
            {

                InstallationDriveStatus installationPathStatus
                    = ApplicationUtils.GetInstallationDriveStatus(path);

                // Each non-Ready status shows its own message and keeps the user on this screen; a
                // status outside these four cases also does nothing.
                switch (installationPathStatus)
                {
                    case InstallationDriveStatus.NotValid:
                        {
                            Owner.displayErrorMessage("Please select a valid installation folder", "Invalid Installation Path");
                            return;
                        }
                    case InstallationDriveStatus.NotReady:
                        {
                            Owner.displayErrorMessage("The selected drive is not accessible, please check the drive path and try again.", "Invalid Installation Path");
                            return;
                        }
                    case InstallationDriveStatus.NotEnoughFreeSpace:
                        {
                            Owner.displayErrorMessage("Not enough free disk space. 500MB of disk space needed.", "Invalid Installation Path");
                            return;
                        }

                    case InstallationDriveStatus.Ready:
                        {
                            // isInstallPathValid also receives the product version text; only a
                            // true result lets the screen advance.
                            if (ApplicationUtils.isInstallPathValid(path, turboTaxVersion.Value.ToString()))
                            {
                                try
                                {
                                    Regex regexTurboTaxProductName = new Regex(@"TurboTax", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
                                    Regex regexTurboTaxProductName2 = new Regex(@"Turbo Tax", RegexOptions.IgnoreCase);
                                    // Either spelling of the product name anywhere in the path, in
                                    // any letter case, counts as already holding the product
                                    // folder; otherwise the TTAPPHOME value is appended as a
                                    // subfolder.
                                    if (regexTurboTaxProductName.IsMatch(path) || regexTurboTaxProductName2.IsMatch(path))
                                    {
                                        // Path contains product name, so do not append product name.
                                        System.Diagnostics.Trace.WriteLine("Path contains product name, so no need to append");
                                    }
                                    else
                                    {
                                        var productFolderName = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<MsiInstallVariable>("TTAPPHOME").Value as string;
                                        if (productFolderName != null)
                                        {
                                            path = Path.Combine(path, productFolderName);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure here is only traced, and the path goes on without
                                    // the product folder.
                                    System.Diagnostics.Trace.WriteLine("Destination folder select error: " + ex.Message);
                                }

                                //MSIEXEC Command line argument doesn't handle the " . " character in the path so we normalize it to a full path
                                path = Path.GetFullPath(path);

                                // INSTALLDIR is overwritten only after all checks pass, and before
                                // the base handler moves to the next screen.
                                Owner.setInstallVariableForKey("INSTALLDIR", new MsiInstallVariable("INSTALLDIR", path));
                                base.nextButton_Click(sender, e);
                            }
                            else
                            {
                                Owner.displayErrorMessage("Please select a valid installation folder", "Invalid Installation Path");
                            }
                            return;
                        }

                }



            }
        }

        /// <summary>
        /// Allows up to 80 characters inclusive and shows the error itself, so callers only return
        /// or retry on false. Next checks the length before the product folder is appended, so the
        /// stored path can be longer.
        /// </summary>
        private bool pathLengthIsOK(String path)
        {
            if (path.Length > 80)
            {
                Owner.displayErrorMessage("The TurboTax location cannot exceed 80 characters. Specify a location with fewer characters.", "Invalid Installation Path");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs when the screen gets a new parent. The Contains test keeps already escaped text
        /// from being doubled again: A&amp;B becomes A&amp;&amp;B once and then stays that way.
        /// </summary>
        private void onParentChanged(object sender, EventArgs e)
        {
            //Use '&&' instead of '&' to display correct decoded character i.e '&'
            //because in view '&' character will be used to assign short cut key to particular control.

            if (!m_installLocationPath.Text.Contains("&&"))
            {
                m_installLocationPath.Text = m_installLocationPath.Text.Replace("&", "&&");
            }

            // Resyncs the tree with the label only while the tree is shown.
            if (m_browserView.Visible)
            {
                m_browserView.SelectPath(m_installLocationPath.Text, true);
            }
        }
        #endregion
        private void aboutProgramsFolder_Clicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Trace.WriteLine("About Programs Link clicked");
            Owner.displayInfoWindow("About Programs Folder", ApplicationUtils.getRuntimeItemPath("aboutprogramsfolder.rtf"));
        }

        /// <summary>
        /// Flips m_showBrowser. Hiding stops the timer at once; showing makes the loading picture
        /// visible and forces repaints before the tree load runs.
        /// </summary>
        private void toggleShellView_Click(object sender, EventArgs e)
        {
            if (m_showBrowser)
            {
                m_toggleFileBrowser.Image = global::Intuit.Tax.Installers.Setup.Properties.Resources.FBrowserClosedButton;
                m_browserView.Visible = false;
                m_newFolderButton.Visible = false;
                m_defaultLocationButton.Visible = false;
                m_showBrowser = false;
                m_loadAnimation.Stop();
            }
            else
            {
                m_toggleFileBrowser.Image = global::Intuit.Tax.Installers.Setup.Properties.Resources.FBrowserOpenButton;
                m_showBrowser = true;
                m_loadingAnimation.Visible = true;
                m_toggleFileBrowser.Refresh();
                m_loadAnimation.Start();
                m_loadingAnimation.Refresh();
            }

            if (m_showBrowser)
            {
                // BeginInvoke posts the load to the message queue, so this click handler returns
                // and the refreshed button and animation are on screen before the slow tree load
                // starts.
                this.BeginInvoke(new MethodInvoker(LoadFileBrowserControlMethod));
            }
        }

        private void installPathChangedInBrowser_Event(object sender, SelectedFolderChangedEventArgs e)
        {
            // Doubles & so the label shows the folder name literally; nextButton_Click reverses
            // this.
            m_installLocationPath.Text = e.Path.Replace("&", "&&");
        }

        /// <summary>
        /// Lays out the side buttons, shows the tree, selects the label's folder if it exists or
        /// else the default folder, and ends the loading animation. Example: a tree at X 56 with
        /// width 420 puts both buttons at X 486, with Use Default level with the tree top and New
        /// Location 10 pixels below it.
        /// </summary>
        private void LoadFileBrowserControlMethod()
        {
            Point paramButtonsLocation = m_newFolderButton.Location;
            paramButtonsLocation.X = m_browserView.Location.X + m_browserView.Bounds.Width + 10;
            paramButtonsLocation.Y = m_browserView.Location.Y;
            m_defaultLocationButton.Location = paramButtonsLocation;
            m_newFolderButton.Location = new Point(paramButtonsLocation.X, m_defaultLocationButton.Location.Y + m_defaultLocationButton.Bounds.Height + 10);
            m_newFolderButton.Visible = true;
            m_defaultLocationButton.Visible = true;

            m_browserView.Visible = true;
            string path = m_installLocationPath.Text;

            // Removing the handler before adding it keeps exactly one handler, even though each
            // opening of the tree runs this method again.
            m_browserView.SelectedFolderChanged -= new SelectedFolderChangedEventHandler(installPathChangedInBrowser_Event);
            m_browserView.SelectedFolderChanged += new SelectedFolderChangedEventHandler(installPathChangedInBrowser_Event);
            if (System.IO.Directory.Exists(path))
                m_browserView.SelectPath(path, true);
            else
                m_browserView.SelectPath(m_defaultDestinationFolder, true);
            m_loadingAnimation.Visible = false;
            m_loadAnimation.Stop();
        }

        /// <summary>
        /// Only forces a repaint of the loading picture on each timer tick.
        /// </summary>
        private void LoadingAnimation(Object sender, EventArgs e)
        {   
            m_loadingAnimation.Invalidate();
        }

        #region InstallerControlInitialization
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. The tree starts from a fixed node list under Program Files, where
        /// folder nodes given children hold a single empty child node. For returning customers, the
        /// path label gets the previous location plus the part of TTAPPHOME after its first
        /// backslash; a value with no backslash gives index -1 + 1 = 0 and is appended whole. Other
        /// customers see INSTALLDIR.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TreeNode treeNode36 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode37 = new System.Windows.Forms.TreeNode("Adobe", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode36});
            System.Windows.Forms.TreeNode treeNode38 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode39 = new System.Windows.Forms.TreeNode("Amazon", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode38});
            System.Windows.Forms.TreeNode treeNode40 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode41 = new System.Windows.Forms.TreeNode("Analog Devices", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode40});
            System.Windows.Forms.TreeNode treeNode42 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode43 = new System.Windows.Forms.TreeNode("Apple Software Update", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode42});
            System.Windows.Forms.TreeNode treeNode44 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode45 = new System.Windows.Forms.TreeNode("ATI Technologies", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode44});
            System.Windows.Forms.TreeNode treeNode46 = new System.Windows.Forms.TreeNode("Beyond Compare 2", 5, 101);
            System.Windows.Forms.TreeNode treeNode47 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode48 = new System.Windows.Forms.TreeNode("Beyond Compare 3", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode47});
            System.Windows.Forms.TreeNode treeNode49 = new System.Windows.Forms.TreeNode("Bonjour", 5, 101);
            System.Windows.Forms.TreeNode treeNode50 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode51 = new System.Windows.Forms.TreeNode("Business Objects", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode50});
            System.Windows.Forms.TreeNode treeNode52 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode53 = new System.Windows.Forms.TreeNode("CA", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode52});
            System.Windows.Forms.TreeNode treeNode54 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode55 = new System.Windows.Forms.TreeNode("CE Remote Tools", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode54});
            System.Windows.Forms.TreeNode treeNode56 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode57 = new System.Windows.Forms.TreeNode("Chilkat Software Inc", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode56});
            System.Windows.Forms.TreeNode treeNode58 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode59 = new System.Windows.Forms.TreeNode("Cisco Systems", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode58});
            System.Windows.Forms.TreeNode treeNode60 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode61 = new System.Windows.Forms.TreeNode("Code Collaborator Client", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode60});
            System.Windows.Forms.TreeNode treeNode62 = new System.Windows.Forms.TreeNode("Code Collaborator Windows Client", 5, 101);
            System.Windows.Forms.TreeNode treeNode63 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode64 = new System.Windows.Forms.TreeNode("Common Files", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode63});
            System.Windows.Forms.TreeNode treeNode65 = new System.Windows.Forms.TreeNode("ComPlus Applications", 5, 101);
            System.Windows.Forms.TreeNode treeNode66 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode67 = new System.Windows.Forms.TreeNode("Default", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode66});
            System.Windows.Forms.TreeNode treeNode68 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode69 = new System.Windows.Forms.TreeNode("eRoom 7", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode68});
            System.Windows.Forms.TreeNode treeNode70 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode71 = new System.Windows.Forms.TreeNode("Files Compare Tool", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode70});
            System.Windows.Forms.TreeNode treeNode72 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode73 = new System.Windows.Forms.TreeNode("FinalBuilder 4", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode72});
            System.Windows.Forms.TreeNode treeNode74 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode75 = new System.Windows.Forms.TreeNode("Forms", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode74});
            System.Windows.Forms.TreeNode treeNode76 = new System.Windows.Forms.TreeNode("FreeDiff", 5, 101);
            System.Windows.Forms.TreeNode treeNode77 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode78 = new System.Windows.Forms.TreeNode("Google", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode77});
            System.Windows.Forms.TreeNode treeNode79 = new System.Windows.Forms.TreeNode("Home&business", 5, 101);
            System.Windows.Forms.TreeNode treeNode80 = new System.Windows.Forms.TreeNode("HTML Help Workshop", 5, 101);
            System.Windows.Forms.TreeNode treeNode81 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode82 = new System.Windows.Forms.TreeNode("IBM DLA", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode81});
            System.Windows.Forms.TreeNode treeNode83 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode84 = new System.Windows.Forms.TreeNode("IBM RecordNow!", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode83});
            System.Windows.Forms.TreeNode treeNode85 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode86 = new System.Windows.Forms.TreeNode("IBM ThinkVantage", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode85});
            System.Windows.Forms.TreeNode treeNode87 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode88 = new System.Windows.Forms.TreeNode("Ilium Software", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode87});
            System.Windows.Forms.TreeNode treeNode89 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode90 = new System.Windows.Forms.TreeNode("InstallShield", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode89});
            System.Windows.Forms.TreeNode treeNode91 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode92 = new System.Windows.Forms.TreeNode("InstallShield Installation Information", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode91});
            System.Windows.Forms.TreeNode treeNode93 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode94 = new System.Windows.Forms.TreeNode("Intel", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode93});
            System.Windows.Forms.TreeNode treeNode95 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode96 = new System.Windows.Forms.TreeNode("Internet Explorer", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode95});
            System.Windows.Forms.TreeNode treeNode97 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode98 = new System.Windows.Forms.TreeNode("InterVideo", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode97});
            System.Windows.Forms.TreeNode treeNode99 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode100 = new System.Windows.Forms.TreeNode("Intuit", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode99});
            System.Windows.Forms.TreeNode treeNode101 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode102 = new System.Windows.Forms.TreeNode("Intuit Inc", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode101});
            System.Windows.Forms.TreeNode treeNode103 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode104 = new System.Windows.Forms.TreeNode("iPod", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode103});
            System.Windows.Forms.TreeNode treeNode105 = new System.Windows.Forms.TreeNode("ItsDeductible2005", 5, 101);
            System.Windows.Forms.TreeNode treeNode106 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode107 = new System.Windows.Forms.TreeNode("iTunes", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode106});
            System.Windows.Forms.TreeNode treeNode108 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode109 = new System.Windows.Forms.TreeNode("Java", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode108});
            System.Windows.Forms.TreeNode treeNode110 = new System.Windows.Forms.TreeNode("l&df&sd", 5, 101);
            System.Windows.Forms.TreeNode treeNode111 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode112 = new System.Windows.Forms.TreeNode("LANDesk", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode111});
            System.Windows.Forms.TreeNode treeNode113 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode114 = new System.Windows.Forms.TreeNode("Lenovo", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode113});
            System.Windows.Forms.TreeNode treeNode115 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode116 = new System.Windows.Forms.TreeNode("Macrovision", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode115});
            System.Windows.Forms.TreeNode treeNode117 = new System.Windows.Forms.TreeNode("Messenger", 5, 101);
            System.Windows.Forms.TreeNode treeNode118 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode119 = new System.Windows.Forms.TreeNode("Microsoft", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode118});
            System.Windows.Forms.TreeNode treeNode120 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode121 = new System.Windows.Forms.TreeNode("Microsoft CAPICOM 2.1.0.2", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode120});
            System.Windows.Forms.TreeNode treeNode122 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode123 = new System.Windows.Forms.TreeNode("Microsoft Device Emulator", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode122});
            System.Windows.Forms.TreeNode treeNode124 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode125 = new System.Windows.Forms.TreeNode("microsoft frontpage", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode124});
            System.Windows.Forms.TreeNode treeNode126 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode127 = new System.Windows.Forms.TreeNode("Microsoft Office", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode126});
            System.Windows.Forms.TreeNode treeNode128 = new System.Windows.Forms.TreeNode("Microsoft Office Communicator", 5, 101);
            System.Windows.Forms.TreeNode treeNode129 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode130 = new System.Windows.Forms.TreeNode("Microsoft Office Developer", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode129});
            System.Windows.Forms.TreeNode treeNode131 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode132 = new System.Windows.Forms.TreeNode("Microsoft SDKs", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode131});
            System.Windows.Forms.TreeNode treeNode133 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode134 = new System.Windows.Forms.TreeNode("Microsoft Silverlight", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode133});
            System.Windows.Forms.TreeNode treeNode135 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode136 = new System.Windows.Forms.TreeNode("Microsoft SQL Server", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode135});
            System.Windows.Forms.TreeNode treeNode137 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode138 = new System.Windows.Forms.TreeNode("Microsoft SQL Server 2005 Mobile Edition", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode137});
            System.Windows.Forms.TreeNode treeNode139 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode140 = new System.Windows.Forms.TreeNode("Microsoft SQL Server Compact Edition", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode139});
            System.Windows.Forms.TreeNode treeNode141 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode142 = new System.Windows.Forms.TreeNode("Microsoft Synchronization Services", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode141});
            System.Windows.Forms.TreeNode treeNode143 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode144 = new System.Windows.Forms.TreeNode("Microsoft Visual Studio", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode143});
            System.Windows.Forms.TreeNode treeNode145 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode146 = new System.Windows.Forms.TreeNode("Microsoft Visual Studio .NET 2003", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode145});
            System.Windows.Forms.TreeNode treeNode147 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode148 = new System.Windows.Forms.TreeNode("Microsoft Visual Studio 8", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode147});
            System.Windows.Forms.TreeNode treeNode149 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode150 = new System.Windows.Forms.TreeNode("Microsoft Visual Studio 9.0", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode149});
            System.Windows.Forms.TreeNode treeNode151 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode152 = new System.Windows.Forms.TreeNode("Microsoft Web Designer Tools", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode151});
            System.Windows.Forms.TreeNode treeNode153 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode154 = new System.Windows.Forms.TreeNode("Microsoft Works", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode153});
            System.Windows.Forms.TreeNode treeNode155 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode156 = new System.Windows.Forms.TreeNode("Microsoft.NET", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode155});
            System.Windows.Forms.TreeNode treeNode157 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode158 = new System.Windows.Forms.TreeNode("Movie Maker", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode157});
            System.Windows.Forms.TreeNode treeNode159 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode160 = new System.Windows.Forms.TreeNode("MSBuild", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode159});
            System.Windows.Forms.TreeNode treeNode161 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode162 = new System.Windows.Forms.TreeNode("MSDN", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode161});
            System.Windows.Forms.TreeNode treeNode163 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode164 = new System.Windows.Forms.TreeNode("MSECache", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode163});
            System.Windows.Forms.TreeNode treeNode165 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode166 = new System.Windows.Forms.TreeNode("MSN", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode165});
            System.Windows.Forms.TreeNode treeNode167 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode168 = new System.Windows.Forms.TreeNode("MSN Gaming Zone", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode167});
            System.Windows.Forms.TreeNode treeNode169 = new System.Windows.Forms.TreeNode("MSXML 4.0", 5, 101);
            System.Windows.Forms.TreeNode treeNode170 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode171 = new System.Windows.Forms.TreeNode("MSXML 6.0", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode170});
            System.Windows.Forms.TreeNode treeNode172 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode173 = new System.Windows.Forms.TreeNode("My Company Name", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode172});
            System.Windows.Forms.TreeNode treeNode174 = new System.Windows.Forms.TreeNode("NetMeeting", 5, 101);
            System.Windows.Forms.TreeNode treeNode175 = new System.Windows.Forms.TreeNode("NetworkViewer", 5, 101);
            System.Windows.Forms.TreeNode treeNode176 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode177 = new System.Windows.Forms.TreeNode("NewspaperDirect", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode176});
            System.Windows.Forms.TreeNode treeNode178 = new System.Windows.Forms.TreeNode("NOS", 5, 101);
            System.Windows.Forms.TreeNode treeNode179 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode180 = new System.Windows.Forms.TreeNode("NUnit 2.4.8", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode179});
            System.Windows.Forms.TreeNode treeNode181 = new System.Windows.Forms.TreeNode("Online Services", 5, 101);
            System.Windows.Forms.TreeNode treeNode182 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode183 = new System.Windows.Forms.TreeNode("Oracle", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode182});
            System.Windows.Forms.TreeNode treeNode184 = new System.Windows.Forms.TreeNode("Orca", 5, 101);
            System.Windows.Forms.TreeNode treeNode185 = new System.Windows.Forms.TreeNode("Outlook Express", 5, 101);
            System.Windows.Forms.TreeNode treeNode186 = new System.Windows.Forms.TreeNode("Password Safe", 5, 101);
            System.Windows.Forms.TreeNode treeNode187 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode188 = new System.Windows.Forms.TreeNode("PCDR5", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode187});
            System.Windows.Forms.TreeNode treeNode189 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode190 = new System.Windows.Forms.TreeNode("Perforce", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode189});
            System.Windows.Forms.TreeNode treeNode191 = new System.Windows.Forms.TreeNode("PhotoUploader", 5, 101);
            System.Windows.Forms.TreeNode treeNode192 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode193 = new System.Windows.Forms.TreeNode("Quest Software", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode192});
            System.Windows.Forms.TreeNode treeNode194 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode195 = new System.Windows.Forms.TreeNode("Quicken", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode194});
            System.Windows.Forms.TreeNode treeNode196 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode197 = new System.Windows.Forms.TreeNode("QuickTime", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode196});
            System.Windows.Forms.TreeNode treeNode198 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode199 = new System.Windows.Forms.TreeNode("Reference Assemblies", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode198});
            System.Windows.Forms.TreeNode treeNode200 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode201 = new System.Windows.Forms.TreeNode("Roxio", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode200});
            System.Windows.Forms.TreeNode treeNode202 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode203 = new System.Windows.Forms.TreeNode("SmartDraw 2007", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode202});
            System.Windows.Forms.TreeNode treeNode204 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode205 = new System.Windows.Forms.TreeNode("Sonic", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode204});
            System.Windows.Forms.TreeNode treeNode206 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode207 = new System.Windows.Forms.TreeNode("Spider-Man Photo Lab", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode206});
            System.Windows.Forms.TreeNode treeNode208 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode209 = new System.Windows.Forms.TreeNode("TestDriven.NET 2.0", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode208});
            System.Windows.Forms.TreeNode treeNode210 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode211 = new System.Windows.Forms.TreeNode("ThinkPad", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode210});
            System.Windows.Forms.TreeNode treeNode212 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode213 = new System.Windows.Forms.TreeNode("ThinkVantage", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode212});
            System.Windows.Forms.TreeNode treeNode214 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode215 = new System.Windows.Forms.TreeNode("Trend Micro", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode214});
            System.Windows.Forms.TreeNode treeNode216 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode217 = new System.Windows.Forms.TreeNode("TurboTax", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode216});
            System.Windows.Forms.TreeNode treeNode218 = new System.Windows.Forms.TreeNode("Uninstall Information", 5, 101);
            System.Windows.Forms.TreeNode treeNode219 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode220 = new System.Windows.Forms.TreeNode("VideoLAN", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode219});
            System.Windows.Forms.TreeNode treeNode221 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode222 = new System.Windows.Forms.TreeNode("WebEx", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode221});
            System.Windows.Forms.TreeNode treeNode223 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode224 = new System.Windows.Forms.TreeNode("Norbeck", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode223});
            System.Windows.Forms.TreeNode treeNode225 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode226 = new System.Windows.Forms.TreeNode("WinAce", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode225});
            System.Windows.Forms.TreeNode treeNode227 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode228 = new System.Windows.Forms.TreeNode("Winbond Electronics Corporation", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode227});
            System.Windows.Forms.TreeNode treeNode229 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode230 = new System.Windows.Forms.TreeNode("Windows Installer XML", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode229});
            System.Windows.Forms.TreeNode treeNode231 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode232 = new System.Windows.Forms.TreeNode("Windows Live", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode231});
            System.Windows.Forms.TreeNode treeNode233 = new System.Windows.Forms.TreeNode("Windows Media Connect 2", 5, 101);
            System.Windows.Forms.TreeNode treeNode234 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode235 = new System.Windows.Forms.TreeNode("Windows Media Player", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode234});
            System.Windows.Forms.TreeNode treeNode236 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode237 = new System.Windows.Forms.TreeNode("Windows Mobile 5.0 SDK R2", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode236});
            System.Windows.Forms.TreeNode treeNode238 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode239 = new System.Windows.Forms.TreeNode("Windows NT", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode238});
            System.Windows.Forms.TreeNode treeNode240 = new System.Windows.Forms.TreeNode("WindowsUpdate", 5, 101);
            System.Windows.Forms.TreeNode treeNode241 = new System.Windows.Forms.TreeNode("WinZip", 5, 101);
            System.Windows.Forms.TreeNode treeNode242 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode243 = new System.Windows.Forms.TreeNode("WixEdit", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode242});
            System.Windows.Forms.TreeNode treeNode244 = new System.Windows.Forms.TreeNode("");
            System.Windows.Forms.TreeNode treeNode245 = new System.Windows.Forms.TreeNode("xerox", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode244});
            System.Windows.Forms.TreeNode treeNode246 = new System.Windows.Forms.TreeNode("Xvid", 5, 101);
            System.Windows.Forms.TreeNode treeNode247 = new System.Windows.Forms.TreeNode("Program Files", 5, 101, new System.Windows.Forms.TreeNode[] {
            treeNode37,
            treeNode39,
            treeNode41,
            treeNode43,
            treeNode45,
            treeNode46,
            treeNode48,
            treeNode49,
            treeNode51,
            treeNode53,
            treeNode55,
            treeNode57,
            treeNode59,
            treeNode61,
            treeNode62,
            treeNode64,
            treeNode65,
            treeNode67,
            treeNode69,
            treeNode71,
            treeNode73,
            treeNode75,
            treeNode76,
            treeNode78,
            treeNode79,
            treeNode80,
            treeNode82,
            treeNode84,
            treeNode86,
            treeNode88,
            treeNode90,
            treeNode92,
            treeNode94,
            treeNode96,
            treeNode98,
            treeNode100,
            treeNode102,
            treeNode104,
            treeNode105,
            treeNode107,
            treeNode109,
            treeNode110,
            treeNode112,
            treeNode114,
            treeNode116,
            treeNode117,
            treeNode119,
            treeNode121,
            treeNode123,
            treeNode125,
            treeNode127,
            treeNode128,
            treeNode130,
            treeNode132,
            treeNode134,
            treeNode136,
            treeNode138,
            treeNode140,
            treeNode142,
            treeNode144,
            treeNode146,
            treeNode148,
            treeNode150,
            treeNode152,
            treeNode154,
            treeNode156,
            treeNode158,
            treeNode160,
            treeNode162,
            treeNode164,
            treeNode166,
            treeNode168,
            treeNode169,
            treeNode171,
            treeNode173,
            treeNode174,
            treeNode175,
            treeNode177,
            treeNode178,
            treeNode180,
            treeNode181,
            treeNode183,
            treeNode184,
            treeNode185,
            treeNode186,
            treeNode188,
            treeNode190,
            treeNode191,
            treeNode193,
            treeNode195,
            treeNode197,
            treeNode199,
            treeNode201,
            treeNode203,
            treeNode205,
            treeNode207,
            treeNode209,
            treeNode211,
            treeNode213,
            treeNode215,
            treeNode217,
            treeNode218,
            treeNode220,
            treeNode222,
            treeNode224,
            treeNode226,
            treeNode228,
            treeNode230,
            treeNode232,
            treeNode233,
            treeNode235,
            treeNode237,
            treeNode239,
            treeNode240,
            treeNode241,
            treeNode243,
            treeNode245,
            treeNode246});
            this.m_installLocationTextHeaderLabel = new System.Windows.Forms.Label();
            this.m_shellBrowser = new ShellDll.ShellBrowser();
            this.m_browserView = new Intuit.Tax.Installers.Setup.Browser();
            this.m_installLocationPath = new Intuit.Tax.Installers.Setup.TransparentLabel();
            this.m_aboutProgramsLink = new System.Windows.Forms.LinkLabel();
            this.m_toggleFileBrowser = new Intuit.Tax.Installers.Setup.GlassButton();
            this.m_hardDiskPict = new System.Windows.Forms.PictureBox();
            this.m_browserViewSeparator = new System.Windows.Forms.PictureBox();
            this.m_browseInstructions = new Intuit.Tax.Installers.Setup.TransparentLabel();
            this.m_defaultLocationButton = new Intuit.Tax.Installers.Setup.BitmapButton();
            this.m_newFolderButton = new Intuit.Tax.Installers.Setup.BitmapButton();
            this.m_loadingAnimation = new System.Windows.Forms.PictureBox();
            this.m_buttonAreaBackground.SuspendLayout();
            this.m_screenContentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_hardDiskPict)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_browserViewSeparator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_loadingAnimation)).BeginInit();
            this.SuspendLayout();
            // 
            // m_screenContentPanel
            // 
            this.m_screenContentPanel.Controls.Add(this.m_loadingAnimation);
            this.m_screenContentPanel.Controls.Add(this.m_newFolderButton);
            this.m_screenContentPanel.Controls.Add(this.m_defaultLocationButton);
            this.m_screenContentPanel.Controls.Add(this.m_aboutProgramsLink);
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.TabIndex = 5;
            // 
            // m_backButton
            // 
            this.m_backButton.TabIndex = 6;
            // 
            // m_installLocationTextHeaderLabel
            // 
            this.m_installLocationTextHeaderLabel.AutoSize = true;
            this.m_installLocationTextHeaderLabel.BackColor = System.Drawing.Color.White;
            this.m_installLocationTextHeaderLabel.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_installLocationTextHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(57)))), ((int)(((byte)(166)))));
            this.m_installLocationTextHeaderLabel.Location = new System.Drawing.Point(82, 38);
            this.m_installLocationTextHeaderLabel.Name = "m_installLocationTextHeaderLabel";
            this.m_installLocationTextHeaderLabel.Size = new System.Drawing.Size(307, 25);
            this.m_installLocationTextHeaderLabel.TabIndex = 8;
            this.m_installLocationTextHeaderLabel.Text = "Where Do You Want to Install?";
            // 
            // m_browserView
            // 
            this.m_browserView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_browserView.Location = new System.Drawing.Point(56, 198);
            this.m_browserView.Name = "m_browserView";
            treeNode36.Name = "";
            treeNode36.Text = "";
            treeNode37.ImageIndex = 5;
            treeNode37.Name = "Adobe";
            treeNode37.SelectedImageIndex = 101;
            treeNode37.Text = "Adobe";
            treeNode38.Name = "";
            treeNode38.Text = "";
            treeNode39.ImageIndex = 5;
            treeNode39.Name = "Amazon";
            treeNode39.SelectedImageIndex = 101;
            treeNode39.Text = "Amazon";
            treeNode40.Name = "";
            treeNode40.Text = "";
            treeNode41.ImageIndex = 5;
            treeNode41.Name = "Analog Devices";
            treeNode41.SelectedImageIndex = 101;
            treeNode41.Text = "Analog Devices";
            treeNode42.Name = "";
            treeNode42.Text = "";
            treeNode43.ImageIndex = 5;
            treeNode43.Name = "Apple Software Update";
            treeNode43.SelectedImageIndex = 101;
            treeNode43.Text = "Apple Software Update";
            treeNode44.Name = "";
            treeNode44.Text = "";
            treeNode45.ImageIndex = 5;
            treeNode45.Name = "ATI Technologies";
            treeNode45.SelectedImageIndex = 101;
            treeNode45.Text = "ATI Technologies";
            treeNode46.ImageIndex = 5;
            treeNode46.Name = "Beyond Compare 2";
            treeNode46.SelectedImageIndex = 101;
            treeNode46.Text = "Beyond Compare 2";
            treeNode47.Name = "";
            treeNode47.Text = "";
            treeNode48.ImageIndex = 5;
            treeNode48.Name = "Beyond Compare 3";
            treeNode48.SelectedImageIndex = 101;
            treeNode48.Text = "Beyond Compare 3";
            treeNode49.ImageIndex = 5;
            treeNode49.Name = "Bonjour";
            treeNode49.SelectedImageIndex = 101;
            treeNode49.Text = "Bonjour";
            treeNode50.Name = "";
            treeNode50.Text = "";
            treeNode51.ImageIndex = 5;
            treeNode51.Name = "Business Objects";
            treeNode51.SelectedImageIndex = 101;
            treeNode51.Text = "Business Objects";
            treeNode52.Name = "";
            treeNode52.Text = "";
            treeNode53.ImageIndex = 5;
            treeNode53.Name = "CA";
            treeNode53.SelectedImageIndex = 101;
            treeNode53.Text = "CA";
            treeNode54.Name = "";
            treeNode54.Text = "";
            treeNode55.ImageIndex = 5;
            treeNode55.Name = "CE Remote Tools";
            treeNode55.SelectedImageIndex = 101;
            treeNode55.Text = "CE Remote Tools";
            treeNode56.Name = "";
            treeNode56.Text = "";
            treeNode57.ImageIndex = 5;
            treeNode57.Name = "Chilkat Software Inc";
            treeNode57.SelectedImageIndex = 101;
            treeNode57.Text = "Chilkat Software Inc";
            treeNode58.Name = "";
            treeNode58.Text = "";
            treeNode59.ImageIndex = 5;
            treeNode59.Name = "Cisco Systems";
            treeNode59.SelectedImageIndex = 101;
            treeNode59.Text = "Cisco Systems";
            treeNode60.Name = "";
            treeNode60.Text = "";
            treeNode61.ImageIndex = 5;
            treeNode61.Name = "Code Collaborator Client";
            treeNode61.SelectedImageIndex = 101;
            treeNode61.Text = "Code Collaborator Client";
            treeNode62.ImageIndex = 5;
            treeNode62.Name = "Code Collaborator Windows Client";
            treeNode62.SelectedImageIndex = 101;
            treeNode62.Text = "Code Collaborator Windows Client";
            treeNode63.Name = "";
            treeNode63.Text = "";
            treeNode64.ImageIndex = 5;
            treeNode64.Name = "Common Files";
            treeNode64.SelectedImageIndex = 101;
            treeNode64.Text = "Common Files";
            treeNode65.ImageIndex = 5;
            treeNode65.Name = "ComPlus Applications";
            treeNode65.SelectedImageIndex = 101;
            treeNode65.Text = "ComPlus Applications";
            treeNode66.Name = "";
            treeNode66.Text = "";
            treeNode67.ImageIndex = 5;
            treeNode67.Name = "Default";
            treeNode67.SelectedImageIndex = 101;
            treeNode67.Text = "Default";
            treeNode68.Name = "";
            treeNode68.Text = "";
            treeNode69.ImageIndex = 5;
            treeNode69.Name = "eRoom 7";
            treeNode69.SelectedImageIndex = 101;
            treeNode69.Text = "eRoom 7";
            treeNode70.Name = "";
            treeNode70.Text = "";
            treeNode71.ImageIndex = 5;
            treeNode71.Name = "Files Compare Tool";
            treeNode71.SelectedImageIndex = 101;
            treeNode71.Text = "Files Compare Tool";
            treeNode72.Name = "";
            treeNode72.Text = "";
            treeNode73.ImageIndex = 5;
            treeNode73.Name = "FinalBuilder 4";
            treeNode73.SelectedImageIndex = 101;
            treeNode73.Text = "FinalBuilder 4";
            treeNode74.Name = "";
            treeNode74.Text = "";
            treeNode75.ImageIndex = 5;
            treeNode75.Name = "Forms";
            treeNode75.SelectedImageIndex = 101;
            treeNode75.Text = "Forms";
            treeNode76.ImageIndex = 5;
            treeNode76.Name = "FreeDiff";
            treeNode76.SelectedImageIndex = 101;
            treeNode76.Text = "FreeDiff";
            treeNode77.Name = "";
            treeNode77.Text = "";
            treeNode78.ImageIndex = 5;
            treeNode78.Name = "Google";
            treeNode78.SelectedImageIndex = 101;
            treeNode78.Text = "Google";
            treeNode79.ImageIndex = 5;
            treeNode79.Name = "Home&business";
            treeNode79.SelectedImageIndex = 101;
            treeNode79.Text = "Home&business";
            treeNode80.ImageIndex = 5;
            treeNode80.Name = "HTML Help Workshop";
            treeNode80.SelectedImageIndex = 101;
            treeNode80.Text = "HTML Help Workshop";
            treeNode81.Name = "";
            treeNode81.Text = "";
            treeNode82.ImageIndex = 5;
            treeNode82.Name = "IBM DLA";
            treeNode82.SelectedImageIndex = 101;
            treeNode82.Text = "IBM DLA";
            treeNode83.Name = "";
            treeNode83.Text = "";
            treeNode84.ImageIndex = 5;
            treeNode84.Name = "IBM RecordNow!";
            treeNode84.SelectedImageIndex = 101;
            treeNode84.Text = "IBM RecordNow!";
            treeNode85.Name = "";
            treeNode85.Text = "";
            treeNode86.ImageIndex = 5;
            treeNode86.Name = "IBM ThinkVantage";
            treeNode86.SelectedImageIndex = 101;
            treeNode86.Text = "IBM ThinkVantage";
            treeNode87.Name = "";
            treeNode87.Text = "";
            treeNode88.ImageIndex = 5;
            treeNode88.Name = "Ilium Software";
            treeNode88.SelectedImageIndex = 101;
            treeNode88.Text = "Ilium Software";
            treeNode89.Name = "";
            treeNode89.Text = "";
            treeNode90.ImageIndex = 5;
            treeNode90.Name = "InstallShield";
            treeNode90.SelectedImageIndex = 101;
            treeNode90.Text = "InstallShield";
            treeNode91.Name = "";
            treeNode91.Text = "";
            treeNode92.ImageIndex = 5;
            treeNode92.Name = "InstallShield Installation Information";
            treeNode92.SelectedImageIndex = 101;
            treeNode92.Text = "InstallShield Installation Information";
            treeNode93.Name = "";
            treeNode93.Text = "";
            treeNode94.ImageIndex = 5;
            treeNode94.Name = "Intel";
            treeNode94.SelectedImageIndex = 101;
            treeNode94.Text = "Intel";
            treeNode95.Name = "";
            treeNode95.Text = "";
            treeNode96.ImageIndex = 5;
            treeNode96.Name = "Internet Explorer";
            treeNode96.SelectedImageIndex = 101;
            treeNode96.Text = "Internet Explorer";
            treeNode97.Name = "";
            treeNode97.Text = "";
            treeNode98.ImageIndex = 5;
            treeNode98.Name = "InterVideo";
            treeNode98.SelectedImageIndex = 101;
            treeNode98.Text = "InterVideo";
            treeNode99.Name = "";
            treeNode99.Text = "";
            treeNode100.ImageIndex = 5;
            treeNode100.Name = "Intuit";
            treeNode100.SelectedImageIndex = 101;
            treeNode100.Text = "Intuit";
            treeNode101.Name = "";
            treeNode101.Text = "";
            treeNode102.ImageIndex = 5;
            treeNode102.Name = "Intuit Inc";
            treeNode102.SelectedImageIndex = 101;
            treeNode102.Text = "Intuit Inc";
            treeNode103.Name = "";
            treeNode103.Text = "";
            treeNode104.ImageIndex = 5;
            treeNode104.Name = "iPod";
            treeNode104.SelectedImageIndex = 101;
            treeNode104.Text = "iPod";
            treeNode105.ImageIndex = 5;
            treeNode105.Name = "ItsDeductible2005";
            treeNode105.SelectedImageIndex = 101;
            treeNode105.Text = "ItsDeductible2005";
            treeNode106.Name = "";
            treeNode106.Text = "";
            treeNode107.ImageIndex = 5;
            treeNode107.Name = "iTunes";
            treeNode107.SelectedImageIndex = 101;
            treeNode107.Text = "iTunes";
            treeNode108.Name = "";
            treeNode108.Text = "";
            treeNode109.ImageIndex = 5;
            treeNode109.Name = "Java";
            treeNode109.SelectedImageIndex = 101;
            treeNode109.Text = "Java";
            treeNode110.ImageIndex = 5;
            treeNode110.Name = "l&df&sd";
            treeNode110.SelectedImageIndex = 101;
            treeNode110.Text = "l&df&sd";
            treeNode111.Name = "";
            treeNode111.Text = "";
            treeNode112.ImageIndex = 5;
            treeNode112.Name = "LANDesk";
            treeNode112.SelectedImageIndex = 101;
            treeNode112.Text = "LANDesk";
            treeNode113.Name = "";
            treeNode113.Text = "";
            treeNode114.ImageIndex = 5;
            treeNode114.Name = "Lenovo";
            treeNode114.SelectedImageIndex = 101;
            treeNode114.Text = "Lenovo";
            treeNode115.Name = "";
            treeNode115.Text = "";
            treeNode116.ImageIndex = 5;
            treeNode116.Name = "Macrovision";
            treeNode116.SelectedImageIndex = 101;
            treeNode116.Text = "Macrovision";
            treeNode117.ImageIndex = 5;
            treeNode117.Name = "Messenger";
            treeNode117.SelectedImageIndex = 101;
            treeNode117.Text = "Messenger";
            treeNode118.Name = "";
            treeNode118.Text = "";
            treeNode119.ImageIndex = 5;
            treeNode119.Name = "Microsoft";
            treeNode119.SelectedImageIndex = 101;
            treeNode119.Text = "Microsoft";
            treeNode120.Name = "";
            treeNode120.Text = "";
            treeNode121.ImageIndex = 5;
            treeNode121.Name = "Microsoft CAPICOM 2.1.0.2";
            treeNode121.SelectedImageIndex = 101;
            treeNode121.Text = "Microsoft CAPICOM 2.1.0.2";
            treeNode122.Name = "";
            treeNode122.Text = "";
            treeNode123.ImageIndex = 5;
            treeNode123.Name = "Microsoft Device Emulator";
            treeNode123.SelectedImageIndex = 101;
            treeNode123.Text = "Microsoft Device Emulator";
            treeNode124.Name = "";
            treeNode124.Text = "";
            treeNode125.ImageIndex = 5;
            treeNode125.Name = "microsoft frontpage";
            treeNode125.SelectedImageIndex = 101;
            treeNode125.Text = "microsoft frontpage";
            treeNode126.Name = "";
            treeNode126.Text = "";
            treeNode127.ImageIndex = 5;
            treeNode127.Name = "Microsoft Office";
            treeNode127.SelectedImageIndex = 101;
            treeNode127.Text = "Microsoft Office";
            treeNode128.ImageIndex = 5;
            treeNode128.Name = "Microsoft Office Communicator";
            treeNode128.SelectedImageIndex = 101;
            treeNode128.Text = "Microsoft Office Communicator";
            treeNode129.Name = "";
            treeNode129.Text = "";
            treeNode130.ImageIndex = 5;
            treeNode130.Name = "Microsoft Office Developer";
            treeNode130.SelectedImageIndex = 101;
            treeNode130.Text = "Microsoft Office Developer";
            treeNode131.Name = "";
            treeNode131.Text = "";
            treeNode132.ImageIndex = 5;
            treeNode132.Name = "Microsoft SDKs";
            treeNode132.SelectedImageIndex = 101;
            treeNode132.Text = "Microsoft SDKs";
            treeNode133.Name = "";
            treeNode133.Text = "";
            treeNode134.ImageIndex = 5;
            treeNode134.Name = "Microsoft Silverlight";
            treeNode134.SelectedImageIndex = 101;
            treeNode134.Text = "Microsoft Silverlight";
            treeNode135.Name = "";
            treeNode135.Text = "";
            treeNode136.ImageIndex = 5;
            treeNode136.Name = "Microsoft SQL Server";
            treeNode136.SelectedImageIndex = 101;
            treeNode136.Text = "Microsoft SQL Server";
            treeNode137.Name = "";
            treeNode137.Text = "";
            treeNode138.ImageIndex = 5;
            treeNode138.Name = "Microsoft SQL Server 2005 Mobile Edition";
            treeNode138.SelectedImageIndex = 101;
            treeNode138.Text = "Microsoft SQL Server 2005 Mobile Edition";
            treeNode139.Name = "";
            treeNode139.Text = "";
            treeNode140.ImageIndex = 5;
            treeNode140.Name = "Microsoft SQL Server Compact Edition";
            treeNode140.SelectedImageIndex = 101;
            treeNode140.Text = "Microsoft SQL Server Compact Edition";
            treeNode141.Name = "";
            treeNode141.Text = "";
            treeNode142.ImageIndex = 5;
            treeNode142.Name = "Microsoft Synchronization Services";
            treeNode142.SelectedImageIndex = 101;
            treeNode142.Text = "Microsoft Synchronization Services";
            treeNode143.Name = "";
            treeNode143.Text = "";
            treeNode144.ImageIndex = 5;
            treeNode144.Name = "Microsoft Visual Studio";
            treeNode144.SelectedImageIndex = 101;
            treeNode144.Text = "Microsoft Visual Studio";
            treeNode145.Name = "";
            treeNode145.Text = "";
            treeNode146.ImageIndex = 5;
            treeNode146.Name = "Microsoft Visual Studio .NET 2003";
            treeNode146.SelectedImageIndex = 101;
            treeNode146.Text = "Microsoft Visual Studio .NET 2003";
            treeNode147.Name = "";
            treeNode147.Text = "";
            treeNode148.ImageIndex = 5;
            treeNode148.Name = "Microsoft Visual Studio 8";
            treeNode148.SelectedImageIndex = 101;
            treeNode148.Text = "Microsoft Visual Studio 8";
            treeNode149.Name = "";
            treeNode149.Text = "";
            treeNode150.ImageIndex = 5;
            treeNode150.Name = "Microsoft Visual Studio 9.0";
            treeNode150.SelectedImageIndex = 101;
            treeNode150.Text = "Microsoft Visual Studio 9.0";
            treeNode151.Name = "";
            treeNode151.Text = "";
            treeNode152.ImageIndex = 5;
            treeNode152.Name = "Microsoft Web Designer Tools";
            treeNode152.SelectedImageIndex = 101;
            treeNode152.Text = "Microsoft Web Designer Tools";
            treeNode153.Name = "";
            treeNode153.Text = "";
            treeNode154.ImageIndex = 5;
            treeNode154.Name = "Microsoft Works";
            treeNode154.SelectedImageIndex = 101;
            treeNode154.Text = "Microsoft Works";
            treeNode155.Name = "";
            treeNode155.Text = "";
            treeNode156.ImageIndex = 5;
            treeNode156.Name = "Microsoft.NET";
            treeNode156.SelectedImageIndex = 101;
            treeNode156.Text = "Microsoft.NET";
            treeNode157.Name = "";
            treeNode157.Text = "";
            treeNode158.ImageIndex = 5;
            treeNode158.Name = "Movie Maker";
            treeNode158.SelectedImageIndex = 101;
            treeNode158.Text = "Movie Maker";
            treeNode159.Name = "";
            treeNode159.Text = "";
            treeNode160.ImageIndex = 5;
            treeNode160.Name = "MSBuild";
            treeNode160.SelectedImageIndex = 101;
            treeNode160.Text = "MSBuild";
            treeNode161.Name = "";
            treeNode161.Text = "";
            treeNode162.ImageIndex = 5;
            treeNode162.Name = "MSDN";
            treeNode162.SelectedImageIndex = 101;
            treeNode162.Text = "MSDN";
            treeNode163.Name = "";
            treeNode163.Text = "";
            treeNode164.ImageIndex = 5;
            treeNode164.Name = "MSECache";
            treeNode164.SelectedImageIndex = 101;
            treeNode164.Text = "MSECache";
            treeNode165.Name = "";
            treeNode165.Text = "";
            treeNode166.ImageIndex = 5;
            treeNode166.Name = "MSN";
            treeNode166.SelectedImageIndex = 101;
            treeNode166.Text = "MSN";
            treeNode167.Name = "";
            treeNode167.Text = "";
            treeNode168.ImageIndex = 5;
            treeNode168.Name = "MSN Gaming Zone";
            treeNode168.SelectedImageIndex = 101;
            treeNode168.Text = "MSN Gaming Zone";
            treeNode169.ImageIndex = 5;
            treeNode169.Name = "MSXML 4.0";
            treeNode169.SelectedImageIndex = 101;
            treeNode169.Text = "MSXML 4.0";
            treeNode170.Name = "";
            treeNode170.Text = "";
            treeNode171.ImageIndex = 5;
            treeNode171.Name = "MSXML 6.0";
            treeNode171.SelectedImageIndex = 101;
            treeNode171.Text = "MSXML 6.0";
            treeNode172.Name = "";
            treeNode172.Text = "";
            treeNode173.ImageIndex = 5;
            treeNode173.Name = "My Company Name";
            treeNode173.SelectedImageIndex = 101;
            treeNode173.Text = "My Company Name";
            treeNode174.ImageIndex = 5;
            treeNode174.Name = "NetMeeting";
            treeNode174.SelectedImageIndex = 101;
            treeNode174.Text = "NetMeeting";
            treeNode175.ImageIndex = 5;
            treeNode175.Name = "NetworkViewer";
            treeNode175.SelectedImageIndex = 101;
            treeNode175.Text = "NetworkViewer";
            treeNode176.Name = "";
            treeNode176.Text = "";
            treeNode177.ImageIndex = 5;
            treeNode177.Name = "NewspaperDirect";
            treeNode177.SelectedImageIndex = 101;
            treeNode177.Text = "NewspaperDirect";
            treeNode178.ImageIndex = 5;
            treeNode178.Name = "NOS";
            treeNode178.SelectedImageIndex = 101;
            treeNode178.Text = "NOS";
            treeNode179.Name = "";
            treeNode179.Text = "";
            treeNode180.ImageIndex = 5;
            treeNode180.Name = "NUnit 2.4.8";
            treeNode180.SelectedImageIndex = 101;
            treeNode180.Text = "NUnit 2.4.8";
            treeNode181.ImageIndex = 5;
            treeNode181.Name = "Online Services";
            treeNode181.SelectedImageIndex = 101;
            treeNode181.Text = "Online Services";
            treeNode182.Name = "";
            treeNode182.Text = "";
            treeNode183.ImageIndex = 5;
            treeNode183.Name = "Oracle";
            treeNode183.SelectedImageIndex = 101;
            treeNode183.Text = "Oracle";
            treeNode184.ImageIndex = 5;
            treeNode184.Name = "Orca";
            treeNode184.SelectedImageIndex = 101;
            treeNode184.Text = "Orca";
            treeNode185.ImageIndex = 5;
            treeNode185.Name = "Outlook Express";
            treeNode185.SelectedImageIndex = 101;
            treeNode185.Text = "Outlook Express";
            treeNode186.ImageIndex = 5;
            treeNode186.Name = "Password Safe";
            treeNode186.SelectedImageIndex = 101;
            treeNode186.Text = "Password Safe";
            treeNode187.Name = "";
            treeNode187.Text = "";
            treeNode188.ImageIndex = 5;
            treeNode188.Name = "PCDR5";
            treeNode188.SelectedImageIndex = 101;
            treeNode188.Text = "PCDR5";
            treeNode189.Name = "";
            treeNode189.Text = "";
            treeNode190.ImageIndex = 5;
            treeNode190.Name = "Perforce";
            treeNode190.SelectedImageIndex = 101;
            treeNode190.Text = "Perforce";
            treeNode191.ImageIndex = 5;
            treeNode191.Name = "PhotoUploader";
            treeNode191.SelectedImageIndex = 101;
            treeNode191.Text = "PhotoUploader";
            treeNode192.Name = "";
            treeNode192.Text = "";
            treeNode193.ImageIndex = 5;
            treeNode193.Name = "Quest Software";
            treeNode193.SelectedImageIndex = 101;
            treeNode193.Text = "Quest Software";
            treeNode194.Name = "";
            treeNode194.Text = "";
            treeNode195.ImageIndex = 5;
            treeNode195.Name = "Quicken";
            treeNode195.SelectedImageIndex = 101;
            treeNode195.Text = "Quicken";
            treeNode196.Name = "";
            treeNode196.Text = "";
            treeNode197.ImageIndex = 5;
            treeNode197.Name = "QuickTime";
            treeNode197.SelectedImageIndex = 101;
            treeNode197.Text = "QuickTime";
            treeNode198.Name = "";
            treeNode198.Text = "";
            treeNode199.ImageIndex = 5;
            treeNode199.Name = "Reference Assemblies";
            treeNode199.SelectedImageIndex = 101;
            treeNode199.Text = "Reference Assemblies";
            treeNode200.Name = "";
            treeNode200.Text = "";
            treeNode201.ImageIndex = 5;
            treeNode201.Name = "Roxio";
            treeNode201.SelectedImageIndex = 101;
            treeNode201.Text = "Roxio";
            treeNode202.Name = "";
            treeNode202.Text = "";
            treeNode203.ImageIndex = 5;
            treeNode203.Name = "SmartDraw 2007";
            treeNode203.SelectedImageIndex = 101;
            treeNode203.Text = "SmartDraw 2007";
            treeNode204.Name = "";
            treeNode204.Text = "";
            treeNode205.ImageIndex = 5;
            treeNode205.Name = "Sonic";
            treeNode205.SelectedImageIndex = 101;
            treeNode205.Text = "Sonic";
            treeNode206.Name = "";
            treeNode206.Text = "";
            treeNode207.ImageIndex = 5;
            treeNode207.Name = "Spider-Man Photo Lab";
            treeNode207.SelectedImageIndex = 101;
            treeNode207.Text = "Spider-Man Photo Lab";
            treeNode208.Name = "";
            treeNode208.Text = "";
            treeNode209.ImageIndex = 5;
            treeNode209.Name = "TestDriven.NET 2.0";
            treeNode209.SelectedImageIndex = 101;
            treeNode209.Text = "TestDriven.NET 2.0";
            treeNode210.Name = "";
            treeNode210.Text = "";
            treeNode211.ImageIndex = 5;
            treeNode211.Name = "ThinkPad";
            treeNode211.SelectedImageIndex = 101;
            treeNode211.Text = "ThinkPad";
            treeNode212.Name = "";
            treeNode212.Text = "";
            treeNode213.ImageIndex = 5;
            treeNode213.Name = "ThinkVantage";
            treeNode213.SelectedImageIndex = 101;
            treeNode213.Text = "ThinkVantage";
            treeNode214.Name = "";
            treeNode214.Text = "";
            treeNode215.ImageIndex = 5;
            treeNode215.Name = "Trend Micro";
            treeNode215.SelectedImageIndex = 101;
            treeNode215.Text = "Trend Micro";
            treeNode216.Name = "";
            treeNode216.Text = "";
            treeNode217.ImageIndex = 5;
            treeNode217.Name = "TurboTax";
            treeNode217.SelectedImageIndex = 101;
            treeNode217.Text = "TurboTax";
            treeNode218.ImageIndex = 5;
            treeNode218.Name = "Uninstall Information";
            treeNode218.SelectedImageIndex = 101;
            treeNode218.Text = "Uninstall Information";
            treeNode219.Name = "";
            treeNode219.Text = "";
            treeNode220.ImageIndex = 5;
            treeNode220.Name = "VideoLAN";
            treeNode220.SelectedImageIndex = 101;
            treeNode220.Text = "VideoLAN";
            treeNode221.Name = "";
            treeNode221.Text = "";
            treeNode222.ImageIndex = 5;
            treeNode222.Name = "WebEx";
            treeNode222.SelectedImageIndex = 101;
            treeNode222.Text = "WebEx";
            treeNode223.Name = "";
            treeNode223.Text = "";
            treeNode224.ImageIndex = 5;
            treeNode224.Name = "Norbeck";
            treeNode224.SelectedImageIndex = 101;
            treeNode224.Text = "Norbeck";
            treeNode225.Name = "";
            treeNode225.Text = "";
            treeNode226.ImageIndex = 5;
            treeNode226.Name = "WinAce";
            treeNode226.SelectedImageIndex = 101;
            treeNode226.Text = "WinAce";
            treeNode227.Name = "";
            treeNode227.Text = "";
            treeNode228.ImageIndex = 5;
            treeNode228.Name = "Winbond Electronics Corporation";
            treeNode228.SelectedImageIndex = 101;
            treeNode228.Text = "Winbond Electronics Corporation";
            treeNode229.Name = "";
            treeNode229.Text = "";
            treeNode230.ImageIndex = 5;
            treeNode230.Name = "Windows Installer XML";
            treeNode230.SelectedImageIndex = 101;
            treeNode230.Text = "Windows Installer XML";
            treeNode231.Name = "";
            treeNode231.Text = "";
            treeNode232.ImageIndex = 5;
            treeNode232.Name = "Windows Live";
            treeNode232.SelectedImageIndex = 101;
            treeNode232.Text = "Windows Live";
            treeNode233.ImageIndex = 5;
            treeNode233.Name = "Windows Media Connect 2";
            treeNode233.SelectedImageIndex = 101;
            treeNode233.Text = "Windows Media Connect 2";
            treeNode234.Name = "";
            treeNode234.Text = "";
            treeNode235.ImageIndex = 5;
            treeNode235.Name = "Windows Media Player";
            treeNode235.SelectedImageIndex = 101;
            treeNode235.Text = "Windows Media Player";
            treeNode236.Name = "";
            treeNode236.Text = "";
            treeNode237.ImageIndex = 5;
            treeNode237.Name = "Windows Mobile 5.0 SDK R2";
            treeNode237.SelectedImageIndex = 101;
            treeNode237.Text = "Windows Mobile 5.0 SDK R2";
            treeNode238.Name = "";
            treeNode238.Text = "";
            treeNode239.ImageIndex = 5;
            treeNode239.Name = "Windows NT";
            treeNode239.SelectedImageIndex = 101;
            treeNode239.Text = "Windows NT";
            treeNode240.ImageIndex = 5;
            treeNode240.Name = "WindowsUpdate";
            treeNode240.SelectedImageIndex = 101;
            treeNode240.Text = "WindowsUpdate";
            treeNode241.ImageIndex = 5;
            treeNode241.Name = "WinZip";
            treeNode241.SelectedImageIndex = 101;
            treeNode241.Text = "WinZip";
            treeNode242.Name = "";
            treeNode242.Text = "";
            treeNode243.ImageIndex = 5;
            treeNode243.Name = "WixEdit";
            treeNode243.SelectedImageIndex = 101;
            treeNode243.Text = "WixEdit";
            treeNode244.Name = "";
            treeNode244.Text = "";
            treeNode245.ImageIndex = 5;
            treeNode245.Name = "xerox";
            treeNode245.SelectedImageIndex = 101;
            treeNode245.Text = "xerox";
            treeNode246.ImageIndex = 5;
            treeNode246.Name = "Xvid";
            treeNode246.SelectedImageIndex = 101;
            treeNode246.Text = "Xvid";
            treeNode247.ImageIndex = 5;
            treeNode247.Name = "Program Files";
            treeNode247.SelectedImageIndex = 101;
            treeNode247.Text = "Program Files";
            this.m_browserView.SelectedNode = treeNode247;
            this.m_browserView.ShellBrowser = this.m_shellBrowser;
            this.m_browserView.Size = new System.Drawing.Size(420, 113);
            this.m_browserView.StartUpDirectory = ShellDll.SpecialFolders.ProgramFiles;
            this.m_browserView.TabIndex = 2;
            this.m_browserView.Tag = "Shell Browser";
            this.m_browserView.Visible = false;
            // 
            // m_installLocationPath
            // 
            this.m_installLocationPath.AutoEllipsis = true;
            this.m_installLocationPath.AutoSize = true;
            this.m_installLocationPath.BackColor = System.Drawing.Color.Transparent;
            this.m_installLocationPath.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.m_installLocationPath.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_installLocationPath.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(57)))), ((int)(((byte)(166)))));
            this.m_installLocationPath.Location = new System.Drawing.Point(136, 106);
            this.m_installLocationPath.Name = "m_installLocationPath";
            this.m_installLocationPath.Size = new System.Drawing.Size(135, 17);
            this.m_installLocationPath.TabIndex = 36;
            this.m_installLocationPath.Text = "Default Destination ";
            if (ApplicationUtils.CustomerType() == ApplicationUtils.CUSTOMER_TYPE.ReturningCustomer)
            {
                this.m_installLocationPath.Text = ApplicationUtils.PreviousInstallLocation();
                string installPath = ((IInstallerDataDictionary)Owner).getInstallVariableForKey<MsiInstallVariable>("TTAPPHOME").Value as string;
                if (installPath != null)
                {
                    int index = installPath.IndexOf('\x005C') + 1;
                    installPath = installPath.Substring(index);
                    this.m_installLocationPath.Text += installPath;
                }
            }
            else
            {
                this.m_installLocationPath.Text =
                    ((IInstallerDataDictionary)
                            Owner).getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
            }
            this.m_installLocationPath.TransparentBackColor = System.Drawing.Color.Transparent;
            // 
            // m_aboutProgramsLink
            // 
            this.m_aboutProgramsLink.ActiveLinkColor = System.Drawing.Color.Blue;
            this.m_aboutProgramsLink.AutoSize = true;
            this.m_aboutProgramsLink.BackColor = System.Drawing.Color.Transparent;
            this.m_aboutProgramsLink.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_aboutProgramsLink.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_aboutProgramsLink.LinkArea = new System.Windows.Forms.LinkArea(82, 72);
            this.m_aboutProgramsLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.m_aboutProgramsLink.LinkColor = System.Drawing.Color.Black;
            this.m_aboutProgramsLink.Location = new System.Drawing.Point(92, 82);
            this.m_aboutProgramsLink.MaximumSize = new System.Drawing.Size(700, 0);
            this.m_aboutProgramsLink.Name = "m_aboutProgramsLink";
            this.m_aboutProgramsLink.Size = new System.Drawing.Size(456, 20);
            this.m_aboutProgramsLink.TabIndex = 7;
            this.m_aboutProgramsLink.Text = "The default location for TurboTax is in your computer\'s Program Files folder.";
            this.m_aboutProgramsLink.UseCompatibleTextRendering = true;
            this.m_aboutProgramsLink.VisitedLinkColor = System.Drawing.Color.RoyalBlue;
            this.m_aboutProgramsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.aboutProgramsFolder_Clicked);
            // 
            // m_toggleFileBrowser
            // 
            this.m_toggleFileBrowser.AlternativeFocusBorderColor = System.Drawing.Color.White;
            this.m_toggleFileBrowser.AutoSize = true;
            this.m_toggleFileBrowser.BackColor = System.Drawing.Color.White;
            this.m_toggleFileBrowser.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_toggleFileBrowser.CornerRadius = 55;
            this.m_toggleFileBrowser.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_toggleFileBrowser.GlowColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.m_toggleFileBrowser.Image = global::Intuit.Tax.Installers.Setup.Properties.Resources.FBrowserClosedButton;
            this.m_toggleFileBrowser.InnerBorderColor = System.Drawing.Color.Gray;
            this.m_toggleFileBrowser.isRoundedButton = false;
            this.m_toggleFileBrowser.Location = new System.Drawing.Point(56, 165);
            this.m_toggleFileBrowser.Margin = new System.Windows.Forms.Padding(0);
            this.m_toggleFileBrowser.MaximumSize = new System.Drawing.Size(24, 24);
            this.m_toggleFileBrowser.Name = "m_toggleFileBrowser";
            this.m_toggleFileBrowser.ShowFocusBorder = true;
            this.m_toggleFileBrowser.ShowSpecialSymbol = true;
            this.m_toggleFileBrowser.Size = new System.Drawing.Size(24, 24);
            this.m_toggleFileBrowser.SpecialSymbol = Intuit.Tax.Installers.Setup.GlassButton.SpecialSymbols.ArrowDown;
            this.m_toggleFileBrowser.SpecialSymbolColor = System.Drawing.Color.Black;
            this.m_toggleFileBrowser.TabIndex = 2;
            this.m_toggleFileBrowser.Click += new System.EventHandler(this.toggleShellView_Click);
            // 
            // m_hardDiskPict
            // 
            this.m_hardDiskPict.BackColor = System.Drawing.Color.White;
            this.m_hardDiskPict.Image = global::Intuit.Tax.Installers.Setup.Properties.Resources.Harddisk;
            this.m_hardDiskPict.Location = new System.Drawing.Point(92, 106);
            this.m_hardDiskPict.Name = "m_hardDiskPict";
            this.m_hardDiskPict.Size = new System.Drawing.Size(36, 36);
            this.m_hardDiskPict.TabIndex = 37;
            this.m_hardDiskPict.TabStop = false;
            // 
            // m_browserViewSeparator
            // 
            this.m_browserViewSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_browserViewSeparator.BackColor = System.Drawing.Color.Gray;
            this.m_browserViewSeparator.Location = new System.Drawing.Point(28, 155);
            this.m_browserViewSeparator.Name = "m_browserViewSeparator";
            this.m_browserViewSeparator.Size = new System.Drawing.Size(612, 2);
            this.m_browserViewSeparator.TabIndex = 38;
            this.m_browserViewSeparator.TabStop = false;
            this.m_browserViewSeparator.Tag = "";
            // 
            // m_browseInstructions
            // 
            this.m_browseInstructions.AutoSize = true;
            this.m_browseInstructions.BackColor = System.Drawing.Color.Transparent;
            this.m_browseInstructions.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_browseInstructions.Location = new System.Drawing.Point(85, 172);
            this.m_browseInstructions.Name = "m_browseInstructions";
            this.m_browseInstructions.Size = new System.Drawing.Size(101, 16);
            this.m_browseInstructions.TabIndex = 39;
            this.m_browseInstructions.Text = "Change location";
            this.m_browseInstructions.TransparentBackColor = System.Drawing.Color.Transparent;
            // 
            // m_defaultLocationButton
            // 
            this.m_defaultLocationButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_defaultLocationButton.AutoSize = true;
            this.m_defaultLocationButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_defaultLocationButton.BackColor = System.Drawing.Color.LightGray;
            this.m_defaultLocationButton.BorderColor = System.Drawing.Color.DarkGray;
            this.m_defaultLocationButton.BtnState = Intuit.Tax.Installers.Setup.BtnState.Normal;
            this.m_defaultLocationButton.ButtonValue = ((uint)(0u));
            this.m_defaultLocationButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_defaultLocationButton.DrawTextTitle = true;
            this.m_defaultLocationButton.FocusRectangleEnabled = true;
            this.m_defaultLocationButton.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_defaultLocationButton.ForeColor = System.Drawing.Color.Black;
            this.m_defaultLocationButton.Image = null;
            this.m_defaultLocationButton.ImageBorderColor = System.Drawing.Color.DarkGray;
            this.m_defaultLocationButton.ImageBorderEnabled = false;
            this.m_defaultLocationButton.ImageDropShadow = false;
            this.m_defaultLocationButton.ImageFocused = null;
            this.m_defaultLocationButton.ImageInactive = null;
            this.m_defaultLocationButton.ImageMouseOver = null;
            this.m_defaultLocationButton.ImageNormal = null;
            this.m_defaultLocationButton.ImagePressed = null;
            this.m_defaultLocationButton.InnerBorderColor = System.Drawing.Color.DarkGray;
            this.m_defaultLocationButton.InnerBorderColor_Focus = System.Drawing.Color.DarkGray;
            this.m_defaultLocationButton.InnerBorderColor_MouseOver = System.Drawing.Color.DarkGray;
            this.m_defaultLocationButton.Location = new System.Drawing.Point(487, 198);
            this.m_defaultLocationButton.MinimumSize = new System.Drawing.Size(94, 29);
            this.m_defaultLocationButton.Name = "m_defaultLocationButton";
            this.m_defaultLocationButton.OffsetPressedContent = false;
            this.m_defaultLocationButton.Size = new System.Drawing.Size(94, 29);
            this.m_defaultLocationButton.StretchImage = false;
            this.m_defaultLocationButton.TabIndex = 3;
            this.m_defaultLocationButton.Tag = "Use Default";
            this.m_defaultLocationButton.Text = "&Use Default";
            this.m_defaultLocationButton.TextDropShadow = false;
            this.m_defaultLocationButton.UseVisualStyleBackColor = false;
            this.m_defaultLocationButton.Visible = false;
            this.m_defaultLocationButton.Click += new System.EventHandler(this.defaultLocationButton_Click);
            // 
            // m_newFolderButton
            // 
            this.m_newFolderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_newFolderButton.AutoSize = true;
            this.m_newFolderButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_newFolderButton.BackColor = System.Drawing.Color.LightGray;
            this.m_newFolderButton.BorderColor = System.Drawing.Color.DarkGray;
            this.m_newFolderButton.BtnState = Intuit.Tax.Installers.Setup.BtnState.Normal;
            this.m_newFolderButton.ButtonValue = ((uint)(0u));
            this.m_newFolderButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_newFolderButton.DrawTextTitle = true;
            this.m_newFolderButton.FocusRectangleEnabled = true;
            this.m_newFolderButton.Font = Intuit.Tax.Installers.Setup.FontManager.Instance.GetUIFont("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_newFolderButton.ForeColor = System.Drawing.Color.Black;
            this.m_newFolderButton.Image = null;
            this.m_newFolderButton.ImageBorderColor = System.Drawing.Color.DarkGray;
            this.m_newFolderButton.ImageBorderEnabled = false;
            this.m_newFolderButton.ImageDropShadow = false;
            this.m_newFolderButton.ImageFocused = null;
            this.m_newFolderButton.ImageInactive = null;
            this.m_newFolderButton.ImageMouseOver = null;
            this.m_newFolderButton.ImageNormal = null;
            this.m_newFolderButton.ImagePressed = null;
            this.m_newFolderButton.InnerBorderColor = System.Drawing.Color.DarkGray;
            this.m_newFolderButton.InnerBorderColor_Focus = System.Drawing.Color.DarkGray;
            this.m_newFolderButton.InnerBorderColor_MouseOver = System.Drawing.Color.DarkGray;
            this.m_newFolderButton.Location = new System.Drawing.Point(486, 233);
            this.m_newFolderButton.MinimumSize = new System.Drawing.Size(94, 29);
            this.m_newFolderButton.Name = "m_newFolderButton";
            this.m_newFolderButton.OffsetPressedContent = false;
            this.m_newFolderButton.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_newFolderButton.Size = new System.Drawing.Size(94, 29);
            this.m_newFolderButton.StretchImage = false;
            this.m_newFolderButton.TabIndex = 4;
            this.m_newFolderButton.Tag = "New Folder";
            this.m_newFolderButton.Text = "New &Location";
            this.m_newFolderButton.TextDropShadow = false;
            this.m_newFolderButton.UseVisualStyleBackColor = false;
            this.m_newFolderButton.Visible = false;
            this.m_newFolderButton.Click += new System.EventHandler(this.newFolderButton_Click);
            // 
            // m_loadingAnimation
            // 
            this.m_loadingAnimation.BackColor = System.Drawing.Color.Transparent;
            this.m_loadingAnimation.Image = global::Intuit.Tax.Installers.Setup.Properties.Resources.LoadingAnimation;
            this.m_loadingAnimation.Location = new System.Drawing.Point(313, 216);
            this.m_loadingAnimation.Name = "m_loadingAnimation";
            this.m_loadingAnimation.Size = new System.Drawing.Size(50, 50);
            this.m_loadingAnimation.TabIndex = 8;
            this.m_loadingAnimation.TabStop = false;
            // 
            // DestinationFolder
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_browserView);
            this.Controls.Add(this.m_browseInstructions);
            this.Controls.Add(this.m_browserViewSeparator);
            this.Controls.Add(this.m_hardDiskPict);
            this.Controls.Add(this.m_toggleFileBrowser);
            this.Controls.Add(this.m_installLocationPath);
            this.Controls.Add(this.m_installLocationTextHeaderLabel);
            this.Name = "DestinationFolder";
            this.ParentChanged += new System.EventHandler(this.onParentChanged);
            this.Controls.SetChildIndex(this.m_buttonAreaBackground, 0);
            this.Controls.SetChildIndex(this.m_screenContentPanel, 0);
            this.Controls.SetChildIndex(this.m_installLocationTextHeaderLabel, 0);
            this.Controls.SetChildIndex(this.m_installLocationPath, 0);
            this.Controls.SetChildIndex(this.m_toggleFileBrowser, 0);
            this.Controls.SetChildIndex(this.m_hardDiskPict, 0);
            this.Controls.SetChildIndex(this.m_browserViewSeparator, 0);
            this.Controls.SetChildIndex(this.m_browseInstructions, 0);
            this.Controls.SetChildIndex(this.m_browserView, 0);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.m_buttonAreaBackground.ResumeLayout(false);
            this.m_buttonAreaBackground.PerformLayout();
            this.m_screenContentPanel.ResumeLayout(false);
            this.m_screenContentPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_hardDiskPict)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_browserViewSeparator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_loadingAnimation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        /// <summary>
        /// Thin wrapper over the native call; nextButton_Click ignores the returned count and reads
        /// only the buffer, which it sizes at 260 characters.
        /// </summary>
        public static int ExpandEnvironmentStrings(
            string source,
            StringBuilder destination,
            int size)
        {
            // kernel32 is missing under Mono: the Win32 stand-in maps the call to .NET.
            return Kernel32NativeMethods.ExpandEnvironmentStrings(source, destination, size);
        }

    }
}
