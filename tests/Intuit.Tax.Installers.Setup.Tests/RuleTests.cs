/*
 * Tests parts of the installer in-process: GetOpt switch parsing, the modes that ApplicationUtils
 * derives from a command line, reading and saving a product configuration, registry round trips,
 * and the built-in lookup tables. Installer.CommandLine sets up the static command-line state of
 * ApplicationUtils, so each configuration test parses an empty command line first. Configuration
 * tests work on a fresh signed copy of the sample config from Installer.NewProduct. Any change to
 * that copy is made before signing, so only the change under test can fail validation.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using Xunit;

namespace Intuit.Tax.Installers.Setup.Tests
{
    public class CommandLineTests
    {
        [Fact]
        public void SwitchesAndTheirValues()
        {
            // "/s=m" carries its value in the same token, and "/c" takes its value from the next
            // token. "-e==1603" shows that a dash prefix also works and that only the first '='
            // separates, which leaves "=1603" as the value. "/x" is declared with "x=?" but is
            // given no value.
            GetOpt opt = new GetOpt(new[] { "setup.exe", "/s=m", "/c", "/tmp/media/config.xml", "/u", "-e==1603", "/x" });
            // "a" is declared but never passed, so it is not defined after parsing.
            opt.SetOpts(new[] { "a?", "s=?", "u?", "t?", "c=?", "l?", "n?", "p?", "r?", "f?", "x=?", "e=?" });
            opt.Parse();

            Assert.Equal("m", opt.GetOptionArg("s"));
            Assert.Equal("/tmp/media/config.xml", opt.GetOptionArg("c"));
            Assert.True(opt.IsDefined("u"));
            Assert.False(opt.HasArgument("u"));
            Assert.Equal("=1603", opt.GetOptionArg("e"));
            Assert.True(opt.IsDefined("x"));
            Assert.False(opt.HasArgument("x"));
            Assert.False(opt.IsDefined("a"));
        }

        [Fact]
        public void UnknownSwitchIsRefused()
        {
            GetOpt opt = new GetOpt(new[] { "setup.exe", "/q" });
            opt.SetOpts(new[] { "s=?", "u?" });

            // "/q" is not in the declared list, so Parse refuses it with InstallerException.
            Assert.Throws<InstallerException>(() => opt.Parse());
        }

        [Fact]
        public void ModesFollowTheSwitches()
        {
            // Silent switch "/s=s" together with "/u" gives command-line mode with update type
            // AskFirst and no install mode, and "/c" overrides the config path.
            Installer.CommandLine("/s=s", "/u", "/c", "/media/config.xml");

            Assert.True(ApplicationUtils.isCommandLineMode());
            Assert.Equal(ApplicationUtils.UPDATE_TYPE.AskFirst, ApplicationUtils.UpdateType);
            Assert.False(ApplicationUtils.isInstallMode());
            Assert.Equal("/media/config.xml", ApplicationUtils.getConfigFilePath("config.xml"));

            // With no switches, the program is in install mode and the config is found beside the
            // executable, which the test setup places in Installer.Folder.
            Installer.CommandLine();

            Assert.True(ApplicationUtils.isInstallMode());
            Assert.Equal(Path.Combine(Installer.Folder, "config.xml"), ApplicationUtils.getConfigFilePath("config.xml"));
        }
    }

    public class ConfigurationTests
    {
        /// <summary>
        /// Parsing an empty command line first clears switches left in the static state of
        /// ApplicationUtils by an earlier test.
        /// </summary>
        private static InstallRuntimeDataSource Read(Product product)
        {
            Installer.CommandLine();
            return new InstallRuntimeDataSource(product.Config);
        }

        [Fact]
        public void ReadsTheSampleConfiguration()
        {
            Product product = Installer.NewProduct();
            InstallRuntimeDataSource data = Read(product);

            // Both checks are static flags set while the configuration is read, so they show only
            // the most recent read.
            Assert.True(InstallRuntimeDataSource.InstallInventoryValidated);
            Assert.True(InstallRuntimeDataSource.MSIChecksumValidationSucceeded);
            Assert.Equal("Sample Tax Deluxe 2015", data.getInstallVariableForKey<InstallVariable>("SKUName").Value);
            Assert.Equal("PER", data.getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS").ToString());
            Assert.Equal("0", data.getInstallVariableForKey<RuntimeVariable>("ADDFEATURE").Value);

            List<MsiPackageVariable> packages = data.getVariablesOfType<MsiPackageVariable>();
            // Sorting by InstallOrder makes the assertion independent of the order in which
            // getVariablesOfType returns packages.
            packages.Sort((x, y) => x.InstallOrder.CompareTo(y.InstallOrder));
            Assert.Equal(new[] { "program.msi", "engine.msi", "forms.msi" }, packages.ConvertAll(p => p.Name));
            Assert.True(packages[0].ShowInAddRemove);
            // Backslashes are turned into forward slashes so the path can be compared on systems
            // that use '/'.
            Assert.Equal(Path.Combine(Installer.Folder, "Packages", "program.msi"), packages[0].MsiPackagePath.Replace('\\', '/'));

            InstallerScreenVariable welcome = (InstallerScreenVariable)data.getInstallVariableForKey<InstallerScreenVariable>("WelcomeScreen");
            Assert.Equal("DestinationFolder", welcome.Next);

            IniVariable pref = (IniVariable)data.getInstallVariableForKey<IniVariable>("ConnectionPref");
            Assert.Equal("perwin.ini", pref.IniFile);
            Assert.Equal("Updates", pref.Section);
        }

        [Fact]
        public void PlaceholdersAreExpanded()
        {
            Product product = Installer.NewProduct();
            InstallRuntimeDataSource data = Read(product);

            // Placeholders in registry and INI values are expanded only by these calls; without
            // them, the raw template text would stay.
            data.normalizeVariableValuesOfType<RegistryVariable>();
            data.normalizeVariableValuesOfType<IniVariable>();

            RegistryVariable uninstall = (RegistryVariable)data.getInstallVariableForKey<RegistryVariable>("UninstallString");
            // The uninstall string is built from the INSTALLDIR that NewProduct set, and the
            // template keeps its Windows backslashes.
            Assert.Equal(product.InstallDir + @"\Setup\setup.exe /u /a", uninstall.Value);
            Assert.Equal(RegistryValueKind.String, uninstall.RegistryKind);
            Assert.Equal(product.InstallDir + @"\bin", data.getInstallVariableForKey<IniVariable>("ProgramDir").Value);
            // The unmodified sample, which has no INSTALLDIR override, comes out as tmp\SampleTax
            // under the root of the temp folder's drive.
            Assert.Equal(Path.GetPathRoot(Path.GetTempPath()) + @"tmp\SampleTax",
                new InstallRuntimeDataSource(Path.Combine(Installer.Folder, "config.xml")).getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value);
        }

        [Fact]
        public void IniEntriesOfTwoFilesStayApartAndAreSavedPastAComment()
        {
            // The comment becomes the first child of the first INI file. That file, comment
            // included, is then deep-cloned and renamed other.ini, so both files hold the same
            // keys.
            Product product = Installer.NewProduct(change: config =>
            {
                XmlNode iniFiles = config.SelectSingleNode("//INIFiles");
                iniFiles.FirstChild.PrependChild(config.CreateComment("paths and updates"));
                ((XmlElement)iniFiles.AppendChild(iniFiles.FirstChild.CloneNode(true))).SetAttribute("name", "other.ini");
            });
            InstallRuntimeDataSource data = Read(product);

            // Only the entry of other.ini changes to "2"; the entry with the same key in
            // perwin.ini must stay "0".
            data.setInstallVariableForKey("ConnectionPref", new IniVariable("ConnectionPref", "2", "other.ini", "Updates"));
            string saved = Path.Combine(product.Folder, "saved.xml");
            data.saveConfigurationXmlFile(saved);

            // Four INI variables means the two files are read as separate entries (two keys each)
            // rather than merged by key.
            Assert.Equal(4, data.getVariablesOfType<IniVariable>().Count);
            XmlDocument config = new XmlDocument();
            config.Load(saved);
            Assert.Equal("0", config.SelectSingleNode("//INIFile[@name='perwin.ini']/FileEntry[Key='ConnectionPref']/Value").InnerText);
            Assert.Equal("2", config.SelectSingleNode("//INIFile[@name='other.ini']/FileEntry[Key='ConnectionPref']/Value").InnerText);
        }

        [Fact]
        public void ChangedPackageFailsItsChecksum()
        {
            // NewProduct signs after applying the change, so the signature still matches the
            // altered config and only the package checksum is wrong.
            Product product = Installer.NewProduct(change: config =>
                ((XmlElement)config.SelectSingleNode("//MSIPackage[@name='engine.msi']")).SetAttribute("Checksum", "0123456789abcdef0123456789abcdef"));

            Read(product);

            Assert.True(InstallRuntimeDataSource.InstallInventoryValidated);
            // The inventory still validates while the MSI checksum check fails, which shows the
            // two checks are separate.
            Assert.False(InstallRuntimeDataSource.MSIChecksumValidationSucceeded);
        }

        [Fact]
        public void ConfigurationThatIsNoProductIsRefused()
        {
            Product product = Installer.NewProduct();
            // Overwriting after signing leaves a file whose root is not a product configuration,
            // so the constructor throws InstallerException.
            File.WriteAllText(product.Config, "<Other />");

            Assert.Throws<InstallerException>(() => Read(product));
        }
    }

    public class RegistryVariableTests
    {
        [Fact]
        public void RoundTrip()
        {
            // The key path is given without SOFTWARE, while GetValue below takes the full path.
            // The double 7.0 is stored as a DWord and reads back as "7".
            RegistryVariable count = new RegistryVariable("HKLM", @"SampleTaxTest\RoundTrip", "Count", RegistryValueKind.DWord, 7.0);

            count.SaveToRegistry();

            Assert.True(RegistryVariable.RegistryExists(@"SampleTaxTest\RoundTrip"));
            Assert.Equal("7", RegistryVariable.GetValue(@"SOFTWARE\SampleTaxTest\RoundTrip", "Count"));
            // Subkey names are compared in lower case, so the check does not depend on how the
            // name is cased in storage.
            Assert.Contains("roundtrip", System.Array.ConvertAll(RegistryVariable.GetSubKeys(@"SOFTWARE\SampleTaxTest"), k => k.ToLowerInvariant()));

            count.RemoveFromRegistry();

            Assert.False(RegistryVariable.RegistryExists(@"SampleTaxTest\RoundTrip"));
            // Reading a removed key throws InstallerException instead of returning nothing.
            Assert.Throws<InstallerException>(() => RegistryVariable.GetValue(@"SOFTWARE\SampleTaxTest\RoundTrip", "Count"));
        }
    }

    public class LookupTests
    {
        [Fact]
        public void StateFormSetsMapToComponents()
        {
            string component, displayName, fsid;

            // The 2014 form set maps to component walcbpm, and that component maps back to the
            // 2015 FSID. The 2013 set has no mapping at all.
            Assert.True(eStoreMapping.TryGetComponentName("S2014ALCORP", out component));
            Assert.Equal("walcbpm", component);
            Assert.True(eStoreMapping.TryGetDisplayNameFromComponent("walcbpm", out displayName));
            Assert.Equal("Alabama Corporation", displayName);
            Assert.True(eStoreMapping.TryGetFSIDFromComponentName("walcbpm", out fsid));
            Assert.Equal("S2015ALCORP", fsid);
            Assert.False(eStoreMapping.TryGetComponentName("S2013ALCORP", out component));
            Assert.False(eStoreMapping.TryGetFSIDFromComponentName("nothing", out fsid));
            // A failed FSID lookup sets the out value to "", not null.
            Assert.Equal("", fsid);
        }

        [Fact]
        public void ErrorCodesGiveTheirMessages()
        {
            InstallationErrorsController errors = InstallationErrorsController.ControllerInstance;

            Assert.Equal("Error writing to file", errors.GetErrorObjectForCode(1310).ErrorDescription);
            Assert.True(errors.IsErrorCodeDefined(1310));
            // An unknown code gets a fallback error that keeps the requested code (4242), a
            // generic description and the FAQ link, while IsErrorCodeDefined still reports false.
            InstallationError unknown = errors.GetErrorObjectForCode(4242);
            Assert.Equal(4242u, unknown.ErrorCode);
            Assert.Equal("Unexpected error", unknown.ErrorDescription);
            Assert.Equal(InstallationErrorsController.FAQ_UNEXPECTED_ERROR_URL, unknown.ErrorSolutionURL);
            Assert.False(errors.IsErrorCodeDefined(4242));
            // The graceful-exit list is separate from the defined codes: 1618 is on it and 1603 is
            // not.
            Assert.True(errors.IsErrorCodeDefinedInGracefulExitList(1618));
            Assert.False(errors.IsErrorCodeDefinedInGracefulExitList(1603));
        }
    }
}
