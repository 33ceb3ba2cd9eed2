namespace Intuit.Dalvevik.Quaroria.UseCase.Startup 
{
        /// <summary>
        /// Setting key names read at startup. Changing a string breaks the link to values already
        /// stored under the old key.
        /// </summary>
        public class StartupConst
        {
            public const string InstDirKey = "UninstallInfo.InstDir";
            public const string UserAcceptLicenseKey = "Intuit.Dalvevik.Quaroria.UseCase.Startup.LicenseAgreementResponse";
            public const string LicenseFlagKey = "ShowLicenseAgreement";
            public const string TaxDevEnabledKey = "Attributes.TaxDev";
            public const string TaxDevFormsetSelectionEnabled = "TurboTax.App.TaxDev.FormsetSelectionEnabled";
            public const string AmazonGiftCardEnabledKey = "Attributes.AmazonRefundBonusEnabled";
            /// <summary>
            /// Only whether the key is present matters here, not its value.
            /// </summary>
            public const string PostFirstLaunchActionPending = "TurboTax.App.PostFirstLaunchActionPending"; // set to any value when there are actions to handle post our first launch
            public const string IdentifyCustomerTypeActionPending = "TurboTax.App.IdentifyCustomerTypeActionPending"; // set to any value this is set when DALVEVIK tell us to identify the customer type
        }
}
