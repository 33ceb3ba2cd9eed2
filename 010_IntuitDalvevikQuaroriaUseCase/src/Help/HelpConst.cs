namespace Intuit.Dalvevik.Quaroria.UseCase.Help
{
    /// <summary>
    /// HelpConst is a class that contains constants.
    /// </summary>
    public class HelpConst
    {
        /// <summary>
        /// constants for urls
        /// </summary>
        public const string MoreAboutThisScreen = "moreaboutthisscreen";
        /// <summary>
        /// These are short key names. The strings must stay exactly as they are for any lookup that
        /// uses them.
        /// </summary>
        public const string IrsPublications = "irspubs";
        public const string TurboTaxTips = "turbotaxtips";
        public const string Troubleshooting = "troubleshooting";
        public const string ServiceAndSupport = "serviceandsupport";

        /// <summary>
        /// About Turbotax Dialog
        /// </summary>
        public const string AboutTurboTax = "About TurboTax";

        /// <summary>
        /// help.properties url keys.
        /// </summary>
        public const string TransferDifferentComputerHelpURL = "401-transfer-different-computer";
    };
}
