using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using Intuit.Tax.Installers.Mediator;

namespace Intuit.Tax.Installers.Setup.Tests
{
    /// <summary>
    /// The installer as the tests run it: ApplicationUtils answers for the program beside the tests (whose
    /// folder holds the sample packages), the registry is a folder of the test's own, and each run of the
    /// program is a child process (silent mode ends by killing its process).
    /// </summary>
    internal static class Installer
    {
        public static readonly string Folder = Path.GetDirectoryName(typeof(Installer).Assembly.Location);
        public static readonly string Exe = Path.Combine(Folder, "Intuit.Tax.Installers.Setup.exe");
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "InstallerTests-" + Process.GetCurrentProcess().Id);

        static Installer()
        {
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            ApplicationUtilsMediator.CommandMediator.Subscribe(ApplicationUtilsCommands.GetCommandLine, (s, e) => new[] { Exe });
            ApplicationUtilsMediator.CommandMediator.Subscribe(ApplicationUtilsCommands.GetExecutablePath, (s, e) => Exe);
        }

        /// <summary>
        /// Makes ApplicationUtils parse this command line (argv[0] is the program).
        /// </summary>
        public static void CommandLine(params string[] args)
        {
            string[] argv = new string[args.Length + 1];
            argv[0] = Exe;
            args.CopyTo(argv, 1);
            ApplicationUtilsMediator.CommandMediator.Subscribe(ApplicationUtilsCommands.GetCommandLine, (s, e) => argv);
            ApplicationUtils.ParseCommandLine();
        }

        /// <summary>
        /// A copy of a sample config whose product goes into its own folder, signed again with a new key.
        /// </summary>
        public static Product NewProduct(string sampleConfig = "config.xml", Action<XmlDocument> change = null)
        {
            Product product = new Product(Path.Combine(Root, Guid.NewGuid().ToString("N")));
            Directory.CreateDirectory(product.Folder);
            XmlDocument config = new XmlDocument();
            config.Load(Path.Combine(Folder, sampleConfig));
            SetProperty(config, "INSTALLDIR", product.InstallDir);
            SetProperty(config, "TTSRCMSICACHE", Path.Combine(product.Folder, "cache"));
            SetProperty(config, "APPDATA", Path.Combine(product.Folder, "data"));
            if (change != null)
            {
                change(config);
            }
            config.Save(product.Config);
            using (RSA key = new RSACryptoServiceProvider(1024))
            {
                ConfigSigner.Sign(product.Config, key);
            }
            return product;
        }

        private static void SetProperty(XmlDocument config, string name, string value)
        {
            ((XmlElement)config.SelectSingleNode(string.Format("//MSIProperty[@name='{0}']", name))).SetAttribute("value", value);
        }

        /// <summary>
        /// Runs the installer with the product's own registry and home folder; returns what it wrote to the console.
        /// </summary>
        public static string Run(Product product, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" {1} /c \"{2}\"", Exe, string.Join(" ", args), product.Config));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(product.Folder, "registry");
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["HOME"] = product.Folder;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    throw new TimeoutException("The installer did not end: " + output);
                }
                return output;
            }
        }

        /// <summary>
        /// The values Mono keeps for an HKLM key of the product's runs ("" when the key does not exist).
        /// </summary>
        public static string RegistryValues(Product product, string keyPath)
        {
            string file = Path.Combine(Path.Combine(Path.Combine(product.Folder, "registry"), "LocalMachine"), keyPath.ToLowerInvariant().Replace('\\', '/'));
            file = Path.Combine(file, "values.xml");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }
    }

    internal class Product
    {
        public Product(string folder)
        {
            Folder = folder;
        }

        public string Folder { get; private set; }

        public string Config
        {
            get { return Path.Combine(Folder, "config.xml"); }
        }

        public string InstallDir
        {
            get { return Path.Combine(Folder, "SampleTax"); }
        }

        public string Installed(string relativePath)
        {
            return Path.Combine(InstallDir, relativePath);
        }
    }
}
