/****************************************************************************************
 * Title: Delivery
 *
 * Description: 
 * Perform all Delivery Framework related operations.
 ***************************************************************************************/
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Intuit.Spc.Esd.WinClient;
using Intuit.Spc.Esd.WinClient.Api;
using Intuit.Spc.Esd.WinClient.Api.Configuration;
using Intuit.Spc.Esd.WinClient.Api.Updates;

using Microsoft.Win32;

namespace Intuit.Tax.Installers.Setup.Delivery
{
    /// <summary>
    /// Builds an application descriptor that lists installed components and registers it with the
    /// delivery framework, along with icon, banner and update-mode settings. The components come
    /// from the descriptor XML under the install folder, from registry value names, and from the
    /// MSIPackage entries in the installer's config.xml. ApplicationController supplies the install
    /// folder variables used to build every path.
    /// </summary>
    class eDelivery
    {
        // Application Id.
        internal static string mApplicationId = null;

        // Application Descriptor.
        internal ApplicationDescriptor mAppDescriptor = null;

        // Update Manager.
        internal UpdateManagerUX mManager = null;

        // Path of SkinnableUX.xml file and MsiInstalledComponents.xml file.
        internal string mSkinnableUXFileName = null;
        internal string mInstallerConfigXmlFileName = null;

        // Banner & Logo File Paths.
        internal string mIconPath = null;
        internal string mBannerPath = null;

        // This variable is used to store applications registered at any local cache
        internal List<string> mComponentCache = null;

        // the appController instance passed by the caller
        internal ApplicationController mAppController = null;

        // states that spc app selected when the app was first installed
        internal List<string> mGuessedCache = null;

        /// <summary>
        /// Only stores the controller. The paths, update manager and descriptor are filled in later
        /// by Initialize and ResetApplicationDescriptor.
        /// </summary>
        public eDelivery(ApplicationController appController)
        {
            mAppController = appController;
        }

        /// <summary>
        /// Adds a component that takes the descriptor's own domain and version, passing name for
        /// two of the constructor's arguments. It is skipped when a component with the same name
        /// already exists, and that comparison ignores case, so "CA" and "ca" count as one. Returns
        /// true only when a new component was actually added. The name goes into mComponentCache
        /// either way, but that cache check is case-sensitive.
        /// </summary>
        internal bool AddComponent(string name, string displayName)
        {
            bool retVal = false;
            if (mAppDescriptor == null)
            {
                // Loading the descriptor lazily here also creates mComponentCache, which the cache
                // step below uses.
                ResetApplicationDescriptor();
            }

            ComponentDescriptor appComponent = new ComponentDescriptor(name, mAppDescriptor.Domain, name, displayName, mAppDescriptor.Version);
            bool bExists = false;
            //check if the component already exists
            foreach (ComponentDescriptor compDesc in mAppDescriptor.Components)
            {
                if (String.Compare(compDesc.Name, name, true) == 0)
                {
                    bExists = true;
                    break;
                }
            }
            if (!bExists)
            {
                mAppDescriptor.Components.Add(appComponent);
                retVal = true;
            }

            //cache it
            if (!mComponentCache.Contains(name))
            {
                mComponentCache.Add(name);
            }

            return retVal;
        }

