using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Intuit.Analytics.Client.Internal.Helper
{
    /// <summary>
    /// The machine's profile for the system profile event. A value that the machine does not
    /// give (no WMI class, registry key or file) is null.
    /// </summary>
    internal class ComputerInfo
    {
        public string OSEdition
        {
            get { return EnvironmentInfo.Instance.WindowsDisplayName; }
        }

        public string OSServicePackVersion
        {
            get
            {
                string servicePack = Environment.OSVersion.ServicePack;
                // An empty service pack string is reported as null, like every other missing value
                // here.
                return String.IsNullOrEmpty(servicePack) ? null : servicePack;
            }
        }

        public string OSArchitecture
        {
            // Reports the operating system, not the process: a 32-bit process on 64-bit Windows
            // still gets "64-bit".
            get { return Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit"; }
        }

        public string ProcessorType
        {
            // The variable reflects the process, so a 32-bit process on 64-bit Windows sees x86.
            // Only when it is unset does the runtime's OS architecture stand in.
            get { return Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") ?? RuntimeInformation.OSArchitecture.ToString(); }
        }

        public double? ProcessorSpeedInGHz
        {
            get
            {
                object mhz = Query("Win32_Processor", "MaxClockSpeed");
                // MaxClockSpeed is in MHz: 3400 becomes 3.4.
                return mhz == null ? (double?)null : Convert.ToDouble(mhz) / 1000.0;
            }
        }

        public int ProcessorCount
        {
            get { return Environment.ProcessorCount; }
        }

        public long? PhysicalRamInMB
        {
            get
            {
                object bytes = Query("Win32_ComputerSystem", "TotalPhysicalMemory");
                // Integer division truncates: 8589934592 bytes gives 8192, and any remainder under
                // 1 MB is dropped.
                return bytes == null ? (long?)null : Convert.ToInt64(bytes) / (1024 * 1024);
            }
        }

        /// <summary>
        /// Free space of the drive this program runs from.
        /// </summary>
        public long? FreeDiskSpaceInGB
        {
            get
            {
                try
                {
                    // A network share root makes DriveInfo throw, which ends in null.
                    DriveInfo drive = new DriveInfo(Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory));
                    // The 1024L keeps the arithmetic in long. Whole GB only: 53687091200 bytes
                    // gives 50, and less than 1 GB gives 0.
                    return drive.AvailableFreeSpace / (1024L * 1024 * 1024);
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                    return null;
                }
            }
        }

        public string Locale
        {
            get { return CultureInfo.CurrentCulture.Name; }
        }

        public int? ScreenDotsPerInch
        {
            get
            {
                try
                {
                    // A Graphics for a zero window handle covers the whole screen. Only the
                    // horizontal DPI is read, truncated to int.
                    using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                    {
                        return (int)graphics.DpiX;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                    return null;
                }
            }
        }

        public string ComputerVendor
        {
            get { return EnvironmentInfo.Instance.ComputerVendor; }
        }

        public string ComputerModelName
        {
            get { return EnvironmentInfo.Instance.ComputerModelName; }
        }

        /// <summary>
        /// File version of msi.dll in the system folder.
        /// </summary>
        public string WindowsInstallerVersion
        {
            get
            {
                string msi = Path.Combine(Environment.SystemDirectory, "msi.dll");
                // Null when the file is absent; FileVersion itself can also be null.
                return File.Exists(msi) ? FileVersionInfo.GetVersionInfo(msi).FileVersion : null;
            }
        }

        public string DotNet4Version
        {
            get { return ReadRegistry(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Version"); }
        }

        public string MediaCenterIdentity
        {
            get { return ReadRegistry(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Media Center", "Ident"); }
        }

        public WindowsExperienceIndex WindowsExperienceIndex
        {
            // Every read builds a new instance and queries WMI again.
            get { return new WindowsExperienceIndex(); }
        }

        private static object Query(string className, string field)
        {
            try
            {
                // The class is checked first so a machine without it yields null instead of an
                // exception.
                return WmiUtilities.DoesWmiClassExist(className) ? WmiUtilities.QueryWmi(className, field) : null;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return null;
            }
        }

        private static string ReadRegistry(string keyName, string valueName)
        {
            try
            {
                // A 32-bit process on 64-bit Windows reads the 32-bit view of HKLM here.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
                {
                    // A value that is not a string, such as a DWORD, gives null through "as
                    // string".
                    return key == null ? null : key.GetValue(valueName) as string;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return null;
            }
        }
    }
}
