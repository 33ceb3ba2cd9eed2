/*
 * Static helpers for a Windows setup program: parsing command-line switches, detecting running
 * product processes, granting full control on folders, registry keys and files, launching child
 * processes, checking paths, disk space and versions, and writing a plain-text log. The static
 * constructor registers default mediator handlers, then parses the command line, then classifies
 * the customer from the registry, so every later call sees that state. Most switch queries read
 * the shared s_commandLineArgs, and the three permission methods share userList and the
 * changeDirList, changeRegList and changeFileList records. Failures are mostly logged through
 * WriteLiteLog and absorbed; launching, MSI version and log-enabling failures are rethrown as
 * InstallerException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Security.AccessControl;
using Intuit.Tax.Installers.Mediator;
using Intuit.Tax.Installers.Setup.UI.Subclasses;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Threading;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// All state is static and is set by the static constructor before any member is first used. If
    /// ParseCommandLine throws before the GetOpt object is assigned, s_commandLineArgs stays null
    /// and each switch query then throws NullReferenceException.
    /// </summary>
    public static class ApplicationUtils
    {
        /// <summary>
        /// Set by IdentifyCustomerType from registry contents; RookieTaxCustomer is the starting
        /// value when no earlier install or other vendor key is found.
        /// </summary>
        public enum CUSTOMER_TYPE { ReturningCustomer = 1, CompetitorsCustomer = 2, RookieTaxCustomer = 3 };

        /// <summary>
        /// Chosen by the argument of the s switch inside isCommandLineMode: "a" gives Automatic,
        /// "s" gives AskFirst, "m" gives Manual; any other argument leaves the current value.
        /// </summary>
        public enum UPDATE_TYPE { Automatic = 1, AskFirst = 2, Manual = 3 };

        /// <summary>
        /// Parsed option set built by ParseCommandLine; executedFromAddRemove, isSwitchDefined, the
        /// mode queries and the path helpers all read it.
        /// </summary>
        internal static GetOpt s_commandLineArgs = null;

        /// <summary>
        /// Captured during ParseCommandLine and later compared against Vista in
        /// openUrlWithDefaultBrowser to choose how a URL is opened.
        /// </summary>
        private static WinOSVersionsUtility.OSVersionInfo s_osVersionInfo;

        /// <summary>
        /// Limits WriteLiteLog's fallback to a new, randomly named log file to a single attempt per
        /// process, so repeated write failures do not keep spawning files.
        /// </summary>
        internal static Boolean CreatedNewLogFileOnceAfterGettingException = false;

        public static List<MsiPackageVariable> msiPackages;

        /// <summary>
        /// Accounts that the permission methods grant full control to; the static constructor fills
        /// it with the current user's name and the Administrators group.
        /// </summary>
        private static List<String> userList;
        /// <summary>
        /// Directories whose ACLs were already changed; changeDirPermission returns early on an
        /// exact, case-sensitive match, and changeDirAccess removes an entry on failure so a later
        /// call can retry.
        /// </summary>
        internal static List<String> changeDirList;
        /// <summary>
        /// Registry key names checked by changeRegistryPermission; a name already present makes the
        /// call return without touching the key.
        /// </summary>
        internal static List<String> changeRegList;
        /// <summary>
        /// File names whose ACLs were changed; changeFilePermission adds the name before the work
        /// and removes it when a user's rule cannot be written.
        /// </summary>
        internal static List<String> changeFileList;

        /// <summary>
        /// Flipped by toggleVerboseLogging; when true, isVerboseLoggingMode reports verbose
        /// regardless of switches or the MSI log-level variable.
        /// </summary>
        private static Boolean verboseLoggingShortCut = false;
        /// <summary>
        /// Backing field for RebootRequired; nothing in this class sets it, callers record and read
        /// the need for a restart.
        /// </summary>
        private static bool rebootRequired = false;

        /// <summary>
        /// Access mask tried first in OpenProcess; CreateProcessNonElevated falls back to
        /// STANDARD_RIGHTS_REQUIRED when the full mask is refused.
        /// </summary>
        private const UInt32 PROCESS_ALL_ACCESS = 0x001FFFFF;
        private const UInt32 STANDARD_RIGHTS_REQUIRED = 0x000F0000;
        /// <summary>
        /// Token access mask for OpenProcessToken and DuplicateTokenEx; each call is retried with
        /// STANDARD_RIGHTS_REQUIRED if this mask fails.
        /// </summary>
        private const UInt32 TOKEN_ALL_ACCESS = 0x000F01FF;
        /// <summary>
        /// Attribute written into TOKEN_PRIVILEGES by RemovePrivilege so AdjustTokenPrivileges
        /// takes the privilege out of the token.
        /// </summary>
        private const UInt32 SE_PRIVILEGE_REMOVED = 0x00000004;

        #region TTax App Flags
        /// <summary>
        /// Compared against the text of each running process's assembly attributes; only a main
        /// module carrying a GuidAttribute with this value is classified.
        /// </summary>
        private const String TTAX_GUID_STR = "A4303F58-0DC6-4F99-9980-BF639D4EEE57";
        /// <summary>
        /// PER_IS_RUNNING, BIZ_IS_RUNNING and PER_AND_BIZ_ARE_RUNNING are the only values
        /// SetWhichTurboTaxRunning writes into ttAppRunning, besides the empty string.
        /// </summary>
        public const String PER_IS_RUNNING = "PER";
        public const String BIZ_IS_RUNNING = "BIZ";
        public const String PER_AND_BIZ_ARE_RUNNING = "BOTH";
        //stores the type of TurboTax running currently
        private static String productClass = null;
        /// <summary>
        /// Rebuilt from empty by each SetWhichTurboTaxRunning call, so it reflects only the latest
        /// scan; empty means no matching process was classified.
        /// </summary>
        private static String ttAppRunning = "";
        #endregion

        /// <summary>
        /// Result of IdentifyCustomerType, overridable through setCustomerType.
        /// </summary>
        private static CUSTOMER_TYPE customerType;
        private static UPDATE_TYPE updateType = UPDATE_TYPE.Automatic;
        /// <summary>
        /// Directory above the previous install folder with a trailing backslash, or the Program
        /// Files fallback; stays empty when no earlier install key matches.
        /// </summary>
        private static String prevInstallLocation = "";


        /// <summary>
        /// Order matters: handlers are registered first because ParseCommandLine obtains the
        /// arguments by publishing the GetCommandLine topic, and both run before the user list is
        /// built.
        /// </summary>
        static ApplicationUtils()
        {
            s_commandLineArgs = null;

            // Subscribes the default handler only when publishing the topic yields nothing usable,
            // so a handler registered earlier is kept and this class does not add a second one.
            if (ApplicationUtilsMediator.CommandMediator.Publish("Intuit.Tax.Installers.Setup.ApplicationUtils.GetCommandLine", null, EventArgs.Empty) as string[] == null)
            {
                ApplicationUtilsMediator.CommandMediator.Subscribe("Intuit.Tax.Installers.Setup.ApplicationUtils.GetCommandLine", GetCommandLine);
            }

            if (ApplicationUtilsMediator.CommandMediator.Publish("Intuit.Tax.Installers.Setup.ApplicationUtils.GetExecutablePath", null, EventArgs.Empty) as string == null)
            {
                ApplicationUtilsMediator.CommandMediator.Subscribe("Intuit.Tax.Installers.Setup.ApplicationUtils.GetExecutablePath", GetExecutablePath);
            }

            // Same pattern for the dialog topic; clickForSolution publishes it and relies on the
            // handler to show the box modally.
            if (ApplicationUtilsMediator.CommandMediator.Publish("Intuit.Tax.Installers.Setup.ApplicationUtils.GetErrorWindowDialog", null, EventArgs.Empty) == null)
            {
                ApplicationUtilsMediator.CommandMediator.Subscribe("Intuit.Tax.Installers.Setup.ApplicationUtils.GetErrorWindowDialog", GetDialog);
            }

            // Failures inside are logged and not rethrown, so construction continues even with a
            // malformed command line.
            ParseCommandLine();

            IdentifyCustomerType();




            userList = new List<string>();
            WindowsIdentity user = WindowsIdentity.GetCurrent();

            userList.Add(user.Name);
            // Matched by substring, so a rule whose identity reads "BUILTIN\Administrators" counts
            // as this entry.
            userList.Add("Administrators");

            // Start empty each process run; nothing is persisted between runs.
            changeDirList = new List<string>();
            changeRegList = new List<string>();
            changeFileList = new List<string>();
        }

        #region TTax App Flags
        /// <summary>
        /// Must be set before IsAssociatedTurboTaxRunning is called, because String.Contains throws
        /// ArgumentNullException when given null.
        /// </summary>
        public static string ProductClass
        {
            get { return productClass; }
            set { productClass = value; }
        }

        /// <summary>
        /// Publicly settable, but IsAssociatedTurboTaxRunning and IsATurboTaxRunning overwrite it
        /// by rescanning before they read it.
        /// </summary>
        public static string TtAppRunning
        {
            get { return ttAppRunning; }
            set { ttAppRunning = value; }
        }
        #endregion

        #region Reboot
        public static bool RebootRequired
        {
            get
            {
                return rebootRequired;
            }
            set
            {
                rebootRequired = value;
            }
        }
        #endregion

        #region TTax App Flags

        // Queries which whether the installing turbotax process is runnning
        public static bool IsAssociatedTurboTaxRunning()
        {
            // Rescans first, then matches either the marker for productClass or the combined
            // marker. Example: productClass "BIZ" with ttAppRunning "PER" gives false;
            // ttAppRunning "BOTH" gives true, which needs the explicit check since "BOTH" contains
            // neither shorter marker.
            SetWhichTurboTaxRunning();
            if (ttAppRunning.Contains(productClass) || (ttAppRunning.Contains(ApplicationUtils.PER_AND_BIZ_ARE_RUNNING)))
                return true;
            else
                return false;
        }

        // Queries which whether any of the turbotax process is runnning
        public static bool IsATurboTaxRunning()
        {
            // True whenever the scan wrote any of the three markers, which in practice means
            // ttAppRunning is not empty.
            SetWhichTurboTaxRunning();
            if (ttAppRunning.Contains(ApplicationUtils.PER_IS_RUNNING) || ttAppRunning.Contains(ApplicationUtils.BIZ_IS_RUNNING) || (ttAppRunning.Contains(ApplicationUtils.PER_AND_BIZ_ARE_RUNNING)))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Loads each matching process's main module file as an assembly into this process, reads
        /// its assembly-level attributes as text, and for a module with the GUID sorts it by main
        /// window title. Processes that cannot be read are logged and skipped, so one failure does
        /// not stop the scan.
        /// </summary>
        private static void SetWhichTurboTaxRunning()
        {
            ttAppRunning = "";
            // GetProcessesByName takes the name without the ".exe" extension and returns an empty
            // array when nothing matches.
            Process[] procs = Process.GetProcessesByName("TurboTax");//this is the process name for TurboTax.exe

            Assembly a = null;
            if (procs != null)
            {
                foreach (Process p in procs)
                {
                    try
                    {
                        // MainModule can throw for processes of another bitness or without access
                        // rights, and LoadFile throws for files that are not managed assemblies;
                        // both land in this process's catch.
                        a = Assembly.LoadFile(p.MainModule.FileName);
                        IList<CustomAttributeData> attList = CustomAttributeData.GetCustomAttributes(a);
                        foreach (CustomAttributeData customAttributeData in attList)
                        {
                            // CustomAttributeData.ToString renders the constructor call with its
                            // arguments, so the attribute type name and the GUID literal can both
                            // be found by substring.
                            String attTypeName = (String)customAttributeData.ToString();
                            if (attTypeName.Contains("GuidAttribute") && attTypeName.Contains(ApplicationUtils.TTAX_GUID_STR))
                            {
                                // Check here for attributes of TurboTax Package product
                                if ((p.MainWindowTitle.Contains("Basic"))
                                        || (p.MainWindowTitle.Contains("Deluxe"))
                                        || (p.MainWindowTitle.Contains("Premier"))
                                        || (p.MainWindowTitle.Contains("Home")))
                                {
                                    // Accumulates across processes. Example: a first process
                                    // titled with "Business" sets "BIZ"; a later one titled with
                                    // "Deluxe" finds "BIZ" here and sets "BOTH".
                                    if (ttAppRunning.Contains(BIZ_IS_RUNNING))
                                        ttAppRunning = PER_AND_BIZ_ARE_RUNNING;
                                    else
                                        ttAppRunning = PER_IS_RUNNING;
                                    // Stops scanning further attributes of this process once it
                                    // has been classified.
                                    break;
                                }
                                if (p.MainWindowTitle.Contains("Business"))
                                {
                                    if (ttAppRunning.Contains(PER_IS_RUNNING))
                                        ttAppRunning = PER_AND_BIZ_ARE_RUNNING;
                                    else
                                        ttAppRunning = BIZ_IS_RUNNING;
                                    break;
                                }
                                // A module with the GUID but a title containing none of the words
                                // is left unclassified and adds no marker.
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        ApplicationUtils.WriteLiteLog(String.Format("Assembly loading failed: {0}", e.ToString()));
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Pure toggle with a confirmation box; it does not add or remove any trace listener, it
        /// only changes what isVerboseLoggingMode reports.
        /// </summary>
        public static void toggleVerboseLogging()
        {
            if (verboseLoggingShortCut)
            {
                verboseLoggingShortCut = false;
                MessageBox.Show("Verbose logging disabled.");
            }
            else
            {
                verboseLoggingShortCut = true;
                MessageBox.Show("Verbose logging enabled.");
            }
        }

        /// <summary>
        /// Grants every account in userList full control on an existing directory, once per exact
        /// path per run; a missing directory is silently skipped and errors are only logged.
        /// </summary>
        public static void changeDirPermission(string dirName)
        {
            Trace.WriteLine(String.Format("changeDirPermission(): Changing directory access permissions on {0}", dirName));

            // Exact string comparison, so "C:\A" and "C:\A\" or a different letter case count as
            // different directories.
            foreach (String changeDir in changeDirList)
            {
                if (changeDir == dirName)
                {
                    Trace.WriteLine(String.Format("changeDirPermission(): Directory permissions for {0} already changed", dirName));
                    return;
                }
            }

            DirectoryInfo di = null;
            DirectorySecurity dirSec = null;

            try
            {
                di = new DirectoryInfo(dirName);
                if (di.Exists)
                {
                    // Recorded before the ACL work so changeDirAccess can take it back out if a
                    // user's rule fails.
                    changeDirList.Add(dirName);
                    // Reading all sections includes owner, group and audit entries; when the read
                    // throws, the catch below logs it and no rule is changed.
                    dirSec = di.GetAccessControl(AccessControlSections.All);

                    foreach (String user in userList)
                    {
                        // The same DirectorySecurity object is passed for each user, so the second
                        // user's change is built on top of the first user's written state.
                        changeDirAccess(di, dirSec, user);
                    }
                }
            }
            catch (Exception e)
            {
                ApplicationUtils.WriteLiteLog(String.Format("Exception: changeDirPermission({0}): {1}", dirName, e.Message));
            }
        }

        /// <summary>
        /// change the access rights of a file or folder for a specific user. If a rule for a user already exists, it will
        /// be removed first and then recreated. 
        /// </summary>
        private static void changeDirAccess(DirectoryInfo di, DirectorySecurity dirSec, String user)
        {

            try
            {
                // Includes explicit and inherited rules and translates identities to account names
                // such as "BUILTIN\Administrators", the form Contains is tested against.
                AuthorizationRuleCollection rules = dirSec.GetAccessRules(true, true, typeof(NTAccount));

                foreach (FileSystemAccessRule rule in rules)
                {
                    if (rule.IdentityReference.Value.Contains(user))
                    {
                        dirSec.RemoveAccessRule(rule);
                        di.SetAccessControl(dirSec);
                        break;
                    }
                }

                // ContainerInherit with ObjectInherit and no propagation limits makes the grant
                // apply to the folder, its subfolders and its files.
                FileSystemAccessRule fsar = new FileSystemAccessRule(user, FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None, AccessControlType.Allow);

                dirSec.AddAccessRule(fsar);
                di.SetAccessControl(dirSec);

            }
            catch (Exception e)
            {
                ApplicationUtils.WriteLiteLog(String.Format("Exception: SetAccess({0}): {1}", user, e.Message));

                // Removing the name lets a later changeDirPermission call on the same path try
                // again instead of returning early.
                changeDirList.Remove(di.FullName);

                return;
            }
        }

        /// <summary>
        /// Opens the key under HKEY_LOCAL_MACHINE with the right to change permissions and applies
        /// the same per-user rule replacement as for directories; a failed open or ACL read is
        /// logged and ends the call.
        /// </summary>
        public static void changeRegistryPermission(string keyName)
        {

            Trace.WriteLine(String.Format("changeRegistryPermission(): Changing registry access permissions on {0}", keyName));

            foreach (String changeReg in changeRegList)
            {
                if (changeReg == keyName)
                {
                    Trace.WriteLine(String.Format("changeRegistryPermission(): Registry permissions for {0} already changed", keyName));
                    return;
                }
            }

            RegistryKey regKeyRoot = null;
            RegistrySecurity regSec = null;
            try
            {
                // OpenSubKey returns null for a missing key, so the next line's GetAccessControl
                // throws and the catch logs and returns.
                regKeyRoot = Registry.LocalMachine.OpenSubKey(keyName, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.ChangePermissions);
                regSec = regKeyRoot.GetAccessControl(AccessControlSections.All);
            }
            catch (Exception ex)
            {
                ApplicationUtils.WriteLiteLog(String.Format("changeRegistryPermission(): {0}", ex.Message));
                return;
            }

            foreach (String user in userList)
            {
                // Each user is handled independently; a failure for one is logged inside
                // changeRegistryAccess and the loop moves on to the next.
                changeRegistryAccess(regKeyRoot, regSec, user);
            }
        }

        /// <summary>
        /// Registry counterpart of changeDirAccess: drop the first rule whose identity contains the
        /// user, write, then add full control inherited by subkeys and write again. Errors are
        /// logged only.
        /// </summary>
        private static void changeRegistryAccess(RegistryKey regKeyRoot, RegistrySecurity regSec, String user)
        {

            try
            {
                AuthorizationRuleCollection rules = regSec.GetAccessRules(true, true, typeof(NTAccount));

                foreach (RegistryAccessRule rule in rules)
                {
                    if (rule.IdentityReference.Value.Contains(user))
                    {
                        regSec.RemoveAccessRule(rule);
                        regKeyRoot.SetAccessControl(regSec);
                        break;
                    }
                }

                RegistryAccessRule rar = new RegistryAccessRule(user, RegistryRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None, AccessControlType.Allow);

                regSec.AddAccessRule(rar);
                regKeyRoot.SetAccessControl(regSec);
            }
            catch (Exception e)
            {
                ApplicationUtils.WriteLiteLog(String.Format("changeRegistryAccess(): Unable to change registry permissions for {0}{1}", user, e.Message));

                return;
            }
        }

        /// <summary>
        /// Returns false for a missing file, a CD-ROM drive, a drive lookup failure or any ACL
        /// write error, and true once every user in userList has a full-control rule.
        /// </summary>
        public static bool changeFilePermission(string filename)
        {
            if (System.IO.File.Exists(filename) == false)
            {
                Trace.WriteLine(String.Format("changeFilePermission(): File: < {0} > does not exist.", filename));
                return false;
            }

            Trace.WriteLine(String.Format("changeFilePermission(): Changing file permissions on {0}", filename));

            // Do NOT set file access on a read-only file system, e.g. the CD-ROM

            try
            {

                // DriveInfo resolves the drive from the path's root; a UNC path makes the
                // constructor throw, which returns false through the catch.
                DriveInfo di = new DriveInfo(filename);

                if (di.DriveType == DriveType.CDRom)
                {
                    return false;
                }

            }
            catch (Exception e)
            {
                ApplicationUtils.WriteLiteLog(String.Format("changeFilePermission(): DriveInfo() exception {0}", e.Message));
                return false;
            }

            // Recorded before the loop and removed again by the general catch, so the list only
            // keeps files whose change did not fail.
            changeFileList.Add(filename);

            foreach (String user in userList)
            {
                FileSecurity fileSec = null;

                try
                {
                    // Re-read for each user because the previous iteration already wrote a changed
                    // ACL to disk.
                    fileSec = System.IO.File.GetAccessControl(filename);

                    AuthorizationRuleCollection rules = fileSec.GetAccessRules(true, true, typeof(NTAccount));

                    foreach (FileSystemAccessRule rule in rules)
                    {
                        if (rule.IdentityReference.Value.Contains(user))
                        {
                            fileSec.RemoveAccessRule(rule);
                            System.IO.File.SetAccessControl(filename, fileSec);
                            break;
                        }
                    }

                    // No inheritance flags here, since a file has no children to pass rules to.
                    FileSystemAccessRule fsar = new FileSystemAccessRule(user, FileSystemRights.FullControl, AccessControlType.Allow);

                    fileSec.AddAccessRule(fsar);
                    System.IO.File.SetAccessControl(filename, fileSec);
                }
                catch (PlatformNotSupportedException)
                {
                    // No access control lists here (Mono): the file keeps the access it has.
                    return true;
                }
                catch (Exception e)
                {
                    ApplicationUtils.WriteLiteLog(String.Format("changeFilePermission() Exception: Unable to change file permissions for {0}, Message: {1}", user, e.Message));
                    // Any earlier users in the loop keep the rules already written; only the
                    // record of the file is dropped.
                    changeFileList.Remove(filename);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Default handler for the GetCommandLine topic; the first element is the program path,
        /// which relaunchSelfFromTempForUninstallRepair carries into its joined arguments.
        /// </summary>
        private static object GetCommandLine(object sender, EventArgs args)
        {
            return System.Environment.GetCommandLineArgs();
        }

        private static object GetExecutablePath(object sender, EventArgs args)
        {
            // The entry assembly, not the process's main module: under Mono that is mono itself.
            return Assembly.GetEntryAssembly().Location;
        }

        /// <summary>
        /// The args must be a WindowDialogEventArgs or the cast throws; the return is the boxed
        /// DialogResult of the modal dialog.
        /// </summary>
        private static object GetDialog(object sender, EventArgs args)
        {

            WindowDialogEventArgs emargs = (WindowDialogEventArgs)args;
            return emargs.MessageWindow.ShowDialog();
        }

        /// <summary>
        /// Calls the default handler directly, so unlike getExecutableParentDirectory it ignores
        /// any other handler registered on the mediator topic.
        /// </summary>
        public static string GetCurrentExecutablePath()
        {
            return GetExecutablePath(null, EventArgs.Empty) as string;
        }

        /// <summary>
        /// Captures the OS version, fetches the arguments through the mediator and parses them
        /// against the option list; exceptions are written in detail to the log and not rethrown.
        /// </summary>
        internal static void ParseCommandLine()
        {
            try
            {

                // Runs before the GetOpt object exists, so an exception here leaves
                // s_commandLineArgs null as well.
                s_osVersionInfo = new WinOSVersionsUtility.OperatingSystemVersion();

                string[] arguments = (ApplicationUtilsMediator.CommandMediator.Publish("Intuit.Tax.Installers.Setup.ApplicationUtils.GetCommandLine", null, EventArgs.Empty) as string[]);

                s_commandLineArgs = new GetOpt(arguments);

                // x installer retry

                s_commandLineArgs.SetOpts(new string[] { "a?", "s=?", "u?", "t?", "c=?", "l?", "n?", "p?", "r?", "f?", "x=?", "e=?" });

                // Must follow SetOpts, which declares the option letters that the later IsDefined,
                // HasArgument and GetOptionArg calls query.
                s_commandLineArgs.Parse();

            }
            catch (Exception e)
            {
                WriteLiteLog(String.Format("ApplicationUtils: Error parsing passed command line arguments {0}", e.Message));
                // Includes the outer message and stack trace and, when present, the inner
                // exception's message and stack trace.
                string message = string.Format("ApplicationUtils: Error parsing passed command line arguments, exception details: {0}{1}Stack trace: {2}{3}", e.Message,Environment.NewLine,e.StackTrace,Environment.NewLine);
                if (e.InnerException != null)
                {
                    message = string.Format("{0} Inner exeption {1}{2}Stack Trace {3}",message,e.InnerException.Message,Environment.NewLine,e.InnerException.StackTrace);
                }
                WriteLiteLog(Environment.NewLine);
                WriteLiteLog("Installer Exception Details Start");
                WriteLiteLog(message);
                WriteLiteLog("Installer Exception Details End");
                WriteLiteLog(Environment.NewLine);
            }
        }

        public static bool executedFromAddRemove()
        {
            // True when the a switch is present; its argument, if any, is not read.
            return s_commandLineArgs.IsDefined("a");
        }

        /// <summary>
        /// Takes the bare option letter as declared in the ParseCommandLine list, without any
        /// prefix character.
        /// </summary>
        public static bool isSwitchDefined(string str)
        {
            return s_commandLineArgs.IsDefined(str);
        }

        /// <summary>
        /// Uses the mediator topic so a replaced handler is honoured; returns an empty string when
        /// the reported executable file does not exist.
        /// </summary>
        public static string getExecutableParentDirectory()
        {
            String path = ApplicationUtilsMediator.CommandMediator.Publish("Intuit.Tax.Installers.Setup.ApplicationUtils.GetExecutablePath", null, EventArgs.Empty) as string;
            FileInfo fi = new FileInfo(path);

            if (fi.Exists)
            {
                return fi.Directory.FullName;
            }

            return "";
        }

        /// <summary>
        /// Without the x switch the assets live beside the executable; with x and an argument, the
        /// argument resolved to a full path against the current directory; x without an argument
        /// gives "".
        /// </summary>
        public static string getInstallerAssetsDirectory()
        {
            String basePath = "";

            try
            {
                if (retryInstallMode() == false)
                {
                    basePath = getExecutableParentDirectory();
                }
                else
                {
                    if (s_commandLineArgs.IsDefined("x") && s_commandLineArgs.HasArgument("x"))
                    {
                        DirectoryInfo di = new DirectoryInfo(s_commandLineArgs.GetOptionArg("x"));
                        basePath = di.FullName;
                    }
                }
            }
            catch (Exception e)
            {
                WriteLiteLog(String.Format("Failed to find installer assets path {0}", e.Message));
            }

            return basePath;
        }

        /// <summary>
        /// Formats as 36 lowercase hex digits and hyphens, used as a unique temp folder name during
        /// relaunch.
        /// </summary>
        public static string generateGuid()
        {
            return System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Returns the e switch argument with every leading '=' removed. Example: "=42" gives "42"
        /// and "==7" gives "7"; no e switch or no argument gives "".
        /// </summary>
        public static string getBootStrapperErrorCode()
        {
            if (s_commandLineArgs.IsDefined("e") && s_commandLineArgs.HasArgument("e"))
            {
                String bootStrapErrorCode = s_commandLineArgs.GetOptionArg("e");
                bootStrapErrorCode = bootStrapErrorCode.TrimStart(new Char[] { '=' });
                return bootStrapErrorCode;
            }

            return "";
        }

        /// <summary>
        /// The c switch argument wins and is returned unchecked; otherwise the file beside the
        /// executable if it exists, then the Runtime subfolder, else null.
        /// </summary>
        public static string getConfigFilePath(String name)
        {
            // c for config

            if (s_commandLineArgs.IsDefined("c") && s_commandLineArgs.HasArgument("c"))
            {
                return s_commandLineArgs.GetOptionArg("c");
            }

            String executableDir = getExecutableParentDirectory();
            // Plain concatenation: if the executable directory came back empty, this becomes
            // "\name", relative to the current drive's root.
            FileInfo fi = new FileInfo(executableDir + @"\" + name);

            if (fi.Exists)
            {
                return fi.FullName;
            }

            return getRuntimeItemPath(name);
        }

        /// <summary>
        /// Returns the config.xml path when its folder under Common Program Files exists, without
        /// checking the file itself; null when the folder is missing or any step throws.
        /// </summary>
        public static string getCachedConfigFilePath()
        {
            try
            {
                string subpath = String.Format(@"Intuit\TurboTax\{0}\PER\MSI\", "TY15");
                string commonProgramFilesPath = System.IO.Path.Combine(ApplicationUtils.getCommonProgramFilesPath(), subpath);
                DirectoryInfo tempDir = new DirectoryInfo(commonProgramFilesPath);

                if (tempDir.Exists)
                {
                    return System.IO.Path.Combine(commonProgramFilesPath, "config.xml");
                }
            }
            catch
            {
                ApplicationUtils.WriteLiteLog("Unable to get cached config file path");
            }

            return null;
        }

        /// <summary>
        /// Looks only in the Runtime subfolder beside the executable and returns null, after a
        /// trace line, when the file is not there.
        /// </summary>
        public static string getRuntimeItemPath(String name)
        {
            String executableDir = getExecutableParentDirectory();

            FileInfo fi = new FileInfo(executableDir + @"\Runtime\" + name);

            if (fi.Exists)
            {
                return fi.FullName;
            }

            Trace.WriteLine(String.Format("File does not exist in {0}", fi.FullName));

            return null;
        }

        /// <summary>
        /// Example: a system folder of "C:\Windows\system32" gives "C:\"; an empty system folder
        /// path switches to the temp folder's root instead.
        /// </summary>
        public static string getBootVolume()
        {
            string systemDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);

            // Mono has no system folder: the volume of the temp folder is taken instead.
            return System.IO.Path.GetPathRoot(systemDir.Length > 0 ? systemDir : System.IO.Path.GetTempPath());
        }

        /// <summary>
        /// GetFolderPath returns an empty string when the platform has no such folder;
        /// launchExecutable and IsMSI31orLaterInstalled use that emptiness as their test.
        /// </summary>
        public static string getSystemFolderPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
        }

        public static string getCommonApplicationDataPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
        }

        public static string getProgramFilesPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
        }

        public static string getCommonProgramFilesPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles);
        }

        public static string getDesktopFolderPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
        }

        /// <summary>
        /// Fixed log folder below the all-users application data folder; not created here.
        /// </summary>
        public static string getLogFilesParentFolder()
        {
            return System.IO.Path.Combine(getCommonApplicationDataPath(), @"Intuit\TurboTax\MSI\TY15\Logs");
        }

        /// <summary>
        /// Creates the log folder and any missing parents on demand; a creation failure throws,
        /// which WriteLiteLog catches.
        /// </summary>
        public static string getLogFilePath(string filename)
        {
            String logFolderParent = getLogFilesParentFolder();

            DirectoryInfo folderInfo = new DirectoryInfo(logFolderParent);

            if (!folderInfo.Exists)
            {
                folderInfo.Create();
            }

            return System.IO.Path.Combine(logFolderParent, filename);
        }

        /// <summary>
        /// Given a full path and exe, launch it with given args, wait or don't wait for the app to complete
        /// </summary>
        /// <param name="exepath">full path and exe to run</param>
        /// <param name="arg">arguments</param>
        /// <param name="wait">wait for app to complete</param>
        /// <returns>exit code or 0</returns>
        public static int launchExecutable(string exepath, string arg, bool wait, bool createWindow, bool useShell)
        {
            // isCommandLineMode also updates UpdateType from the s switch, so launching a process
            // has that side effect.
            Boolean commandLineMode = isCommandLineMode();

            Process proc = null;
            int exitCode = 0;

            // Mono has no system folder and no msiexec.exe: the Windows Installer stand-in runs its command line.
            if (getSystemFolderPath().Length == 0 && Path.GetFileName(exepath).Equals("msiexec.exe", StringComparison.OrdinalIgnoreCase))
            {
                return MsiInterop.MsiExec(arg);
            }

            try
            {
                proc = new Process();

                proc.StartInfo.FileName = exepath;
                proc.StartInfo.Arguments = arg;
                // When UseShellExecute is true, CreateNoWindow is ignored, so createWindow only
                // takes effect for direct launches.
                proc.StartInfo.CreateNoWindow = !createWindow;
                proc.StartInfo.UseShellExecute = useShell;
                proc.Start();

                if (wait)
                {
                    // Example: a child running one second in command-line mode is checked about
                    // every 300 ms (50 ms wait plus 250 ms sleep), so its exit is noticed within
                    // that interval.
                    while (!proc.WaitForExit(50))
                    {
                        if (!commandLineMode)
                        {
                            // DoEvents lets queued UI events run while waiting, so event handlers
                            // can re-enter this class during the loop.
                            Application.DoEvents();
                        }
                        else
                        {
                            Thread.Sleep(250);
                        }
                    }
                    // ExitCode is read only after WaitForExit reported true, when it is available.
                    exitCode = proc.ExitCode;
                }
            }
            catch (Exception e)
            {
                WriteLiteLog(String.Format("Failed to launch Process {0}", exepath), e);
                // Any start or wait failure is logged and rethrown wrapped, so callers see
                // InstallerException rather than the original type.
                throw new InstallerException(String.Format("Failed to launch Process {0}", exepath), e);
            }

            return exitCode;
        }

        /// <summary>
        /// Before Vista a WebBrowser control opens the URL in a new window; from Vista on, the
        /// program registered for the http open command is started with the URL through
        /// RunProcessNonElevated, so it runs under the desktop shell's token. Any failure is only
        /// logged.
        /// </summary>
        public static void openUrlWithDefaultBrowser(String url)
        {
            try
            {
                if (s_osVersionInfo < WinOSVersionsUtility.OSVersionInfo.Vista)
                {
                    WebBrowser webBrowser = new WebBrowser();
                    webBrowser.Visible = true;
                    webBrowser.Navigate(url, true);
                }
                else
                {
                    RegistryKey httpOpenCommand = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command", false);
                    // GetValue(null, null) reads the key's default value; a command like
                    // "\"C:\B\b.exe\" -- \"%1\"" yields C:\B\b.exe.
                    String defaultBrowserPath = extractPathFromRegistryValue((String)httpOpenCommand.GetValue(null, null));

                    RunProcessNonElevated(defaultBrowserPath, url, false);
                }
            }
            catch (Exception e)
            {
                WriteLiteLog(String.Format("Failed to open url using default browser with error {1}", url, e.Message));
            }
        }

        /// <summary>
        /// A leading quote means the path runs to the next quote; otherwise it runs to the first
        /// space; with no terminator the whole string comes back. Example: "C:\B\b.exe %1" gives
        /// "C:\B\b.exe". An empty string makes str[0] throw.
        /// </summary>
        private static String extractPathFromRegistryValue(String str)
        {
            char quoteChar = ' ';
            int start = 0;
            if (str[0] == '"')
            {
                quoteChar = '"';
                start = 1;
            }

            // Starts at 1 because index 0 is the opening quote or the path's first character,
            // neither of which can end the path.
            for (int i = 1; i < str.Length; ++i)
            {
                if (str[i] == quoteChar)
                {
                    return str.Substring(start, i - start);
                }
            }

            return str;
        }

        /// <summary>
        /// True when the f switch is present; its argument is not read.
        /// </summary>
        public static Boolean isFlushMode()
        {
            return s_commandLineArgs.IsDefined("f");
        }

        public static Boolean isReCacheMode()
        {
            return s_commandLineArgs.IsDefined("r");
        }

        /// <summary>
        /// Returns true whenever s is present, even without an argument, and on the way sets
        /// UpdateType from the argument.
        /// </summary>
        public static Boolean isCommandLineMode()
        {

            if (s_commandLineArgs.IsDefined("s") && s_commandLineArgs.HasArgument("s"))
            {
                if (s_commandLineArgs.GetOptionArg("s") == "a")
                    ApplicationUtils.UpdateType = ApplicationUtils.UPDATE_TYPE.Automatic;
                else if (s_commandLineArgs.GetOptionArg("s") == "s")
                    ApplicationUtils.UpdateType = ApplicationUtils.UPDATE_TYPE.AskFirst;
                else if (s_commandLineArgs.GetOptionArg("s") == "m")
                    ApplicationUtils.UpdateType = ApplicationUtils.UPDATE_TYPE.Manual;
            }

            return s_commandLineArgs.IsDefined("s");
        }

        public static Boolean isInstallMode()
        {
            // Install is the default; only the presence of the u switch turns it into uninstall
            // mode.
            return !s_commandLineArgs.IsDefined("u");
        }

        public static Boolean launchFromTempMode()
        {
            return s_commandLineArgs.IsDefined("t");
        }

        /// <summary>
        /// Also decides in getInstallerAssetsDirectory whether the x argument replaces the
        /// executable's folder as the assets path.
        /// </summary>
        public static Boolean retryInstallMode()
        {
            return s_commandLineArgs.IsDefined("x");
        }

        /// <summary>
        /// Verbose when the toggle is on, the l switch is present, or the variable's value parses
        /// to a number above zero. Example: "0" gives false, "2" gives true, and "x" gives true
        /// through the FormatException catch.
        /// </summary>
        public static Boolean isVerboseLoggingMode(MsiInstallVariable logLevelVar)
        {
            Boolean logMode = false;

            try
            {
                logMode = verboseLoggingShortCut || s_commandLineArgs.IsDefined("l") || (logLevelVar != null && Int32.Parse(logLevelVar.Value.ToString()) > 0);
            }
            catch (FormatException e)
            {
                WriteLiteLog("Log mode is not a valid integer", e);
                logMode = true;
            }
            catch (NullReferenceException e)
            {
                // A null s_commandLineArgs or a variable whose Value is null also ends here and
                // counts as verbose.
                WriteLiteLog("Command arguments or MSI Installer Variable undefined", e);
                logMode = true;
            }

            return logMode;
        }

        /// <summary>
        /// Lists up to two inner exception levels before the outer one between star lines; a null
        /// exception throws inside the try and yields an empty string.
        /// </summary>
        public static String getDetailedExceptionInfo(Exception exc)
        {

            try
            {
                StringBuilder sb = new StringBuilder("*********************************");
                sb.AppendLine();

                if (exc.InnerException != null)
                {
                    sb.Append("Inner Exception Type: ");
                    sb.Append(exc.InnerException.GetType().ToString());
                    sb.AppendLine();
                    sb.Append("Inner Exception: ");
                    sb.Append(exc.InnerException.Message);
                    sb.Append("Inner Source: ");
                    sb.Append(exc.InnerException.Source);
                    sb.AppendLine();
                    if (exc.InnerException.StackTrace != null)
                    {
                        sb.Append("Inner Stack Trace: ");
                        sb.Append(exc.InnerException.StackTrace);
                    }

                    if (exc.InnerException.InnerException != null)
                    {
                        sb.Append("Inner Exception Type: ");
                        sb.Append(exc.InnerException.InnerException.GetType().ToString());
                        sb.AppendLine();
                        sb.Append("Inner Exception: ");
                        sb.Append(exc.InnerException.InnerException.Message);
                        sb.Append("Inner Source: ");
                        sb.Append(exc.InnerException.InnerException.Source);
                        sb.AppendLine();
                        if (exc.InnerException.InnerException.StackTrace != null)
                        {
                            sb.Append("Inner Stack Trace: ");
                            sb.Append(exc.InnerException.InnerException.StackTrace);
                        }
                    }
                }

                sb.AppendLine();

                sb.Append("Exception Type: ");
                sb.Append(exc.GetType().ToString());
                // Message, Source and the stack label are appended without separators, so they run
                // together on one line.
                sb.Append("Exception: " + exc.Message);
                sb.Append("Source: " + exc.Source);
                sb.Append("Stack Trace: ");
                if (exc.StackTrace != null)
                {
                    sb.AppendLine(exc.StackTrace);
                }

                sb.AppendLine();
                sb.AppendLine("*********************************");

                return sb.ToString();
            }
            catch (Exception) { return String.Empty; }
        }

        /// <summary>
        /// Copies this executable, its .config file and the install config to a new GUID-named
        /// folder under %TEMP%, then starts that copy with /u added and returns without waiting;
        /// shortage of space shows an error and stops.
        /// </summary>
        public static void relaunchSelfFromTempForUninstallRepair(String configname)
        {
            String executable = ApplicationUtilsMediator.CommandMediator.Publish("Intuit.Tax.Installers.Setup.ApplicationUtils.GetExecutablePath", null, EventArgs.Empty) as string;
            String configPath = ApplicationUtils.getConfigFilePath(configname);
            // Example: "setup.exe" has the side file "setup.exe.config" in the same folder; it is
            // copied only if present.
            String executableConfigFile = Path.Combine(Path.GetDirectoryName(executable), Path.GetFileName(executable) + ".config");

            String tempBasePath = System.IO.Path.GetTempPath();

            // check for 500 MB space in the drive where %TEMP% path is mapped

            if (GetInstallationDriveStatus(tempBasePath) == InstallationDriveStatus.NotEnoughFreeSpace)
            {
                // Only NotEnoughFreeSpace stops the relaunch; NotReady or NotValid from the drive
                // check let it continue.
                String msg = "Oops. We can’t uninstall turbotax because there isn't enough space in " + System.IO.Path.GetPathRoot(tempBasePath) + ". Please free up 500MB of disk space and then try again";
                new ErrorMessageWithLink(msg, null, null).ShowDialog();
                return;
            }

            // tack on a guid
            tempBasePath = System.IO.Path.Combine(tempBasePath, generateGuid());

            // The GUID subfolder keeps each relaunch's copies apart from earlier ones in %TEMP%.
            System.IO.Directory.CreateDirectory(tempBasePath);

            // Copy from the current exe to temporary location
            String tempExe = Path.Combine(tempBasePath, Path.GetFileName(executable));
            String tempInstallConfigFilePath = Path.Combine(tempBasePath, configname);
            String tempExeConfig = Path.Combine(tempBasePath, Path.GetFileName(executable) + ".config");

            // Overwrite is allowed, so a repeated copy to the same name does not throw.
            System.IO.File.Copy(executable, tempExe, true);
            if (System.IO.File.Exists(executableConfigFile))
            {
                System.IO.File.Copy(executableConfigFile, tempExeConfig, true);
            }

            // There are potential issues of the folder name being longer than the filename, e.g. go into a infinite loop?
            // so it is better to delete the folder before copying the file.

            String installationConfigFileFullName = Path.GetFullPath(tempInstallConfigFilePath);
            // When configname holds a subfolder, e.g. "cfg\config.xml", CreateDirectory makes
            // "cfg" and a folder named "config.xml", and Delete removes only that leaf, leaving
            // "cfg" for the copy.
            if (!Directory.Exists(installationConfigFileFullName))
            {
                Directory.CreateDirectory(installationConfigFileFullName);
                Directory.Delete(installationConfigFileFullName);
            }
            System.IO.File.Copy(configPath, tempInstallConfigFilePath, true);


            String[] commandlineArgs = ApplicationUtilsMediator.CommandMediator.Publish("Intuit.Tax.Installers.Setup.ApplicationUtils.GetCommandLine", null, EventArgs.Empty) as string[];
            // Example: arguments "C:\d\setup.exe", "/t", "/s=a" join to "C:\d\setup.exe /t /s=a",
            // become "C:\d\setup.exe  /s=a", then "/u C:\d\setup.exe  /s=a"; Replace matches these
            // substrings anywhere in the text.
            String cmdArgs = String.Join(" ", commandlineArgs);
            cmdArgs = cmdArgs.Replace("/u", "");
            cmdArgs = cmdArgs.Replace("/t","");
            cmdArgs = "/u " + cmdArgs;

            // The logged executable is the original one, while the copy in the temp folder is the
            // one launched.
            Trace.WriteLine(String.Format("Launching exe from {0} with args {1}", executable, cmdArgs));

            // Relaunch the current exe from temporary location
            launchExecutable(tempExe, cmdArgs, false, true, false);
        }

        /// <summary>
        /// Tries up to three times, sleeping 5 seconds between attempts, and rethrows the third
        /// failure; a missing folder is a no-op. At most about 10 seconds are spent sleeping.
        /// </summary>
        public static void deleteFolder(string folder, Boolean recursive)
        {
            DirectoryInfo di = new DirectoryInfo(folder);

            if (di.Exists)
            {
                int retries = 0;
                int maxRetries = 3;

                while (retries < maxRetries)
                {
                    try
                    {
                        di.Delete(recursive);
                    }
                    catch (Exception e)
                    {
                        if (++retries == maxRetries)
                        {
                            throw e;
                        }
                        System.Threading.Thread.Sleep(5 * 1000);
                        continue;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Rejects blank paths, paths holding an existing executable whose major version differs
        /// from the product's, characters outside printable ASCII, and drives that are not fixed;
        /// any exception also gives false.
        /// </summary>
        public static Boolean isInstallPathValid(String path, String productVersion)
        {
            try
            {
                // Combined before the blank check; a null path makes Combine throw, which the
                // catch turns into false.
                String newPath = Path.Combine(path, "32bit");

                if (path.Trim().Length == 0)
                {
                    return false;
                }

                if (System.IO.Directory.Exists(newPath))
                {
                    String ttaxFilePath = Path.Combine(newPath, "ttax.exe");
                    String turbotaxFilePath = Path.Combine(newPath, "TurboTax.exe");

                    if (System.IO.File.Exists(ttaxFilePath) && !isInstalledVersionCompatible(ttaxFilePath, productVersion))
                    {
                        return false;
                    }

                    if (System.IO.File.Exists(turbotaxFilePath) && !isInstalledVersionCompatible(turbotaxFilePath, productVersion))
                    {
                        return false;
                    }
                }

                // The class excludes space (0x20) through tilde (0x7E), so any other character is
                // a match. Example: "D:\Apps" passes, while a folder name with "ü" is rejected.
                Regex invalidCharacters = new Regex("[^ -~]");
                MatchCollection matches = invalidCharacters.Matches(path);
                if (matches.Count > 0)
                {
                    return false;
                }

                DriveInfo drive = new DriveInfo(path);
                // Network, removable and optical drives all return false here.
                return drive.DriveType == DriveType.Fixed;
            }
            catch (Exception e)
            {
                WriteLiteLog(string.Format("Invalid Directory Path {0}", path), e);
            }

            return false;
        }

        // Enough free space, enough to continue the install

        public static InstallationDriveStatus GetInstallationDriveStatus(String path)
        {
            // Checks readiness before free space, since AvailableFreeSpace is only meaningful on a
            // ready drive; any exception, such as an unrecognized drive, gives NotValid.
            DriveInfo di = null;

            try
            {
                di = new DriveInfo(path);

                if (!di.IsReady)
                {
                    return InstallationDriveStatus.NotReady;
                }

                // The L suffix keeps the product in long: 500 × 1024 × 1024 = 524,288,000 bytes.
                if (di.AvailableFreeSpace < 500L * 1024 * 1024)
                {
                    return InstallationDriveStatus.NotEnoughFreeSpace;
                }
            }
            catch (Exception)
            {
                WriteLiteLog("GetInstallationDriveStatus: NotValid");
                return InstallationDriveStatus.NotValid;
            }

            return InstallationDriveStatus.Ready;
        }

        /// <summary>
        /// Compares the first four characters of productVersion, parsed as an integer, with the
        /// file's major version. Example: "1234.5.6" gives 1234, matching a file whose version
        /// starts 1234. A shorter string makes Substring throw, caught by isInstallPathValid.
        /// </summary>
        private static Boolean isInstalledVersionCompatible(string filePath, string productVersion)
        {
            int currentDesktopmajorVersion = 0;
            string productMajorVersion = productVersion.Substring(0, 4);

            if (string.IsNullOrEmpty(productVersion) && string.IsNullOrEmpty(productMajorVersion) || !(int.TryParse(productMajorVersion, out currentDesktopmajorVersion)))
            {
                Trace.WriteLine("Invalid PRODUCTVERSION in config.xml");
                return false;
            }
            FileVersionInfo fv = FileVersionInfo.GetVersionInfo(filePath);
            if (fv.FileMajorPart == currentDesktopmajorVersion)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a text trace listener named MSILogger that writes to MSIGUILogging.txt in the log
        /// folder; the name lookup keeps repeated calls from adding a second listener. Exceptions
        /// are logged and rethrown.
        /// </summary>
        public static Boolean enableVerboseLogging(MsiInstallVariable logLevelVar)
        {
            Boolean logMode = false;

            try
            {
                logMode = isVerboseLoggingMode(logLevelVar);
                if (logMode)
                {
                    if (Trace.Listeners["MSILogger"] == null)
                    {
                        String fullLogFilePath = getLogFilePath("MSIGUILogging.txt");

                        TraceListener tracelistner = new TextWriterTraceListener(fullLogFilePath);
                        tracelistner.Name = "MSILogger";
                        Trace.Listeners.Add(tracelistner);
                        Trace.Flush();
                    }
                }


            }
            catch (Exception e)
            {
                WriteLiteLog("Exception in log enabling code", e);
                throw new InstallerException("Exception in log enabling code", e);
            }

            return logMode;
        }

        /// <summary>
        /// Stays at its default value if ParseCommandLine failed before assigning it.
        /// </summary>
        public static WinOSVersionsUtility.OSVersionInfo getCurrentOSVersionInfo()
        {
            return s_osVersionInfo;
        }

        /// <summary>
        /// passing in the msiGUID and msi path, each should be used for processes where you know one but not the other. For example, when removing
        /// a package that is installed in the machine, we know the GUID but not the MSI path, similarly, when installing, we know the path but not the
        /// GUID. If both are available, the GUID should be passed in as the first argument.
        /// </summary>
        /// <param name="msiGUID"></param>
        /// <param name="msiPath"></param>
        public static int SilentlyUninstallMSIPackage(String msiGUID, String msiPath)
        {
            // A product GUID takes precedence over the package path. Either one is quoted after /x
            // (remove), and /qb shows only a basic progress UI.
            String command_args = @"/x """ + msiGUID + @""" /qb";

            // Example: an empty msiGUID with path C:\p\a.msi gives /x "C:\p\a.msi" /qb. Since wait
            // is true the caller receives msiexec's exit code.
            if(String.IsNullOrEmpty(msiGUID))
            {
                command_args = "/x \"" + msiPath + "\" /qb";
            }

            return launchExecutable(@"msiexec.exe", command_args, true, false, true);
        }

        /// <summary>
        /// Starts exeName with the desktop shell's duplicated token instead of this process's own,
        /// so the child runs with the shell's rights. Throws on failure and optionally waits up to
        /// five seconds for exit.
        /// </summary>
        public static void RunProcessNonElevated(String exeName, String commandLine, Boolean waitForExit)
        {

            IntPtr primaryToken = ApplicationUtils.CreateProcessNonElevated();
            Advapi32NativeMethods.STARTUPINFO si = new Advapi32NativeMethods.STARTUPINFO();
            // Win32 expects cb to hold the structure's size before STARTUPINFO is passed.
            si.cb = (uint)Marshal.SizeOf(typeof(Advapi32NativeMethods.STARTUPINFO));
            Advapi32NativeMethods.PROCESS_INFORMATION pi = new Advapi32NativeMethods.PROCESS_INFORMATION();

            // Example: exeName C:\B\b.exe and commandLine page.html give "\"C:\B\b.exe\"
            // page.html", so the child sees its own path as the first argument.
            commandLine = "\"" + exeName + "\" " + commandLine;
            // Logon and creation flags are 0, and a null environment and directory mean the child
            // takes this process's current drive and folder.
            Boolean success = Advapi32NativeMethods.CreateProcessWithTokenW(primaryToken, 0, exeName, commandLine, 0,
                IntPtr.Zero, null, ref si, out pi);
            if (!success)
            {
                throw new InstallerException(String.Format("CreateProcessWithTokenW error, " + "Win32 exception: " +
                    Marshal.GetLastWin32Error()));
            }

            if (!waitForExit)
            {
                return;
            }

            // GetProcessById throws if the child already exited; WaitForExit(5000) returns after
            // at most five seconds even when the child is still running.
            Process process = Process.GetProcessById((int)pi.dwProcessId);
            process.WaitForExit(5000);
        }

        /// <summary>
        /// Finds the desktop shell window of class Progman, opens its process and token, and
        /// duplicates the token as a primary token usable for CreateProcessWithTokenW. Each open or
        /// duplicate step is retried with STANDARD_RIGHTS_REQUIRED before an InstallerException
        /// carries the last Win32 error.
        /// </summary>
        public static IntPtr CreateProcessNonElevated()
        {

            IntPtr taskWindow = User32NativeMethods.FindWindow("Progman", null);
            if (taskWindow == IntPtr.Zero)
            {
                throw new InstallerException(String.Format("Win32 exception: " + "Failed to find the task window" +
                    Marshal.GetLastWin32Error()));
            }

            UInt32 processId;
            User32NativeMethods.GetWindowThreadProcessId(taskWindow, out processId);

            // The right to open process token vary on different OS, we need to try out until no failure on 
            // OpenProcessToken or OpenProcess
            IntPtr processHandle = Kernel32NativeMethods.OpenProcess(PROCESS_ALL_ACCESS,
                false, processId);
            // A zero handle means the full-access open was refused, so the narrower mask is tried
            // before giving up.
            if (processHandle == IntPtr.Zero)
            {
                processHandle = Kernel32NativeMethods.OpenProcess(STANDARD_RIGHTS_REQUIRED,
                    false, processId);
                if (processHandle == IntPtr.Zero)
                {
                    throw new InstallerException(String.Format("OpenProcess error, " + "Win32 exception: " +
                        Marshal.GetLastWin32Error()));
                }
            }
            IntPtr hThisProcToken;
            Boolean success = Advapi32NativeMethods.OpenProcessToken(processHandle,
                TOKEN_ALL_ACCESS, out hThisProcToken);
            // Same fallback for the token: a failed full-access open is retried with the narrower
            // mask.
            if (!success)
            {
                success = Advapi32NativeMethods.OpenProcessToken(processHandle, STANDARD_RIGHTS_REQUIRED,
                    out hThisProcToken);
                if (!success)
                {
                    throw new InstallerException(String.Format("OpenProcessToken error, " + "Win32 exception: " +
                        Marshal.GetLastWin32Error()));
                }
            }
            Advapi32NativeMethods.SECURITY_ATTRIBUTES sa = new Advapi32NativeMethods.SECURITY_ATTRIBUTES();
            IntPtr primaryToken;
            // CreateProcessWithTokenW needs a primary token, which is why the duplicate is made
            // with TokenPrimary.
            success = Advapi32NativeMethods.DuplicateTokenEx(hThisProcToken, TOKEN_ALL_ACCESS,
                ref sa, Advapi32NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation,
                Advapi32NativeMethods.TOKEN_TYPE.TokenPrimary, out primaryToken);
            if (!success)
            {
                success = Advapi32NativeMethods.DuplicateTokenEx(hThisProcToken, STANDARD_RIGHTS_REQUIRED, ref sa,
                    Advapi32NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation,
                    Advapi32NativeMethods.TOKEN_TYPE.TokenPrimary, out primaryToken);
                if (!success)
                {
                    throw new InstallerException(String.Format("DuplicateTokenEx error, " + "Win32 exception: " +
                        Marshal.GetLastWin32Error()));
                }
            }
            return primaryToken;
        }

        /// <summary>
        /// Looks up the privilege's LUID on the local system, builds a one-entry TOKEN_PRIVILEGES
        /// marked removed and applies it to the token; a failed lookup or adjust throws
        /// InstallerException.
        /// </summary>
        private static void RemovePrivilege(IntPtr tokenHandle, String privilegeName)
        {
            Advapi32NativeMethods.LUID luid;
            Boolean success = Advapi32NativeMethods.LookupPrivilegeValue(null, privilegeName, out luid);
            if (!success)
            {
                throw new InstallerException(String.Format("Win32 exception: " + Marshal.GetLastWin32Error()));
            }
            Advapi32NativeMethods.TOKEN_PRIVILEGES tokenPrivilege = new Advapi32NativeMethods.TOKEN_PRIVILEGES();
            tokenPrivilege.PrivilegeCount = 1;
            tokenPrivilege.Privileges = new Advapi32NativeMethods.LUID_AND_ATTRIBUTES[1];
            tokenPrivilege.Privileges[0].Luid = luid;
            tokenPrivilege.Privileges[0].Attributes = SE_PRIVILEGE_REMOVED;
            UInt32 returnLength;
            success = Advapi32NativeMethods.AdjustTokenPrivileges_NoPreviousState(tokenHandle, false, ref tokenPrivilege, 0,
                IntPtr.Zero, out returnLength);
            if (!success)
            {
                throw new InstallerException(String.Format("Win32 exception: " + Marshal.GetLastWin32Error()));
            }
        }

        /// <summary>
        /// Removes each listed privilege in order; the first failing RemovePrivilege throws, so
        /// privileges after it in the list stay in the token.
        /// </summary>
        private static void ReducePrivilegesForMediumIntegrationLevel(IntPtr tokenHandle)
        {
            // Reference: http://msdn.microsoft.com/en-us/library/bb625960.aspx
            // Reference: http://msdn.microsoft.com/en-us/library/bb625957.aspx
            RemovePrivilege(tokenHandle, "SeCreateGlobalPrivilege");
            RemovePrivilege(tokenHandle, "SeBackupPrivilege");
            RemovePrivilege(tokenHandle, "SeCreatePagefilePrivilege");
            RemovePrivilege(tokenHandle, "SeCreateSymbolicLinkPrivilege");
            RemovePrivilege(tokenHandle, "SeDebugPrivilege");
            RemovePrivilege(tokenHandle, "SeImpersonatePrivilege");
            RemovePrivilege(tokenHandle, "SeIncreaseBasePriorityPrivilege");
            RemovePrivilege(tokenHandle, "SeIncreaseQuotaPrivilege");
            RemovePrivilege(tokenHandle, "SeLoadDriverPrivilege");
            RemovePrivilege(tokenHandle, "SeManageVolumePrivilege");
            RemovePrivilege(tokenHandle, "SeProfileSingleProcessPrivilege");
            RemovePrivilege(tokenHandle, "SeRemoteShutdownPrivilege");
            RemovePrivilege(tokenHandle, "SeRestorePrivilege");
            RemovePrivilege(tokenHandle, "SeSecurityPrivilege");
            RemovePrivilege(tokenHandle, "SeSystemEnvironmentPrivilege");
            RemovePrivilege(tokenHandle, "SeSystemProfilePrivilege");
            RemovePrivilege(tokenHandle, "SeSystemtimePrivilege");
            RemovePrivilege(tokenHandle, "SeTakeOwnershipPrivilege");
        }

        /// <summary>
        /// Uses the 512-character buffer filled by the Win32 call; a zero return means failure and
        /// the system folder path is returned instead.
        /// </summary>
        public static String GetWindowsDirectory()
        {
            StringBuilder systemDir = new StringBuilder(512);
            int len = (int)Kernel32NativeMethods.GetWindowsDirectory(systemDir, 512);
            if (len > 0)
            {
                return systemDir.ToString(0, len);
            }
            return ApplicationUtils.getSystemFolderPath();
        }

        /// <summary>
        /// Reports whether msi.dll in the system folder has version 3.1 or later; a missing file
        /// gives false and a version read failure is rethrown wrapped.
        /// </summary>
        public static Boolean IsMSI31orLaterInstalled()
        {
            String msidllPath = "msi.dll";
            String msiDLLToLookFor = System.IO.Path.Combine(ApplicationUtils.getSystemFolderPath(), msidllPath);
            Boolean fIsInstalled = false;

            // Mono has no msi.dll: the Windows Installer stand-in gives its version.
            if (ApplicationUtils.getSystemFolderPath().Length == 0)
            {
                return MsiInterop.InstallerVersion >= new Version(3, 1);
            }

            try
            {
                if (System.IO.File.Exists(msiDLLToLookFor))
                {
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(msiDLLToLookFor);

                    // && binds tighter than ||, so this reads major > 3, or major 3 with minor ≥
                    // 1. Example: 3.0 gives false, 3.1 and 4.5 give true.
                    if (fvi.FileMajorPart > 3 || fvi.FileMajorPart == 3 && fvi.FileMinorPart >= 1)
                    {
                        fIsInstalled = true;
                    }
                }
            }
            catch (Exception exc)
            {
                ApplicationUtils.WriteLiteLog("Failed to get MSI library version", exc);
                throw new InstallerException("Failed to get MSI library version", exc);
            }

            return fIsInstalled;
        }

        /// <summary>
        /// Scans all processes repeatedly, without any delay, until one has the file's base name,
        /// the same main module path and is responding; it then publishes the second-copy event
        /// with that process and returns.
        /// </summary>
        public static void WaitForProcessMainWindow(String path)
        {

            for (; ; )
            {

                Process[] processes = Process.GetProcesses();

                foreach (Process process in processes)
                {
                    // The name test short-circuits first, so MainModule is only read for processes
                    // with the matching name; the name test is case-sensitive while the path test
                    // is not.
                    if ((process.ProcessName.Equals(Path.GetFileNameWithoutExtension(path)))
                            && process.MainModule.FileName.Equals(path, StringComparison.InvariantCultureIgnoreCase)
                            && process.Responding)
                    {
                        ApplicationEventMediator.EventMediator.Publish(ApplicationEventMediator.SecondCopyOfSelfWindowVisible, process, EventArgs.Empty);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Starts as a new customer; when the first registry name exists, subkeys of its SOFTWARE
        /// key are searched year by year in array order for one naming the product and that year,
        /// else other vendor names mark a competitor's customer.
        /// </summary>
        private static void IdentifyCustomerType()
        {
            customerType = CUSTOMER_TYPE.RookieTaxCustomer;

            if (RegistryVariable.RegistryExists("Intuit"))
            {
                String[] previousYears = new String[] { "2014", "2013", "2012", "2011", "2010", "2009", "2008", "2007", "2006", "2005" };
                String[] subKeys = RegistryVariable.GetSubKeys(@"SOFTWARE\Intuit");

                foreach (String year in previousYears)
                {
                    foreach (String subKey in subKeys)
                    {
                        if (subKey.Contains("TurboTax") && subKey.Contains(year))
                        {
                            // Set before reading the install path, so the customer counts as
                            // returning even when the path lookup fails.
                            customerType = CUSTOMER_TYPE.ReturningCustomer;

                            try
                            {
                                prevInstallLocation = RegistryVariable.GetValue(@"SOFTWARE\Intuit\" + subKey, "InstDir");
                                // Keeps everything up to and including the last backslash.
                                // Example: "D:\Apps\Prod" gives "D:\Apps\"; a value with no
                                // backslash becomes "" and takes the fallback below.
                                int index = prevInstallLocation.LastIndexOf('\\') + 1;
                                prevInstallLocation = prevInstallLocation.Remove(index, prevInstallLocation.Length - index);

                                // An empty result falls back to a folder under Program Files and
                                // ends the search.
                                if (String.IsNullOrEmpty(prevInstallLocation))
                                {
                                    prevInstallLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + @"\TurboTax\";
                                    return;
                                }

                                // Keeps the text up to and including the first colon and
                                // uppercases it. Example: "d:\Apps\" gives "D:", which matches the
                                // logical drive "D:\".
                                index = prevInstallLocation.IndexOf(':') + 1;
                                String driveName = prevInstallLocation.Remove(index, prevInstallLocation.Length - index);
                                driveName = driveName.ToUpper();

                                String[] logicalDrives = System.Environment.GetLogicalDrives();
                                foreach (String logicalDrive in logicalDrives)
                                {
                                    if (logicalDrive.Contains(driveName))
                                    {
                                        return;
                                    }
                                }

                                // The previous drive is not among the current logical drives, so
                                // the Program Files fallback is used.
                                prevInstallLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + @"\TurboTax\";
                            }
                            catch (Exception e)
                            {
                                // On error the fallback path is set and the search continues; a
                                // later match can overwrite it, and customerType stays
                                // ReturningCustomer.
                                WriteLiteLog("IdentifyCustomerType.Exception", e);
                                prevInstallLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + @"\TurboTax\";
                                continue;
                            }

                            // Returns after the first subkey that resolves without an exception.
                            return;
                        }
                    }
                }
            }
            else if (RegistryVariable.RegistryExists("BlockFinancialCorporation") || RegistryVariable.RegistryExists("HRBlockInc") || RegistryVariable.RegistryExists("2nd Story Software"))
            {
                customerType = CUSTOMER_TYPE.CompetitorsCustomer;
            }
        }

        /// <summary>
        /// Builds a help URL from fixed text, the OS version appended with no separator, the
        /// product version after &amp;ver= and the error code after &amp;err=. It then shows the
        /// click-for-solution box through the dialog topic, and on OK opens the URL with the
        /// shell's default handler and returns true.
        /// </summary>
        public static bool clickForSolution(short errorCode)
        {
            String url = "http://support.example/tm/ttc/w/engn/updt/dbox/handleerr?lid=2997&pf=w";
            url += System.Environment.OSVersion.Version.ToString();
            String versionParameter = "&ver=";
            versionParameter += Application.ProductVersion;
            url += versionParameter;
            url = url + "&err=" + errorCode.ToString();

            ClickForSolutionErrorMessageBox messageBox = new ClickForSolutionErrorMessageBox();
            WindowDialogEventArgs dialogArgs = new WindowDialogEventArgs(messageBox);
            ApplicationUtilsMediator.CommandMediator.Publish("Intuit.Tax.Installers.Setup.ApplicationUtils.GetErrorWindowDialog", null, dialogArgs);

            // The outcome is read from the box's own DialogResult, not from the mediator's return
            // value, so it only depends on the handler showing the box.
            if (DialogResult.OK == messageBox.DialogResult)
            {
                messageBox.Dispose();
                Process.Start(url);
                return true;
            }

            messageBox.Dispose();
            return false;
        }

        public static CUSTOMER_TYPE CustomerType()
        {
            return customerType;
        }

        /// <summary>
        /// Overrides the result of IdentifyCustomerType for the rest of the run.
        /// </summary>
        public static void setCustomerType(CUSTOMER_TYPE ctype)
        {
            customerType = ctype;
        }

        public static UPDATE_TYPE UpdateType
        {
            get
            {
                return updateType;
            }
            set
            {
                updateType = value;
            }
        }

        /// <summary>
        /// Empty unless IdentifyCustomerType matched an earlier install key.
        /// </summary>
        public static String PreviousInstallLocation()
        {
            return prevInstallLocation;
        }

        /// <summary>
        /// Pumps pending window messages once, then waits up to period milliseconds for the event;
        /// true means it was signalled. The listed exception types count as success after logging;
        /// any other is rethrown.
        /// </summary>
        public static Boolean DoIdle(ManualResetEvent mre, int period)
        {
            Boolean success = false;

            try
            {
                Application.DoEvents();
                success = mre.WaitOne(period);
            }
            catch (Exception e)
            {
                success = true;

                if (e is ObjectDisposedException || e is ArgumentOutOfRangeException ||
                    e is AbandonedMutexException || e is InvalidOperationException)
                {
                    WriteLiteLog(String.Format("Pre-Install check for updates failed {0}", e.Message));
                    WriteLiteLog("Will continue with the current installer");
                }
                else
                {
                    throw;
                }
            }

            return success;
        }

        /// <summary>
        /// Writes the detailed exception text first and the message second; every error, including
        /// a null argument, is swallowed.
        /// </summary>
        public static void WriteLiteLog(String data, Exception exception)
        {
            try
            {
                ApplicationUtils.LogGenericException(exception);
                ApplicationUtils.WriteLiteLog(data);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends one line, opening and closing the file on each call. On the first failure it
        /// switches to a sibling file with a random suffix and stores that full path in
        /// ApplicationController.LITE_LOG_FILENAME, which getLogFilePath's Path.Combine returns
        /// unchanged because it is absolute.
        /// </summary>
        public static void WriteLiteLog(String data)
        {
            String logfile = String.Empty;
            TextWriter writer = null;

            try
            {
                logfile = getLogFilePath(ApplicationController.LITE_LOG_FILENAME);
                writer = new StreamWriter(logfile, true);
                writer.WriteLine(data);
                writer.Flush();
            }
            catch (Exception)
            {
                // An empty logfile means the log path itself could not be built, so there is no
                // folder to fall back to.
                if (CreatedNewLogFileOnceAfterGettingException || String.IsNullOrEmpty(logfile))
                {
                    return;
                }

                try
                {
                    CreatedNewLogFileOnceAfterGettingException = true;

                    String ext = Path.GetExtension(logfile);
                    FileInfo originalLogFile = new FileInfo(logfile);
                    if (originalLogFile.Directory == null)
                    {
                        return;
                    }
                    // Example: "lite.log" becomes "lite" plus a random name such as "k3v1x2q0.abc"
                    // plus ".log", giving "litek3v1x2q0.abc.log" in the same folder.
                    logfile =
                        Path.Combine(originalLogFile.Directory.FullName,
                                     Path.GetFileNameWithoutExtension(logfile) + Path.GetRandomFileName() + ext);

                    ApplicationController.LITE_LOG_FILENAME = logfile;

                    writer = new StreamWriter(logfile, true);
                    writer.WriteLine(data);
                    writer.Flush();
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Closes the writer that was opened last, so the file is not left locked between
                // calls.
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Asks only once: Cancel returns false, and OK returns true without checking the network
        /// again.
        /// </summary>
        public static Boolean CheckInternetConnection(System.Windows.Forms.UserControl control)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                DialogResult result = MessageBox.Show(control, "Please connect to Internet, then click OK.", "Internet Connection Required", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                if (result == DialogResult.Cancel) return false;
            }

            return true;
        }

        /// <summary>
        /// Constant false, so callers always take the path without cloud saving.
        /// </summary>
        public static Boolean IsBizSaveToCloudEnabled()
        {
            return false;
        }

        /// <summary>
        /// A null exception yields an empty detail string, so an empty line is written to the log.
        /// </summary>
        public static void LogGenericException(Exception e)
        {
            String message = getDetailedExceptionInfo(e);
            WriteLiteLog(message);
        }
    }
}
