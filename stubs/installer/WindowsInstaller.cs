// Stand-in for Windows Installer (msi.dll, msiexec.exe) and the MSI wrapper classes the installer drives.
// A package is an XML file <Package ProductName=".." Version=".."><File Source=".." Target=".." /></Package>:
// Source is relative to the package, Target may name MSI properties as [NAME]. Installed products are kept
// in the registry under HKLM\SOFTWARE\WindowsInstallerStandIn\Products\{code} (name, version, location,
// package, files), where IsProductInstalled and GetProductInstallLocation read them back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Win32;
using Intuit.Tax.Installers.Setup;

namespace Intuit.Dalvevik.Esd.Core.Specific.Installation
{
    /// <summary>
    /// A Windows Installer error with its code (1605 unknown product, 1619 package not found, 1620 invalid package ...).
    /// </summary>
    public class MsiException : Exception
    {
        public MsiException(uint errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public uint ErrorCode { get; private set; }
    }

    public class InstallProgressChangedEventArgs : EventArgs
    {
        public enum ProgressDirection
        {
            Forward,
            Backward
        }

        public string Description { get; protected set; }

        public ProgressDirection Direction { get; protected set; }

        public int ProgressPercentage { get; protected set; }

        public TimeSpan EstimatedTimeRemaining { get; protected set; }

        public bool AllowCancelation { get; protected set; }
    }

    public class MsiProgressChangedEventArgs : InstallProgressChangedEventArgs
    {
        public static MsiProgressChangedEventArgs GetStaticProgressChangedEventArgs(string description, ProgressDirection direction,
            int progressPercentage, TimeSpan estimatedTimeRemaining, bool allowCancelation)
        {
            MsiProgressChangedEventArgs args = new MsiProgressChangedEventArgs();
            args.Description = description;
            args.Direction = direction;
            args.ProgressPercentage = progressPercentage;
            args.EstimatedTimeRemaining = estimatedTimeRemaining;
            args.AllowCancelation = allowCancelation;
            return args;
        }
    }

    public class FilesInUseDetectedEventArgs : EventArgs
    {
        public FilesInUseDetectedEventArgs(string[] files)
        {
            Files = files;
        }

        public string[] Files { get; private set; }
    }

    /// <summary>
    /// A package to install: its file, name, product code and MSI command line (NAME="value" items).
    /// </summary>
    public class MsiProductInfo
    {
        private string m_packagePath;

        public MsiProductInfo(string packagePath, string name, string productCode, List<string> commandLineArgs, bool showInAddRemove)
        {
            m_packagePath = packagePath;
            MsiProductName = name;
            MsiProductCode = productCode;
            CommandLineArgs = commandLineArgs ?? new List<string>();
        }

        public string MsiPackagePath
        {
            get
            {
                if (string.IsNullOrEmpty(m_packagePath))
                {
                    throw new InstallerException(string.Format("No package path known for {0}", MsiProductCode));
                }
                return m_packagePath;
            }
        }

        public string MsiProductName { get; private set; }

        public string MsiProductCode { get; private set; }

        public List<string> CommandLineArgs { get; private set; }
    }

    /// <summary>
    /// Installs, repairs and removes packages, reporting progress (the last report of a package is 100).
    /// </summary>
    public class MsiHelper
    {
        private static string s_logFile;
        private static bool s_verboseLog;

        public event EventHandler<MsiProgressChangedEventArgs> ProgressChanged;

        public event EventHandler<FilesInUseDetectedEventArgs> FilesInUseDetected;

        public static void EnableMsiLogging(string logFile, bool verbose)
        {
            s_logFile = logFile;
            s_verboseLog = verbose;
        }

        internal static void Log(string message, bool important)
        {
            if (s_logFile == null || !(important || s_verboseLog))
            {
                return;
            }
            try
            {
                File.AppendAllText(s_logFile, string.Format("{0:u} {1}{2}", DateTime.Now, message, Environment.NewLine));
            }
            catch (IOException)
            {
            }
        }

