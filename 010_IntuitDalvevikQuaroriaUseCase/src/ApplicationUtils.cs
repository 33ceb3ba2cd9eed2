/*
 * Static helpers for the use-case layer. They map container load errors to legacy integer codes,
 * pick a product class from the entitled edition, and classify the customer by scanning registry
 * subkey names built from that class. They also publish a menu-click metrics event and fill
 * device-ID, IP and IP-time fields in the tax data model when configuration allows.
 * IdentifyCustomerType calls the product class through the shared GetProductClassDelegate field
 * rather than directly. Replacing that delegate therefore changes every registry key name it
 * searches for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Quaroria.Kernel.Config;
using Microsoft.Win32;
using Intuit.Dalvevik.Quaroria.Persistence;
using Intuit.Dalvevik.Quaroria.Service.DeviceId;
using Intuit.Dalvevik.Quaroria.Service.Entitlement;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
namespace Intuit.Dalvevik.Quaroria.UseCase
{
    public static class ApplicationUtils
    {

        #region Methods

        /// <summary>
        /// This field is public and writable, so any caller can replace the product-class source.
        /// IdentifyCustomerType invokes it four times per call, once for the current key and once
        /// for each of the three earlier-year keys.
        /// </summary>
        public static Func<string> GetProductClassDelegate = GetProductClass;

        /// <summary>
        /// Two failure kinds share one legacy code and the other two share another. An enum value
        /// not listed here has no legacy equivalent.
        /// </summary>
        internal static Dictionary<ContainerErrorCodes, Int32> containerErrorToLegacyErrorCodeMap = new Dictionary<ContainerErrorCodes, int> { 
            { ContainerErrorCodes.FormSetContainerLoadFailed, 124 },
            { ContainerErrorCodes.FormSetContainerLoadFailedCorrupt, 604 },
            { ContainerErrorCodes.FormSetContainerLoadFailedOldVersion, 604 },
            { ContainerErrorCodes.FormSetContainerLoadFailedAccessRights, 124 }          
        };

        public static int? GetLegacyErrorCodeForContainerError(ContainerErrorCodes errorCode)
        {

            // For example, FormSetContainerLoadFailedOldVersion returns 604, while any container
            // error missing from the map returns null rather than throwing.
            if (!containerErrorToLegacyErrorCodeMap.ContainsKey(errorCode))
            {
                return null;
            }
            else
            {
                return containerErrorToLegacyErrorCodeMap[errorCode];
            }

        }

        /// <summary>
        /// Returns ProductClass string for current year
        /// This will be called in MeF simulator to prepare TP-overlay id with Dependency property 
        /// </summary>       
        private static string GetProductClass()
        {
            // If no entitlement service is registered, this returns an empty class, so the keys
            // built in IdentifyCustomerType carry no class suffix.
            IEntitlementService entitlementService = Ioc.TryResolve<IEntitlementService>();

            if (entitlementService == null)
            {
                return string.Empty;
            }

            // Every edition other than Business, including an unset one, is treated as the
            // personal class.
            if (entitlementService.EntitledEdition != VariantConst.EditionNames.Business)
            {
                return "PER";
            }
            else
            {
                return "BIZ";
            }
        }

        /// <summary>
        /// Returns ReturningCustomer if a current-year key matches, otherwise SkipCustomer if any
        /// of the three earlier-year keys matches. Otherwise, including when the parent key is
        /// absent, it returns NewCustomer.
        /// </summary>
        public static CustomerType IdentifyCustomerType()
        {
            CustomerType customerType = CustomerType.NewCustomer;
            const string parentKey = @"SOFTWARE\Intuit";
            const string filingYear = "14";
            // With class "PER", this key is "TY14PER", and the array below becomes "TY13PER",
            // "TY12PER" and "TY11PER".
            string lastYearProductKey = "TY" + filingYear + GetProductClassDelegate();
            

            string[] skipYearsProductKeys = new[]
                                {
                                    "TY" + (Convert.ToInt32(filingYear) - 1) + GetProductClassDelegate(),
                                    "TY" + (Convert.ToInt32(filingYear) - 2) + GetProductClassDelegate(),
                                    "TY" + (Convert.ToInt32(filingYear) - 3) + GetProductClassDelegate()
                                };

            try
            {
                RegistryKey baseKey = Registry.LocalMachine;
                // The key is opened read-only. OpenSubKey returns null when the path is missing,
                // which leaves the result as NewCustomer.
                baseKey = baseKey.OpenSubKey(parentKey, false);

                if (baseKey != null)
                {
                    string[] subKeys = baseKey.GetSubKeyNames();

                    if (subKeys != null && subKeys.Any())
                    {
                        // Matching is by substring, so any subkey name that merely contains
                        // "TY14PER" counts. A current-year match takes precedence over any
                        // earlier-year match.
                        var lastYearMatches = from key in subKeys
                                              where key != null && key.Contains(lastYearProductKey)
                                              select key;

                        if (lastYearMatches != null && lastYearMatches.Any())
                        {
                            customerType = CustomerType.ReturningCustomer;
                        }
                        else
                        {
                            var skipYearsMatches = from key in subKeys
                                                   where key != null && skipYearsProductKeys.Any(o => key.Contains(o))
                                                   select key;

                            if (skipYearsMatches != null && skipYearsMatches.Any())
                            {
                                customerType = CustomerType.SkipCustomer;
                            }
                        }
                    }

                    baseKey.Close();
                }

            }
            catch (Exception ex)
            {
                // Any registry exception is logged and swallowed. The method then returns the type
                // decided before the failure.
                Logger.Instance().Error("Can't open Registry Key : ", ex);
            }

            return customerType;
        }

        /// <summary>
        /// Sends MenuItemClicked event to metrics.
        /// </summary>
        public static void SendMenuItemClickedMetrics(Dictionary<string, string> attributes)
        {
            // The sender is null, and the attributes dictionary is passed through unchanged to the
            // metrics aggregator.
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("\u200BMenuItemClicked", attributes));
        }

        /// <summary>
        /// This configuration key is read from the WNTA configuration. It is a public mutable
        /// field, so reassigning it redirects the lookup.
        /// </summary>
        public static string IsIRSSchemaSupported = "Intuit.Dalvevik.Quaroria.Service.IRSSchema.IsSupported";

        public static void UpdateIRSSchemaInformation()
        {
            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            // True is passed as the default, so the fields are filled unless configuration
            // explicitly turns the feature off.
            bool IsSupported = config.GetBoolean(IsIRSSchemaSupported, true);

            if (IsSupported)
            {
                ITaxDataModelService tdm = Ioc.TryResolve<ITaxDataModelService>();
                if (tdm != null)
                {
                    // Each field is written only when it is empty, so a value already stored in
                    // the return is never overwritten by a later call.
                    string deviceId = tdm.GetFormFieldValue("FEFHDSUM", "DVCIDCRE", 0);
                    if (string.IsNullOrEmpty(deviceId))
                    {
                        // get the device id from device id generator
                        deviceId = DeviceIdGenerator.GenerateDeviceId();
                        tdm.SetFormFieldValue("FEFHDSUM", "DVCIDCRE", 0, deviceId);
                    }
                    string ipAddress = tdm.GetFormFieldValue("FEFHDSUM", "IPCREATE", 0);
                    // The IP and its timestamp are written together and only when the IP is empty.
                    // An existing IP with an empty IPTIME stays that way.
                    if (string.IsNullOrEmpty(ipAddress))
                    {
                        ipAddress = Connectivity.GetIPAddress();
                        // set the IPCREATE field
                        tdm.SetFormFieldValue("FEFHDSUM", "IPCREATE", 0, ipAddress);
                        // set the IPTIME Field
                        string ipTime = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", System.Globalization.CultureInfo.InvariantCulture);
                        // The time is in UTC, with a literal T and Z, formatted with the invariant
                        // culture so locale settings cannot change digits or separators.
                        tdm.SetFormFieldValue("FEFHDSUM", "IPTIME", 0, ipTime);
                    }
                }


            }
        }

        #endregion


    }
}
