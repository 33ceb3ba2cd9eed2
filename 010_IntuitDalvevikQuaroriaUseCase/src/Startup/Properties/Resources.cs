namespace Intuit.Dalvevik.Quaroria.UseCase.Startup.Properties
{
    /// <summary>
    /// The texts of the TaxDev formset selection.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Put before the formset's path in the tooltip of a formset that cannot be launched.
        /// </summary>
        internal const string TaxDevFormsetCannotLaunchTooltip = "No federal formset in this folder, so it cannot be launched: ";

        /// <summary>
        /// "$DIR" is replaced by the folder that was scanned.
        /// </summary>
        internal const string TaxDevFormsetScanLocation = "Formsets found under $DIR. Select the formset to launch.";

        internal const string TaxDevNoFormsetSelectedMessage = "(No formset selected)";
    }
}
