/*
 * Keeps two per-user registry lists of component names under the TY15 keys: a prefill list and a
 * needed list. buildPrefillListFromLastYearsProduct copies every value name found under last
 * year's TY14 machine-wide key into both lists. cleanPrefillList removes one name from both lists.
 * A product class of exactly "BIZ" selects the BIZ keys; any other string, including null, selects
 * the PER keys. Only value names carry meaning, and the stored data is always "1".
 */
namespace Intuit.Tax.Installers.Setup.Common
{
    using System;
    using System.Linq;
    using Microsoft.Win32;

    class DeliveryGlue
    {
        /// <summary>
        /// Cleans up the state from prefill lists.
        /// </summary>
        /// <param name="productClass">The product class(Per or BIZ).</param>
        public static bool cleanPrefillList(string productClass, string componentName)
        {
            // Becomes true if at least one value is deleted from either list, and stays false when
            // neither key exists or neither holds the name.
            bool purgeSuccess = false;
            // The BIZ keys are opened first and replaced with the PER keys when the class is not
            // "BIZ". Both are opened writable, and each is null if its key does not exist.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(string.Format(@"SOFTWARE\Intuit\{0}\PREFILLBIZSTATES", "TY15"), true);
            RegistryKey rk_needed = Registry.CurrentUser.OpenSubKey(string.Format(@"SOFTWARE\Intuit\{0}\NEEDEBIZSTATES", "TY15"), true);
            if (productClass != "BIZ")
            {
                rk = Registry.CurrentUser.OpenSubKey(
                    string.Format(@"SOFTWARE\Intuit\{0}\PREFILLPERSTATES", "TY15"), true);
                rk_needed = Registry.CurrentUser.OpenSubKey(string.Format(@"SOFTWARE\Intuit\{0}\NEEDEPERSTATES", "TY15"), true);
            }
            if (rk != null)
            {
                string[] purgeList = rk.GetValueNames();
                foreach (string sw in purgeList)
                {
                    // CompareTo returns 0 only for an equal string. A null componentName compares
                    // greater than nothing, so no value is deleted.
                    if (sw.CompareTo(componentName) == 0)
                    {
                        rk.DeleteValue(sw);
                        purgeSuccess = true;
                    }
                }
            }
            // The needed list is searched on its own, so a name present in only one of the two
            // lists still counts as a success.
            if (rk_needed != null)
            {
                string[] purgeNeededList = rk_needed.GetValueNames();
                foreach (string sw in purgeNeededList)
                {
                    if (sw.CompareTo(componentName) == 0)
                    {
                        rk_needed.DeleteValue(sw);
                        purgeSuccess = true;
                    }
                }
            }
            return purgeSuccess;
        }

        /// <summary>
        /// Generates the prefill list from last years product.
        /// </summary>
        /// <param name="productClass">The product class(Per or BIZ).</param>
        public static bool buildPrefillListFromLastYearsProduct(string productClass)
        {
            // Stays false when the TY14 key is missing or has no values, and becomes true once any
            // name has been copied.
            bool buildListSuccess = false;

            // Last year's list is read from HKEY_LOCAL_MACHINE with read-only access, and the call
            // returns null when that key does not exist.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(
                string.Format(@"SOFTWARE\Intuit\{0}\BIZSTATES", "TY14"));

            if (productClass != "BIZ")
            {
                rk = Registry.LocalMachine.OpenSubKey(string.Format(@"SOFTWARE\Intuit\{0}\PERSTATES", "TY14"));
            }
            if (rk != null)
            {
                // These steps make sure SOFTWARE\Intuit and its TY15 subkey exist under the
                // current user before the lists are written.
                RegistryKey currentProducts = Registry.CurrentUser.OpenSubKey(
                    string.Format(@"SOFTWARE\Intuit"), true);
                if (currentProducts == null)
                {
                    Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Intuit");
                }
                currentProducts = Registry.CurrentUser.OpenSubKey(string.Format(@"SOFTWARE\Intuit\{0}", "TY15"), true);
                if (currentProducts == null)
                {
                    Registry.CurrentUser.CreateSubKey(string.Format(@"SOFTWARE\Intuit\{0}", "TY15"));
                }

                var installedTaxProducts = rk.GetValueNames();
                foreach (var component in installedTaxProducts)
                {
                    var purgeList = Registry.CurrentUser.OpenSubKey(
                        string.Format(@"SOFTWARE\Intuit\{0}\NEEDEBIZSTATES", "TY15"), true);
                    var prefillList = Registry.CurrentUser.OpenSubKey(
                            string.Format(@"SOFTWARE\Intuit\{0}\PREFILLBIZSTATES", "TY15"), true);
                    if (productClass != "BIZ")
                    {
                        purgeList = Registry.CurrentUser.OpenSubKey(
                            string.Format(@"SOFTWARE\Intuit\{0}\NEEDEPERSTATES", "TY15"), true);
                        prefillList = Registry.CurrentUser.OpenSubKey(
                            string.Format(@"SOFTWARE\Intuit\{0}\PREFILLPERSTATES", "TY15"), true);
                    }
                    // A missing list key is created, and CreateSubKey returns it already writable,
                    // so the SetValue calls below work.
                    if (purgeList == null)
                    {
                        if (productClass != "BIZ")
                        {
                            purgeList = Registry.CurrentUser.CreateSubKey(
                                string.Format(@"SOFTWARE\Intuit\{0}\NEEDEPERSTATES", "TY15"));
                        }
                        else
                        {
                            purgeList = Registry.CurrentUser.CreateSubKey(
                                string.Format(@"SOFTWARE\Intuit\{0}\NEEDEBIZSTATES", "TY15"));
                        }
                    }
                    if (prefillList == null)
                    {
                        if (productClass != "BIZ")
                        {
                            prefillList = Registry.CurrentUser.CreateSubKey(
                                string.Format(@"SOFTWARE\Intuit\{0}\PREFILLPERSTATES", "TY15"));
                        }
                        else
                        {
                            prefillList = Registry.CurrentUser.CreateSubKey(
                                string.Format(@"SOFTWARE\Intuit\{0}\PREFILLBIZSTATES", "TY15"));
                        }
                    }
                    // For example, if TY14 PERSTATES holds CA and NY, both per-user PER lists get
                    // CA=1 and NY=1. A later call to cleanPrefillList with a non-BIZ class and
                    // "CA" removes CA from both lists and returns true.
                    purgeList.SetValue(component, "1");
                    prefillList.SetValue(component, "1");
                    buildListSuccess = true;
                }//end foreach last year product in registry for platform
            }//end if rk is set
            return buildListSuccess;
        }//end buildPrefillListFromLastYearsProduct
    }
}
