namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// Constants used for keys by the TaxDataModel service.
    /// </summary>
    public class TaxDataModelConst
    {
        /// <summary>
        /// The group templates key.
        /// </summary>
        public const string GroupTemplatesKey = "Intuit.Dalvevik.Quaroria.Service.TaxDataModel.TaxReturnServce.GroupTemplatesKey";

        ///<summary>
        /// The list separator used for storing list of group templates contining return info.
        ///</summary>
        public const string GroupTemplatesSeparator = ";";

        ///<summary>
        /// The key for storing the current tax year.
        ///</summary>
        public const string CurrentTaxYearKey =
            "Intuit.Dalvevik.Quaroria.Service.TaxDataModel.TaxReturnServce.CurrentTaxYearKey";

    }
}
