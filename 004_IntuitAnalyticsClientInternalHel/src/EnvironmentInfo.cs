/*
 * Reads the OS edition caption, the computer vendor and the model name through WMI on first
 * access, then caches each value in a field on one shared instance. When the class is missing or
 * the value is empty, a property gets an "(Unknown ...)" placeholder; when an exception is thrown,
 * the error is logged and the property gets "Unknown". Every outcome stores a non-null value, so
 * each WMI query runs once per property after a successful read or a caught failure.
 */
using System;

namespace Intuit.Analytics.Client.Internal.Helper
{
    internal class EnvironmentInfo
    {
        private static readonly EnvironmentInfo sEnvironmentInfo = new EnvironmentInfo();
        private string mWindowsDisplayName;
        private string mComputerVendor;
        private string mComputerModelName;

        public static EnvironmentInfo Instance
        {
            get 
            { 
                return sEnvironmentInfo; 
            }
        }

        private EnvironmentInfo()
        {

        }

        /// <summary>
        /// Display name for operating system edition. Example "Windows 7 Enterprise".
        /// </summary>
        public string WindowsDisplayName
        {
            get
            {
                // A null field means the value has not been computed yet.
                if (mWindowsDisplayName != null)
                {
                    return mWindowsDisplayName;
                }

                try
                {
                    if (WmiUtilities.DoesWmiClassExist("Win32_OperatingSystem"))
                    {
                        // If the query finds no value, Trim throws on null; the catch below then
                        // logs the error and stores "Unknown".
                        mWindowsDisplayName = WmiUtilities.QueryWmiText("Win32_OperatingSystem", "Caption").Trim();
                    }

                    if (String.IsNullOrEmpty(mWindowsDisplayName))
                    {
                        mWindowsDisplayName = "(Unknown OS Edition)";
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                    mWindowsDisplayName = "Unknown";
                }

                return mWindowsDisplayName;
            }
        }

        /// <summary>
        /// Gets computer vendor. Examples, "Dell Inc.", "Hewlett Packard" etc. Model name could be null.
        /// </summary>
        public string ComputerVendor
        {
            get
            {
                if (mComputerVendor != null)
                {
                    return mComputerVendor;
                }

                try
                {
                    if (WmiUtilities.DoesWmiClassExist("Win32_ComputerSystemProduct"))
                    {
                        // Unlike the OS caption, the vendor text is stored without trimming.
                        mComputerVendor = WmiUtilities.QueryWmiText("Win32_ComputerSystemProduct", "Vendor");
                    }

                    if (String.IsNullOrEmpty(mComputerVendor))
                    {
                        mComputerVendor = "(Unknown Computer Vendor)";
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                    mComputerVendor = "Unknown";
                }

                return mComputerVendor;
            }
        }
        /// <summary>
        /// Gets computer model name. Examples, "ProLiant BL Blade", "Latitude E4200", "ThinkPad T60p" etc.
        /// </summary>
        /// <value>Computer Model name</value>
        public string ComputerModelName
        {
            get
            {
                if (mComputerModelName != null)
                {
                    return mComputerModelName;
                }

                try
                {
                    if (WmiUtilities.DoesWmiClassExist("Win32_ComputerSystemProduct"))
                    {
                        // Uses the same WMI class as the vendor but reads its Name field.
                        mComputerModelName = WmiUtilities.QueryWmiText("Win32_ComputerSystemProduct", "Name");
                    }

                    if (String.IsNullOrEmpty(mComputerModelName))
                    {
                        mComputerModelName = "(Unknown Computer Model Name)";
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                    mComputerModelName = "Unknown";
                }

                return mComputerModelName;
            }
        }
    }
}
