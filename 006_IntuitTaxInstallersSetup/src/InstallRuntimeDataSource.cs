/*
 * Loads an XML product configuration into an in-memory table of install variables keyed by name,
 * where one key can hold several variables of differing concrete types, and writes that state back
 * out to the registry, INI files and configuration XML. The constructor parses the file, then adds
 * system path variables and substitutes [NAME] placeholders in MSI properties. All reads and
 * writes of the table go through a reentrant lock, so methods can call each other while holding
 * it. While parsing, MSI packages are checked for existence and MD5 checksum, and the outcome is
 * published through static flags shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Win32;
using Intuit.Dalvevik.Esd.Core.Portable.Definitions;
using System.ServiceProcess;
using System.Security.Cryptography;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Install Runtime Data source is an implementation of the the install data dictionary
    /// that has install tme specific information from configuration file.
    /// </summary>

    public class InstallRuntimeDataSource : IInstallerDataDictionary
    {

        /// <summary>
        /// Maps a variable name to every variable stored under it; each list made by
        /// setInstallVariableForKey starts with one entry and entries are only replaced or
        /// appended, so no list in the table is empty.
        /// </summary>
        Dictionary<string, List<InstallVariable>> m_installRuntimeData = null;
        /// <summary>
        /// Path passed to the constructor; saveConfigurationXmlFile copies this file as the base
        /// for the saved config, even when parsing fell back to the cached copy.
        /// </summary>
        string m_origConfigFile = null;
        /// <summary>
        /// These flags are static, so all instances share them; each constructor resets them to
        /// true before parsing, and parseConfigFile only ever lowers them to false.
        /// </summary>
        public static bool InstallInventoryValidated { get; set; }
        public static bool MSIChecksumValidationSucceeded { get; set; }
        public static bool IsNetworkAvailable { get; set; }
        /// <summary>
        /// The default constructor - which parses the config file and intializes
        /// the install variables.
        /// </summary>
        /// <param name="xmlConfigFile"></param>
        public InstallRuntimeDataSource(string xmlConfigFile)
        {
            try
            {
                m_installRuntimeData = new Dictionary<string, List<InstallVariable>>();
                m_origConfigFile = xmlConfigFile;
                // The flags must be reset before parseConfigFile, since parsing may clear them and
                // a previous instance may have left them false.
                InstallInventoryValidated = true;
                MSIChecksumValidationSucceeded = true;
                IsNetworkAvailable = true;
                // Order matters: parsing fills the table first, then initializeInstallVariables
                // adds system paths that replace same-named MSI properties from the config and
                // resolves placeholders against them.
                parseConfigFile(xmlConfigFile);
                initializeInstallVariables();
            }
            catch (Exception e)
            {
                // Any failure, including a missing file, bad XML or an unparseable installorder,
                // is logged and rethrown as InstallerException with the inner exception's message
                // appended.
                string data = String.Format( "Config.xml: Data Source Initialization Failed: {0} ",e.Message);
                if(e.InnerException!=null)
                {
                    data += " Inner exception " + e.InnerException.Message;
                }
                ApplicationUtils.WriteLiteLog(data);
                throw new InstallerException(data, e);
            }
        }

        /// <summary>
        /// Guards m_installRuntimeData. A C# lock is reentrant for the owning thread, which
        /// parseConfigFile and normalizeVariableValuesOfType rely on when they call other locking
        /// methods while already holding it.
        /// </summary>
        private object m_lock = new object();

        /// <summary>
        /// Returns true is the install variable identified by this key is defined and has a value.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool isInstallVariableDefined(string key)
        {
            Trace.WriteLine(String.Format("Data Source: isInstallVariableDefined is called with {0} as argument", key));
            try
            {
                lock (m_lock)
                {
                    // Only the key's presence is checked; since every stored list holds at least
                    // one entry, presence implies a variable exists. A null key makes ContainsKey
                    // throw, which is caught below and reported as not defined.
                    if (m_installRuntimeData.ContainsKey(key))
                    {
                        return true;
                    }
                    Trace.WriteLine(String.Format("Install Variable: {0} is not defined", key));
                    return false;
                }

            }
            catch (ArgumentNullException e)
            {
                ApplicationUtils.WriteLiteLog(String.Format("Exception {0}, key {1} not found", e.Message, key));
                return false;
            }
        }

        /// <summary>
        /// Used to fetch the one and only variable for a given key. This method assumes that each key has only one associated
        /// installer variable and that it is public. - this does not accesses it via reflection or creates an installer 
        /// variable. Please use this private method only if you are confident that the variable being fetched is public.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private InstallVariable getFirstInstallVariableForKey(string key)
        {
            Trace.WriteLine(String.Format("Data Source: getInstallVariableForKey is called with {0} as argument",key));
            try
            {
                lock (m_lock)
                {
                    if (m_installRuntimeData.ContainsKey(key))
                    {
                        // Index 0 is the first variable added under the key, or whichever replaced
                        // it; entries of other types under the same key are ignored.
                        return m_installRuntimeData[key][0];
                    }
                    Trace.WriteLine(String.Format("Install Variable: {0} is not defined", key));
                    return null;
                }
            }
            catch(Exception e)
            {
                // Any exception, not only a null key, is logged and turned into null, so callers
                // cannot tell a failure from an undefined key.
                ApplicationUtils.WriteLiteLog(String.Format("Exception {0}, key {1} not found", e.Message, key));
                return null;
            }
        }

        /// <summary>
        /// Returns install variable for key specified on success and Null otherwise. This version does Not rectify variables so use it only if you need the raw install variable
        /// of a given variable type.
        /// </summary>
        /// <param name="key"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public InstallVariable getInstallVariableForKey<T>(string key) where T : InstallVariable
        {
            Trace.WriteLine(String.Format("Data Source: getInstallVariableForKey is called with {0} as argument", key));
            try
            {
                lock (m_lock)
                {
                    if (m_installRuntimeData.ContainsKey(key))
                    {
                        List<InstallVariable> listVars = m_installRuntimeData[key];
                        foreach (InstallVariable ivar in listVars)
                        {
                            // The is test also accepts subclasses of T, and the first match in
                            // list order wins; a key that is present but has no matching type
                            // yields null, just like a missing key.
                            if (ivar is T)
                            {
                                return ivar;
                            }
                        }
                        return null;
                    }
                    Trace.WriteLine(String.Format("Install Variable: {0} is not defined", key));
                    return null;
                }
            }
            catch (Exception e)
            {
                ApplicationUtils.WriteLiteLog(String.Format("Exception {0}, key {1} not found", e.Message, key));
                return null;
            }
        }
        /// <summary>
        /// Overwrite or set new install variable value for a given key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="var"></param>
        public void setInstallVariableForKey(string key, InstallVariable var)
        {
            // Unlike the getters, this catches nothing, so a null key throws out of ContainsKey to
            // the caller.
            lock (m_lock)
            {
                bool flag;
                if (m_installRuntimeData.ContainsKey(key))
                {
                    flag = false;
                    List<InstallVariable> ivars = m_installRuntimeData[key];
                    IniVariable iniVar = var as IniVariable;
                    // If the list already holds a variable of the same concrete type (for an INI
                    // entry, of the same INI file), that entry is replaced in place. Otherwise
                    // flag ends up true and the new variable is appended. For example, with
                    // [Registry, Ini] and an incoming Ini, the first pass sets flag, and the match
                    // on the second pass clears it again, so only the Ini entry is replaced.
                    foreach (InstallVariable var_ in ivars)
                    {
                        int index = ivars.IndexOf(var_);
                        if (index != -1)
                        {
                            Trace.WriteLine(String.Format("Type is {0}, Type is {1}", var.GetType(), var_.GetType()));
                            // Types must match exactly, so a subclass never replaces its base
                            // type. The cast is reached only when the incoming variable is an
                            // IniVariable of the same type, so var_ is an IniVariable too.
                            if (var.GetType() == var_.GetType() && (iniVar == null || iniVar.IniFile == ((IniVariable)var_).IniFile))
                            {
                                ivars[index] = var;  //Value overwrite
                                flag = false;
                                // The break is required: assigning through the list indexer
                                // changes the list's version, so continuing the foreach would
                                // throw InvalidOperationException on the next step.
                                break;
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                    }
                    // flag starts false and the list is never empty, so it is true here only when
                    // no entry matched.
                    if (flag)
                    {
                        m_installRuntimeData[key].Add(var);  //New variable
                    }
                }
                else
                {
                    // A new key gets a one-entry list, which guarantees that index 0 exists for
                    // getFirstInstallVariableForKey.
                    m_installRuntimeData[key] = new List<InstallVariable>();
                    m_installRuntimeData[key].Add(var);
                }
            }
        }


        /// <summary>
        /// Returns a list of installer variables of the specified type.
        /// </summary>
        public List<T> getVariablesOfType<T>() where T : InstallVariable
        {
            lock (m_lock)
            {
               List<T> lvars = new List<T>();
               Dictionary<string, List<InstallVariable>>.KeyCollection keys = m_installRuntimeData.Keys;
               // Results come in the dictionary's enumeration order, then in list order within
               // each key, not in the order the config declared them.
               foreach (string key in keys)
               {
                   List<InstallVariable> ivarlist = m_installRuntimeData[key];
                   foreach (InstallVariable ivar in ivarlist)
                   {
                       // as T keeps subclasses of T as well; the returned list is new, but it
                       // holds the same objects as the table, so changing a returned variable's
                       // Value changes the stored one.
                       T ivarType = ivar as T;
                       if (ivarType != null)
                       {
                           lvars.Add(ivarType);
                       }
                   }
               }
               return lvars;
          }
        }

        /// <summary>
        /// Private method to parse and parition all the required registry entries, msi info. etc from
        /// the xml configuration file.
        /// </summary>
        /// <param name="xmlConfigFile"></param>
        private void parseConfigFile(string xmlConfigFile)
        {
            lock(m_lock)
            {
                // A null, empty or missing path fails with ArgumentException before any loading;
                // the constructor wraps it.
                if (xmlConfigFile == null || xmlConfigFile.Length == 0)
                {
                    throw new ArgumentException("Invalid Config file is passed to Installer Data Dictionary");
                }
                if (!File.Exists(xmlConfigFile))
                {
                    throw new ArgumentException(String.Format("File {0} does not exist", xmlConfigFile));
                }
                XmlDocument document = new XmlDocument();
                // Clearing the resolver stops the XML loader from fetching external DTDs or
                // entities referenced by the file.
                document.XmlResolver = null;
                try
                {
                    document.Load(xmlConfigFile);
                }
                catch(Exception)
                {
                    // In install mode a load failure is fatal. Otherwise the file at the cached
                    // config path, where cacheConfigFile writes saved configs, is loaded instead,
                    // and if that is missing too the original exception is rethrown.
                    if (ApplicationUtils.isInstallMode())
                    {
                        throw;
                    }
                    string cachedConfigFile = ApplicationUtils.getCachedConfigFilePath();
                    if(!String.IsNullOrEmpty(cachedConfigFile) && File.Exists(cachedConfigFile))
                    {
                        document.Load(cachedConfigFile);
                    } 
                    else
                    {
                        throw;
                    }
                }
                // Records the requested path, even when the document actually came from the cached
                // copy.
                setInstallVariableForKey("INSTALLCONFIGFILE", new RuntimeVariable("INSTALLCONFIGFILE", xmlConfigFile));
                // The root element must be ProductConfiguration; otherwise xmlProduct is null,
                // GetAttribute throws and the constructor reports that initialization failed.
                XmlNode product = document.SelectSingleNode("ProductConfiguration");
                XmlElement xmlProduct = product as XmlElement;
                string skuName = xmlProduct.GetAttribute("name");
                setInstallVariableForKey("SKUName", new InstallVariable("SKUName",skuName));
                XmlNodeList nodesDialog = document.SelectNodes("ProductConfiguration/InstallUISequence/Dialog");
                foreach (XmlNode nDlg in nodesDialog)
                {
                    XmlElement dialog = nDlg as XmlElement;
                    if (dialog != null)
                    {
                        // Each dialog is stored under its name together with the names in its
                        // previous and next attributes.
                        InstallerScreenVariable sv = new InstallerScreenVariable(dialog.GetAttribute("name"), dialog.GetAttribute("previous"), dialog.GetAttribute("next"));
                        setInstallVariableForKey(sv.Name,sv);
                    }
                }
                XmlNodeList nodesRegistry = document.SelectNodes("ProductConfiguration/RegistryEntries/Registry");
                foreach (XmlNode nReg in nodesRegistry)
                {
                    XmlElement reg = nReg as XmlElement;
                    if (reg != null)
                    {
                        string registryValueKind = reg.GetAttribute("Type");
                        RegistryValueKind kind;
                        // The Type attribute is matched case-insensitively, so DWORD and DWord
                        // both give DWord; anything else, including an absent attribute, becomes
                        // Unknown.
                        switch (registryValueKind.ToLower())
                        {
                            case "dword":
                                kind = RegistryValueKind.DWord;
                                break;
                            case "qword":
                                kind = RegistryValueKind.QWord;
                                break;
                            case "string":
                                kind = RegistryValueKind.String;
                                break;
                            default:
                                kind = RegistryValueKind.Unknown;
                                break;

                        }
                        RegistryVariable rvar = new RegistryVariable(reg.GetAttribute("Root"), reg.GetAttribute("Key"), reg.GetAttribute("Name"), kind, reg.GetAttribute("Value"));
                        // Registry variables are keyed by their Name attribute, so two Registry
                        // elements with the same Name keep only the later one, even if their keys
                        // differ.
                        setInstallVariableForKey(rvar.Name, rvar);
                    }
                }
                // Package elements are collected here but processed after the product class is
                // known, since the fallback path needs it.
                XmlNodeList nodesPackages = document.SelectNodes("ProductConfiguration/MSISequence/MSIPackage");
                String productClass = string.Empty;
                bool productClassFound = false;
                // Takes the ProductClass attribute of the first ProductConfiguration node that has
                // one, matching the attribute name case-sensitively; the value stays empty if no
                // node has it. It is used only for the fallback package path below.
                XmlNodeList nodesProducts = document.SelectNodes("ProductConfiguration");
                foreach (XmlNode nodeTemp in nodesProducts)
                {
                    foreach (XmlAttribute attrubuteTemp in nodeTemp.Attributes)
                    {
                        if (attrubuteTemp.Name == "ProductClass")
                        {
                            productClass = attrubuteTemp.Value;
                            productClassFound = true;
                            break;
                        }
                    }
                    if (productClassFound)
                        break;
                }
                
                foreach (XmlNode packageNode in nodesPackages)
                {
                    XmlElement e = packageNode as XmlElement;
                    if (e != null)
                    {
                        string fileName = e.GetAttribute("name");                                               
                        string fullPath = e.GetAttribute("layoutLocation");
                        // A rooted layoutLocation is used as it stands and skips the existence and
                        // checksum checks below.
                        if (Path.IsPathRooted(fullPath))
                        {
                            fullPath = Path.Combine(fullPath, fileName);
                        }
                        else
                        {
                            // Relative layouts resolve under the installer assets directory; e.g.
                            // layoutLocation Core and name a.msi give <assets>\Core\a.msi. A
                            // missing file lowers InstallInventoryValidated, but parsing
                            // continues.
                            fullPath = ApplicationUtils.getInstallerAssetsDirectory() + "\\" + e.GetAttribute("layoutLocation") + "\\" + fileName;
                            if (!File.Exists(fullPath))
                            {
                                InstallInventoryValidated = false;
                                ApplicationUtils.WriteLiteLog("MSI file does not exist: " + fullPath);
                            }

                            string msichecksum = e.GetAttribute("Checksum");
                            // The computed value is lowercase hex MD5 and Equals is
                            // case-sensitive, so the Checksum attribute must be lowercase to
                            // match; a null result (hashing threw) skips the comparison.
                            string productchecksum = CalculateChecksumForMSI(fullPath);
                            if (productchecksum != null && !msichecksum.Equals(productchecksum))
                            {
                                // A defined Download key marks the media as downloaded, in which
                                // case the mismatch only fails validation; otherwise the package
                                // is treated as disc media and a re-download is attempted when a
                                // network is present.
                                bool isFileDownloaded = isInstallVariableDefined("Download");
                                if (isFileDownloaded)
                                {
                                    ApplicationUtils.WriteLiteLog("MSICorruption: MSI file corruption detected in download: " + fullPath);
                                    MSIChecksumValidationSucceeded = false;   
                                }
                                else
                                {
                                 ApplicationUtils.WriteLiteLog("MSICorruption: MSI file corruption detected in CD: " + fullPath);
                                 // Without a network both flags drop to false, so callers can tell
                                 // a connectivity failure from a failed re-download.
                                 if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                                 {
                                     ApplicationUtils.WriteLiteLog("MSICorruption: MSI file could not be downloaded as internet connection is not available: " + fullPath);
                                     IsNetworkAvailable = false;
                                     MSIChecksumValidationSucceeded = false;
                                 }
                                 else
                                 {
                                     string redownloadedMsiPath = null;
                                     // The out parameter carries the replacement file path and is
                                     // read only when the call reports success.
                                     bool downloadCorruptMsi = DownloadCorruptMSI(fullPath, out redownloadedMsiPath);
                                     if (downloadCorruptMsi)
                                     {
                                         // On success the package path points at the re-downloaded
                                         // file for the checks and the variable below.
                                         fullPath = redownloadedMsiPath;
                                     }
                                     else
                                     {
                                         ApplicationUtils.WriteLiteLog("MSICorruption: Download from ESD Failed: " + fullPath);
                                         MSIChecksumValidationSucceeded = false;
                                     }
                                 }
                               }
                            }
                            // If the resolved file still does not exist, the path is rebuilt under
                            // a fixed folder in common program files, with the product class and
                            // layout location as subfolders; no existence check follows.
                            if (!File.Exists(fullPath) && productClass!=null)
                            {
                                fullPath = ApplicationUtils.getCommonProgramFilesPath() + "\\Intuit\\TurboTax\\TY15" + Path.DirectorySeparatorChar + productClass + Path.DirectorySeparatorChar + e.GetAttribute("layoutLocation") + Path.DirectorySeparatorChar + fileName;
                            }
                        }
                        // installorder must parse as an int or the whole constructor fails;
                        // showInAddRemoveList is true only for the exact text Yes. The package is
                        // keyed by its file name.
                        MsiPackageVariable p = new MsiPackageVariable( fileName, fullPath,e.GetAttribute("PRDGUID"),int.Parse(e.GetAttribute("installorder")),e.GetAttribute("showInAddRemoveList") == "Yes" ,e.GetAttribute("version"),e.GetAttribute("description"), e.GetAttribute("commandLineArgs"));
                        setInstallVariableForKey(p.Name, p);
                    }
                    
                }
                // The license path comes from the executable's parent directory, not from the
                // config file.
                InstallVariable licenseAgreementFileLocation = new InstallVariable("LicenseAgreementFile", ApplicationUtils.getExecutableParentDirectory()+"\\Runtime\\license.rtf");
                setInstallVariableForKey(licenseAgreementFileLocation.Name,licenseAgreementFileLocation);
                XmlNodeList nodesMsiProperties = document.SelectNodes("ProductConfiguration/MSIProperties/MSIProperty");
                foreach (XmlNode propNode in nodesMsiProperties)
                {
                    XmlElement prop = propNode as XmlElement;
                    if (prop != null)
                    {
                        // MSI properties from the config are set here and may later be replaced by
                        // the system path variables that initializeInstallVariables sets under the
                        // same name.
                        MsiInstallVariable msiProp = new MsiInstallVariable(prop.GetAttribute("name"),prop.GetAttribute("value"));
                        setInstallVariableForKey(msiProp.Name, msiProp);
                    }
                }
                XmlNodeList nodesRuntimeProperties = document.SelectNodes("ProductConfiguration/RuntimeVariables/RuntimeVariable");

                foreach (XmlNode rtpropNode in nodesRuntimeProperties)
                {
                    XmlElement rtprop = rtpropNode as XmlElement;
                    if (rtprop != null)
                    {
                        // Runtime variables are a separate type, so a RuntimeVariable and an
                        // MsiInstallVariable with the same name coexist under one key.
                        RuntimeVariable rtProp = new RuntimeVariable(rtprop.GetAttribute("name"), rtprop.GetAttribute("value"));
                        setInstallVariableForKey(rtProp.Name, rtProp);
                    }
                }

                // Read from the document element directly; GetAttribute returns an empty string
                // when ProductClass is absent.
                RuntimeVariable productClassVariable = new RuntimeVariable("PRODUCTCLASS", document.DocumentElement.GetAttribute("ProductClass"));
                setInstallVariableForKey(productClassVariable.Name, productClassVariable);

                XmlNodeList nodesIniFiles = document.SelectNodes("ProductConfiguration/INIFiles/INIFile");
                foreach (XmlNode iniNode in nodesIniFiles)
                {
                    XmlElement iniFile = iniNode as XmlElement;
                    String iniFileName = String.Format("{0}", iniFile.GetAttribute("name"));
                    if (iniFile != null)
                    {
                        XmlNodeList iniFileEntriesList = iniNode.SelectNodes("FileEntry");
                        foreach (XmlNode iniFileEntry in iniFileEntriesList)
                        {
                            XmlElement iniEntry = iniFileEntry as XmlElement;
                            if (iniEntry != null)
                            {
                                // Each FileEntry needs Key, Value and Section child elements; if
                                // one is missing the indexer returns null and InnerText throws.
                                String iniFileEntryKey = iniEntry["Key"].InnerText;
                                String iniFileEntryValue = iniEntry["Value"].InnerText;
                                String iniFileEntrySection = iniEntry["Section"].InnerText;
                                Trace.WriteLine(String.Format("INI Entry Key: {0} Value: {1} Section: {2}", iniFileEntryKey, iniFileEntryValue, iniFileEntrySection));
                                // The key is the INI entry Key; entries from different INI files
                                // that share a Key stand side by side under it.
                                IniVariable @var = new IniVariable(iniFileEntryKey, iniFileEntryValue, iniFileName, iniFileEntrySection);
                                setInstallVariableForKey(@var.Name, @var);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Replaces any occurrance of install variable names enccosed in [] with their corresponding string value.
        /// </summary>
        /// <typeparam name="T">any installer variable derived type</typeparam>
        public void normalizeVariableValuesOfType<T>() where T: InstallVariable
        {
            // The list is gathered first under its own lock; the values are then rewritten in
            // place because the list holds the stored objects.
            List<T> typeList = this.getVariablesOfType<T>();
            // Only names made of uppercase ASCII letters match, so [INSTALLDIR] is replaced but
            // [InstallDir] or [DIR_1] is left as written.
            Regex r = new Regex(@"\[[A-Z]+\]"); //This is basically for matching complete words enclosed in []
            lock (m_lock)
            {
                foreach (T varType in typeList)
                {
                    String value = varType.Value.ToString();
                    MatchCollection mcol = r.Matches(value);
                    foreach (Match m in mcol)
                    {
                        string wordMatch = m.ToString();
                        // Strips the brackets, e.g. [WINDIR] gives the key WINDIR; unknown keys
                        // leave the placeholder untouched.
                        string keyname = wordMatch.Substring(1, wordMatch.Length - 2);
                        if (m_installRuntimeData.ContainsKey(keyname))
                        {
                            // Uses the first variable stored under the key, whatever its type.
                            // Matches come from the original text, so placeholders inside
                            // substituted values are not expanded in this pass.
                            value = value.Replace(m.ToString(), getFirstInstallVariableForKey(keyname).Value as string);
                            // Collapses doubled backslashes left by joining, e.g.
                            // [INSTALLDIR]\data with INSTALLDIR = C:\App\ first gives C:\App\\data
                            // and then C:\App\data.
                            value = value.Replace("\\\\", "\\");
                            // Value is written back after each successful replacement, so a
                            // variable with several placeholders ends up with all known ones
                            // replaced.
                            varType.Value = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes all the registry variables - with substituted values - to the registry.
        /// This is a detrimental operation as it could compromise the machinces configuration, 
        /// use this with care. Use case is for installing test case machines or configurations 
        /// that are not likely to be compromised.
        /// </summary>
        public void writeRegistryEntries()
        {
            // Normalizing first turns placeholders such as [PROGRAMSDIR] into real paths before
            // anything is written; this also changes the stored values permanently.
            this.normalizeVariableValuesOfType<RegistryVariable>();
            List<RegistryVariable> rvars = this.getVariablesOfType<RegistryVariable>();
            lock (m_lock)
            {
                foreach (RegistryVariable rvar in rvars)
                {
                    Trace.WriteLine(String.Format("Writing RegistryVariable = {0}", rvar.Name));
                    rvar.SaveToRegistry();
                }
            }
        }

        /// <summary>
        /// Deletey registry entires - such as rollback logic would.
        /// </summary>
        public void deleteRegistryEntries()
        {
            // No normalization happens here, so the stored values are used as they are:
            // substituted only if writeRegistryEntries or another normalization ran first.
            List<RegistryVariable> rvars = this.getVariablesOfType<RegistryVariable>();
            lock (m_lock)
            {
                foreach (RegistryVariable rvar in rvars)
                {
                    Trace.WriteLine(String.Format("Removing RegistryVariable = {0}", rvar.Name));
                    rvar.RemoveFromRegistry();
                }
            }
        }

        /// <summary>
        /// Sets system defined variables such as [WindowsFolder], [ProgramFilesDir] on the registry variables as needed.
        /// </summary>
        private void initializeInstallVariables()
        {
            // These run after parsing, so they replace any MsiInstallVariable of the same name
            // read from the config's MSIProperties.
            setInstallVariableForKey("ROOTDRIVE", new MsiInstallVariable("ROOTDRIVE", ApplicationUtils.getBootVolume()));
            setInstallVariableForKey("WINDIR", new MsiInstallVariable("WINDIR", ApplicationUtils.getSystemFolderPath()));
            setInstallVariableForKey("WINDOWS", new MsiInstallVariable("WINDOWS", ApplicationUtils.GetWindowsDirectory()));
            setInstallVariableForKey("PROGRAMSDIR", new MsiInstallVariable("PROGRAMSDIR", ApplicationUtils.getProgramFilesPath()));
            setInstallVariableForKey("PROGRAMCOMMONFILES", new MsiInstallVariable("PROGRAMCOMMONFILES", ApplicationUtils.getCommonProgramFilesPath()));
            setInstallVariableForKey("ALLUSERSAPPDATA", new MsiInstallVariable("ALLUSERSAPPDATA", ApplicationUtils.getCommonApplicationDataPath()));
            // Resolves placeholders in MSI properties, e.g. a config value [PROGRAMSDIR]\App
            // becomes the Program Files path followed by \App once PROGRAMSDIR is set above.
            this.normalizeVariableValuesOfType<MsiInstallVariable>();
        } 

        /// <summary>
        /// Writes each stored variable's type, name and value to the Trace listeners, showing NOT
        /// SET for a null value; it reads the table without taking the lock.
        /// </summary>
        public void printAllVariablesToConsole()
        {
            Dictionary<String, List<InstallVariable>>.ValueCollection values = m_installRuntimeData.Values;
            foreach (List<InstallVariable> list in values)
            {
                foreach (InstallVariable ivar in list)
                {
                    Trace.WriteLine(String.Format("{0} : {1} = {2}", ivar.GetType().FullName, ivar.Name, ivar.Value == null ? "NOT SET" : ivar.Value.ToString()));
                }
            }
        }

        /// <summary>
        /// Saves the current install variables to the xml config file.
        /// </summary>
        /// <param name="file">Location and name of the xml configuration file.</param>
        public void saveConfigurationXmlFile(string file)
        {
            try
            {
                //Copy the original configuration file to the install directory location before making modifications to it.
                File.Copy(m_origConfigFile, file, true);
                
                // The copy overwrites any existing target and is then edited, so elements this
                // method does not rewrite, such as dialogs and MSI packages, carry over from the
                // original file.
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(file);
                XmlElement elem = document.DocumentElement;
                {
                    // SAVE INI ENTRIES
                    List<IniVariable> iniVars = this.getVariablesOfType<IniVariable>();
                    
                    XmlNodeList iniFileNodes = document.SelectNodes("ProductConfiguration/INIFiles/INIFile");
                    foreach (XmlNode iniFileNode in iniFileNodes)
                    {                        
                        XmlElement iniFile = iniFileNode as XmlElement;

                        foreach (IniVariable iniVar in iniVars)
                        {
                            // INI files match on the file-name part of the variable's IniFile and
                            // entries match on Key, both ignoring case; only the Value text
                            // changes, so runtime entries that have no FileEntry in the file are
                            // not written.
                            String fileName = iniFile.GetAttribute("name");
                            if (String.Compare(fileName, Path.GetFileName(iniVar.IniFile), StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                foreach (XmlNode fileEntry in iniFile.SelectNodes("FileEntry"))
                                {
                                    if (String.Compare(fileEntry["Key"].InnerText, iniVar.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
                                    {
                                        fileEntry["Value"].InnerText = iniVar.Value as String;
                                    }
                                }
                            }
                        }
                    }
                }
                {
                    // Requires an MSIProperties element; without it Item(0) is null and the
                    // resulting exception is wrapped below. RemoveAll drops its children and
                    // attributes, and every MsiInstallVariable, including system paths such as
                    // ROOTDRIVE, is written back.
                    XmlNode propertiesNode = document.SelectNodes("ProductConfiguration/MSIProperties").Item(0);
                    propertiesNode.RemoveAll();
                    {
                        // SAVE MSI PROPERTIES, ROOTDRIVE etc...
                        List<MsiInstallVariable> msiVars = this.getVariablesOfType<MsiInstallVariable>();
                        foreach (MsiInstallVariable msiVar in msiVars)
                        {
                            XmlElement msiPropertyNode = elem.OwnerDocument.CreateElement("", "MSIProperty", elem.NamespaceURI);
                            msiPropertyNode.SetAttribute("name", msiVar.Name);
                            msiPropertyNode.SetAttribute("value", msiVar.Value as String);
                            propertiesNode.AppendChild(msiPropertyNode);
                        }
                        // GENERATE RUN TIME PROPERTIES (SKUName etc..)
                        {
                            XmlNodeList nodes = document.SelectNodes("ProductConfiguration/RuntimeVariables");
                            foreach (XmlNode node in nodes)
                            {
                                // Every RuntimeVariables element is cleared, but new entries go
                                // only into the first; if none exists, the runtime variables are
                                // silently dropped.
                                node.RemoveAll();
                            }
                            {
                                List<RuntimeVariable> rtVars = this.getVariablesOfType<RuntimeVariable>();
                                foreach (RuntimeVariable rtVar in rtVars)
                                {
                                    XmlElement rtpropertyNode = elem.OwnerDocument.CreateElement("", "RuntimeVariable", elem.NamespaceURI);
                                    rtpropertyNode.SetAttribute("name", rtVar.Name);
                                    rtpropertyNode.SetAttribute("value", rtVar.Value as String);
                                    if ((nodes != null) && (nodes.Count > 0))
                                        nodes[0].AppendChild(rtpropertyNode);
                                }
                            }
                        }
                        
                        {
                            XmlNodeList regNodes = document.SelectNodes("ProductConfiguration/RegistryEntries");
                            foreach (XmlNode node in regNodes)
                            {
                                // All RegistryEntries elements are cleared, and the registry
                                // variables, with their current and possibly normalized values,
                                // are rebuilt in the first one only.
                                node.RemoveAll();
                            }
                            {
                                // GENERATE REGISTRY ENTRIES
                                List<RegistryVariable> rvars = this.getVariablesOfType<RegistryVariable>();
                                foreach (RegistryVariable regVar in rvars)
                                {
                                    XmlElement regNode = elem.OwnerDocument.CreateElement("", "Registry", elem.NamespaceURI);
                                    regNode.SetAttribute("Name", regVar.Name);
                                    regNode.SetAttribute("Root", regVar.Root);
                                    regNode.SetAttribute("Key", regVar.SubKey);
                                    // The kind is written by enum name, e.g. DWord, which
                                    // parseConfigFile reads back through ToLower as dword; Unknown
                                    // round-trips to Unknown.
                                    regNode.SetAttribute("Type", regVar.RegistryKind.ToString());
                                    regNode.SetAttribute("Value", regVar.Value as String);
                                    if ((regNodes != null) && (regNodes.Count > 0))
                                        regNodes[0].AppendChild(regNode);
                                }
                            }
                        }
                            // Remove the ReadOnly attribute on file.
                            File.SetAttributes(file, File.GetAttributes(file) & ~FileAttributes.ReadOnly);
                            document.Save(file);
                            // The saved file becomes the fallback that parseConfigFile loads when
                            // the original config cannot be read outside install mode.
                            cacheConfigFile(file, @"config.xml");
                     }
                     }
                     } catch (Exception e)
                     {
                        ApplicationUtils.WriteLiteLog(e.Message);		
                        throw new InstallerException(String.Format("Could not generate config xml file {0}", file), e);
                     }
        }

        /// <summary>
        /// Copies the saved config to the cached path, overwriting it. Failures and an undefined
        /// path are only logged, so caching never makes a save fail.
        /// </summary>
        private void cacheConfigFile(string sourceFile, string destinationFileName)
        {
            string path = "";
            try
            {
                path = ApplicationUtils.getCachedConfigFilePath();
                if (String.IsNullOrEmpty(path))
                {
                    ApplicationUtils.WriteLiteLog("cacheConfigFile error: Cached config file path not defined.");
                    return;
                }
                Trace.WriteLine(string.Format("Caching file {0} to {1}", sourceFile, path));
                File.Copy(sourceFile, path, true);
            }
            catch (Exception e)
            {
                ApplicationUtils.WriteLiteLog(string.Format("Failed to cache config file in {0}, Exception: {1}", path, e));
                return;
            }
        }
        /// <summary> Saves all the Ini file entries to disk
        /// </summary>
        public void saveIniEntries()
        {
            try
            {
                // SAVE INI ENTRIES
                // Run the variable transform
                this.normalizeVariableValuesOfType<IniVariable>();

                List<IniVariable> iniVars = this.getVariablesOfType<IniVariable>();
                //we need to prevent creation of empty sections per INI
                Dictionary<string, List<IniVariable>> IniFileSectionMap = new Dictionary<string, List<IniVariable>>();

                // Groups variables by IniFile, compared case-sensitively, so each file is opened
                // once and only files with at least one entry are created.
                foreach (IniVariable iniVar in iniVars)
                {
                    if (IniFileSectionMap.ContainsKey(iniVar.IniFile))
                    {
                        IniFileSectionMap[iniVar.IniFile].Add(iniVar);
                    }
                    else
                    {
                        List<IniVariable> varList = new List<IniVariable>();
                        varList.Add(iniVar);
                        IniFileSectionMap.Add(iniVar.IniFile, varList);
                    }
                }
                
                // INSTALLDIR and TTEXEPARDIR must both be stored as MsiInstallVariable; otherwise
                // the lookup returns null, reading Value throws and the method fails with
                // InstallerException. E.g. C:\App and bin give C:\App\bin.
                String productPathString = String.Format("{0}\\{1}", 
                    getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as String,
                    getInstallVariableForKey<MsiInstallVariable>("TTEXEPARDIR").Value as String);
                foreach (List<IniVariable> iniFileVarList in IniFileSectionMap.Values)
                {
                    // IniFile is appended as given, so with the base above a.ini lands at
                    // C:\App\bin\a.ini.
                    String fileName = String.Format("{0}\\{1}", productPathString, iniFileVarList[0].IniFile);
                    Trace.WriteLine("Creating an Ini file in " + fileName);
                    IniFile ini = new IniFile(fileName);
                    foreach (IniVariable iniVar in iniFileVarList)
                    {
                        ini.WriteValue(iniVar.Section, iniVar.Name, iniVar.Value as String);
                    }
                    // Flush is called once per file after all its values are written.
                    ini.Flush();
                }
            }
            catch (Exception e)
            {
                ApplicationUtils.WriteLiteLog(e.Message);
                throw new InstallerException("Could not save ini entries", e);
            }
        }

        /// <summary>
        /// Appends a package element to an existing config file without touching other entries;
        /// nothing is written unless MSISequence exists.
        /// </summary>
        public void addMsiPackageInfoToConfigurationXmlFile(string file, MsiPackageVariable var)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(file);
                XmlNode installSequenceNode = document.SelectSingleNode("ProductConfiguration/MSISequence");
                XmlNodeList nodesPackages = document.SelectNodes("ProductConfiguration/MSISequence/MSIPackage");
                if (installSequenceNode != null && nodesPackages != null)
                {
                    XmlElement msipackage = document.CreateElement("MSIPackage");

                    XmlAttribute attr;
                    attr = document.CreateAttribute("name");
                    attr.Value = var.Name;
                    msipackage.Attributes.Append(attr);

                    attr = document.CreateAttribute("installorder");
                    // The new package goes last: with three existing MSIPackage elements its
                    // installorder is 4.
                    attr.Value = (nodesPackages.Count+1).ToString();
                    msipackage.Attributes.Append(attr);

                    attr = document.CreateAttribute("showInAddRemoveList");
                    // Written as the parser reads it: only "Yes" is true.
                    attr.Value = var.ShowInAddRemove ? "Yes" : "No";
                    msipackage.Attributes.Append(attr);

                    attr = document.CreateAttribute("layoutLocation");
                    FileInfo fi = new System.IO.FileInfo(var.MsiPackagePath);
                    // Only the immediate folder name is kept, e.g. D:\media\Core\a.msi gives Core,
                    // which parseConfigFile later resolves under the installer assets directory.
                    attr.Value = fi.Directory.Name;
                    msipackage.Attributes.Append(attr);

                    attr = document.CreateAttribute("PRDGUID");
                    attr.Value = var.MsiProductCode;
                    msipackage.Attributes.Append(attr);

                    attr = document.CreateAttribute("version");
                    attr.Value = var.MsiVersion;
                    msipackage.Attributes.Append(attr);

                    installSequenceNode.AppendChild(msipackage);
                    document.PreserveWhitespace = true;
                    // The file is overwritten as UTF-8 with indented output and single-quoted
                    // attributes.
                    XmlTextWriter xmlWriter = new XmlTextWriter(file, System.Text.Encoding.UTF8);
                    xmlWriter.QuoteChar = '\'';
                    xmlWriter.Formatting = Formatting.Indented;
                    document.WriteTo(xmlWriter);
                    xmlWriter.Close();
                }
            }
            catch (Exception e)
            {
                ApplicationUtils.WriteLiteLog(String.Format("Failed to modify Configuration XML file {0}", file));
                throw new InstallerException(String.Format("Failed to modify Configuration XML file {0}", file), e);
            }
        }

        private bool DownloadCorruptMSI(string fullPath, out string redownloadedMsiPath)
        {
            redownloadedMsiPath = null;
            return false;
        }


        /// <summary>
        /// Returns the file's MD5 as lowercase hex without dashes, e.g. bytes AB 01 give AB-01 from
        /// BitConverter and then ab01; a missing file gives an empty string and a read or hash
        /// error gives null.
        /// </summary>
        private string CalculateChecksumForMSI(string msiName)
        {
            if (!File.Exists(msiName))
            {
                ApplicationUtils.WriteLiteLog("File, for which checksum needs to be calculated, does not exists: " + msiName);
                return string.Empty;
            }
            try
            {
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(msiName))
                    {
                        return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLower();
                    }
                }
            }
            catch (Exception e)
            {
                // The logged message carries the current time, the exception and its stack trace,
                // plus the inner exception when present.
                string message = DateTime.Now + "\nException occurred while computing the checksum for the MSI " + msiName; 
                message += "\nException Details: " + e.Message + "\nStack Trace:" + e.StackTrace;
                if (e.InnerException != null)
                {
                    message += "\n\nInner Exception: " + e.InnerException.Message + "\n\nInner Exception Stack Trace:" + e.InnerException.StackTrace + "\n\n";
                }
                ApplicationUtils.WriteLiteLog(message);
                return null;
            }
        }
    }
}
