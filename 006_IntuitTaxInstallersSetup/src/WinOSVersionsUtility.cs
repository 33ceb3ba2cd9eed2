/*
 * Models Windows versions as major, minor and service-pack numbers, and orders them by major then
 * minor only, so equality and every comparison operator ignore the service pack. XP (5.1) and
 * Vista (6.0) are fixed values. The subclass reads the running system's numbers from
 * Environment.OSVersion, so a caller can test, for example, new OperatingSystemVersion() >=
 * OSVersionInfo.Vista.
 */
using System;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// Windows versions as major.minor numbers, compared with the running system's.
    /// </summary>
    public class WinOSVersionsUtility
    {
        public class OSVersionInfo : IComparable<OSVersionInfo>
        {
            public static readonly OSVersionInfo WinXP = new OSVersionInfo(5, 1, 0);
            public static readonly OSVersionInfo Vista = new OSVersionInfo(6, 0, 0);

            public OSVersionInfo(int major, int minor, int servicePackMajor)
            {
                OSMajorVersion = major;
                OSMinorVersion = minor;
                OSServicePackMajor = servicePackMajor;
            }

            public int OSMajorVersion { get; private set; }

            public int OSMinorVersion { get; private set; }

            public int OSServicePackMajor { get; private set; }

            /// <summary>
            /// Orders by major, then minor version; the service pack is not compared.
            /// </summary>
            public int CompareTo(OSVersionInfo other)
            {
                int result = OSMajorVersion.CompareTo(other.OSMajorVersion);
                return result != 0 ? result : OSMinorVersion.CompareTo(other.OSMinorVersion);
            }

            public override bool Equals(object obj)
            {
                OSVersionInfo other = obj as OSVersionInfo;
                return other != null && CompareTo(other) == 0;
            }

            public override int GetHashCode()
            {
                // The hash uses only major and minor to agree with Equals: 6.1 gives 601 whatever
                // the service pack.
                return OSMajorVersion * 100 + OSMinorVersion;
            }

            public static bool operator ==(OSVersionInfo a, OSVersionInfo b)
            {
                // The null checks use ReferenceEquals so this operator does not call itself. Two
                // nulls are equal, and null against a value is not.
                return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
            }

            public static bool operator !=(OSVersionInfo a, OSVersionInfo b)
            {
                return !(a == b);
            }

            public static bool operator <(OSVersionInfo a, OSVersionInfo b)
            {
                // The ordering operators call CompareTo on the left operand directly, so neither
                // operand may be null, unlike with == and !=.
                return a.CompareTo(b) < 0;
            }

            public static bool operator >(OSVersionInfo a, OSVersionInfo b)
            {
                return a.CompareTo(b) > 0;
            }

            public static bool operator <=(OSVersionInfo a, OSVersionInfo b)
            {
                return a.CompareTo(b) <= 0;
            }

            public static bool operator >=(OSVersionInfo a, OSVersionInfo b)
            {
                return a.CompareTo(b) >= 0;
            }
        }

        /// <summary>
        /// The version of the running system, with the service pack number taken from its name.
        /// </summary>
        public class OperatingSystemVersion : OSVersionInfo
        {
            public OperatingSystemVersion()
                : base(Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor, ServicePackNumber(Environment.OSVersion.ServicePack))
            {
            }

            private static int ServicePackNumber(string servicePack)
            {
                // Keeps every digit in the service pack name and parses them together, so "Service
                // Pack 3" gives 3. A null or empty name, or digits too long for an int, give 0.
                string digits = new string(Array.FindAll((servicePack ?? "").ToCharArray(), char.IsDigit));
                int number;
                return int.TryParse(digits, out number) ? number : 0;
            }
        }
    }
}