        /// <summary>
        /// Resolves file paths from the controller's install variables. The application id is
        /// static, so it is read from SkinnableUX.xml only while it is still null and is then
        /// shared by every instance; mSkinnableUXFileName is set only on that read. The update
        /// manager is created once per instance, and the config.xml path is recomputed on every
        /// call.
        /// </summary>
        internal void Initialize()
        {
            // Get the ApplicationId from SkinnableUX.xml file.
            if (mApplicationId == null)
            {
                //  Get path of installedDir\TTEXEPARDIR\SkinnableUX.xml file.
                string TTEXEPARPATH = string.Format("{0}\\{1}",
                    mAppController.getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string,
                    mAppController.getInstallVariableForKey<MsiInstallVariable>("TTEXEPARDIR").Value as string); 
                mSkinnableUXFileName = Path.Combine(TTEXEPARPATH, "SkinnableUX.xml");
                mApplicationId = ApplicationDescriptor.GetApplicationIdFromXmlFile(mSkinnableUXFileName);
            }

            // Get the Manager instance.
            if (mManager == null)
                mManager = new UpdateManagerUX(mApplicationId);

            // For example, INSTALLDIR "C:\Apps" and TTWRAPPER "Wrap" give C:\Apps\Wrap, and then
            // C:\Apps\Wrap\config.xml below.
            string TTWRAPPERPATH = string.Format("{0}\\{1}",
                   mAppController.getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string,
                   mAppController.getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER").Value as string); 
            // Get path of installedDir\TTWRAPPER\config.xml file.
            mInstallerConfigXmlFileName = Path.Combine(TTWRAPPERPATH, "config.xml");

        }


        /// <summary>
        /// Adds one component for each value name under a machine-wide registry key and under a
        /// per-user key. Each name gets its mapped display name, or "Engine Features" when no
        /// mapping exists. Names from the per-user key are also recorded in mGuessedCache, which
        /// starts empty on every call. The result is that of the last AddComponent call alone, and
        /// it is false when neither key exists or both keys have no values.
        /// </summary>
        internal bool addStatesInstalledToComponentList()
        {
            bool retVal = false;
            mGuessedCache = new List<string>();

            //read from the db to get the initial list of statesDB
            RuntimeVariable producttype = mAppController.getInstallVariableForKey<RuntimeVariable>("PRODUCTCLASS") as RuntimeVariable;
            // The personal-product keys are opened first and are reopened as the business keys
            // when PRODUCTCLASS is anything other than "PER".
            RegistryKey pStatesKey = Registry.LocalMachine.OpenSubKey(String.Format("SOFTWARE\\Intuit\\{0}\\PERSTATES", "TY15"));
            RegistryKey pStatesKeyHKCU = Registry.CurrentUser.OpenSubKey(String.Format("SOFTWARE\\Intuit\\{0}\\PREFILLPERSTATES", "TY15"));
            if (producttype.Value.ToString() != "PER")
            {
                pStatesKey = Registry.LocalMachine.OpenSubKey(String.Format("SOFTWARE\\Intuit\\{0}\\BIZSTATES", "TY15")); 
                pStatesKeyHKCU = Registry.CurrentUser.OpenSubKey(String.Format("SOFTWARE\\Intuit\\{0}\\PREFILLBIZSTATES", "TY15")); 
            }
            if (pStatesKey != null)
            {
                // Only value names are read and their data is ignored, so a state is listed simply
                // by being present under the key.
                string[] statesDB = pStatesKey.GetValueNames();
                string strValDisplayName;
                foreach (string state in statesDB)
                {
                    if (eStoreMapping.TryGetDisplayNameFromComponent(state, out strValDisplayName))
                    {
                        retVal = AddComponent(state, strValDisplayName);
                    }
                    else
                    {
                        retVal = AddComponent(state, "Engine Features");
                    }
                }
            }
            if (pStatesKeyHKCU != null)
            {
                string[] statesPreFillDB = pStatesKeyHKCU.GetValueNames();
                string strValDisplayName;
                foreach (string state in statesPreFillDB)
                {
                    if (eStoreMapping.TryGetDisplayNameFromComponent(state, out strValDisplayName))
                    {
                        retVal = AddComponent(state, strValDisplayName);
                    }
                    else
                    {
                        retVal = AddComponent(state, "Engine Features");
                    }
                    // Every per-user name is recorded, even when AddComponent returned false
                    // because the same name was already added from the machine key.
                    mGuessedCache.Add(state);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Rebuilds the descriptor in a fixed order. Initialize resolves the paths first. Then,
        /// only when no descriptor exists or it has no components, the descriptor is reloaded from
        /// SkinnableUX.xml and mComponentCache restarts empty. Registry states are added next,
        /// followed by one component per MSIPackage in config.xml. A BaseException while loading is
        /// logged and ends the method before any component is added. A missing config.xml ends it
        /// after the registry step.
        /// </summary>
        public void ResetApplicationDescriptor()
        {
            // Before doing anything get the paths to various other files we need.
            Initialize();

            
            // A descriptor that already has components is kept, so calling this again only adds
            // names that are not yet present.
            if ((mAppDescriptor == null) || (mAppDescriptor.Components.Count == 0))
            {
                try
                {
                    string TTEXEPARPATH = string.Format("{0}\\{1}",
                        mAppController.getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string,
                        mAppController.getInstallVariableForKey<MsiInstallVariable>("TTEXEPARDIR").Value as string); 
                    mSkinnableUXFileName = Path.Combine(TTEXEPARPATH, "SkinnableUX.xml");
                    mAppDescriptor = ApplicationDescriptor.FromXmlFile(mSkinnableUXFileName);
                    // The cache restarts only together with a freshly loaded descriptor, which
                    // keeps the two in step.
                    mComponentCache = new List<string>();

                    string TTWRAPPERPATH = string.Format("{0}\\{1}",
                       mAppController.getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string,
                       mAppController.getInstallVariableForKey<MsiInstallVariable>("TTWRAPPER").Value as string); 
                    mInstallerConfigXmlFileName = Path.Combine(TTWRAPPERPATH, "config.xml");
                }
                catch (BaseException ex)
                {
                    ApplicationUtils.WriteLiteLog(ex.Message.ToString());
                    return;
                }
            }
            
            // Read what states are installed from the registry.
            addStatesInstalledToComponentList();

            // Open the config.xml file.
                       XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities referenced
            // by the file.
            xmlDoc.XmlResolver = null;
            // Without config.xml, only the registry-derived components are added.
            if (File.Exists(mInstallerConfigXmlFileName))
                xmlDoc.Load(mInstallerConfigXmlFileName);
            else
                return;

            // Get a list of all MSIPackage elements in the xmlDocument.
            XmlNodeList nodesList = xmlDoc.GetElementsByTagName("MSIPackage");
            // Each element's name attribute loses every ".msi" occurrence, so "Foo.msi" becomes
            // component "Foo". The match is case-sensitive, so "Foo.MSI" is kept whole.
            foreach (XmlNode node in nodesList)
            {
                // Read the name attribute.
                string name = node.Attributes.GetNamedItem("name").Value;

                // perform filtering for name.
                name = name.Replace(".msi", "");

                // Only GeneralException is caught here. It is logged, that package is skipped and
                // the loop goes on.
                try
                {
                    string strValDisplayName = "Engine Features";
                    eStoreMapping.TryGetDisplayNameFromComponent(name, out strValDisplayName);
                    AddComponent(name, strValDisplayName);
                }
                catch (GeneralException ex)
                {
                    ApplicationUtils.WriteLiteLog(ex.Message.ToString());
                    continue;
                }
            }
        }

        /// <summary>
        /// Makes sure a descriptor exists and points its icon and banner settings at files in the
        /// TTEXEPARDIR folder when those files exist. It then registers the descriptor and maps
        /// ApplicationUtils.UpdateType onto the framework's automatic-update setting.
        /// </summary>
        public void RegisterTurboTaxComponents()
        {
            // WORKAROUND: The edelivery descriptor used by the installer was not written.
            // apparently this is a problem with our file locking code
            // which PROBABLY needs to write to the edelivery descriptor
            // AFTER we lock the file, versus before we lock the file.
            if ((mAppDescriptor == null) || (mAppDescriptor.Components.Count == 0))
            {
                ResetApplicationDescriptor();
                // If loading failed, the descriptor is still null and nothing is registered. A
                // descriptor that loaded with zero components still goes on to registration.
                if (mAppDescriptor == null)
                    return;
            }

            try
            {
                string TTEXEPARPATH = string.Format("{0}\\{1}",
                    mAppController.getInstallVariableForKey<MsiInstallVariable>("INSTALLDIR").Value as string,
                    mAppController.getInstallVariableForKey<MsiInstallVariable>("TTEXEPARDIR").Value as string);

                mIconPath = Path.Combine(TTEXEPARPATH, "TurboTax.ico");
                // GetBannerImageName reads config.xml, so mInstallerConfigXmlFileName must already
                // be set, as it is once ResetApplicationDescriptor has called Initialize.
                mBannerPath = Path.Combine(TTEXEPARPATH, this.GetBannerImageName());

                // Set the value of these files in the ApplicationDescriptor.
                if (File.Exists(mIconPath))
                {
                    mAppDescriptor.UXSettings.AppIconLocation = mIconPath;
                }

                // Set the value of these files in the ApplicationDescriptor.
                if (File.Exists(mBannerPath))
                {
                    mAppDescriptor.UXSettings.BannerImageLocation = mBannerPath;
                }

                // Regiser with Delivery Framework only if the icon & banner files are present.
                if (File.Exists(mAppDescriptor.UXSettings.AppIconLocation) &&
                    File.Exists(mAppDescriptor.UXSettings.BannerImageLocation))
                {
                    // The check uses the descriptor's stored locations rather than mIconPath and
                    // mBannerPath. Locations that were set earlier therefore satisfy it even when
                    // the files just built are absent.
                    RegistrationManager.Register(mAppDescriptor);
                }
            }
            catch (BaseException ex)
            {
                ApplicationUtils.WriteLiteLog(ex.Message.ToString());
            }

            //save the update preferences to DF settings
            try
            {
                // This step runs even when registration was skipped or failed. An update type
                // other than the three listed leaves the setting unchanged.
                ApplicationSettings settings = ConfigurationManager.GetSettings(mApplicationId);
                switch (ApplicationUtils.UpdateType)
                {
                    case ApplicationUtils.UPDATE_TYPE.Automatic:
                        settings.AutoUpdateSetting = AutomaticUpdateSetting.AllSkip;
                        break;
                    case ApplicationUtils.UPDATE_TYPE.AskFirst:
                        settings.AutoUpdateSetting = AutomaticUpdateSetting.DownloadThenPrompt;
                        break;
                    case ApplicationUtils.UPDATE_TYPE.Manual:
                        settings.AutoUpdateSetting = AutomaticUpdateSetting.Manual;
                        break;
                }
            }
            catch (BaseException ex)
            {
                ApplicationUtils.WriteLiteLog(ex.Message.ToString());
                return;
            }
        }

        /// <summary>
        /// Picks the banner from the lower-cased name attribute of config.xml's root element. It
        /// tests premier, basic, business and home in that order, and the first match wins: a name
        /// such as "Home and Business" contains "business" and yields Banner_biz.png. With no
        /// match, the result is Banner_deluxe.png.
        /// </summary>
        private string GetBannerImageName()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(mInstallerConfigXmlFileName);
            string productName = xmlDoc.DocumentElement.Attributes["name"].Value.ToLower();
            string bannerName = "deluxe";
            if (productName.Contains("premier"))
            {
                bannerName = "premier";
            }
            else if (productName.Contains("basic"))
            {
                bannerName = "basic";
            }
            else if (productName.Contains("business"))
            {
                bannerName = "biz";
            }
            else if (productName.Contains("home"))
            {
                bannerName = "HB";
            }
            return "Banner_" + bannerName + ".png";
        }
    }
}
