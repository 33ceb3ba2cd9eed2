/*
 * Runs the installer window and links it to the install controller. Screens are created by
 * reflection from a screen name, with previous and next names read from the
 * InstallerScreenVariable stored under the same key, and shown in the single InstallerForm.
 * Display calls from worker threads go through OnUIThread, which waits for the UI thread. Progress
 * reports and exitUI post with BeginInvoke and return at once. When progress reaches 100 per
 * package, the controller is told the run finished and the window moves on. Install variables are
 * forwarded unchanged to the controller.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;
using Intuit.Tax.Installers.Setup.UI.Subclasses;

namespace Intuit.Tax.Installers.Setup.UI
{
    /// <summary>
    /// The installer's user interface. Screens are built by the dialog names of config.xml's InstallUISequence
    /// (a class of that name in Intuit.Tax.Installers.Setup, made with owner, name, previous and next). It
    /// shows the install's progress, and tells the controller when the last package is done.
    /// </summary>
    public class InstallerUIController : IInstallerScreenOwner, IInstallerDataDictionary
    {
        /// <summary>
        /// These names are also class names, since showScreen looks up a type by screen name.
        /// </summary>
        public const string ProgressScreenName = "InstallProgressScreen";
        public const string RollbackScreenName = "RollbackScreen";
        public const string UninstallCompleteScreenName = "UninstallCompleteScreen";

        private IInstallController m_controller;
        private IInstallerDataDictionary m_data;
        private InstallerForm m_form;
        private bool m_restartBootstrapper = false;

        public InstallerUIController(IInstallController controller)
        {
            m_controller = controller;
            // The cast throws at construction if the controller does not also implement
            // IInstallerDataDictionary.
            m_data = (IInstallerDataDictionary)controller;
            InstallVariable sku = m_data.getInstallVariableForKey<InstallVariable>("SKUName");
            // Without SKUName the title is just " Setup".
            m_form = new InstallerForm(this, string.Format("{0} Setup", sku == null ? "" : sku.Value));
        }

        public InstallerForm ParentWindow
        {
            get { return m_form; }
        }

        /// <summary>
        /// Shows the first screen (the progress screen when removing) and runs the window until it closes.
        /// </summary>
        public void runUI()
        {
            // Removal always starts on the progress screen. An install starts on the first
            // sequence screen with an empty Previous, in the order getVariablesOfType returns
            // them, and falls back to the progress screen if none has one.
            string first = ProgressScreenName;
            if (m_controller.getMode() == ApplicationMode.Install)
            {
                foreach (InstallerScreenVariable screen in m_data.getVariablesOfType<InstallerScreenVariable>())
                {
                    if (string.IsNullOrEmpty(screen.Previous))
                    {
                        first = screen.Name;
                        break;
                    }
                }
            }
            displayInstallerScreen(null, first, false);
            // Blocks until the form closes. Its message loop is the UI thread that every
            // OnUIThread and BeginInvoke call targets.
            Application.Run(m_form);
        }

        public void exitUI(bool force)
        {
            if (m_form.InvokeRequired)
            {
                // Off the UI thread it reposts and returns at once, so the window may still be
                // open when the caller continues.
                m_form.BeginInvoke(new MethodInvoker(() => exitUI(force)));
                return;
            }
            // When the controller says quitting is not allowed, a non-forced exit becomes a
            // cancel. The window stays open, and the user is told setup stops after the current
            // package and then undoes the install.
            if (!force && !m_controller.isOkToQuitApplication())
            {
                m_controller.cancelInstallProcess();
                displayErrorMessage("Setup stops after the package being installed now, and then undoes the installation.", "Cancel Setup");
                return;
            }
            // Must be set before Close, or InstallerForm.OnFormClosing treats the close as a user
            // request and sends it back here.
            m_form.ClosingAllowed = true;
            m_form.Close();
        }

        /// <summary>
        /// Set when the bootstrapper must be started again after the installer closes; nothing here needs it.
        /// </summary>
        public bool RestartBootstrapper()
        {
            return m_restartBootstrapper;
        }

        private T OnUIThread<T>(Func<T> action)
        {
            // Invoke blocks the calling worker thread until the UI thread has run the action; the
            // result and any exception thrown by the action come back to the caller.
            return m_form.InvokeRequired ? (T)m_form.Invoke(action) : action();
        }

        private void OnUIThread(Action action)
        {
            // Wraps a void action so both overloads share one marshalling path.
            OnUIThread<object>(() => { action(); return null; });
        }

        public void displayInstallerScreen(InstallerScreen currentScreen, string screenName, bool back)
        {
            // The screen is built and shown before this returns, whichever thread calls it.
            OnUIThread(() => showScreen(screenName));
        }

        /// <summary>
        /// Builds and shows the screen of that name; an empty name ends the installer.
        /// </summary>
        private InstallerScreen showScreen(string screenName)
        {
            if (string.IsNullOrEmpty(screenName))
            {
                exitUI(true);
                return null;
            }
            // A screen missing from the sequence still opens, with empty previous and next names.
            // The as-cast also gives null for a variable of another type.
            InstallerScreenVariable sequence = m_data.getInstallVariableForKey<InstallerScreenVariable>(screenName) as InstallerScreenVariable;
            // The type is looked up as InstallerScreen's namespace plus the screen name, so
            // "RollbackScreen" resolves to the RollbackScreen class. A name that is not an
            // InstallerScreen subclass is reported and ends the installer.
            Type type = typeof(InstallerScreen).Assembly.GetType(typeof(InstallerScreen).Namespace + "." + screenName);
            if (type == null || !typeof(InstallerScreen).IsAssignableFrom(type))
            {
                displayRuntimeErrorMessageAndExit(string.Format("The setup screen {0} does not exist.", screenName), "Setup Error");
                return null;
            }
            InstallerScreen screen;
            try
            {
                // The type needs a public constructor taking (IInstallerScreenOwner, string,
                // string, string). Exceptions thrown inside that constructor arrive wrapped in
                // TargetInvocationException.
                screen = (InstallerScreen)Activator.CreateInstance(type, this, screenName,
                    sequence == null ? "" : sequence.Previous, sequence == null ? "" : sequence.Next);
            }
            catch (TargetInvocationException e)
            {
                ApplicationUtils.WriteLiteLog(string.Format("Failed to create screen {0}: {1}", screenName, e.InnerException));
                // The inner exception's message is shown and the installer exits; the current
                // screen is left as it was.
                displayRuntimeErrorMessageAndExit(e.InnerException.Message, "Setup Error");
                return null;
            }
            // Disposes the previous screen and calls screenAddedToForm on the new one.
            m_form.showScreen(screen);
            return screen;
        }

        public void startInstallProcess()
        {
            // The install call runs on the calling thread, which for the progress screen is the UI
            // thread. Its exceptions are logged and swallowed so the window stays open.
            if (m_controller.getMode() == ApplicationMode.Install)
            {
                try
                {
                    m_controller.startInstallProcess();
                }
                catch (Exception e)
                {
                    // the controller has told the user already
                    ApplicationUtils.WriteLiteLog(string.Format("Install failed to start: {0}", e.Message));
                }
            }
            else
            {
                // Removal runs on a pool thread, so the window keeps handling messages while
                // progress arrives through installProgressChanged.
                ThreadPool.QueueUserWorkItem(delegate { m_controller.startUninstallProcess(); });
            }
        }

        /// <summary>
        /// True when the installer removes the product (an uninstall or a rollback).
        /// </summary>
        public bool Removing
        {
            get { return m_controller.getMode() == ApplicationMode.Uninstall; }
        }

        /// <summary>
        /// Undoes a failed install: removes the packages installed so far.
        /// </summary>
        internal void startRollback()
        {
            // The same background call as an uninstall; its final progress event ends in
            // RollbackScreen.rollbackFinished.
            ThreadPool.QueueUserWorkItem(delegate { m_controller.startUninstallProcess(); });
        }

        /// <summary>
        /// Shows the progress; after the last package, lets the controller finish and moves on: to the
        /// screen after the progress screen, to the end of a rollback, or to UninstallCompleteScreen.
        /// </summary>
        public void installProgressChanged(object sender, MsiProgressChangedEventArgs args)
        {
            // Posted without waiting, so the reporting thread is not held by the UI; the bodies
            // run on the UI thread in the order they were posted.
            m_form.BeginInvoke(new MethodInvoker(delegate
            {
                InstallVariable count = m_data.getInstallVariableForKey<RuntimeVariable>("MSIPACKAGECOUNT");
                // Progress counts 100 per package. With MSIPACKAGECOUNT 3 the total is 300, a
                // report of 150 shows 50%, and the run ends at 300. A missing count means one
                // package. A count of 0 gives a total of 0, shows 100% and ends the run on the
                // first non-negative report.
                int total = 100 * (count == null ? 1 : Convert.ToInt32(count.Value));
                InstallProgressScreen progress = m_form.Screen as InstallProgressScreen;
                if (progress != null)
                {
                    // Capped at 100, and the integer division rounds down: 149 * 100 / 300 = 49.
                    progress.showProgress(args.Description, total == 0 ? 100 : Math.Min(100, args.ProgressPercentage * 100 / total));
                }
                // Every report below the total only updates the bar.
                if (args.ProgressPercentage < total)
                {
                    return;
                }
                // Read before installProcessFinished, so the choice below uses the mode of the run
                // that just ended, whatever that call does.
                ApplicationMode mode = m_controller.getMode();
                m_controller.installProcessFinished(this, args);
                // Checked first, so a removal started from the rollback screen ends there,
                // whatever the mode.
                RollbackScreen rollback = m_form.Screen as RollbackScreen;
                if (rollback != null)
                {
                    rollback.rollbackFinished();
                }
                else if (mode == ApplicationMode.Uninstall)
                {
                    showScreen(UninstallCompleteScreenName);
                }
                else if (progress != null && m_form.Screen == progress)
                {
                    // Moves on only if the progress screen is still the one shown; an empty
                    // NextScreenName ends the installer through showScreen.
                    showScreen(progress.NextScreenName);
                }
            }));
        }

        public void installFilesInUseDetected(object sender, FilesInUseDetectedEventArgs args)
        {
            // Runs synchronously on the UI thread, so the reporting thread waits until the user
            // dismisses the message.
            displayErrorMessage("These files are in use by other programs; close them to continue:\n" + string.Join("\n", args.Files), "Files in Use");
        }

        /// <summary>
        /// Shows the error on the rollback screen, which undoes the installation.
        /// </summary>
        public void displayRollbackScreen(InstallationError error, bool gracefulExit)
        {
            OnUIThread(delegate
            {
                // The rollback screen replaces whatever is shown, and startRollback runs before
                // this call returns to the calling thread.
                RollbackScreen screen = showScreen(RollbackScreenName) as RollbackScreen;
                if (screen != null)
                {
                    screen.startRollback(error, gracefulExit);
                }
            });
        }

        public void displayRebootMessage(string title, string message, string detail, string caption, ref bool result)
        {
            // result is set from the answer on the UI thread: true for Yes, false for No.
            result = OnUIThread(() => MessageBox.Show(m_form, string.Format("{0}\n\n{1}\n\n{2}\n\nRestart now?", title, message, detail), caption,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes);
        }

        public void displayErrorMessage(string message, string title)
        {
            OnUIThread(() => MessageBox.Show(m_form, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning));
        }

        public void displayRuntimeErrorMessageAndExit(string message, string title)
        {
            OnUIThread(delegate
            {
                MessageBox.Show(m_form, message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // A forced exit, so isOkToQuitApplication is not consulted and the window closes.
                exitUI(true);
            });
        }

        public void displayInfoWindow(string title, string rtfFile)
        {
            OnUIThread(() => ShowInfoWindow(title, rtfFile, null));
        }

        public void displayInfoWindowText(string title, string text)
        {
            OnUIThread(() => ShowInfoWindow(title, null, text));
        }

        private void ShowInfoWindow(string title, string rtfFile, string text)
        {
            // A modal dialog over the installer window, disposed when it closes.
            using (Form window = new Form())
            {
                RichTextBox box = new RichTextBox();
                box.Dock = DockStyle.Fill;
                box.ReadOnly = true;
                box.BackColor = Color.White;
                // A null or missing file falls back to the given text, and with no text to a line
                // saying the title is not available.
                if (rtfFile != null && File.Exists(rtfFile))
                {
                    box.LoadFile(rtfFile);
                }
                else
                {
                    box.Text = text ?? string.Format("{0} is not available.", title);
                }
                window.Text = title;
                window.ClientSize = new Size(480, 300);
                window.StartPosition = FormStartPosition.CenterParent;
                window.Controls.Add(box);
                window.ShowDialog(m_form);
            }
        }

        public string getAlternateScreenFromOwner(string origScreen)
        {
            return m_controller.getAlternateScreenFromOwner(origScreen);
        }

        #region IInstallerDataDictionary: the controller's install variables

        public bool isInstallVariableDefined(string key)
        {
            return m_data.isInstallVariableDefined(key);
        }

        public InstallVariable getInstallVariableForKey<T>(string key) where T : InstallVariable
        {
            return m_data.getInstallVariableForKey<T>(key);
        }

        public void setInstallVariableForKey(string key, InstallVariable var)
        {
            m_data.setInstallVariableForKey(key, var);
        }

        public List<T> getVariablesOfType<T>() where T : InstallVariable
        {
            return m_data.getVariablesOfType<T>();
        }

        #endregion

        #region Messages shown before the installer window exists

        /// <summary>
        /// Tells the user (on the console when setup runs silently) and ends the installer.
        /// </summary>
        public static void ShowRuntimeErrorMessageBoxAndExit(IInstallController owner, string message, string title)
        {
            // Static, so it can be used before the window exists; ending the run is left to the
            // controller's ExitApplication.
            ShowMessage(message, title);
            owner.ExitApplication();
        }

        /// <summary>
        /// Asks whether to remove the product found installed; true for yes.
        /// </summary>
        public static bool ShowMultipleInstanceDetectionDialog(IInstallController owner)
        {
            // Shown without a parent window; No gives false.
            return MessageBox.Show("This product is already installed on this computer.\n\nDo you want to remove it now?",
                "Product Detected", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public static void ShowInvalidMSIErrorMessage(IInstallController owner)
        {
            ShowMessageWithLink("Some of the setup files are missing or damaged. Please reinstall using a new setup.");
        }

        public static void ShowInvalidSetupErrorMessage(IInstallController owner)
        {
            ShowMessageWithLink("This setup could not be verified and may have been changed. Please reinstall using a new setup.");
        }

        private static void ShowMessage(string message, string title)
        {
            ApplicationUtils.WriteLiteLog(string.Format("{0}: {1}", title, message));
            // In command-line mode the message goes to standard error instead of a dialog, so a
            // silent run never waits on a click; it is logged either way.
            if (ApplicationUtils.isCommandLineMode())
            {
                Console.Error.WriteLine(message);
            }
            else
            {
                MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static void ShowMessageWithLink(string message)
        {
            ApplicationUtils.WriteLiteLog(message);
            if (ApplicationUtils.isCommandLineMode())
            {
                Console.Error.WriteLine(message);
            }
            else
            {
                // The link target is read from the FAQ_CurruptInstaller application setting each
                // time this is shown.
                new ErrorMessageWithLink(message, ConfigurationManager.AppSettings["FAQ_CurruptInstaller"], "Follow the link to know more.").ShowDialog();
            }
        }

        #endregion
    }
}
