using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;

using Intuit.Dalvevik.Esd.Core.Common;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;

using Intuit.Tax.Installers.Setup.UI;
using System.Configuration;
using Microsoft.Win32;
using System.Reflection;
using Intuit.Tax.Installers.Setup.RegistryFix;
using System.Security.Permissions;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using Intuit.Tax.Installers.Setup.UI.Subclasses;
using Intuit.Tax.Installers.Setup.Delivery;
using Intuit.Tax.Installers.Setup.Common;
using Intuit.Dalvevik.Esd.UI.Kernel.Forms;

namespace Intuit.Tax.Installers.Setup
{
    class ApplicationController : IInstallController, IInstallProcessOwner, IInstallerDataDictionary
    {
        /// <summary>
        /// This is set when the formset permission thread starts and is joined in
        /// installProcessFinished.
        /// </summary>
        private Thread changePermissionThread = null;
        /// <summary>
        /// This holds the lowercase name of the last package handed to installMsiPackage. It stays
        /// empty until the first one.
        /// </summary>
        private String prevMsiInstall = "";
        /// <summary>
        /// Private fields
        /// </summary>
        private static Mutex m_instanceMutex = null;

        /// <summary>
        /// Under Mono, the file lock that stands for the instance mutex across processes
        /// </summary>
        private static FileStream m_instanceLock = null;

        /// <summary>
        /// Variable that is used to determine whether or not the Ui should be launched
        /// </summary>
        private bool m_showUI;
        
        /// <summary>
        /// accumulator used for the progress value calculation
        /// </summary>
        private int m_msiProgressAccum;

        /// <summary>
        /// A copy of the container for the UI controller
        /// </summary>
        private InstallerUIController m_uiController;

        /// <summary>
        /// install data source for the controller
        /// </summary>
        private InstallRuntimeDataSource m_installData;

        /// <summary>
        /// The list of msi packages to install
        /// </summary>
        private Queue<MsiPackageVariable> m_msiPackagesToInstallQueue;

        /// <summary>
        /// The list of installed msi packages
        /// </summary>
        private Stack<MsiPackageVariable> m_msiInstalledPackagesStack;

        /// <summary>
        /// the package we are currently installing
        /// </summary>
        private MsiPackageVariable m_currentMsiPackage;

        /// <summary>
        /// current controller mode
        /// </summary>
        private ApplicationMode m_mode;

        /// <summary>
        /// current reference to the msi driver
        /// </summary>
        private MsiHelper m_msiInstallDriver;

        /// <summary>
        /// flag that indicates if we should cancel the processing or not 
        /// </summary>
        private bool m_userCanceled;

        /// <summary>
        /// task bar icon
        /// </summary>
        private NotifyIcon m_taskBarIcon;

        /// <summary>
        /// object used as a synchronization object
        /// </summary>
        private object m_syncLock = new object();

        /// <summary>
        /// MSI caching async result object
        /// </summary>
        private IAsyncResult m_msiCachingIA;

        /// <summary>
        /// MSI caching delegate
        /// </summary>
        private delegate void CacheMSIMethodDelegate(List<MsiPackageVariable> packages);

        /// <summary>
        /// MSI caching delegate instance
        /// </summary>
        private CacheMSIMethodDelegate m_cacheMSIDelegate = null;

        /// <summary>
        /// parent window handle
        /// </summary>
        private IntPtr m_winHandle;

        /// <summary>
        /// MSP patches
        /// </summary>
        private Dictionary<string, MsiPatchPackageVariable> m_downloadedProductMspPatches;

        /// <summary>
        /// unique name
        /// </summary>
        private static string m_uniqueMutexName = "{42A9896B-475F-42e1-9AC3-55AD5C4AFBF5}";

        /// <summary>
        /// lite log filename
        /// </summary>
        public static string LITE_LOG_FILENAME = "lite.log";

        /// <summary>
        /// state = 1
        /// </summary>
        private static string m_stateInstaller = "1";

        /// <summary>
        /// Super Patch
        /// </summary>
        private static string m_superPatch = "2";

        /// <summary>
        /// This parameter is used for transformations
        /// </summary>
        private static string MSIFASTINSTALL_OPTION = "MSIFASTINSTALL=7";

        /// <summary>
        /// ensures restore checkpoint is only reased once
        /// </summary>
        bool bLimitRestoredAlreadyCalled = false;