        public static bool IsProductInstalled(string productCode)
        {
            using (RegistryKey key = MsiInterop.OpenProduct(productCode, false))
            {
                return key != null;
            }
        }

        public static string GetProductInstallLocation(string productCode)
        {
            using (RegistryKey key = MsiInterop.OpenProduct(productCode, false))
            {
                if (key == null)
                {
                    throw new MsiException(MsiInterop.ERROR_UNKNOWN_PRODUCT, string.Format("Product {0} is not installed", productCode));
                }
                return key.GetValue("InstallLocation") as string;
            }
        }

        public void InstallProduct(MsiProductInfo product, IntPtr window, out bool canceled)
        {
            canceled = false;
            Install(product.MsiPackagePath, product.MsiProductName, product.MsiProductCode, product.CommandLineArgs, false);
        }

        public void ReInstallProductWithRecaching(MsiProductInfo product, IntPtr window, out bool canceled)
        {
            canceled = false;
            Install(product.MsiPackagePath, product.MsiProductName, product.MsiProductCode, product.CommandLineArgs, true);
        }

        public void ReInstallUsingProductCode(MsiProductInfo product, IntPtr window, out bool canceled)
        {
            canceled = false;
            string packagePath;
            using (RegistryKey key = MsiInterop.OpenProduct(product.MsiProductCode, false))
            {
                if (key == null)
                {
                    throw new MsiException(MsiInterop.ERROR_UNKNOWN_PRODUCT, string.Format("Product {0} is not installed", product.MsiProductCode));
                }
                packagePath = key.GetValue("PackagePath") as string;
            }
            Install(packagePath, product.MsiProductName, product.MsiProductCode, product.CommandLineArgs, true);
        }

        public void UnInstallProduct(string productCode, IntPtr window, out bool canceled)
        {
            canceled = false;
            MsiInterop.RemoveProduct(productCode, Report);
        }

        private void Report(string description, int percent, InstallProgressChangedEventArgs.ProgressDirection direction)
        {
            Log(description, false);
            EventHandler<MsiProgressChangedEventArgs> handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, MsiProgressChangedEventArgs.GetStaticProgressChangedEventArgs(description, direction, percent, TimeSpan.Zero, false));
            }
        }

        /// <summary>
        /// Copies the package's files to their targets and records the product; on an error the files
        /// copied so far are removed again and the MSI error code is thrown.
        /// </summary>
        private void Install(string packagePath, string name, string productCode, List<string> commandLineArgs, bool repair)
        {
            Log(string.Format("{0} {1} ({2}) from {3}", repair ? "Reinstalling" : "Installing", name, productCode, packagePath), true);
            XmlDocument package = MsiInterop.OpenPackage(packagePath);
            string version = package.DocumentElement.GetAttribute("Version");
            using (RegistryKey key = MsiInterop.OpenProduct(productCode, false))
            {
                if (key != null && !repair && (key.GetValue("Version") as string) != version)
                {
                    throw MsiInterop.Fail(MsiInterop.ERROR_PRODUCT_VERSION, string.Format("Another version of {0} is already installed", productCode));
                }
            }

            Dictionary<string, string> properties = MsiInterop.ParseProperties(commandLineArgs);
            XmlNodeList files = package.DocumentElement.SelectNodes("File");
            List<string> written = new List<string>();
            string packageDir = Path.GetDirectoryName(Path.GetFullPath(packagePath));
            for (int i = 0; i < files.Count; i++)
            {
                XmlElement file = (XmlElement)files[i];
                string source = Path.Combine(packageDir, MsiInterop.LocalPath(file.GetAttribute("Source")));
                string target = MsiInterop.LocalPath(MsiInterop.Expand(file.GetAttribute("Target"), properties));
                byte[] content;
                try
                {
                    content = File.ReadAllBytes(source);
                }
                catch (Exception e)
                {
                    // Rolling back here only deletes the files written so far, so a file that
                    // existed at one of the targets before is removed rather than put back;
                    // Windows Installer's rollback restores files it overwrote.
                    MsiInterop.DeleteFiles(written);
                    throw MsiInterop.Fail(MsiInterop.ERROR_SOURCE_NOT_FOUND, string.Format("Source file not found: {0} ({1})", source, e.Message));
                }
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.WriteAllBytes(target, content);
                    written.Add(target);
                }
                catch (Exception e)
                {
                    MsiInterop.DeleteFiles(written);
                    throw MsiInterop.Fail(MsiInterop.ERROR_WRITING_FILE, string.Format("Error writing to file: {0} ({1})", target, e.Message));
                }
                Report(string.Format("Copying new files: {0}", Path.GetFileName(target)), (i + 1) * 100 / (files.Count + 1), InstallProgressChangedEventArgs.ProgressDirection.Forward);
            }

