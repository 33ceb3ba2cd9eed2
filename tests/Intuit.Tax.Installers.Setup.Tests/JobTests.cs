/*
 * Each test copies a sample product into a folder of its own with Installer.NewProduct, runs the
 * setup program as a child process with Installer.Run and some switches, then checks the installed
 * files, the cache folder and the Mono registry files that RegistryValues reads. Later runs on the
 * same product see the registry and files the earlier runs left. The assembly attribute runs the
 * tests one at a time, so the fixed lock file held by one test never meets another test's run.
 */
using System.IO;
using System.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Intuit.Tax.Installers.Setup.Tests
{
    /// <summary>
    /// The installer's jobs, each run as the program on a copy of the sample product.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The key ProductsKey + ProgramCode is where the checks find the install folder;
        /// RegistryValues lowercases the path and turns each backslash into a folder level.
        /// </summary>
        private const string ProgramCode = "{6d2c0a11-3b5e-4c1f-9a21-0f5e2b7c1001}";
        private const string ProductsKey = @"SOFTWARE\WindowsInstallerStandIn\Products\";

        [Fact]
        public void SilentInstallThenUninstall()
        {
            Product product = Installer.NewProduct();

            // Run adds /c with the product's config after these switches, so every run uses the
            // copied and re-signed config.
            Installer.Run(product, "/s");

            Assert.True(File.Exists(product.Installed(@"bin/SkinnableUX.xml")));
            Assert.True(File.Exists(product.Installed(@"32bit/engine.dat")));
            Assert.True(File.Exists(product.Installed(@"Forms/forms.dat")));
            Assert.Contains("ConnectionPref=0", File.ReadAllText(product.Installed(@"bin/perwin.ini")));
            Assert.Contains(product.InstallDir, Installer.RegistryValues(product, @"SOFTWARE\SampleTax\TY15"));
            Assert.Contains("setup.exe /u /a", Installer.RegistryValues(product, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Sample Tax 2015"));
            Assert.Contains(product.InstallDir, Installer.RegistryValues(product, ProductsKey + ProgramCode));
            // This file lies under the product folder because Run sets HOME to that folder.
            Assert.Contains("com.example.sampletax.2015", File.ReadAllText(Path.Combine(product.Folder, ".local/share/Intuit/Delivery/registrations.xml")));

            Installer.Run(product, "/u", "/s");

            Assert.False(Directory.Exists(product.Installed("32bit")));
            Assert.False(File.Exists(product.Installed(@"bin/SkinnableUX.xml")));
            // An empty string means the key's values.xml no longer exists, since RegistryValues
            // returns "" for a missing file.
            Assert.Equal("", Installer.RegistryValues(product, ProductsKey + ProgramCode));
            Assert.Equal("", Installer.RegistryValues(product, @"SOFTWARE\SampleTax\TY15"));
            Assert.Equal("", Installer.RegistryValues(product, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Sample Tax 2015"));
        }

        [Fact]
        public void FailingPackageUndoesTheInstall()
        {
            // This sample makes a package fail; the checks expect files and keys from the other
            // packages to be gone as well.
            Product product = Installer.NewProduct("config-failing.xml");

            Installer.Run(product, "/s");

            Assert.False(File.Exists(product.Installed(@"32bit/engine.dat")));
            Assert.False(File.Exists(product.Installed(@"bin/SkinnableUX.xml")));
            Assert.Equal("", Installer.RegistryValues(product, ProductsKey + ProgramCode));
            Assert.Equal("", Installer.RegistryValues(product, @"SOFTWARE\SampleTax\TY15"));
        }

        [Fact]
        public void AlteredConfigIsRefused()
        {
            Product product = Installer.NewProduct();
            XmlDocument config = new XmlDocument();
            // Whitespace is kept so that saving changes only this one attribute relative to the
            // signed file.
            config.PreserveWhitespace = true;
            config.Load(product.Config);
            ((XmlElement)config.SelectSingleNode("//MSIProperty[@name='TTAPPHOME']")).SetAttribute("value", "Elsewhere");
            config.Save(product.Config);

            string output = Installer.Run(product, "/s");

            Assert.Contains("setup files are missing or damaged", output);
            // Refusal happens before anything is installed, so the install folder is never
            // created.
            Assert.False(Directory.Exists(product.InstallDir));
        }

        [Fact]
        public void SecondCopyDoesNotInstall()
        {
            Product product = Installer.NewProduct();
            // Holding a lock on the first byte of this fixed file stands for a copy that is
            // already running; Run is called inside the using block so the lock lasts for the
            // whole run.
            string lockFile = Path.Combine(Path.GetTempPath(), "{42A9896B-475F-42e1-9AC3-55AD5C4AFBF5}.lock");
            using (FileStream firstCopy = new FileStream(lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                firstCopy.Lock(0, 1);

                Installer.Run(product, "/s");
            }

            Assert.False(Directory.Exists(product.InstallDir));
        }

        [Fact]
        public void ReCacheCopiesThePackagesOnly()
        {
            Product product = Installer.NewProduct();

            Installer.Run(product, "/r");

            // GetFiles gives no set order, so the names are sorted ordinally before being
            // compared.
            Assert.Equal(new[] { "engine.msi", "forms.msi", "program.msi" },
                System.Array.ConvertAll(Directory.GetFiles(Path.Combine(product.Folder, "cache")), f => Path.GetFileName(f)).OrderBy());
            Assert.False(Directory.Exists(product.InstallDir));
        }

        [Fact]
        public void FlushReinstallsAnInstalledProduct()
        {
            Product product = Installer.NewProduct();
            Installer.Run(product, "/s");
            // Removing one installed file gives the flush something it must put back.
            File.Delete(product.Installed(@"32bit/engine.dat"));

            Installer.Run(product, "/f", "/s");

            Assert.True(File.Exists(product.Installed(@"32bit/engine.dat")));
            Assert.Contains(product.InstallDir, Installer.RegistryValues(product, ProductsKey + ProgramCode));
        }
    }

    /// <summary>
    /// The array is sorted in place and the same array is returned; ordinal comparison keeps the
    /// order independent of the culture.
    /// </summary>
    internal static class Sorting
    {
        public static string[] OrderBy(this string[] items)
        {
            System.Array.Sort(items, System.StringComparer.Ordinal);
            return items;
        }
    }
}
