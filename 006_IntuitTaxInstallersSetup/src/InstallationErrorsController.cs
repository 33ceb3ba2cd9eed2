/*
 * Keeps a single, lazily built table that maps Windows Installer error codes to an
 * InstallationError holding a short title, a user message and a help link. The first read of
 * ControllerInstance runs the private constructor. That constructor fills the table and the
 * graceful-exit code list, and it also sets the three static FAQ_ link properties from application
 * settings, so those properties stay null until then. Callers look codes up with
 * GetErrorObjectForCode, which always returns an object, and test membership with the two
 * IsErrorCodeDefined methods.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Intuit.Tax.Installers.Setup;

namespace Intuit.Tax.Installers.Setup
{
    internal class InstallationErrorsController
    {
        # region 'Private data structures'
        /// <summary>
        /// Keyed by error code. Each code may appear only once, because Dictionary.Add throws on a
        /// duplicate key, and that exception would surface from the constructor on the first read
        /// of ControllerInstance.
        /// </summary>
        Dictionary<UInt32, InstallationError> m_errorsDictionary = new Dictionary<UInt32, InstallationError>();

        # endregion

        # region 'FAQ URL Hardcoded'
        /// <summary>
        /// These help links are fixed in code, while the FAQ_ properties below come from
        /// application settings.
        /// </summary>
        public const string FAQ_INSTALL_DOTNET_ERRORS_URL = "http://support.example/in-product/install-dotnet-errors/?tmSrc=qs&pf=w&type={sku#}";
        public const string FAQ_CONFIGURATION_ERROR_URL = "http://support.example/in-product/install-configuration-error/?tmSrc=qs&pf=w&type={sku#}";
        public const string FAQ_UNEXPECTED_ERROR_URL = "http://support.example/in-product/install-unexpected-error/?tmSrc=qs&pf=w&type={sku#}";
        # endregion 'FAQ URL Hardcoded'

        # region 'Private - Constructor'
        // Private Constructor.
        InstallationErrorsController()
        {
            InitializeErrorDictionary();
            InitializeGracefulExitErrorCodeList();
        }
        private void InitializeGracefulExitErrorCodeList()
        {
            // Every code in this list also has a table entry: an invalid drive, another
            // installation in progress, and interfering security software. Membership is tested
            // only by IsErrorCodeDefinedInGracefulExitList.
            GracefulExitErrorCode = new List<UInt32>(){1327, 1618, 2203};
        }
        # endregion

        #region "FAQ URL from Config"

        /// <summary>
        /// These are static but assigned by the instance constructor. They hold null until
        /// ControllerInstance is first read, and an empty string afterwards when the setting is
        /// missing.
        /// </summary>
        public static string FAQ_MultipleInstallations { get; set; }
        public static string FAQ_DisableAntiVirus { get; set; }
        public static string FAQ_InstallationHardDiskRemoved { get; set; }

        #endregion

        #region "Graceful exit list"

        /// <summary>
        /// Private, and set once in the constructor.
        /// </summary>
        List<UInt32> GracefulExitErrorCode { get; set; }

        #endregion

        // Static instance..
        private static volatile InstallationErrorsController s_instance;
        public static InstallationErrorsController ControllerInstance
        {
            get
            {
                // This uses double-checked locking. The unlocked test skips the lock once the
                // instance exists. The second test inside the lock stops two threads that both saw
                // null from building two instances. Because the field is volatile, other threads
                // see the assigned reference in their first test.
                if (s_instance == null)
                {
                    lock (m_syncRoot)
                    {
                        if (s_instance == null)
                            s_instance = new InstallationErrorsController();
                    }
                }
                return s_instance;
            }
        }
        // Private..
        private static object m_syncRoot = new Object();

        #region CRUD Operations

        // Initialize error dictionary and add all the error objects.
        // Should we use XML files instead? At the moment it feels 
        // overkill. We do not have to maintain thousands of error objects
        // and is fixed strings.
        private void InitializeErrorDictionary()
        {

            // FAQ URLs which are configurable are read from the application settings.
            FAQ_MultipleInstallations = ConfigurationManager.AppSettings["FAQ_MultipleInstallations"];
            // AppSettings returns null for a missing key. The lines below turn that into an empty
            // string, so entries built from these properties carry an empty link rather than null.
            FAQ_DisableAntiVirus = ConfigurationManager.AppSettings["FAQ_DisableAntiVirus"];
            FAQ_InstallationHardDiskRemoved = ConfigurationManager.AppSettings["FAQ_InstallationHardDiskRemoved"];



            //Incase we dont find the configurable URL values, we will default to an empty url.
            FAQ_MultipleInstallations = FAQ_MultipleInstallations ?? string.Empty;
            FAQ_DisableAntiVirus = FAQ_DisableAntiVirus ?? string.Empty;
            FAQ_InstallationHardDiskRemoved = FAQ_InstallationHardDiskRemoved ?? string.Empty;


            InstallationError error;
            // Every entry follows one pattern: code, short title, user message, help link, then
            // Add under the same code. Titles and messages may repeat across codes, as they do for
            // 1312 and 1317, but a code may not.
            error = new InstallationError(1101,
                @"Error reading from file",
                  @"The Windows Installer can’t open the file. Delete the temporary files on your computer, and then install TurboTax.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1101, error);

            error = new InstallationError(1303,
                @"Installer doesn’t have permission",
                  @"The Windows Installer has insufficient privileges to access the folder. Install TurboTax again, and select a different installation folder.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1303, error);

            error = new InstallationError(1306,
                @"File is in use",
                  @"One or more files are being used by other applications. Close all applications and browser windows, and then install TurboTax.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1306, error);

            error = new InstallationError(1307,
                @"Not enough disk space",
                  @"There’s not enough disk space to continue installation. Free up some disk space, and then install TurboTax.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1307, error);

            error = new InstallationError(1310,
                @"Error writing to file",
                  @"The Windows Installer cannot create the file <file>. Install TurboTax again, and select a different installation folder.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1310, error);

            error = new InstallationError(1312,
                @"Can’t create folder",
                  @"The Windows Installer can’t create the folder, because a folder with this name already exists. Install TurboTax again, and select a different installation folder.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1312, error);

            error = new InstallationError(1315,
                @"Can’t write to folder",
                  @"The Windows Installer cannot write to a folder. Install TurboTax again, and select a different installation folder.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1315, error);

            error = new InstallationError(1317,
                @"Can’t create folder",
                  @"The Windows Installer can’t create the folder, because a folder with this name already exists. Install TurboTax again, and select a different installation folder.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1317, error);

            error = new InstallationError(1320,
                @"Installation path is too long",
                  @"The path is too long. Install TurboTax again, and select C:\Program Files for the installation folder.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1320, error);

            error = new InstallationError(1321,
                @"Installer doesn’t have permission",
                  @"The Windows Installer has insufficient privileges to modify the file. Log in as a computer administrator, and then install TurboTax.", 
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1321, error);

            error = new InstallationError(1324,
                @"Invalid character",
                  @"The folder <folder path> contains one or more of these invalid characters: / \ : * ? "" < > |. Rename the folder, and then install TurboTax.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1324, error);

            // The entries for 1327, 1618 and 2203 use the configurable links, and these are
            // exactly the graceful-exit codes.
            error = new InstallationError(1327,
                @"Invalid drive",
                  @"Turbo Tax seemed to be earlier installed on a drive which does not exist. Please completely uninstall TurboTax and Install again. ",
                  FAQ_InstallationHardDiskRemoved);
            m_errorsDictionary.Add(1327, error);

            error = new InstallationError(1328,
                @"Cannot apply update",
                  @"The Windows Installer cannot update the file.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1328, error);

            error = new InstallationError(1330,
                @"Invalid signature",
                  @"A required file cannot be installed due to an invalid digital signature.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1330, error);

            error = new InstallationError(1401,
                @"Could not create key",
                  @"Windows Installer could not create an entry in your system registry.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1401, error);

            error = new InstallationError(1406,
                @"Could not write value to key",
                  @"The Windows Installer could not record a value in your system registry.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1406, error);

            error = new InstallationError(1500,
                @"Another installation is in progress",
                  @"Complete the first installation, and then install TurboTax.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1500, error);

            // These are regular strings rather than verbatim ones, so \n breaks lines and \"
            // inserts quotes. The same message is shared by 1601, 1603 and 1605.
            error = new InstallationError(1601,
                @"Windows Installer is not accessible",
                  "Oops!  The TurboTax installation hit a snag.\n\nNo worries.  It's probably just a \"glitch\"(we know, computers can be dumb).  Try Again and we'll see if we can fix the problem.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1601, error);

            error = new InstallationError(1603,
                @"Windows Installer error",
                  "Oops!  The TurboTax installation hit a snag.\n\nNo worries.  It's probably just a \"glitch\"(we know, computers can be dumb).  Try Again and we'll see if we can fix the problem.", 
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1603, error);

            error = new InstallationError(1605,
                @"Windows Installer error",
                  "Oops!  The TurboTax installation hit a snag.\n\nNo worries.  It's probably just a \"glitch\"(we know, computers can be dumb).  Try Again and we'll see if we can fix the problem.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1605, error);

            error = new InstallationError(1618,
               @"Another installation is already in progress ", 
                  @"Another installation is already in progress. Complete that installation before proceeding with this install. ",
                  FAQ_MultipleInstallations);
            m_errorsDictionary.Add(1618, error);

            error = new InstallationError(1631,
               @"Windows Installer failed to start", 
                  @"The Windows Installer did not start.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1631, error);

            error = new InstallationError(1638,
               @"Another version of TurboTax 2015 is already installed", 
                  @"TurboTax 2015 tax software is already installed on your computer. Use Add/Remove Programs on the Control Panel to remove it, and then install this version of TurboTax.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(1638, error);

            error = new InstallationError(2203,
               @"Antivirus interferring with Installation", 
                  @"Antivirus, backup, or other security software might be causing this error. Please disable them momentarily and try again. ",
                  FAQ_DisableAntiVirus);
            m_errorsDictionary.Add(2203, error);

            error = new InstallationError(2318,
              @"Unable to find Windows Installer file",
                 @"TurboTax 2015 tax software is unable to locate an installer file in which to process.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(2318, error);

            // This entry is the only one that links to FAQ_CONFIGURATION_ERROR_URL.
            error = new InstallationError(0x00007fff,
               @"Failed to verify installed files' signature", 
                @"TurboTax 2015 installer failed to verify installed files' signature. If the installation rollback does not complete, use Add/Remove Programs on the Control Panel to remove TurboTax.",
                FAQ_CONFIGURATION_ERROR_URL);
            m_errorsDictionary.Add(0x00007fff, error);

            // This entry has the same title and message as the fallback in GetErrorObjectForCode,
            // but it links to FAQ_INSTALL_DOTNET_ERRORS_URL while the fallback links to
            // FAQ_UNEXPECTED_ERROR_URL.
            error = new InstallationError(0x0000FFFF,
               @"Unexpected error", 
                  @"Installation cannot continue due to an unexpected Windows Installer error.",
                  FAQ_INSTALL_DOTNET_ERRORS_URL);
            m_errorsDictionary.Add(0x0000FFFF, error);

        }

        /// <summary>
        /// Writes one line per entry through Trace.WriteLine, so the output goes to the registered
        /// trace listeners rather than straight to the console. The order follows dictionary
        /// enumeration.
        /// </summary>
        public void printAllErrorsToConsole()
        {
            foreach (var error in m_errorsDictionary.Values)
            {
                Trace.WriteLine(string.Format("{0} : {1} ********* Details {2}, URL Link {3}", error.ErrorCode, error.ErrorDescription, error.ErrorDetails, error.ErrorSolutionURL));
            }
        }

        // Read error..
        public InstallationError GetErrorObjectForCode(UInt32 code)
        {
            // A known code returns the stored table entry, which is the same object each time. Any
            // other code gets a new InstallationError carrying that code, the generic title and
            // FAQ_UNEXPECTED_ERROR_URL. For example, 1603 returns its stored entry, while 1234
            // returns a fresh object whose ErrorCode is 1234.
            InstallationError error = null;
            if (!m_errorsDictionary.TryGetValue(code, out error))
            {

                error = new InstallationError(code,
                                                  @"Unexpected error", 
                                                  @"Installation cannot continue due to an unexpected Windows Installer error.",
                                                  FAQ_UNEXPECTED_ERROR_URL);
            }

            return error;
        }

        #endregion

        #region Utility operations
        /// <summary>
        /// True only for codes with their own table entry. GetErrorObjectForCode still returns an
        /// object for any other code, so this method is how to tell the fallback apart.
        /// </summary>
        public bool IsErrorCodeDefined(UInt32 code)
        {
            return m_errorsDictionary.ContainsKey(code);

        }
        /// <summary>
        /// Checks only the three-code list. A code can have a table entry without being in this
        /// list, as 1603 does.
        /// </summary>
        public bool IsErrorCodeDefinedInGracefulExitList(UInt32 code)
        {
            return GracefulExitErrorCode.Contains(code);

        }
        #endregion
    }
}