            string location;
            if (!properties.TryGetValue("INSTALLDIR", out location))
            {
                location = written.Count > 0 ? Path.GetDirectoryName(written[0]) : "";
            }
            using (RegistryKey key = MsiInterop.OpenProduct(productCode, true))
            {
                key.SetValue("ProductName", name);
                key.SetValue("Version", version);
                key.SetValue("InstallLocation", MsiInterop.LocalPath(location));
                key.SetValue("PackagePath", Path.GetFullPath(packagePath));
                key.SetValue("Files", written.ToArray(), RegistryValueKind.MultiString);
            }
            Log(string.Format("Installed {0} ({1}) version {2}", name, productCode, version), true);
            Report("Installation completed", 100, InstallProgressChangedEventArgs.ProgressDirection.Forward);
        }
    }

    /// <summary>
    /// The msi.dll functions called directly, and what msiexec.exe does with its command line.
    /// </summary>
    public static class MsiInterop
    {
        public const uint ERROR_SUCCESS = 0;
        public const uint ERROR_SOURCE_NOT_FOUND = 1308;
        public const uint ERROR_WRITING_FILE = 1310;
        public const uint ERROR_UNKNOWN_PRODUCT = 1605;
        public const uint ERROR_INSTALL_PACKAGE_OPEN_FAILED = 1619;
        public const uint ERROR_INSTALL_PACKAGE_INVALID = 1620;
        public const uint ERROR_INVALID_COMMAND_LINE = 1639;
        public const uint ERROR_PRODUCT_VERSION = 1638;

        private const string ProductsKey = @"SOFTWARE\WindowsInstallerStandIn\Products";

        private static MsiInstallUILevel s_uiLevel = MsiInstallUILevel.Default;

        /// <summary>
        /// The Windows Installer version this stand-in behaves as.
        /// </summary>
        public static readonly Version InstallerVersion = new Version(5, 0);

        public enum MsiInstallUILevel
        {
            NoChange = 0,
            Default = 1,
            None = 2
        }

        public enum MsiInstallLevel
        {
            INSTALLLEVEL_DEFAULT = 0
        }

        public enum MsiInstallState
        {
            INSTALLSTATE_ABSENT = 2
        }

        /// <summary>
        /// The window reference is ignored here and no UI is ever shown, only the level is stored
        /// and the previous one returned; msi.dll's MsiSetInternalUI also uses this reference to
        /// set the owner window of its dialogs and to hand back the previous owner.
        /// </summary>
        public static MsiInstallUILevel MsiSetInternalUI(MsiInstallUILevel level, ref IntPtr window)
        {
            MsiInstallUILevel previous = s_uiLevel;
            if (level != MsiInstallUILevel.NoChange)
            {
                s_uiLevel = level;
            }
            return previous;
        }

        /// <summary>
        /// INSTALLSTATE_ABSENT (the one state asked for) removes the product.
        /// </summary>
        public static uint MsiConfigureProduct(string productCode, MsiInstallLevel level, MsiInstallState state)
        {
            // Level and state are ignored, so every call removes the product, unlike msi.dll's
            // MsiConfigureProduct, which installs, advertises or removes according to the state
            // passed. A product with no record gives 1605 through the caught MsiException, as in
            // msi.dll.
            try
            {
                RemoveProduct(productCode, null);
                return ERROR_SUCCESS;
            }
            catch (MsiException e)
            {
                return e.ErrorCode;
            }
        }

        /// <summary>
        /// Adds a folder to the places the product's package is looked for.
        /// </summary>
        public static uint MsiSourceListAddSource(string productCode, string userName, uint reserved, string source)
        {
            // userName and reserved are ignored, and the folder is only stored under SourceList:
            // nothing in this stub reads that list back, since installs take the package from
            // MsiPackagePath or from the recorded PackagePath.
            using (RegistryKey key = OpenProduct(productCode, false))
            {
                if (key == null)
                {
                    return ERROR_UNKNOWN_PRODUCT;
                }
            }
            using (RegistryKey key = OpenProduct(productCode, true))
            {
                List<string> sources = new List<string>((key.GetValue("SourceList") as string[]) ?? new string[0]);
                if (!sources.Contains(source))
                {
                    sources.Add(source);
                }
                key.SetValue("SourceList", sources.ToArray(), RegistryValueKind.MultiString);
            }
            return ERROR_SUCCESS;
        }

        /// <summary>
        /// What msiexec.exe does with a command line: /regserver and /unregserver (no service to register
        /// here), /x product-code-or-package to remove a product. Returns msiexec's exit code.
        /// </summary>
        public static int MsiExec(string commandLine)
        {
            MatchCollection tokens = Regex.Matches(commandLine ?? "", "\"([^\"]*)\"|(\\S+)");
            List<string> args = new List<string>();
            foreach (Match m in tokens)
            {
                args.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            }
            // /regserver and /unregserver succeed without registering anything, and every other
            // command line without a usable /x, such as /i or /f, gives 1639 here, while
            // msiexec.exe carries them out.
            if (args.Count == 1 && (args[0].Equals("/regserver", StringComparison.OrdinalIgnoreCase) || args[0].Equals("/unregserver", StringComparison.OrdinalIgnoreCase)))
            {
                return (int)ERROR_SUCCESS;
            }
            int index = args.FindIndex(a => a.Equals("/x", StringComparison.OrdinalIgnoreCase));
            if (index < 0 || index + 1 >= args.Count)
            {
                return (int)ERROR_INVALID_COMMAND_LINE;
            }
            string product = args[index + 1];
            // A package argument is matched by file name against the recorded PackagePath values,
            // and the first product whose package has that name is removed; the package file need
            // not exist, whereas msiexec.exe opens the package to read its product code.
            if (!product.StartsWith("{"))
            {
                product = FindProductByPackage(product);
                if (product == null)
                {
                    return (int)ERROR_UNKNOWN_PRODUCT;
                }
            }
            return (int)MsiConfigureProduct(product, MsiInstallLevel.INSTALLLEVEL_DEFAULT, MsiInstallState.INSTALLSTATE_ABSENT);
        }

        private static string FindProductByPackage(string packagePath)
        {
            using (RegistryKey products = Registry.LocalMachine.OpenSubKey(ProductsKey))
            {
                if (products != null)
                {
                    foreach (string code in products.GetSubKeyNames())
                    {
                        using (RegistryKey key = products.OpenSubKey(code))
                        {
                            string recorded = key.GetValue("PackagePath") as string;
                            if (recorded != null && string.Equals(Path.GetFileName(recorded), Path.GetFileName(LocalPath(packagePath)), StringComparison.OrdinalIgnoreCase))
                            {
                                return code;
                            }
                        }
                    }
                }
            }
            return null;
        }

        internal static RegistryKey OpenProduct(string productCode, bool create)
        {
            string path = ProductsKey + @"\" + (productCode ?? "").ToUpperInvariant();
            return create ? Registry.LocalMachine.CreateSubKey(path) : Registry.LocalMachine.OpenSubKey(path);
        }

        /// <summary>
        /// Deletes the product's files, the folders they leave empty, and its record.
        /// </summary>
        internal static void RemoveProduct(string productCode, Action<string, int, InstallProgressChangedEventArgs.ProgressDirection> report)
        {
            string[] files;
            using (RegistryKey key = OpenProduct(productCode, false))
            {
                if (key == null)
                {
                    throw Fail(ERROR_UNKNOWN_PRODUCT, string.Format("Product {0} is not installed", productCode));
                }
                files = (key.GetValue("Files") as string[]) ?? new string[0];
            }
            MsiHelper.Log(string.Format("Removing {0}", productCode), true);
            for (int i = 0; i < files.Length; i++)
            {
                DeleteFiles(new List<string> { files[i] });
                if (report != null)
                {
                    report(string.Format("Removing files: {0}", Path.GetFileName(files[i])), (i + 1) * 100 / (files.Length + 1), InstallProgressChangedEventArgs.ProgressDirection.Backward);
                }
            }
            Registry.LocalMachine.DeleteSubKeyTree(ProductsKey + @"\" + productCode.ToUpperInvariant(), false);
            MsiHelper.Log(string.Format("Removed {0}", productCode), true);
            if (report != null)
            {
                report("Removal completed", 100, InstallProgressChangedEventArgs.ProgressDirection.Backward);
            }
        }

        internal static void DeleteFiles(List<string> files)
        {
            foreach (string file in files)
            {
                if (File.Exists(file))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }
                string dir = Path.GetDirectoryName(file);
                // Every parent folder left empty is deleted, walking up until a folder holds
                // something, including folders that were empty before the install; Windows
                // Installer removes only folders that belong to the package. For example, deleting
                // C:\A\B\f.txt where B and A become empty removes B, then A, and stops at C:\.
                while (!string.IsNullOrEmpty(dir) && Directory.Exists(dir) && Directory.GetFileSystemEntries(dir).Length == 0)
                {
                    Directory.Delete(dir);
                    dir = Path.GetDirectoryName(dir);
                }
            }
        }

        internal static XmlDocument OpenPackage(string packagePath)
        {
            if (!File.Exists(packagePath))
            {
                throw Fail(ERROR_INSTALL_PACKAGE_OPEN_FAILED, string.Format("This installation package could not be opened: {0}", packagePath));
            }
            XmlDocument package = new XmlDocument();
            package.XmlResolver = null;
            try
            {
                package.Load(packagePath);
            }
            catch (Exception e)
            {
                throw Fail(ERROR_INSTALL_PACKAGE_INVALID, string.Format("{0} is not a valid installation package: {1}", packagePath, e.Message));
            }
            if (package.DocumentElement.Name != "Package")
            {
                throw Fail(ERROR_INSTALL_PACKAGE_INVALID, string.Format("{0} is not a valid installation package", packagePath));
            }
            return package;
        }

        internal static MsiException Fail(uint code, string message)
        {
            MsiHelper.Log(string.Format("Error {0}: {1}", code, message), true);
            return new MsiException(code, message);
        }

        /// <summary>
        /// NAME="value" and NAME=value items of an MSI command line.
        /// </summary>
        internal static Dictionary<string, string> ParseProperties(List<string> commandLineArgs)
        {
            // Property names match case-insensitively here, so installdir="x" sets INSTALLDIR;
            // Windows Installer property names are case-sensitive.
            Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string item in commandLineArgs)
            {
                foreach (Match m in Regex.Matches(item, "([A-Za-z_][A-Za-z0-9_.]*)=(?:\"([^\"]*)\"|(\\S*))"))
                {
                    properties[m.Groups[1].Value] = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
                }
            }
            return properties;
        }

        internal static string Expand(string text, Dictionary<string, string> properties)
        {
            return Regex.Replace(text, @"\[([A-Za-z_][A-Za-z0-9_.]*)\]", m =>
            {
                string value;
                // A [NAME] with no property value stays in the path as written, e.g.
                // "[TARGETDIR]app.exe" with no TARGETDIR stays unchanged; Windows Installer
                // formatted text replaces an undefined property with an empty string.
                return properties.TryGetValue(m.Groups[1].Value, out value) ? value : m.Value;
            });
        }

        /// <summary>
        /// Windows paths work here: backslashes become the system's separator.
        /// </summary>
        internal static string LocalPath(string path)
        {
            return (path ?? "").Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
