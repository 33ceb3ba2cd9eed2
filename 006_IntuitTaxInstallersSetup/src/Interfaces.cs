using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Esd.Core.Specific.Installation;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// The install variables: read from config.xml, changed by the screens and the install process.
    /// </summary>
    public interface IInstallerDataDictionary
    {
        bool isInstallVariableDefined(string key);

        InstallVariable getInstallVariableForKey<T>(string key) where T : InstallVariable;

        void setInstallVariableForKey(string key, InstallVariable var);

        List<T> getVariablesOfType<T>() where T : InstallVariable;
    }

    /// <summary>
    /// The install/uninstall engine as the user interface drives it.
    /// </summary>
    public interface IInstallController
    {
        void startInstallProcess();

        void startUninstallProcess();

        void installProcessFinished(object obj, EventArgs args);

        void cancelInstallProcess();

        bool isOkToQuitApplication();

        int itemsToInstall();

        int itemsInstalled();

        string getAlternateScreenFromOwner(string origScreen);

        ApplicationMode getMode();

        void ExitApplication();
    }

    /// <summary>
    /// Receives what the Windows Installer driver reports while it works.
    /// </summary>
    public interface IInstallProcessOwner
    {
        void installProgressChanged(object sender, MsiProgressChangedEventArgs arg);

        void installFilesInUseDetected(object sender, FilesInUseDetectedEventArgs arg);
    }

    /// <summary>
    /// What the installer is doing.
    /// </summary>
    public enum ApplicationMode
    {
        Install,
        Uninstall
    }

    /// <summary>
    /// Whether a drive can take the install.
    /// </summary>
    public enum InstallationDriveStatus
    {
        Ready,
        NotReady,
        NotEnoughFreeSpace,
        NotValid
    }

    /// <summary>
    /// An error of the installer itself (configuration, files, processes).
    /// </summary>
    public class InstallerException : Exception
    {
        public InstallerException(string message) : base(message)
        {
        }

        public InstallerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// What the user is told about a Windows Installer error code: a title, the details and a help link.
    /// </summary>
    public class InstallationError
    {
        public InstallationError(UInt32 errorCode, string errorDescription, string errorDetails, string errorSolutionURL)
        {
            ErrorCode = errorCode;
            ErrorDescription = errorDescription;
            ErrorDetails = errorDetails;
            ErrorSolutionURL = errorSolutionURL;
        }

        public UInt32 ErrorCode { get; private set; }

        public string ErrorDescription { get; private set; }

        public string ErrorDetails { get; private set; }

        public string ErrorSolutionURL { get; private set; }
    }
}