        /// <summary>
        /// for reverting restore 
        /// </summary>
        String sRegistryRestoreValue = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public ApplicationController()
        {
            // Every failure in setup lands in the catch below. It logs, shows an error when a UI
            // is used, reverts the restore checkpoint setting and rethrows. The early returns
            // inside this try skip the revert at the end of the constructor.
            try
            {
                // determine if we should launch a UI. This has to be done as early as possible in application life cycle,
                // so we can setup the environemt correctly
                m_showUI = !ApplicationUtils.isCommandLineMode();

                // get the config file path
                string configFilePath = ApplicationUtils.getConfigFilePath("config.xml");

                // verify that config file exists
                if (string.IsNullOrEmpty(configFilePath) || !File.Exists(configFilePath))
                {
                    // This is shown before the data source exists, so only fixed text and the app
                    // setting link are available.
                    ErrorMessageWithLink err = new ErrorMessageWithLink(
                        "Some files are missing from the TurboTax setup. Please reinstall using new setup.",
                        ConfigurationManager.AppSettings["FAQ_CurruptInstaller"],
                        "Follow the link to know more.");
                    err.ShowDialog();

                    ExitApplication();

                    // In UI mode the exit call only posts a close request, so this return keeps
                    // the constructor from going on without a configuration.
                    return;
                }
                
                // initialize the data source for the controller UI
                m_installData = new InstallRuntimeDataSource(configFilePath);

                // PRODUCTCLASS must be defined, because its value is read unconditionally below.
                // It also picks which uninstall registry keys are repaired during install.
                RuntimeVariable productClass = getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;
                if (m_installData.getInstallVariableForKey<InstallVariable>("SKUName").Value.ToString().Contains("Tax Dev"))
                {
                    ApplicationUtils.setCustomerType(ApplicationUtils.CUSTOMER_TYPE.RookieTaxCustomer);
                }

                ApplicationUtils.ProductClass = productClass.Value.ToString();

                m_msiProgressAccum = 0;
                Trace.WriteLine(string.Format("{0}{1}", Environment.NewLine, Environment.NewLine));
                Trace.WriteLine(string.Format("Starting Application at {0}", DateTime.UtcNow.ToLocalTime()));
                Trace.WriteLine(string.Format("{0}{1}", Environment.NewLine, Environment.NewLine));

                // check to see if we need to enable verbose logging
                if (ApplicationUtils.enableVerboseLogging(getInstallVariableForKey<MsiInstallVariable>("MSILOGLEVEL") as MsiInstallVariable))
                {
                    Trace.WriteLine("Extensive Logging: Note Install/Uninstall Time will be slow");
                }
                else
                {
                    Trace.WriteLine("Log only errors and warnings, set  MSILOGLEVEL in config.xml to 2 or greater for more detailed logging");
                }
                
                m_installData.printAllVariablesToConsole();

                m_msiPackagesToInstallQueue = new Queue<MsiPackageVariable>();
                m_msiInstalledPackagesStack = new Stack<MsiPackageVariable>();
                m_downloadedProductMspPatches = new Dictionary<string, MsiPatchPackageVariable>();
                
                ApplicationUtils.msiPackages = getVariablesOfType<MsiPackageVariable>();
                if (ApplicationUtils.msiPackages.Count == 0)
                {
                    throw new InstallerException("No MSI packages to install, check configuration file and MSI directory");
                }

                // Sorting by InstallOrder fixes the install sequence, and the queue built below
                // preserves it.
                ApplicationUtils.msiPackages.Sort(delegate(MsiPackageVariable x, MsiPackageVariable y)
                {
                    return Comparer<int>.Default.Compare(x.InstallOrder, y.InstallOrder);
                });

                foreach (InstallVariable v in ApplicationUtils.msiPackages)
                {
                    MsiPackageVariable msiPackage = v as MsiPackageVariable;
                    if (msiPackage != null)
                    {
                        Trace.WriteLine(string.Format("Install Order {0}, name = {1}", msiPackage.InstallOrder, msiPackage.Name));
                        // Packages with InstallOrder 0 or less are traced but never queued for
                        // install.
                        if (msiPackage.InstallOrder > 0)
                        {
                            // PublishingPackage is the file name without its folder and extension:
                            // "C:\pkgs\Fed.msi" gives "Fed".
                            int index = msiPackage.MsiPackagePath.LastIndexOf('\\') + 1;
                            int lastIndex = msiPackage.MsiPackagePath.IndexOf(".msi");
                            msiPackage.PublishingPackage = msiPackage.MsiPackagePath.Substring(index, (lastIndex - index));
                            m_msiPackagesToInstallQueue.Enqueue(msiPackage);
                        }
                    }
                }

                //Add a count for main msi package
                RuntimeVariable varFeatures = new RuntimeVariable("MSIPACKAGECOUNT", m_msiPackagesToInstallQueue.Count);
                // MSIPACKAGECOUNT counts only the queued packages, not every package in the
                // configuration.
                setInstallVariableForKey("MSIPACKAGECOUNT", varFeatures);
                
                /* XP SP3 is lowest level supported */
                if (ApplicationUtils.getCurrentOSVersionInfo() < WinOSVersionsUtility.OSVersionInfo.WinXP ||
                    ((ApplicationUtils.getCurrentOSVersionInfo() == WinOSVersionsUtility.OSVersionInfo.WinXP)
                    && (ApplicationUtils.getCurrentOSVersionInfo().OSServicePackMajor < 3)))
                {
                    // The run stops when the OS is older than XP, or is XP with a service pack
                    // below 3.
                    string msg = string.Format("TurboTax {0} requires Windows XP/SP3 or higher system.", "2015");
                    if (m_showUI)
                    {
                        // In UI mode the message box helper also exits. In console mode the exit
                        // is done explicitly.
                        InstallerUIController.ShowRuntimeErrorMessageBoxAndExit(this,
                            msg,
                            "Not Supported System");
                    }
                    else
                    {
                        Console.WriteLine(msg);
                        ExitApplication();
                    }

                    return;
                }

                // if msi 3.1 or greater is not install exit with message
                if (!ApplicationUtils.IsMSI31orLaterInstalled())
                {
                    string msg = "TurboTax 2015 requires Windows Installer 3.1 to run.";
                    if (m_showUI)
                    {
                        InstallerUIController.ShowRuntimeErrorMessageBoxAndExit(this,
                            msg + "\nPlease install Windows Installer 3.1. ",
                            "Prerequisites not installed");
                    }
                    else
                    {
                        Console.WriteLine(msg + "  Please install Windows Installer 3.1. ");
                        ExitApplication();
                    }

                    return;
                }

                // if mode dictates recaching the install files, check for existence of packages and return
                // otherwise continue
                if (ApplicationUtils.isReCacheMode())
                {
                    // Recache mode only copies the queued packages into the cache folder and
                    // returns. No install or uninstall runs, and no instance check is made.
                    List<MsiPackageVariable> recachePackages = new List<MsiPackageVariable>();
                    foreach (MsiPackageVariable v in m_msiPackagesToInstallQueue)
                    {
                        if (!File.Exists(v.MsiPackagePath))
                        {
                            throw new InstallerException(string.Format("MSI package {0} does not exist", v.MsiPackagePath));
                        }
                        recachePackages.Add(v);
                    }

                    cacheMSIPackage(recachePackages);
                    return;
                }
                else if (ApplicationUtils.isInstallMode())
                {
                    // need to release the instance mutex otherwise we wont be able to launch the new instance
                    // why its not an issue for the switch below I can't tell you.
                    // We should check if this is an upgrade, if so than do not exit with this messages since t's valid
                    if (ApplicationUtils.executedFromAddRemove() == false &&
                        ApplicationUtils.isFlushMode() == false &&
                        detectIfProductInstalled() == true &&
                        !isStateProduct()
                        )
                    {
                        
                        // This exit path is reached only by install runs that were not started
                        // from Add/Remove, are not in flush mode, are not a state or super-patch
                        // install, and find a product already installed.
                        if (m_showUI)
                        {
                            // ask the user if they want a repair
                            bool repairDialogResult = InstallerUIController.ShowMultipleInstanceDetectionDialog(
                                this);

                            if (repairDialogResult == true)
                            {
                                // launch the flush filst with a uninstall flag
                                string exeSourceDirectory = ApplicationUtils.getConfigFilePath("config.xml");
                                // The relaunch passes /u and the quoted config path: /u /c "<path
                                // to config.xml>".
                                string cmdLineArgs = @"/u" +
                                    @" /c " + @"""" + exeSourceDirectory + @""""; 

                                try
                                {
                                    // The mutex is released before the relaunch so the new process
                                    // can pass its own single-instance check.
                                    if (m_instanceMutex != null)
                                    {
                                        m_instanceMutex.ReleaseMutex();
                                        m_instanceMutex.Close();
                                        m_instanceMutex = null;
                                    }
                                }
                                catch (ApplicationException ex)
                                {
                                    ApplicationUtils.WriteLiteLog(string.Format("Current Thread Does not own the mutex: {0}", ex.Message));
                                }

                                ApplicationUtils.launchExecutable(ApplicationUtils.GetCurrentExecutablePath(), cmdLineArgs, false, false, false);
                            }
                        }
                        else
                        {
                            Trace.WriteLine(string.Format("A TurboTax {0} product is currently installed.", "2015"));
                        }

                        // The process exits whether or not the user agreed to the repair.
                        ExitApplication();
                        return;
                    }
                    else
                    {
                        m_mode = ApplicationMode.Install;
                    }
                }
                else
                {
                    // Any run that is neither recache nor install mode is treated as an uninstall.
                    m_mode = ApplicationMode.Uninstall;

                    // bugid 646416:
                    // try to update MSI packages to uninstall from the registry record in case of installation failure.
                    // we have buggy deltas whose assemblies were loaded from other MSIs, so those buggy MSIs could not 
                    // be uninstalled correctly.
                    updateMSIPackageCount();

                    // build uninstall queue here because we have updated MSI package count
                    updateInstallQueue();
                }
                
                // check signature before install
                if (m_mode == ApplicationMode.Install)
                {
                    // The signature and inventory checks run only for installs.
                    DigitalSigningServiceProvider svcProvider = DigitalSigningServiceProvider.Instance;
                    bool signatureValid = false;
                    try
                    {
                        signatureValid = svcProvider.IsXmlFileSignatureValid(
                            ApplicationUtils.getConfigFilePath("config.xml"));
                    }
                    catch (Exception ex)
                    {
                        ApplicationUtils.WriteLiteLog("Error parsing installation configuration file: " + ex.Message);
                    }

                    // if either the FindInstaller.MSI File Validation or the Full Prerequiste Inventory failed
                    if (!(InstallRuntimeDataSource.InstallInventoryValidated && InstallRuntimeDataSource.MSIChecksumValidationSucceeded))
                    {
                        // the invalid setup error message is only displayed when the signature check failed as well
                        if (signatureValid)
                        {
                            InstallerUIController.ShowInvalidMSIErrorMessage(this);
                            ExitApplication();
                            return;
                        }
                        else
                        {
                            InstallerUIController.ShowInvalidSetupErrorMessage(this);
                            ExitApplication();
                            return;
                        }
                    }

                    // an invalid signature displays the invalid MSI error message
                    if (!signatureValid)
                    {
                        InstallerUIController.ShowInvalidMSIErrorMessage(this);
                        ExitApplication();
                        return;
                    }
                }

                // The handlers are attached before any package starts, so no progress event is
                // missed. installProcessFinished detaches them again.
                m_msiInstallDriver = new MsiHelper();
                m_msiInstallDriver.ProgressChanged += installProgressChanged;
                m_msiInstallDriver.FilesInUseDetected += installFilesInUseDetected;

                m_userCanceled = false;
                // The instance mutex is taken only here, after all the earlier exits, so those
                // exits run without owning it.
                bool isFirstInstance = this.IsFirstInstance();

                if (m_showUI)
                {
                    RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                    // When no feature is being added, a UI run on a machine that already has the
                    // product switches to uninstall instead of installing.
                    if (addFeature == null || addFeature.Value.ToString() == "0")
                    {
                        // check user has an existing product installed or not...if they have we will merely uninstall remove product
                        if (ApplicationUtils.isFlushMode() == false &&
                            this.detectIfProductInstalled() == true &&
                            m_mode == ApplicationMode.Install)
                        {
                            m_mode = ApplicationMode.Uninstall;
                        }
                    }

                    // create the controller, initialize ui and show it
                    m_uiController = new InstallerUIController(this);
                    m_winHandle = m_uiController.ParentWindow.Handle;

                    // A second instance brings the first one's window forward and then closes its
                    // own UI.
                    if (!isFirstInstance)
                    {
                        bringOriginalWindowForeground();
                        m_uiController.exitUI(true);
                    }
                    else
                    {
                       m_uiController.runUI();

                        // Check for the x switch, only copy the preinstall wrapper if it exists.
                        if (ApplicationUtils.isSwitchDefined("x"))
                        {
                            // Copy the preinstall wrapper to where the setup.exe lives.
                            try
                            {
                                String setupExeName = getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER").Value as String;
                                String strCopyExe = string.Format("{0}\\{1}", getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as String, setupExeName);
                                ApplicationUtils.WriteLiteLog("File copy: " + Application.ExecutablePath + " to " + strCopyExe);

                                // The running executable is copied under a fixed name into the
                                // TTWRAPPER folder under INSTALLDIR, overwriting any earlier copy.
                                // Failures are only logged.
                                File.Copy(Application.ExecutablePath, strCopyExe + "\\TurboTax 2015 Installer.exe", true);
                            }
                            catch(Exception e)
                            {
                                ApplicationUtils.WriteLiteLog("Unable to copy preinstall wrapper to install folder:" + e.Message);
                            }
                        }

                        // check if we need to restart the bootstrapper process, 
                        // we need this because live update updated live update
                        if (m_uiController.RestartBootstrapper())
                        {
                            // The restart target is setup.exe one folder above the current
                            // executable's folder. It is launched without a window and with /n.
                            Process p = new Process();
                            string dirSource = ApplicationUtils.GetCurrentExecutablePath();
                            int index = dirSource.LastIndexOf('\\');
                            dirSource = dirSource.Substring(0, index);
                            dirSource = dirSource + @"\..\setup.exe";
                            ApplicationUtils.WriteLiteLog("Restart bootstrapper path: " + dirSource);
                            p.StartInfo.UseShellExecute = false;
                            p.StartInfo.FileName = dirSource;
                            p.StartInfo.CreateNoWindow = true;
                            p.StartInfo.Arguments = ("/n");
                            p.Start();
                        }
                    }
                }
                else
                {
                    if (isFirstInstance)
                    {
                        // set the windows handle for the msi operation
                        m_winHandle = ConsoleInterop.GetConsoleWindow();

                        // The tray icon exists only in console mode. Progress, file-in-use and
                        // finish messages are shown through its text.
                        m_taskBarIcon = new NotifyIcon();
                        m_taskBarIcon.Icon = Properties.Resources.ApplicationIcon;
                        m_taskBarIcon.Visible = true;

                        if (m_mode == ApplicationMode.Install)
                        {
                            // Without a UI, the install or uninstall is started from inside this
                            // constructor.
                            this.startInstallProcess();
                        }
                        else
                        {
                            // start uninstall process
                            this.startUninstallProcess();
                        }
                    }
                    else
                    {
                        Trace.WriteLine("Another instance of " + Application.ProductName + " is running.");

                        ExitApplication();
                    }
                }
            }
            catch (Exception e)
            {
                ApplicationUtils.WriteLiteLog(string.Format("ApplicationController: Installer exception occurred {0}", e.Message));
                string error = string.Format(
                    "ApplicationController: Installer exception occurred: {0}{1}Stack trace: {2}{3}",
                    e.Message,
                    Environment.NewLine,
                    e.StackTrace,
                    Environment.NewLine);

                // The inner exception's message and stack are appended so the log keeps the root
                // cause.
                if (e.InnerException != null)
                {
                    error = string.Format("{0} Inner exeption {1} Stack Trace {2}",
                        error, e.InnerException.Message, e.InnerException.StackTrace);
                }

                // I might want to change this again in case someone calls this with verbose log off I now special case this in enableVerboseLogger but suppose I wanted to override..
                if (ApplicationUtils.enableVerboseLogging(null))
                {
                    Trace.WriteLine(string.Format("{0}{1}", Environment.NewLine, Environment.NewLine));
                    Trace.WriteLine("Installer Exception Details Start");
                    Trace.WriteLine(error);
                    Trace.Write(ApplicationUtils.getDetailedExceptionInfo(e));
                    Trace.Write("Installer Exception Details End");
                    Trace.WriteLine(string.Format("{0}{1}", Environment.NewLine, Environment.NewLine));
                }
                else
                {
                    StringBuilder sb = new StringBuilder(DateTime.Now.ToString());
                    sb.Append(string.Format("{0}{1}", Environment.NewLine, Environment.NewLine));
                    sb.Append("Installer Exception Details Start");
                    sb.Append(error);
                    sb.Append(ApplicationUtils.getDetailedExceptionInfo(e));
                    sb.Append("Installer Exception Details End");
                    sb.Append(string.Format("{0}{1}", Environment.NewLine, Environment.NewLine));

                    // write to log file
                    ApplicationUtils.WriteLiteLog(sb.ToString());
                }

                if (m_showUI)
                {
                    // save to log file and notify user
                    InstallerUIController.ShowRuntimeErrorMessageBoxAndExit(this, error, "ApplicationController Exception");
                }

                // revert restore check point setting
                revertRestoreCheckPoint();
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }

            // revert restore check point setting
            revertRestoreCheckPoint();
        }
        
        /// <summary>
        /// Sets the restore checkpoint registry to 1 to bypass a check we are hitting on some
        /// machine about to many changes to the machine in a certain time period
        /// </summary>
        void limitRestoreCheckPoint()
        {
            // this function is called many times so make sure we do not read and write every time
            if (bLimitRestoredAlreadyCalled == false)
            {
                // The flag is set before any registry access. A failed attempt is therefore not
                // retried on later calls, and the original value is read at most once per run.
                bLimitRestoredAlreadyCalled = true;

                if (RegistryVariable.RegistryExists(@"Policies\Microsoft\Windows\Installer"))
                {
                    try
                    {
                        // Save the current value for version restore.
                        sRegistryRestoreValue = RegistryVariable.GetValue(@"SOFTWARE\Policies\Microsoft\Windows\Installer", "LimitSystemRestoreCheckpointing");

                        // create a registry variable for the item we would like to save
                        RegistryVariable InstallDateRegistry = new RegistryVariable(
                            "HKLM",
                            @"Policies\Microsoft\Windows\Installer",
                            "LimitSystemRestoreCheckpointing",
                            RegistryValueKind.DWord,
                            1);

                        InstallDateRegistry.SaveToRegistry();
                    }
                    catch (Exception e)
                    {
                        // Reaching this point usually means the value could not be read. It is
                        // then written without a saved original, which makes revert delete it
                        // later.
                        ApplicationUtils.WriteLiteLog("limitRestoreCheckPoint(): Unable to GetValue(LimitSystemRestoreCheckpointing): " + e.Message);
                        ApplicationUtils.WriteLiteLog("Registry LimitSystemRestoreCheckpointing does not exist...creating...");
                        try
                        {
                            RegistryVariable InstallDateRegistry = new RegistryVariable(
                            "HKLM",
                            @"Policies\Microsoft\Windows\Installer",
                            "LimitSystemRestoreCheckpointing",
                            RegistryValueKind.DWord,
                            1);

                            InstallDateRegistry.SaveToRegistry();
                            ApplicationUtils.WriteLiteLog("Registry LimitSystemRestoreCheckpointing does not exist...created");
                        }
                        catch (Exception)
                        {
                            ApplicationUtils.WriteLiteLog("limitRestoreCheckPoint(): Unable to create LimitSystemRestoreCheckpointing registry: " + e.Message);
                            Trace.WriteLine("Unable to save LimitSystemRestoreCheckpointing value");
                        }
                    }
                }
                else
                {
                    // When the key is missing there is no original value to keep, so revert will
                    // remove the value written here.
                    ApplicationUtils.WriteLiteLog("limitRestoreCheckPoint():Creating non-existent registry key HKLM\\SOFTWARE\\Policies\\Microsoft\\Windows\\Installer");
                    RegistryVariable InstallDateRegistry = new RegistryVariable(
                            "HKLM",
                            @"Policies\Microsoft\Windows\Installer",
                            "LimitSystemRestoreCheckpointing",
                            RegistryValueKind.DWord,
                            1);

                    InstallDateRegistry.SaveToRegistry();
                }
            } // if (bLimitRestoredAlreadyCalled == false)
        } // limitRestoreCheckPoint

        /// <summary>
        /// revert system restore checkpointing to original value.
        /// </summary>
        void revertRestoreCheckPoint()
        {
            try
            {
                // create a registry variable for the item we would like to save
                RegistryVariable InstallDateRegistry = new RegistryVariable(
                    "HKLM",
                    @"Policies\Microsoft\Windows\Installer",
                    "LimitSystemRestoreCheckpointing",
                    RegistryValueKind.DWord,
                    Convert.ToDouble(sRegistryRestoreValue));

                if (sRegistryRestoreValue != null)
                {
                    InstallDateRegistry.SaveToRegistry();
                }
                else
                {
                    // If it did not exist to begin with, clean up our mess.
                    InstallDateRegistry.RemoveRegistryValue();
                }
            }
            catch (Exception e)
            {
                ApplicationUtils.WriteLiteLog(string.Format("Unable to save restore checkpoint registry({0}", e.Message));
                Trace.WriteLine("Unable to save restore checkpoint registry({0}", e.Message);
            }
        }

