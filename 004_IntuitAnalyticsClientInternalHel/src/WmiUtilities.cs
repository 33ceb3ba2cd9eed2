using System;
using System.Management;


namespace Intuit.Analytics.Client.Internal.Helper
{
    /// <summary>
    /// WMI helper class.
    /// </summary>
    internal static class WmiUtilities
    {
        /// <summary>
        /// Verify if Class exists
        /// </summary>
        /// <param name="className">Class name of WMI query</param>
        /// <returns>True if class exists, false if not</returns>
        public static bool DoesWmiClassExist(string className)
        {
            // Backslashes and quotes are escaped so the class name stays inside the WQL string
            // literal.
            string escapedClassName = (className ?? string.Empty).Replace(@"\", @"\\").Replace(@"""", @"\""");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"SELECT * FROM meta_class WHERE __CLASS = """ + escapedClassName + @"""");
            ManagementObjectCollection result = searcher.Get();
            if (result == null)
            {
                return false;
            }
            // Count runs the enumeration. A class exists only if meta_class returns at least one
            // row.
            if (result.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Performs a WMI query.
        /// </summary>
        /// <param name="className">WMI class name.</param>
        /// <param name="field">WMI class field name to query.</param>
        /// <returns>WMI value of <paramref name="field"/>; or null, if it cannot be found.</returns>
        public static object QueryWmi(string className, string field)
        {
            object result = null;

            // The class and field names go into the query unescaped, so they must be valid WQL
            // identifiers.
            WqlObjectQuery query = new WqlObjectQuery("SELECT " + field + " FROM " + className);
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection resultCollection = searcher.Get();

            if (resultCollection != null && resultCollection.Count >= 1)
            {
                // Only the first instance is read, even when the class has several.
                foreach (ManagementObject mo in resultCollection)
                {
                    return mo[field];
                }
            }

            return result;
        }

        /// <summary>
        /// Performs a WMI query that should only yield a single value.
        /// </summary>
        /// <param name="domain">WMI domain name.</param>
        /// <param name="field">WMI field name to query.</param>
        /// <returns>WMI value of <paramref name="field"/>; or null, if it cannot be found.</returns>
        public static string QueryWmiText(string domain, string field)
        {
            // The cast throws InvalidCastException when the field is not a string. A null value
            // passes through as null.
            return (string)QueryWmi(domain, field);
        }
    }
}