        /// <summary>
        /// exit with our mutex or bring other instance forward and exit
        /// </summary>
        private void bringOriginalWindowForeground()
        {
            Process proc = Process.GetCurrentProcess();
            string exeName = Assembly.GetExecutingAssembly().GetName().Name;
            // Instances are found by assembly name, and the first match that is not this process
            // is brought forward. When only this process is running, nothing happens.
            Process[] pcss = Process.GetProcessesByName(exeName);
            if (pcss.Length > 1)
            {
                int index = 0;
                if (pcss[0].Id == proc.Id)
                {
                    index = 1;
                }

                IntPtr hWnd = pcss[index].MainWindowHandle;
                // A minimized window is restored first, because bringing it to the foreground
                // alone does not un-minimize it.
                if (User32NativeMethods.IsIconic(hWnd))
                {
                    User32NativeMethods.ShowWindowAsync(hWnd, User32NativeMethods.ShowWindowFlags.SW_RESTORE);
                }
                User32NativeMethods.SetForegroundWindow(hWnd);
            }
        }

        /// <summary>
        /// determine if this is the first executable instance
        /// </summary>
        /// <returns></returns>
        public bool IsFirstInstance()
        {
            // The mutex is created without initial ownership, so ownership comes only from the
            // zero-timeout wait below.
            m_instanceMutex = new Mutex(false, m_uniqueMutexName);

            // checks if we are the first instance by obtaining an exclusive ownership of the named mutex 
            // if we are not the first instance, we will switch to flush mode
            bool failedUniqueCheck = false;
            // WaitOne with a zero timeout returns true only when this process has just taken the
            // named mutex. So failedUniqueCheck is true for the first instance and false for any
            // later one.
            failedUniqueCheck = m_instanceMutex.WaitOne(TimeSpan.Zero, false);

            // Mono's named mutexes do not reach other processes: a lock on a file named after the mutex does.
            if (failedUniqueCheck && Type.GetType("Mono.Runtime") != null)
            {
                try
                {
                    // The lock file lives in the temp folder under the mutex name. It is opened
                    // with ReadWrite sharing so every instance can open it, and only the
                    // byte-range Lock decides who owns it. The stream stays in a static field, so
                    // the lock is held until the process ends.
                    m_instanceLock = new FileStream(Path.Combine(Path.GetTempPath(), m_uniqueMutexName + ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                    m_instanceLock.Lock(0, 1);
                }
                catch (IOException)
                {
                    // Lock throws IOException when another process already holds the first byte,
                    // and this instance then reports that it is not first.
                    failedUniqueCheck = false;
                }
            }
           return failedUniqueCheck;
        }

        /// <summary>
        /// releases the mutex for the instance, destroys UI, exits process
        /// </summary>
        public void ExitApplication()
        {
            try
            {
                if (m_instanceMutex != null)
                {
                    // ReleaseMutex throws ApplicationException when the calling thread does not
                    // own the mutex, for example when this instance lost the check. That case is
                    // logged and exit continues.
                    m_instanceMutex.ReleaseMutex();
                    m_instanceMutex.Close();
                    m_instanceMutex = null;
                }
            }
            catch (ApplicationException ex)
            {
                ApplicationUtils.LogGenericException(ex);
                Trace.WriteLine(string.Format("Current Thread Does not own the mutex: {0}", ex.Message));
            }

            // Tracing is flushed and closed here, so nothing traced after this call reaches the
            // listeners.
            Trace.Flush();
            Trace.Close();

            // hide Form before exit
            if (m_showUI)
            {
                // Application.Exit only asks the message loops to close and then returns, so
                // callers in UI mode still need their own return.
                Application.Exit();
            }
                // if we dont have a UI gracefully kill the process
            else
            {
                try
                {
                    // Without a UI the process is killed outright, so code that follows an
                    // ExitApplication call in console paths normally never runs.
                    Process.GetCurrentProcess().Kill();
                }
                catch (Exception e)
                {
                    ApplicationUtils.LogGenericException(e);
                    ApplicationUtils.WriteLiteLog("ExitApplication():GetCurrentProcess().Kill()");
                    ApplicationUtils.WriteLiteLog(string.Format("ExitApplication():GetCurrentProcess().Kill(): {0}", e.Message));
                }
            }
        }



        #region ---------------  IInstallController declaration  --------------- 

        /// <summary>
        /// Starts the Install Process for the package
        /// </summary>
        public void startInstallProcess()
        {
            installForReal();
        }

        public void installForReal()
        {
            Trace.WriteLine(string.Format("Start Install Process at: {0}", DateTime.UtcNow.ToLocalTime()));

            string configDetectGUID = null;
            RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;

            // A UI run may have switched to uninstall in the constructor, so starting an install
            // always sets install mode again.
            if (m_mode != ApplicationMode.Install)
            {
                m_mode = ApplicationMode.Install;
            }


            try
            {
                // A feature add (ADDFEATURE other than "0") needs a parent product. DETECTGUID is
                // tried first, then DETECTGUIDDEBUG. If neither product code is installed, the
                // install stops with an exception.
                if (addFeature != null && addFeature.Value.ToString() != "0")
                {
                    RuntimeVariable detectGuid = null;
                    RuntimeVariable detectProdGuidDebug = null;
                    if (isInstallVariableDefined("DETECTGUID"))
                    {
                        detectGuid = getInstallVariableForKey<RuntimeVariable>("DETECTGUID") as RuntimeVariable;
                    }

                    if (isInstallVariableDefined("DETECTGUIDDEBUG"))
                    {
                        detectProdGuidDebug = getInstallVariableForKey<RuntimeVariable>("DETECTGUIDDEBUG") as RuntimeVariable;
                    }

                    if (detectGuid != null)
                    {
                        configDetectGUID = detectGuid.Value.ToString();
                        if (!detectIfFeatureInstalled(configDetectGUID))
                        {
                            configDetectGUID = null;
                        }
                    }

                    // if we are in debug mode then get the  product code from Installer.exe.config
                    // if found,overide what we already have, previous verififcation ensures that at
                    // least 1 is present and is distinct.  This is used for developer use only

                    if (detectProdGuidDebug != null &&
                        configDetectGUID == null)
                    {
                        configDetectGUID = detectProdGuidDebug.Value.ToString();

                        if (!detectIfFeatureInstalled(configDetectGUID))
                        {
                            configDetectGUID = null;
                        }
                    }

                    if (configDetectGUID == null)
                    {
                        throw new InstallerException(string.Format("No Product with GUID {0} is detected on your system",
                            configDetectGUID));
                    }

                    // get the install directory of the detected product (gurus that installed a feature after federal populate
                    // their registry keys for the feature against the federal INSTALLDIR property
                    string featureInstallDir = MsiHelper.GetProductInstallLocation(configDetectGUID);

                    // set the install dir to where the product we detected is located
                    // create an install variable  with product install location
                    MsiInstallVariable installDir = new MsiInstallVariable("INSTALLDIR", featureInstallDir);
                    // INSTALLDIR is replaced with the detected product's location so the feature
                    // is installed beside it.
                    setInstallVariableForKey("INSTALLDIR", installDir);
                }

                // Normalize feature install directories
                m_installData.normalizeVariableValuesOfType<MsiInstallVariable>();

                // start the MSI install process
                this.installPreflightCheck();
            }
            catch (Exception e)
            {
                // Failures are logged and shown, then rethrown, so no package is started.
                ApplicationUtils.WriteLiteLog(string.Format("Installer exception occurred {0}", e.Message));
                if (m_showUI)
                {
                    m_uiController.displayRuntimeErrorMessageAndExit(e.Message, "Installer exception");
                }
                throw;
            }


            bool installing = true;

            try
            {
                // fix registry permissions for error 18953690245. Do nothing if they are fine.
                RegistryFixTool.FixRegistry(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
                // The product class picks which uninstall subkey is repaired in addition to the
                // shared Uninstall key. Failures are only logged and the install continues.
                if (String.Equals(ApplicationUtils.ProductClass, "PER"))
                {
                    RegistryFixTool.FixRegistry(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\TurboTax 2015");
                }
                else
                {
                    RegistryFixTool.FixRegistry(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\TurboTax Business 2015");
                }
            }
            catch (Exception e)
            {
                String exMessage = "RegistryFix: Something went wrong in trying to fix registry permissions for error 18953690245. " + e.Message + e.StackTrace;
                ApplicationUtils.WriteLiteLog(exMessage);
            }

            // Only the first package is started here. Each later one is started from
            // installProgressChanged when the previous one reports 100%.
            if (m_msiPackagesToInstallQueue.Count > 0)
            {
                if (m_showUI)
                {
                    if (installing)
                    {
                        // In UI mode the first package runs on a thread-pool thread so the UI
                        // thread stays free.
                        ThreadPool.QueueUserWorkItem(delegate(object state)
                        {
                            installMsiPackage(m_msiPackagesToInstallQueue.Dequeue());
                        });
                    }
                }
                else
                {
                    // Console runs re-register the Windows Installer service with msiexec
                    // /unregserver and then /regserver. A nonzero exit code from either stops the
                    // install.
                    int res = ApplicationUtils.launchExecutable(Path.Combine(
                        ApplicationUtils.getSystemFolderPath(), "msiexec.exe"), "/unregserver", true, false, false);
                    if (res != 0)
                    {
                        throw new InstallerException("MSI Service failed to initialize, please reboot your system");
                    }

                    res = ApplicationUtils.launchExecutable(Path.Combine(
                        ApplicationUtils.getSystemFolderPath(), "msiexec.exe"), "/regserver", true, false, false);
                    if (res != 0)
                    {
                        throw new InstallerException("MSI Service failed to initialize, please reboot your system");
                    }

                    installMsiPackage(m_msiPackagesToInstallQueue.Dequeue());
                }
            }
        }

        /// <summary>
        /// Starts the Uninstall Process for the package
        /// </summary>
        public void startUninstallProcess()
        {
            Trace.WriteLine(string.Format("Application Controller: Start Uninstall Process at: {0}", DateTime.UtcNow.ToLocalTime()));

            // Stream Lining
            limitRestoreCheckPoint();

            // start the MSI uninstall process
            try
            {
                m_mode = ApplicationMode.Uninstall;
                // The preflight pushes every configured package onto the stack, on top of any
                // packages an install already pushed during this run.
                uninstallPreflightCheck();
            }
            catch (InstallerException e)
            {
                ApplicationUtils.WriteLiteLog(string.Format("Installer exception occurred {0}", e.Message));
                if (m_showUI)
                {
                    m_uiController.displayRuntimeErrorMessageAndExit(e.Message, "Installer exception");
                }
            }

            // An empty stack means there is nothing to remove. The UI jumps to the complete
            // screen, and console mode exits.
            if (m_msiInstalledPackagesStack.Count > 0)
            {
                Trace.WriteLine("Found an MSI on the remove stack");

                // do any last minute uninstall clean up (registry etc.) located in BASEAPPDATA directory
                preUninstallCleanup();

                // Only the top of the stack is removed here. The rest follow from
                // installProgressChanged.
                uninstallMsiPackage(m_msiInstalledPackagesStack.Pop());
            }
            else if (m_showUI)
            {
                m_uiController.ParentWindow.toggleFormCloseButton(true);
                m_uiController.displayInstallerScreen(null, "UninstallCompleteScreen", false);
            }
            else
            {
                ExitApplication();
            }
        }

        private static void CreateMetrixFolder()
        {
            Trace.WriteLine("Check if need to create Metrix Folder");
            // Everyone and LocalSystem get full control, inherited by files and subfolders. These
            // rules apply only to folders created here; existing folders keep their permissions.
            DirectorySecurity ds = new DirectorySecurity();
            ds.AddAccessRule(GetFileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null)));
            ds.AddAccessRule(GetFileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null)));

            //Metrix
            string MetrixFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Intuit\Common\Metrix" + @"\";
            if (Directory.Exists(MetrixFolder) == false)
            {
                Trace.WriteLine(string.Format("Folder does not exist in {0}", MetrixFolder));
                Directory.CreateDirectory(MetrixFolder, ds);
                Trace.WriteLine(string.Format("Creating folder {0}", MetrixFolder));
            }
            else
            {
                Trace.WriteLine(string.Format("Folder exist in {0}", MetrixFolder));
                Trace.WriteLine("No need to create it");
            }

            //QuickBase
            MetrixFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Intuit\Common\QuickBaseClient" + @"\";
            if (Directory.Exists(MetrixFolder) == false)
            {
                Trace.WriteLine(string.Format("Folder does not exist in {0}", MetrixFolder));
                Directory.CreateDirectory(MetrixFolder, ds);
                Trace.WriteLine(string.Format("Creating folder {0}", MetrixFolder));
            }
            else
            {
                Trace.WriteLine(string.Format("Folder exist in {0}", MetrixFolder));
                Trace.WriteLine("No need to create it");
            }
        }

        private static FileSystemAccessRule GetFileSystemAccessRule(IdentityReference identityReference)
        {
            return new FileSystemAccessRule(
                identityReference,
                FileSystemRights.FullControl,
                InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                PropagationFlags.None,
                AccessControlType.Allow);
        }
        

        /// <summary>
        /// Used to get notification from driver that there is nothing else to be done
        /// Once signaled, update any state, and then terminate
        /// </summary>
        public void installProcessFinished(object obj, EventArgs args)
        {
            RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;

            // install process finished, update the os with information needed to run our custom Add/Remove
            if (m_mode == ApplicationMode.Install)
            {
                // if we are caching and post processing, then wait for cacheing to complete
                try
                {
                    // The cache copy started in installPreflightCheck is awaited first, and
                    // EndInvoke rethrows any copy failure. Such failures are logged and the
                    // install goes on.
                    if (m_msiCachingIA != null)
                    {
                        m_msiCachingIA.AsyncWaitHandle.WaitOne();
                        Trace.WriteLine("ApplicationController Install Process Finished: MSI Caching, waiting for caching to complete");
                        m_cacheMSIDelegate.EndInvoke(m_msiCachingIA);
                        uint res = 0;

                        MsiInstallVariable cacheDir = getInstallVariableForKey<MsiInstallVariable>("TTSRCMSICACHE") as MsiInstallVariable;
                        if (cacheDir == null)
                        {
                            throw new InstallerException("Install Variable TTSRCMSICACHE is not defined");
                        }

                        string dir = cacheDir.Value as string;

                        // Every package pushed during this run gets the cache folder added as an
                        // extra source. The return codes are only traced.
                        foreach (MsiPackageVariable msiPackage in m_msiInstalledPackagesStack)
                        {
                            res = MsiInterop.MsiSourceListAddSource(
                                msiPackage.MsiProductCode,
                                null,
                                0,
                                dir);
                            Trace.WriteLine(string.Format("ApplicationController Install Process Finished: MSI MsiSourceListAddSource return value {0}", res));
                        }
                    }
                }
                catch (Exception e)
                {
                    ApplicationUtils.WriteLiteLog(string.Format("ApplicationController Install Process Finished: MSI Caching exception occurred {0}", e.Message));

                    // keep installing
                }
                RuntimeVariable prodClass = getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;
                Trace.WriteLine(string.Format("Install Process Finished at {0}", DateTime.UtcNow.ToLocalTime()));
                // A missing ADDFEATURE or "0" means a full product install. The registry entries,
                // ini files, config.xml copy and component registration are written only in this
                // branch.
                if (addFeature == null || addFeature.Value.ToString() == "0")
                {
                    Trace.WriteLine("Need to create prd, perwin and registry settings");
                    string fullConfigPath = string.Format("{0}\\{1}", getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string, getInstallVariableForKey<MsiInstallVariable>("TTEXEPARDIR").Value as string);
                    string wrapperPath = string.Format("{0}\\{1}", getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string, getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER").Value as string);
                    ApplicationUtils.changeRegistryPermission("SOFTWARE\\Intuit");
                    m_installData.writeRegistryEntries();
                    //we don't want to overwrite the InstallDate created by the earlier year products we want the earliest install date, so using different key in the registry for later year products
                    RegistryVariable installDateRegistry = new RegistryVariable(
                        "HKLM",
                        string.Format("Intuit\\{0}", "TY15"),
                        "InstallDate",
                        RegistryValueKind.String,
                        DateTime.Now.ToShortDateString());

                    installDateRegistry.SaveToRegistry();

                    // create a registry variable for the item we would like to save
                    // These will be saved under SOFTWARE\Intuit\TY15
                    RegistryVariable setupVersionRegistry = new RegistryVariable(
                        "HKLM",
                        string.Format("Intuit\\{0}", "TY15"),
                        "InstallerVersion",
                        RegistryValueKind.String,
                        Assembly.GetExecutingAssembly().GetName().Version.ToString());

                    setupVersionRegistry.SaveToRegistry();
                    m_installData.saveIniEntries();
                    // The current configuration is saved as config.xml inside the TTWRAPPER folder
                    // under INSTALLDIR.
                    m_installData.saveConfigurationXmlFile(Path.Combine(wrapperPath, "config.xml"));
                    try
                    {
                        eDelivery eSDDelivery = new eDelivery(this);
                        eSDDelivery.RegisterTurboTaxComponents();
                    }
                    catch (FileNotFoundException e)
                    {
                        ApplicationUtils.WriteLiteLog("Registering of ESD: " + e);
                        // do not register anything, but shouldn't be library missing.
                        // if the installation goes here, please upgrade installation feed.
                        // or else autoimport will not work.
                    }
                    catch (FileLoadException e)
                    {
                        ApplicationUtils.WriteLiteLog("Registering of ESD: " + e);
                        // do not register anything, but shouldn't be library missing.
                        // if the installation goes here, please upgrade installation feed.
                        // or else autoimport will not work.
                    }

                    // The folder permission thread started after the formset package must finish
                    // before the prefill list and the shared folders are built.
                    if (changePermissionThread != null)
                    {
                        changePermissionThread.Join();
                    }

                    // Create queue list so we can properly communicate with UI
                    DeliveryGlue.buildPrefillListFromLastYearsProduct(prodClass.ToString());

                    //2014 - We need a metrix and QB folder under programdata for the client that runs under LocalSystem
                    //For features that are installed after 2013 delivered would run into an error C0000135|OperationFailedWithHRESULT{c0000135}
                    //because it does not have proper permission to get the data from %programdata%\Intuit\Common\Metrix\Config\com.intuit.turbotax.delivered.2013.metrix.cfg.xml
                    CreateMetrixFolder();

                    // check digital sig before launch
                    DigitalSigningServiceProvider svcProvider = DigitalSigningServiceProvider.Instance;
                    try
                    {
                        // launch application
                        if (svcProvider.verifyInstalledFiles(fullConfigPath))
                        {
                            Trace.WriteLine(string.Format("Successfully signed file {0}", fullConfigPath));
                        }
                        else
                        {
                            Trace.WriteLine(string.Format("Failed to sign file {0}", fullConfigPath));
                            throw new InstallerException("Failed To TurboTax Verify Digital Signature");
                        }
                    }
                    catch (InstallerException ex)
                    {
                        // I might want to change this again in case someone calls this with verbose log off I now special case this in enableVerboseLogger but suppose I wanted to override..
                        if (ApplicationUtils.enableVerboseLogging(null))
                        {
                            Trace.WriteLine(string.Format("ApplicationController Install Process Finished: exception occurred {0}", ex.Message));
                            Trace.Write(ApplicationUtils.getDetailedExceptionInfo(ex));
                        }
                        else
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(string.Format("ApplicationController Install Process Finished: exception occurred {0}", ex.Message));
                            sb.Append(ApplicationUtils.getDetailedExceptionInfo(ex));

                            // write to log file
                            ApplicationUtils.WriteLiteLog(sb.ToString());
                        }

                        if (m_showUI)
                        {
                            // UI runs mark MSIERRORROLLBACK as "3" and show the rollback screen
                            // with a fixed error code. Console runs silently remove every
                            // configured package in install order and then exit.
                            m_installData.setInstallVariableForKey("MSIERRORROLLBACK", new RuntimeVariable("MSIERRORROLLBACK", "3"));
                            m_uiController.displayRollbackScreen(InstallationErrorsController.ControllerInstance.GetErrorObjectForCode(32767u), false);

                        }
                        else
                        {
                            // log diagnostic messages
                            List<MsiPackageVariable> packages = this.getVariablesOfType<MsiPackageVariable>();
                            if (packages.Count != 0)
                            {
                                packages.Sort(delegate(MsiPackageVariable x, MsiPackageVariable y)
                                {
                                    return Comparer<int>.Default.Compare(x.InstallOrder, y.InstallOrder);
                                });

                                foreach (MsiPackageVariable msiPackage in packages)
                                {
                                    ApplicationUtils.SilentlyUninstallMSIPackage(msiPackage.MsiProductCode, msiPackage.MsiPackagePath);
                                }
                            }
                            ExitApplication();
                        }

                        // This return skips the handler detach and the console exit further down.
                        return;
                    }
                }
                else if (addFeature.Value.ToString() != "2")
                {
                    Trace.WriteLine("Need to update config.xml with the newly installed feature info");

                    // add this new msi package to the packages that should be installed
                    string wrapperPath = string.Format("{0}\\{1}", getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string, getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER").Value as string);
                    foreach (MsiPackageVariable msiPackage in m_msiInstalledPackagesStack)
                    {
                        string publishingPackage = msiPackage.Name;
                        // The package name minus ".msi" is used, so "State.msi" gives "State".
                        publishingPackage = publishingPackage.Replace(".msi", "");

                        // cleanup PREFILL list
                        DeliveryGlue.cleanPrefillList(prodClass.ToString(), publishingPackage);

                        m_installData.addMsiPackageInfoToConfigurationXmlFile(
                            Path.Combine(wrapperPath, "config.xml"),
                            msiPackage);
                    }
                }
            }
            else
            {
                // do any last minute uninstall clean up (registry etc.) located in BASEAPPDATA directory
                postUninstallCleanup();

                Trace.WriteLine(string.Format("Rollback Process Finished at {0}", DateTime.UtcNow.ToLocalTime()));
            }


            // We need to determine the correct UI function to call, this is done different
            // after we call the rollback
            if (addFeature != null && addFeature.Value.ToString() == "3")
            {
                m_msiProgressAccum = 0;
            } 
            else 
            {
                // make sure we are not overwritten unless event is reregistered after rollback was initiated (technically not needed)
                m_msiInstallDriver.ProgressChanged -= installProgressChanged;
                m_msiInstallDriver.FilesInUseDetected -= installFilesInUseDetected;
            }

            if (!m_showUI)
            {
                // Console runs end the process here.
                m_taskBarIcon.Text = "Finished Installing TurboTax";
                ExitApplication();
            }
        }

        /// <summary>
        /// Starts the cancelling the Install Process for the package
        /// </summary>
        public void cancelInstallProcess()
        {
            Trace.WriteLine("Cancelling Install Process");
            // This only sets the flag. The install stops at the next package boundary in
            // installProgressChanged.
            m_userCanceled = true;
        }

        /// <summary>
        /// Determines if the variable is provided
        /// </summary>
        public bool isInstallVariableDefined(string key)
        {
            return m_installData.isInstallVariableDefined(key);
        }

        /// <summary>
        /// Retrieves the value for a specific key
        /// </summary>
        public InstallVariable getInstallVariableForKey<T>(string key)
            where T : InstallVariable
        {
            return m_installData.getInstallVariableForKey<T>(key);
        }

        /// <summary>
        /// Sets the variable for a key
        /// </summary>
        /// <param name="key">user provided key</param>
        /// <param name="var"> varaible</param>
        public void setInstallVariableForKey(string key, InstallVariable var)
        {
            m_installData.setInstallVariableForKey(key, var);
        }

        /// <summary>
        /// Retrieves the variables of the specified type 
        /// </summary>
        /// <typeparam name="T">type of the variables the caller is interested in</typeparam>
        /// <returns></returns>
        public List<T> getVariablesOfType<T>()
            where T : InstallVariable
        {
            return m_installData.getVariablesOfType<T>();
        }

        /// <summary>
        /// Installation progress changed, the driver will call this method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        public void installProgressChanged(object sender, MsiProgressChangedEventArgs arg)
        {
            Trace.WriteLine("Application Controller Progress Value " + arg.ProgressPercentage);
            // Check to see if the progress has changed from Direction or has NO Move
            bool incrementCount = false;

            //reset the counter
            if (arg.ProgressPercentage == 100)
            {
                incrementCount = true;
            }

            string progressMessage = null;
            MsiProgressChangedEventArgs progresssArguments = null;

            // If we are Uninstalling we need to add the accumulator
            // and also make the progress direction backward
            if (m_mode == ApplicationMode.Install)
            {
                // The total shown is the queued count plus the stacked count plus one. With 2
                // packages still queued and 1 already on the stack, the text reads "Item n of 4".
                progressMessage = string.Format("Item {0} of {1} {2}: {3}", m_currentMsiPackage.InstallOrder, itemsToInstall() + itemsInstalled() + 1,
                    m_currentMsiPackage.Name, arg.Description);
                progresssArguments = MsiProgressChangedEventArgs.GetStaticProgressChangedEventArgs(progressMessage,
                                                                arg.Direction,
                                                                arg.ProgressPercentage + m_msiProgressAccum,
                                                                arg.EstimatedTimeRemaining,
                                                                arg.AllowCancelation);

                if (m_showUI)
                {
                    // forward the data to the UI
                    m_uiController.installProgressChanged(sender, progresssArguments);
                }
                else
                {
                    // The accumulated progress is divided by the same total using integer
                    // division. For example, 150 over a total of 4 shows 37%.
                    m_taskBarIcon.Text = string.Format("Installing TurboTax: {0}%", (progresssArguments.ProgressPercentage / (itemsToInstall() + itemsInstalled() + 1)));
                }
            }
            else if (m_mode == ApplicationMode.Uninstall)
            {

                progressMessage = string.Format("Removing {0} : {1}",
                                        m_currentMsiPackage.Name,
                                        arg.Description);
                int progress = m_msiProgressAccum + arg.ProgressPercentage;

                progresssArguments = MsiProgressChangedEventArgs.GetStaticProgressChangedEventArgs(progressMessage,
                                                                    InstallProgressChangedEventArgs.ProgressDirection.Backward,
                                                                    progress,
                                                                    arg.EstimatedTimeRemaining,
                                                                    arg.AllowCancelation);

                if (m_showUI)
                {
                    // forward the data to the UI
                    m_uiController.installProgressChanged(sender, progresssArguments);
                }
                else
                {
                    m_taskBarIcon.Text = string.Format("Uninstalling TurboTax: {0}%", progress / itemsToInstall());
                }
            }

            // increment counter of installed package by 100%;
            if (incrementCount)
            {
                //Start another msi here..
                Trace.WriteLine(string.Format("Installing another msi at {0}", DateTime.UtcNow.ToLocalTime()));
                if (m_mode == ApplicationMode.Install)
                {
                    // check if user canceled out
                    if (!m_userCanceled)
                    {
                        if (m_msiPackagesToInstallQueue.Count > 0)
                        {
                            // Each finished package adds 100 to the accumulator, so overall
                            // progress runs from 0 to 100 times the package count. For example,
                            // the third package at 40% reports 240.
                            m_msiProgressAccum += 100;
                            installMsiPackage(m_msiPackagesToInstallQueue.Dequeue());
                        }
                        else
                        {
                            // signal a removal event to let the main uninstaller know its alright to remove a file when user presses back
                            m_msiProgressAccum = 0;
                            m_currentMsiPackage = null;

                            // no UI, we need to manually call the install finished, UIController.installProgressChanged calls it for us
                            if (!m_showUI)
                            {
                                installProcessFinished(sender, arg);
                            }
                        }
                    }
                    else
                    {
                        // start the rollback
                        this.startUninstallProcess();
                        m_msiProgressAccum = 0;
                        m_currentMsiPackage = null;
                    }
                }
                else if (m_mode == ApplicationMode.Uninstall)
                {
                    if (m_msiInstalledPackagesStack.Count > 0)
                    {
                        m_msiProgressAccum += 100;
                        // Uninstall pops the stack, so packages are removed in the reverse of the
                        // order they were pushed.
                        uninstallMsiPackage(m_msiInstalledPackagesStack.Pop());
                    }
                    else
                    {
                        // signal a removal event to let the main uninstaller know its alright to remove a file when user presses back
                        m_msiProgressAccum = 0;
                        m_currentMsiPackage = null;

                        // no UI, we need to manually call the uninstall finished, UIController.installProgressChanged calls it for us
                        if (!m_showUI)
                        {
                            installProcessFinished(sender, arg);
                        }
                    }
                }
            }
        }

        #endregion



        #region ---------------  IInstallProcessOwner methods declaration  ---------------

        /// <summary>
        /// Installation has encountered file conflicts, the driver will call this method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        public void installFilesInUseDetected(object sender, FilesInUseDetectedEventArgs arg)
        {
            Trace.WriteLine("Can't continue, file is in use by other processes");

            if (m_showUI)
            {
                m_uiController.installFilesInUseDetected(sender, arg);
            }
            else
            {
                m_taskBarIcon.Text = "Can't continue, file is in use by other processes";
            }
        }

        // Remove .msi extension here.  These were replaced with.msp extensions.  If we don't remove the extension then the code will look for a .msi.msp file.

        private void RemoveStateNeedEntitlement(String stateMsiName)
        {
            // The value name is the text before the first dot, so "CA.msi" gives "CA".
            String[] stateHiveStrings = stateMsiName.Split(new char[] { '.' });
            RegistryVariable StateNeedEntitlementRegistry = new RegistryVariable("HKCU",
                        "Software\\Intuit\\TY15\\NEEDEPERSTATES", stateHiveStrings[0], RegistryValueKind.String, 1);

            StateNeedEntitlementRegistry.RemoveRegistryValue();
        }

        private void installPreflightCheck()
        {
            bool iscr = ApplicationUtils.executedFromAddRemove();
            bool isSwitchUninstall = ApplicationUtils.isSwitchDefined("u");

            // Runs started from Add/Remove or with /u skip the preflight entirely. No package
            // check, flush or caching happens, and installProcessFinished finds no cache result to
            // wait for.
            if (iscr || isSwitchUninstall)
            {
                return;
            }

            RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;

            // no need to keep caching if we already cached all the packages in this install cycle
            // just call the package we have installed in the same cycle
            List<MsiPackageVariable> packages = new List<MsiPackageVariable>();

            foreach (MsiPackageVariable msiPackage in m_msiPackagesToInstallQueue)
            {
                // A missing package file stops the whole install before anything is cached.
                if (!File.Exists(msiPackage.MsiPackagePath))
                {
                    throw new InstallerException(string.Format("MSI package {0} does not exist", msiPackage.MsiPackagePath));
                }
                packages.Add(msiPackage);


                // always do cached install
                RuntimeVariable addFeatureInstall = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                bool isAddFeatureInstall = addFeatureInstall != null && addFeatureInstall.Value.ToString().Equals("1");
                // In flush mode, or for ADDFEATURE "1", each package that is already installed is
                // removed before being installed again.
                if (ApplicationUtils.isFlushMode() || isAddFeatureInstall)
                {
                    if (MsiHelper.IsProductInstalled(msiPackage.MsiProductCode))
                    {
                        if (isAddFeatureInstall == true)
                        {
                            // remove installstatenOTenTITLED value,
                            // state install removes Title first, but if failed, has to revert back.
                            RemoveStateNeedEntitlement(msiPackage.Name);
                        }

                        //set MSI internal UI level to None
                        MsiInterop.MsiInstallUILevel level = MsiInterop.MsiInstallUILevel.None;
                        // MsiSetInternalUI returns the previous level and swaps the owner window
                        // through the ref argument. The second call therefore restores both.
                        level = MsiInterop.MsiSetInternalUI(MsiInterop.MsiInstallUILevel.None, ref m_winHandle);
                        Trace.WriteLine(string.Format("Flush installing {0}", msiPackage.Name));
                        uint code = MsiInterop.MsiConfigureProduct(msiPackage.MsiProductCode,
                        MsiInterop.MsiInstallLevel.INSTALLLEVEL_DEFAULT,
                        MsiInterop.MsiInstallState.INSTALLSTATE_ABSENT);
                        // A failed removal is only traced, and the package is still installed over
                        // afterwards.
                        if (code != MsiInterop.ERROR_SUCCESS)
                        {
                            Trace.WriteLine(string.Format("Exception: Unable to flush {0}", msiPackage.Name));
                        }
                        level = MsiInterop.MsiSetInternalUI(level, ref m_winHandle);
                    }
                }
            }

            // Caching runs on a thread-pool thread through the delegate. Its result must be
            // collected with EndInvoke, which installProcessFinished does.
            m_cacheMSIDelegate = new CacheMSIMethodDelegate(cacheMSIPackage);
            m_msiCachingIA = m_cacheMSIDelegate.BeginInvoke(packages, null, null);
        }

        private void uninstallPreflightCheck()
        {
            // sync up our installed package count with all the new packages we
            // got back from Installer.exe.config
            // Right now we only need to sync the the Packages not the features, since the feature are 
            // recorded in the config file only added but never written back

            List<MsiPackageVariable> packages = this.getVariablesOfType<MsiPackageVariable>();
            if (packages.Count == 0)
            {
                throw new InstallerException("No MSI packages to install, check configuration file and MSI directory");
            }

            // Pushing in ascending InstallOrder makes the highest order pop first, so removal runs
            // in reverse install order. Unlike the install queue, packages with InstallOrder 0 are
            // included.
            packages.Sort(delegate(MsiPackageVariable x, MsiPackageVariable y)
            {
                return Comparer<int>.Default.Compare(x.InstallOrder, y.InstallOrder);
            });

            foreach (InstallVariable v in packages)
            {
                MsiPackageVariable msiPackage = v as MsiPackageVariable;
                if (msiPackage != null)
                {
                    Trace.WriteLine(string.Format("Install Order {0}", msiPackage.InstallOrder));
                    // remove / uninstall need to be inversed
                    m_msiInstalledPackagesStack.Push(msiPackage);
                }
            }

            //Add a count for main msi package
            RuntimeVariable varFeatures = new RuntimeVariable("MSIPACKAGECOUNT", m_msiInstalledPackagesStack.Count);
            setInstallVariableForKey("MSIPACKAGECOUNT", varFeatures);
            m_msiProgressAccum = 0;
        }

        /// <summary>
        /// Sets the cmd line parameters
        /// </summary>
        /// <param name="cmdLineArgs"> command line args</param>
        /// <param name="featCmdLineArgs"> package specific command line args</param>
        /// 
        private void setCmdLineArgs(ref List<string> cmdLineArgs, string featCmdLineArgs)
        {
            List<MsiInstallVariable> msiVarPackages = this.getVariablesOfType<MsiInstallVariable>();

            // A package-specific argument string replaces the global properties, and "none" means
            // pass nothing at all. An empty string passes every MsiInstallVariable as
            // NAME="value", for example INSTALLDIR="C:\App".
            if (featCmdLineArgs != "")
            {
                // We can remove Command Line Arguments
                if (featCmdLineArgs != "none")
                {
                    cmdLineArgs.Add(featCmdLineArgs);
                }
            }
            else
            {
                foreach (InstallVariable v in msiVarPackages)
                {
                    MsiInstallVariable msiVarPackage = v as MsiInstallVariable;
                    if (msiVarPackage != null)
                    {
                        cmdLineArgs.Add(msiVarPackage.Name + "=\"" + msiVarPackage.Value.ToString() + "\"");
                    }
                }
            }
        }

        private void setEngFolderPermissions()
        {
            try
            {
                string appDataPath = getInstallVariableForKey<MsiInstallVariable>("APPDATA").Value as string;
                int index = appDataPath.LastIndexOf('\\');
                // The permission change applies to the parent of APPDATA: "C:\Data\App\Eng" gives
                // "C:\Data\App".
                string parentAppDataPath = appDataPath.Remove(index);

                ApplicationUtils.changeDirPermission(parentAppDataPath);

                // Allow write access to everyone to install directory for user write access
                // 18441616861 RuntimeWriteException Error E_ACCESSDENIED. Trying to write file engineversion.cfg
                WinOSVersionsUtility.OSVersionInfo verInfo = ApplicationUtils.getCurrentOSVersionInfo();
                // The Forms folder under INSTALLDIR is changed only on Vista or later.
                if (verInfo >= WinOSVersionsUtility.OSVersionInfo.Vista)
                {
                    string installDirPath = getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string;
                    string formPath = System.IO.Path.Combine(installDirPath, "Forms");

                    ApplicationUtils.changeDirPermission(formPath);
                }
            }
            catch (Exception e)
            {
                ApplicationUtils.WriteLiteLog("setEngFolderPermissions(): Exception - " + e.Message);
            }

            // This method runs on its own thread and ends it by aborting it.
            // installProcessFinished joins that thread before going on.
            Thread curThread = Thread.CurrentThread;
            curThread.Abort();
        }

        /// <summary>
        /// Fix permission problems for eng ESD folder
        /// </summary>
        private void setEsdFolderPermissions()
        {
            try
            {
                string installerPath = ApplicationUtils.getExecutableParentDirectory();
                int index = installerPath.LastIndexOf('\\');
                // The batch file sits beside the parent folder: "D:\Setup\Bin" gives
                // "D:\Setup\Prerequisites\fixesd.bat". It is started without a window and is not
                // waited on.
                string fixEsdBatPath = installerPath.Substring(0, index) + "\\Prerequisites\\fixesd.bat";

                if (File.Exists(fixEsdBatPath))
                {
                    ProcessStartInfo pinfo = new ProcessStartInfo(fixEsdBatPath);
                    pinfo.RedirectStandardOutput = true;
                    pinfo.RedirectStandardError = true;
                    pinfo.UseShellExecute = false;
                    pinfo.CreateNoWindow = true;

                    Process.Start(pinfo);
                }
                else
                {
                    ApplicationUtils.WriteLiteLog("setEsdFolderPermissions(): batch file - " + fixEsdBatPath + " is missing, skipping this step");
                }
            }
            catch (Exception e)
            {
                ApplicationUtils.WriteLiteLog("setEsdFolderPermissions(): Exception - " + e.Message);
            }
        }

        /// <summary>
        /// Install the msi passed as the argument and rest in the German case (Install order)
        /// </summary>
        /// <param name="package"></param>
        private void installMsiPackage(MsiPackageVariable package)
        {
            //Bug #1181194, need to reorder esd registration (was after sig files) and formset
            //Bug #1453164 (DigitalSigService: Access to the path is denied.)
            //win7 fix.
            if (prevMsiInstall.Contains("formset"))
            {
                // prevMsiInstall holds the lowercase name of the package handled before this one.
                // So these permission steps run right after a formset or engine package.
                changePermissionThread = new Thread(setEngFolderPermissions);
                changePermissionThread.Start();
            }
            else if (prevMsiInstall.Contains("engine"))
            {
                setEsdFolderPermissions();
            }

            Thread curThread = Thread.CurrentThread;
            curThread.Priority = ThreadPriority.Highest;

            try
            {
                // push this msi on to the installed stack
                m_msiInstalledPackagesStack.Push(package);
                // The package is pushed before the install call, so a failed or cancelled package
                // is still removed during rollback.
                m_currentMsiPackage = package;

                RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;

                List<string> cmdLineArgs = new List<string>();
                List<MsiInstallVariable> msiVarPackages = this.getVariablesOfType<MsiInstallVariable>();

                string logFile = ApplicationUtils.getLogFilePath(m_currentMsiPackage.Name + "_log.txt");

                // set the driver's logging level
                // set the msi verbose log to specific value cmd line or registry key
                if (ApplicationUtils.enableVerboseLogging(getInstallVariableForKey<MsiInstallVariable>("MSILOGLEVEL") as MsiInstallVariable))
                {
                    MsiHelper.EnableMsiLogging(logFile, true);
                }
                // do not enable
                else
                {
                    MsiHelper.EnableMsiLogging(logFile, false);
                }

                setCmdLineArgs(ref cmdLineArgs, package.CommandLineArgs);

                // Packages with InstallOrder 2 or higher limit restore checkpoints (done once per
                // run) and get MSIFASTINSTALL=7.
                if (package.InstallOrder >= 2)
                {
                    limitRestoreCheckPoint();

                    // add the msifast install option. This was previously handled using a hardcoded list
                    // of dlls to call limit restore checkpoint an so now applys to all dlls
                    cmdLineArgs.Add(MSIFASTINSTALL_OPTION);
                }

                string appIntro = string.Format("Installing {0} package located in {1}: time {2}", m_currentMsiPackage.Name,
                        m_currentMsiPackage.MsiPackagePath,
                        DateTime.UtcNow.ToLocalTime());

                Trace.WriteLine(appIntro);

                MsiProductInfo productToInstall = new MsiProductInfo(
                    m_currentMsiPackage.MsiPackagePath,
                    m_currentMsiPackage.Name,
                    m_currentMsiPackage.MsiProductCode,
                    cmdLineArgs, m_currentMsiPackage.ShowInAddRemove);

                // whether or not ESD primary engines have been installed.
                // 2 is after the TTWrapper to keep qlbase from installing
                // Task 782330 - this was minposition but they changed the states to be 1 based
                if (m_msiInstalledPackagesStack.Count == 2 && addFeature == null)
                {
                    string wrapperPath = string.Format("{0}\\{1}", getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string, getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER").Value as string);
                    string configPath = ApplicationUtils.getConfigFilePath("config.xml");

                    ApplicationUtils.changeDirPermission(wrapperPath);

                    if (Directory.Exists(wrapperPath) && File.Exists(configPath))
                    {
                        string dest = Path.Combine(wrapperPath, "config.xml");
                        File.Copy(configPath, dest, true);
                        File.SetAttributes(dest, File.GetAttributes(dest) & ~FileAttributes.ReadOnly);
                    }
                }

                bool installFeature = false;
                // Reinstall is used only for a feature add whose product code is already
                // installed. Everything else is a normal install.
                if ((addFeature != null && addFeature.Value.ToString() != "0") &&
                    (this.detectIfFeatureInstalled(productToInstall.MsiProductCode)))
                {
                    installFeature = true;
                }

                // keep track of previous msi
                prevMsiInstall = productToInstall.MsiProductName.ToLower();

                if (installFeature)
                {
                    bool hasPackagePathDefined = true;
                    // Reading MsiPackagePath may throw InstallerException. In that case the
                    // reinstall goes by product code instead of recaching from the file.
                    try
                    {
                        string cachePath = productToInstall.MsiPackagePath;
                    }
                    catch (InstallerException e)
                    {
                        ApplicationUtils.WriteLiteLog(string.Format("MSI package {0}, path unknown, error {1}",
                            productToInstall.MsiProductCode,
                            e.Message));
                        hasPackagePathDefined = false;
                    }

                    if (hasPackagePathDefined)
                    {
                        // The driver can set the cancel flag directly through the out argument.
                        m_msiInstallDriver.ReInstallProductWithRecaching(productToInstall, m_winHandle, out m_userCanceled);
                    }
                    else
                    {
                        m_msiInstallDriver.ReInstallUsingProductCode(productToInstall, m_winHandle, out m_userCanceled);
                    }
                }
                else
                {
                    m_msiInstallDriver.InstallProduct(productToInstall, m_winHandle, out m_userCanceled);
                }

            }
            catch (Exception e)
            {
                // 0xffff marks an exception that is not an MsiException.
                UInt32 msiErrorCode = 0xffff;
                Intuit.Dalvevik.Esd.Core.Specific.Installation.MsiException msiEx = e as Intuit.Dalvevik.Esd.Core.Specific.Installation.MsiException;
                if (msiEx != null)
                {
                    msiErrorCode = msiEx.ErrorCode;
                }

                ApplicationUtils.WriteLiteLog(string.Format("ApplicationController: MSI Install exception occurred {0}", e.Message));

                string fullDetailedError = string.Format("ApplicationController: MSI Install Exception occurred: {0} with error code: {1}{2}" +
                    "stack trace: {3}{4}",
                    e.Message,
                    msiErrorCode,
                    Environment.NewLine,
                    e.StackTrace,
                    Environment.NewLine);

                // I might want to change this again in case someone calls this with verbose log off I now special case this in enableVerboseLogger but suppose I wanted to override..
                if (ApplicationUtils.enableVerboseLogging(null))
                {
                    Trace.Write(string.Format("ApplicationController: MSI Installing Package: {0} located in {1}",
                        package.Name, package.MsiPackagePath));
                    Trace.Write(string.Format("ApplicationController: MSI Install Exception details: {0}",
                        fullDetailedError));
                    Trace.Write(ApplicationUtils.getDetailedExceptionInfo(e));
                }
                else
                {
                    StringBuilder sb = new StringBuilder(DateTime.Now.ToString());
                    sb.Append(string.Format("ApplicationController: MSI Installing Package: {0} located in {1}",
                        package.Name, package.MsiPackagePath));
                    sb.Append(string.Format("ApplicationController: MSI Install Exception details: {0}",
                        fullDetailedError));
                    sb.Append(ApplicationUtils.getDetailedExceptionInfo(e));

                    // write to log file
                    ApplicationUtils.WriteLiteLog(sb.ToString());
                }

                if (m_showUI)
                {
                    // mark the variable so the rollback function can be correct and continue rollback properly
                    m_installData.setInstallVariableForKey("MSIERRORROLLBACK", new RuntimeVariable("MSIERRORROLLBACK", "1"));

                    InstallationErrorsController controller = InstallationErrorsController.ControllerInstance;

                    InstallationError installationMsiErrorObject = null;
                    if (msiErrorCode != 0xffff)
                    {
                        if (controller.IsErrorCodeDefined(msiErrorCode))
                        {
                            installationMsiErrorObject = controller.GetErrorObjectForCode(msiErrorCode);
                        }
                        else
                        {
                            installationMsiErrorObject = new InstallationError(
                                msiErrorCode,
                                "Error Installing " + package.MsiPackagePath,
                                fullDetailedError,
                                "http://support.example/in-product/install-dotnet-errors/?tmSrc=qs&pf=w&type={sku#}");
                        }
                    }
                    else
                    {
                        installationMsiErrorObject = controller.GetErrorObjectForCode(msiErrorCode);
                    }

                    bool gracefulExit = false;
                    // Codes on the graceful-exit list set ErrorHandled, which also suppresses the
                    // problem report below.
                    if (controller.IsErrorCodeDefinedInGracefulExitList(msiErrorCode))
                    {
                        ProblemReporter.ErrorHandled = true;
                        gracefulExit = true;
                    }

                    // we should always call rollback, the rollback state machine will figure out what screen to present to user
                    m_uiController.displayRollbackScreen(installationMsiErrorObject, gracefulExit);

                    // send the error to the Problem Reporting
                    if (!ProblemReporter.ErrorHandled)
                    {
                        Exception bogusErrorWithData = new Exception(installationMsiErrorObject.ErrorDetails);
                        ProblemReporter problemReporter = new ProblemReporter((int)msiErrorCode, bogusErrorWithData, this);
                        problemReporter.SetMessage(installationMsiErrorObject.ErrorDescription);
                        problemReporter.ShowDialogCheckForSolution();
                    }
                }
                else
                {
                    // log diagnostic messages
                    List<MsiPackageVariable> packages = this.getVariablesOfType<MsiPackageVariable>();
                    // On a console failure every configured package is removed silently in install
                    // order, then the process exits.
                    if (packages.Count != 0)
                    {
                        packages.Sort(delegate(MsiPackageVariable x, MsiPackageVariable y)
                        {
                            return Comparer<int>.Default.Compare(x.InstallOrder, y.InstallOrder);
                        });

                        foreach (MsiPackageVariable msiPackage in packages)
                        {
                            ApplicationUtils.SilentlyUninstallMSIPackage(msiPackage.MsiProductCode, msiPackage.MsiPackagePath);
                        }
                    }
                    ExitApplication();
                }
            }
        }

        /// <summary>
        /// Uninstall the msi passed as the argument and rest in the German case (Install order)
        /// </summary>
        /// <param name="package"></param>
        private void uninstallMsiPackage(MsiPackageVariable package)
        {
            try
            {
                m_currentMsiPackage = package;

                List<string> cmdLineArgs = new List<string>();
                List<MsiInstallVariable> msiVarPackages = this.getVariablesOfType<MsiInstallVariable>();



                string logFile = ApplicationUtils.getLogFilePath(m_currentMsiPackage.Name + "_log.txt");

                // set the driver's logging level
                // set the msi verbose log to specific value cmd line or registry key
                if (ApplicationUtils.enableVerboseLogging(getInstallVariableForKey<MsiInstallVariable>("MSILOGLEVEL") as MsiInstallVariable))
                {
                    MsiHelper.EnableMsiLogging(logFile, true);
                }
                // do not enable
                else
                {
                    MsiHelper.EnableMsiLogging(logFile, false);
                }

                setCmdLineArgs(ref cmdLineArgs, package.CommandLineArgs);

                // Removal always gets the fast-install option, whatever the InstallOrder.
                cmdLineArgs.Add(MSIFASTINSTALL_OPTION);

                // Provide feedback to user
                string appIntro = string.Format("Uninstalling {0} package located in {1}: time {2}",
                    m_currentMsiPackage.Name,
                    m_currentMsiPackage.MsiPackagePath,
                    DateTime.UtcNow.ToLocalTime());

                Trace.WriteLine(appIntro);

                MsiProductInfo productToUninstall = new MsiProductInfo(
                    m_currentMsiPackage.MsiPackagePath,
                    m_currentMsiPackage.Name,
                    m_currentMsiPackage.MsiProductCode,
                    cmdLineArgs, m_currentMsiPackage.ShowInAddRemove);

                // this is a hack to support IA 1.8, we should really do a QueryCodeCoMsiInstalled(), but since WinInstaller 
                // do bot provide the right functions till 3.0/Vista. We have to use the MsiQueryFeatureState which work from
                // 2.0 till the latest version. It has 97% accuracy which is fine for the foreseen use cases.
                if (this.detectIfFeatureInstalled(productToUninstall.MsiProductCode))
                {
                    // For the InstallOrder 1 package, the config.xml inside the installed wrapper
                    // folder is deleted before removal unless this is a feature run. Attributes
                    // are cleared first so a read-only file can be deleted.
                    if (package.InstallOrder == 1)
                    {
                        string productInstallLocation = MsiHelper.GetProductInstallLocation(package.MsiProductCode);

                        MsiInstallVariable ttWrapper = this.getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER") as MsiInstallVariable;
                        RuntimeVariable addFeature = this.getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;

                        if (ttWrapper != null)
                        {
                            if (addFeature == null || addFeature.Value.ToString() == "0")
                            {
                                string configPath = System.IO.Path.Combine(productInstallLocation, ttWrapper.Value as string);
                                configPath = System.IO.Path.Combine(configPath, "config.xml");

                                if (File.Exists(configPath))
                                {
                                    File.SetAttributes(configPath, FileAttributes.Normal);
                                    File.Delete(configPath);
                                }
                            }
                        }
                    }

                    m_msiInstallDriver.UnInstallProduct(productToUninstall.MsiProductCode, m_winHandle, out m_userCanceled);
                }
                else
                {
                    // A package that is no longer installed is skipped by sending a made-up 100%
                    // progress event. The progress handler then pops and removes the next package
                    // as if this one had finished.
                    MsiProgressChangedEventArgs progresssArguments = MsiProgressChangedEventArgs.GetStaticProgressChangedEventArgs("Fastrack uninstall package name " + m_currentMsiPackage.Name,
    InstallProgressChangedEventArgs.ProgressDirection.Backward,
    100, TimeSpan.FromMinutes(10), false);
                    installProgressChanged(this, progresssArguments);
                }
            }
            catch (Exception e)
            {
                UInt32 msiErrorCode = 0xffff;
                Intuit.Dalvevik.Esd.Core.Specific.Installation.MsiException msiEx = e as Intuit.Dalvevik.Esd.Core.Specific.Installation.MsiException;
                if (msiEx != null)
                {
                    msiErrorCode = msiEx.ErrorCode;
                }

                ApplicationUtils.WriteLiteLog(string.Format("ApplicationController: MSI Uninstall exception occurred {0}", e.Message));

                string detailedExceptionError = string.Format("ApplicationController: MSI Install Exception occurred: {0} with error code: {1}{2}" +
                    "Stack trace: {3}{4}",
                    e.Message,
                    msiErrorCode,
                    Environment.NewLine,
                    e.StackTrace,
                    Environment.NewLine);

                // I might want to change this again in case someone calls this with verbose log off I now special case this in enableVerboseLogger but suppose I wanted to override..
                if (ApplicationUtils.enableVerboseLogging(null))
                {
                    Trace.Write(string.Format("ApplicationController: MSI Uninstall Package: {0} located in {1}",
                        package.Name, package.MsiPackagePath));
                    Trace.Write(string.Format("ApplicationController: MSI Uninstall Exception details: {0}",
                        detailedExceptionError));
                    Trace.Write(ApplicationUtils.getDetailedExceptionInfo(e));
                }
                else
                {
                    StringBuilder sb = new StringBuilder(DateTime.Now.ToString());
                    sb.Append(string.Format("ApplicationController: MSI Uninstall Package: {0} located in {1}",
                        package.Name, package.MsiPackagePath));
                    sb.Append(string.Format("ApplicationController: MSI Uninstall Exception details: {0}",
                        detailedExceptionError));
                    sb.Append(ApplicationUtils.getDetailedExceptionInfo(e));

                    // write to log file
                    ApplicationUtils.WriteLiteLog(sb.ToString());
                }

                if (m_showUI)
                {
                    // mark the variable so the rollback function can be correct and continue rollback properly
                    m_installData.setInstallVariableForKey("MSIERRORROLLBACK", new RuntimeVariable("MSIERRORROLLBACK", "2"));

                    InstallationErrorsController controller = InstallationErrorsController.ControllerInstance;


                    InstallationError uninstallationError = null;
                    // For error 1306, the APPNAME UninstallString is scheduled through
                    // rebootCleanup. No rollback screen or problem report is shown.
                    if (msiErrorCode == 1306)
                    {
                        MsiInstallVariable appName = this.getInstallVariableForKey<MsiInstallVariable>("APPNAME") as MsiInstallVariable;
                        if (appName != null)
                        {
                            string cmdString = RegistryVariable.GetValue(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + appName.Value,
                                "UninstallString");
                            rebootCleanup(cmdString);
                        }
                    }
                    else
                    {
                        uninstallationError = controller.GetErrorObjectForCode(msiErrorCode);

                        if (!ProblemReporter.ErrorHandled)
                        {
                            m_uiController.displayRollbackScreen(uninstallationError, false);
                            Exception bogusErrorWithData = new Exception(uninstallationError.ErrorDetails);
                            ProblemReporter problemReporter = new ProblemReporter((int)msiErrorCode, bogusErrorWithData, this);
                            problemReporter.SetMessage(uninstallationError.ErrorDescription);
                            problemReporter.ShowDialogCheckForSolution();
                        }
                    }
                }
                else
                {
                    // log diagnostic messages
                    List<MsiPackageVariable> packages = this.getVariablesOfType<MsiPackageVariable>();
                    if (packages.Count != 0)
                    {
                        packages.Sort(delegate(MsiPackageVariable x, MsiPackageVariable y)
                        {
                            return Comparer<int>.Default.Compare(x.InstallOrder, y.InstallOrder);
                        });

                        foreach (MsiPackageVariable msiPackage in packages)
                        {
                            ApplicationUtils.SilentlyUninstallMSIPackage(msiPackage.MsiProductCode, msiPackage.MsiPackagePath);
                        }
                    }
                    ExitApplication();
                }
            }
        }


        /// <summary>
        /// Is it OK to quit the driver ?
        /// Determined by checking the uninstall state.
        /// </summary>
        public bool isOkToQuitApplication()
        {
            // This is null before the first package starts, after the last package finishes, and
            // after a cancel.
            return m_currentMsiPackage == null;
        }

        /// <summary>
        /// How many are still on the list ?
        /// </summary>
        public int itemsToInstall()
        {
            return m_msiPackagesToInstallQueue.Count;
        }
        public int itemsInstalled()
        {
            // The count includes a package whose install failed, since packages are pushed before
            // their install call.
            return m_msiInstalledPackagesStack.Count;
        }
        /// <summary>
        /// Does the install variable list contain a desired install target ?
        /// Determined by detecting presence.
        /// </summary>
        /// <returns></returns>
        private bool detectIfProductInstalled()
        {
            bool result = false;

            List<MsiPackageVariable> packages = this.getVariablesOfType<MsiPackageVariable>();
            foreach (InstallVariable v in packages)
            {
                MsiPackageVariable msiPackage = v as MsiPackageVariable;
                if (msiPackage != null)
                {
                    // Only packages hidden from Add/Remove count as the product, and the first
                    // installed one ends the search.
                    if (!msiPackage.ShowInAddRemove)
                    {
                        if (MsiHelper.IsProductInstalled(msiPackage.MsiProductCode) == true)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Installer mode
        /// </summary>
        /// <returns>bool</returns>
        public ApplicationMode getMode()
        {
            return m_mode;
        }

        /// <summary>
        /// Is it a state product
        /// </summary>
        /// <returns></returns>
        private bool isStateProduct()
        {
            if (isInstallVariableDefined("ADDFEATURE"))
            {
                RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                String addFeatureValue = addFeature.Value.ToString();
                // ADDFEATURE "1" (state install) or "2" (super patch) counts as a state product.
                if (addFeatureValue == m_stateInstaller || addFeatureValue == m_superPatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Can it detect federal installed product ?
        /// </summary>
        /// <negate> True for Fed bit is set</negate>
        /// <returns></returns>
        private bool detectIfFeatureInstalled(string productCode)
        {
            return MsiHelper.IsProductInstalled(productCode);
        }

        /// <summary>
        /// Cache the msi package here
        /// </summary>
        /// <param name="packages">msi packages to cache</param>
        private void cacheMSIPackage(List<MsiPackageVariable> packages)
        {
            MsiInstallVariable cacheDir = getInstallVariableForKey<MsiInstallVariable>("TTSRCMSICACHE") as MsiInstallVariable;
            if (cacheDir == null)
            {
                throw new InstallerException("Install Variable TTSRCMSICACHE is not defined");
            }

            string cacheDirPath = cacheDir.Value as string;
            if (!Directory.Exists(cacheDirPath))
            {
                Directory.CreateDirectory(cacheDirPath);
            }

            foreach (MsiPackageVariable package in packages)
            {
                try
                {
                    // dont cache actions or engines, this currently guarantees we only cache msi file,
                    // need to modify this for adding other file types like MST,MSU etc
                    if (package.InstallOrder > 0)
                    {
                        string destFile = Path.Combine(cacheDirPath,
                                package.Name);
                        Trace.WriteLine(string.Format("Caching file {0} to {1}",
                            package.MsiPackagePath, destFile));
                        // An existing cached copy is overwritten.
                        File.Copy(package.MsiPackagePath, destFile, true);
                        // bugid#1095364 TT Installer recaches msi for 2009 with 3 seconds on support laptop.
                        // ReCacheMode is for developer adding component, they don't need this pause.
                        if (ApplicationUtils.isReCacheMode() == false)
                        {
                            Thread.Sleep(300);
                        }
                        // Read-only is cleared so postUninstallCleanup can delete the cached file
                        // later.
                        File.SetAttributes(destFile, File.GetAttributes(destFile) & ~FileAttributes.ReadOnly);
                    }
                }
                catch (Exception e)
                {
                    ApplicationUtils.WriteLiteLog(string.Format("Failed to cache MSI package in {0}", cacheDirPath), e);
                    // Any copy failure stops caching of the remaining packages. On the async path
                    // it surfaces at EndInvoke in installProcessFinished.
                    throw new InstallerException(string.Format("Failed to cache MSI package in {0}", cacheDirPath), e);
                }
            }
        }

        /// <summary>
        /// Clean up after install cycle is complete, called prior to uninstall mode until
        /// </summary>
        private void preUninstallCleanup()
        {
            // this is here becaus the turbotax.msi is using custom microsoft actions which commit suicide
            // before we can call back into the uninstaller, we should change this to use the TT action to
            // host the microsoft action and then this code becomes uneccessary.
            try
            {
                RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                string fullConfigPath = null;
                List<MsiPackageVariable> packages = this.getVariablesOfType<MsiPackageVariable>();
                foreach (InstallVariable v in packages)
                {
                    MsiPackageVariable msiPackage = v as MsiPackageVariable;
                    try
                    {
                        // installer exception occurs in multiUser uninstall
                        // workaround: check all packages, avoid assuming the first package is in the right space.
                        fullConfigPath = MsiHelper.GetProductInstallLocation(msiPackage.MsiProductCode);
                        if (fullConfigPath != null)
                        {
                            break;
                        }
                    }
                    catch (Intuit.Dalvevik.Esd.Core.Specific.Installation.MsiException me)
                    {
                        string error = String.Format("Pre Uninstall Cleanup exception occurred {0}", me.Message);
                        ApplicationUtils.WriteLiteLog(error);
                    }
                }

                // Feature runs return after the lookup without deleting anything.
                if (addFeature != null && addFeature.Value.ToString() != "0")
                {
                    return;
                }

                // if we cannot find the product install location, no need to proceed.
                if (fullConfigPath != null)
                {
                    MsiInstallVariable exeParDir = this.getInstallVariableForKey<MsiInstallVariable>("TTEXEPARDIR") as MsiInstallVariable;
                    if (exeParDir != null)
                    {
                        string filePath = System.IO.Path.Combine(fullConfigPath, exeParDir.Value as string);
                        filePath = System.IO.Path.Combine(filePath, "prd.ini");
                        // prd.ini, perwin.ini, sig1.bin and sig2.bin are deleted from the
                        // TTEXEPARDIR folder under the install location.
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }

                        filePath = System.IO.Path.Combine(fullConfigPath, exeParDir.Value as string);
                        filePath = System.IO.Path.Combine(filePath, "perwin.ini");
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }

                        filePath = System.IO.Path.Combine(fullConfigPath, exeParDir.Value as string);
                        filePath = System.IO.Path.Combine(filePath, "sig1.bin");
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }

                        filePath = System.IO.Path.Combine(fullConfigPath, exeParDir.Value as string);
                        filePath = System.IO.Path.Combine(filePath, "sig2.bin");
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }
                    }

                    // This is a bit of a hack but I didn't want to change the registry var to multi var as I'm afraid I would break something else
                    // we need to delete the default registry key value "" else it will not let us re-install the same product without fixing this first
                    // bugid 748471
                    RuntimeVariable prodClass = this.getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;
                    // The default value under the year key is removed only when the other product
                    // class's key is absent.
                    if (prodClass.Value.ToString() == "PER")
                    {
                        //Dont Delete if other product type is present
                        if (!RegistryVariable.RegistryExists(string.Format("Intuit\\{0}BIZ", "TY15")))
                        {
                            RegistryVariable defaultProduct = new RegistryVariable(
                                "HKLM",
                                string.Format("Intuit\\{0}", "TY15"),
                                "",
                                RegistryValueKind.String,
                                DateTime.Now.ToShortDateString());

                            defaultProduct.RemoveFromRegistry();
                        }
                    }
                    else
                    {
                        //don't delete if other product type is present
                        if (!RegistryVariable.RegistryExists(string.Format("Intuit\\{0}PER", "TY15")))
                        {
                            RegistryVariable defaultProduct = new RegistryVariable(
                                "HKLM",
                                string.Format("Intuit\\{0}", "TY15"),
                                "",
                                RegistryValueKind.String,
                                DateTime.Now.ToShortDateString());

                            defaultProduct.RemoveFromRegistry();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                String error = string.Format("Pre Uninstall Cleanup exception occurred {0}", e.Message);
                ApplicationUtils.WriteLiteLog(error);
                if (m_showUI && !ProblemReporter.ErrorHandled)
                {
                    m_uiController.displayRuntimeErrorMessageAndExit(error, "ApplicationController: MSI Pre-Uninstall exception");
                }
                // The error is rethrown after being shown, so the uninstall does not start.
                throw;
            }
        }

        /// <summary>
        /// Clean up after uninstall cycle is complete, called after the final uninstall msi complete event is recievedd
        /// </summary>
        private void postUninstallCleanup()
        {

            // if not uninstalling just return
            string exePath, registryPath;
            RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
            if (addFeature != null && addFeature.Value.ToString() != "0")
            {
                return;
            }


            // delete local source resiliency directory
            MsiInstallVariable msiVar = getInstallVariableForKey<MsiInstallVariable>("TTSRCMSICACHE") as MsiInstallVariable;
            try
            {
                try
                {
                    if (msiVar != null)
                    {
                        exePath = msiVar.Value as string;
                        DirectoryInfo root = new DirectoryInfo(exePath);

                        if (root.Exists)
                        {
                            System.IO.FileInfo[] files = root.GetFiles();

                            // remove all the files
                            foreach (FileInfo fi in files)
                            {
                                string fileName = exePath + @"\" + fi.Name;

                                // Each cached file's permission is changed first, and files whose
                                // permission cannot be changed are left in place.
                                bool canDeleteFile = ApplicationUtils.changeFilePermission(fileName);
                                if (canDeleteFile == true)
                                {
                                    File.Delete(fileName);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // swallow exception.
                    ApplicationUtils.WriteLiteLog("\nUnable to delete cached MSI files during post uninstall cleanup.\n");
                    ApplicationUtils.LogGenericException(ex);
                }


                // remove application data folder
                msiVar = getInstallVariableForKey<MsiInstallVariable>("APPDATA") as MsiInstallVariable;
                if (msiVar != null)
                {
                    exePath = msiVar.Value as string;

                    // delete the folder
                    ApplicationUtils.deleteFolder(exePath, true);
                }

                // remove the root registry settings
                msiVar = getInstallVariableForKey<MsiInstallVariable>("REGISTRYROOT") as MsiInstallVariable;
                if (msiVar != null)
                {
                    registryPath = msiVar.Value as string;
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(registryPath);
                    if (key != null)
                    {
                        key.Close();
                        // The key is opened only to test that it exists. DeleteSubKeyTree with
                        // false does not throw when the key is missing.
                        Registry.LocalMachine.DeleteSubKeyTree(registryPath, false);
                    }
                }

                // delete uninstall key
                msiVar = getInstallVariableForKey<MsiInstallVariable>("APPNAME") as MsiInstallVariable;
                if (msiVar != null)
                {
                    registryPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + (msiVar.Value as string);
                    try
                    {
                        RegistryKey key = Registry.LocalMachine.OpenSubKey(registryPath);
                        if (key != null)
                        {
                            key.Close();
                            Registry.LocalMachine.DeleteSubKeyTree(registryPath, false);
                        }
                    }
                    catch (System.Security.SecurityException securityEx)
                    {
                        StringBuilder sb = new StringBuilder(DateTime.Now.ToString());
                        sb.Append("ApplicationController: Post Uninstall Cleanup occured while deleting Uninstall/TurboTax <Tax Year> Registry key");
                        sb.Append(string.Format("ApplicationController:  Exception details: {0}",
                            securityEx));
                        sb.Append(ApplicationUtils.getDetailedExceptionInfo(securityEx));

                        // write to log file
                        ApplicationUtils.WriteLiteLog(sb.ToString());
                    }
                }

                msiVar = getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR") as MsiInstallVariable;

                if (msiVar != null)
                {
                    exePath = msiVar.Value as string;

                    DirectoryInfo folder = new DirectoryInfo(exePath);
                    if (folder.Exists)
                    {
                        System.IO.DirectoryInfo[] directories = folder.GetDirectories();

                        // remove specified paths
                        foreach (System.IO.DirectoryInfo d in directories)
                        {
                            // delete the folders we copied earlier
                            if (d.Name.Equals("32bit", StringComparison.InvariantCultureIgnoreCase) ||
                                d.Name.Equals("Import", StringComparison.InvariantCultureIgnoreCase))
                            {
                                try
                                {
                                    ApplicationUtils.deleteFolder(d.FullName, true);
                                }
                                catch (Exception e)
                                {
                                    // log the exception
                                    string error = String.Format("Post Uninstall Cleanup exception occurred while deleting a folder {0}",
                                        e.Message);

                                    // a process (probably explorer.exe) may hold on to the directory, clean it up after restart
                                    if (error.Contains("used by another process"))
                                    {
                                        // For example, INSTALLDIR "C:\App" gives: cmd /c "rmdir /S
                                        // /Q "C:\App"".
                                        string cleanupCmd = @"cmd /c """ + @"rmdir /S /Q """ + exePath + @"""""";
                                        rebootCleanup(cleanupCmd);
                                        break;
                                    }
                                    else
                                    {
                                        MessageBox.Show(error);
                                        ApplicationUtils.WriteLiteLog(error);
                                        // save to log file and notify user
                                        if (m_showUI && !ProblemReporter.ErrorHandled)
                                        {
                                            m_uiController.displayRuntimeErrorMessageAndExit(error, "ApplicationController: MSI Post-Uninstall exception");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                String error = string.Format("Post Uninstall Cleanup exception occurred {0}", e.Message);
                ApplicationUtils.WriteLiteLog(error);
                if (m_showUI && !ProblemReporter.ErrorHandled)
                {
                    m_uiController.displayRuntimeErrorMessageAndExit(error, "ApplicationController: MSI Post-Uninstall exception");
                }
                throw;
            }
        }

        public void rebootCleanup(string cleanupCmd)
        {
            // A RunOnce value named after the year runs the command once at the next start.
            RegistryVariable InstallDateRegistry = new RegistryVariable(
                "HKLM",
                "Microsoft\\Windows\\CurrentVersion\\RunOnce",
                String.Format("TurboTax {0} Cleanup", "2015"),
                RegistryValueKind.String,
                cleanupCmd);

            InstallDateRegistry.SaveToRegistry();

            // result is set to true only by the UI dialog, so console runs never restart here.
            bool result = false;
            // We should stay on this page until we hit the dialog box.
            if (m_showUI)
            {
                m_uiController.displayRebootMessage("TurboTax Needs to Restart Your Computer",
                    "To finish uninstalling, TurboTax needs to restart your computer.  Please save any unsaved work, and then select Restart Now.",
                    "If this isn't a good time to restart, that's cool.  Select Restart Later and we'll finish uninstalling TurboTax the next time you restart your computer.",
                    String.Format("TurboTax {0} Installer", "2015"), ref result);
            }

            // Restart maually
            if (result == true)
            {
                // This restarts the machine at once.
                System.Diagnostics.Process.Start("ShutDown", "/r /t 0");
            }

            // We don't need to keep the installer running since the reboot is already done
            if (m_showUI)
            {
                m_uiController.exitUI(true);
            }
        }

        /// <summary>
        /// Determine whether or not we go to the selected screen or change up front to the error screen
        /// </summary>
        /// <param name="origScreen">name of the expected screen</param>
        /// <returns>the winner screen</returns>
        public string getAlternateScreenFromOwner(string origScreen)
        {
            string alternateScreen = origScreen;

            if (isInstallVariableDefined("ADDFEATURE"))
            {
                RuntimeVariable addFeature = getInstallVariableForKey<RuntimeVariable>("ADDFEATURE") as RuntimeVariable;
                RuntimeVariable configDetectGUID = null;
                RuntimeVariable detectGuidDebug = null;

                if (addFeature.Value.ToString() != "0")
                {
                    if (isInstallVariableDefined("DETECTGUID"))
                    {
                        configDetectGUID = getInstallVariableForKey<RuntimeVariable>("DETECTGUID") as RuntimeVariable;
                    }

                    if (isInstallVariableDefined("DETECTGUIDDEBUG"))
                    {
                        detectGuidDebug = getInstallVariableForKey<RuntimeVariable>("DETECTGUIDDEBUG") as RuntimeVariable;
                    }
                }

                bool found = false;
                if (configDetectGUID != null)
                {
                    string detectGuidValue = configDetectGUID.Value.ToString();
                    if (!detectIfFeatureInstalled(detectGuidValue))
                    {
                        found = false;
                    }
                    else
                    {
                        found = true;
                    }
                }

                // check if were in debug mode
                if (!found && detectGuidDebug != null)
                {
                    string debugGuidValue = detectGuidDebug.Value.ToString();
                    if (!detectIfFeatureInstalled(debugGuidValue))
                    {
                        found = false;
                    }
                    else
                    {
                        found = true;
                    }
                }


                // When ADDFEATURE is defined as "0", both lookups are skipped, so this check picks
                // the no-product screen as well. The original screen is kept unconditionally only
                // when ADDFEATURE is undefined.
                if ((found == false) || (configDetectGUID == null && detectGuidDebug == null))
                {
                    alternateScreen = "NoProductInstallDetectedScreen";
                }
            }

            return alternateScreen;
        }

        /// <summary>
        /// During a Repair if we encounter an error.  UpdateRegistry
        /// </summary>
        private void updateMSIPackageCount()
        {
            try
            {
                RuntimeVariable prodClass = getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;
                if (prodClass != null)
                {

                    // Product class PER reads PERSTATES, and any other class reads BIZSTATES under
                    // the year key.
                    string regKeyName = string.Format("SOFTWARE\\Intuit\\{0}\\PERSTATES", "TY15");
                    if (prodClass.Value.ToString() != "PER")
                    {
                        regKeyName = string.Format("SOFTWARE\\Intuit\\{0}\\BIZSTATES", "TY15");
                    }

                    // now update install queue..
                    List<MsiPackageVariable> packages = this.getVariablesOfType<MsiPackageVariable>();
                    int mcount = packages.Count;

                    MsiInstallVariable cacheDir = getInstallVariableForKey<MsiInstallVariable>("TTSRCMSICACHE") as MsiInstallVariable;

                    RegistryKey rk = Registry.LocalMachine.OpenSubKey(regKeyName);
                    foreach (string efilename in rk.GetValueNames())
                    {
                        string publishingPackage = rk.GetValue(efilename).ToString();
                        // Braces are added when missing ("ABCD-1" gives "{ABCD-1}"), and codes are
                        // compared ignoring case.
                        if (!publishingPackage.StartsWith("{"))
                            publishingPackage = "{" + publishingPackage + "}";
                        bool found = false;
                        foreach (MsiPackageVariable v in packages)
                        {
                            if (String.Compare(v.MsiProductCode, publishingPackage, true) == 0)
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            // New packages are numbered after the existing ones. For example, 5
                            // configured plus 2 unknown get orders 6 and 7, and MSIPACKAGECOUNT
                            // becomes 7.
                            mcount++;
                            MsiPackageVariable msiMainPackage = new MsiPackageVariable(efilename,
                                cacheDir.ToString(),
                                publishingPackage,
                                mcount,
                                false,
                                "0",
                                efilename,
                                "");

                            setInstallVariableForKey(efilename, msiMainPackage);
                        }
                    }

                    //Add a count for main msi package
                    RuntimeVariable varFeatures = new RuntimeVariable("MSIPACKAGECOUNT", mcount);
                    setInstallVariableForKey("MSIPACKAGECOUNT", varFeatures);
                }
            }
            catch (Exception e)
            {
                // A missing registry key gives a null rk and a NullReferenceException, which is
                // only logged along with the other listed types. Any other exception is rethrown.
                if (e is System.ArgumentNullException || e is System.ArgumentException || e is System.NullReferenceException || e is System.Security.SecurityException)
                {
                    ApplicationUtils.WriteLiteLog(string.Format("MSI package count updating error {0}", e.Message));
                }
                else
                {
                    throw; // don't ignore unexpected exceptions
                }
            }

            return;
        }

        /// <summary>
        /// Update install queue to reflect previous operations
        /// </summary>
        private void updateInstallQueue()
        {
            List<MsiPackageVariable> packages = this.getVariablesOfType<MsiPackageVariable>();
            // The queue is rebuilt only when there are more packages than are queued, such as
            // after registry additions. Unlike the constructor's queue, it also takes packages
            // with InstallOrder 0.
            if (packages.Count > m_msiPackagesToInstallQueue.Count)
            {
                m_msiPackagesToInstallQueue.Clear();

                //Add a count for main msi package
                if (packages.Count == 0)
                {
                    throw new InstallerException("No MSI packages to install, check configuration file and MSI directory");
                }

                packages.Sort(delegate(MsiPackageVariable x, MsiPackageVariable y)
                {
                    return Comparer<int>.Default.Compare(x.InstallOrder, y.InstallOrder);
                });

                foreach (InstallVariable v in packages)
                {
                    MsiPackageVariable msiPackage = v as MsiPackageVariable;
                    if (msiPackage != null)
                    {
                        Trace.WriteLine(string.Format("Install Order {0}, name = {1}", msiPackage.InstallOrder, msiPackage.Name));

                        // remove / uninstall need to be inversed, install / repair on the other hand dont
                        m_msiPackagesToInstallQueue.Enqueue(msiPackage);
                    }
                }

                //Add a count for main msi package
                RuntimeVariable varFeatures = new RuntimeVariable("MSIPACKAGECOUNT", m_msiPackagesToInstallQueue.Count);
                setInstallVariableForKey("MSIPACKAGECOUNT", varFeatures);

            }
        }

        #endregion
    }
}
