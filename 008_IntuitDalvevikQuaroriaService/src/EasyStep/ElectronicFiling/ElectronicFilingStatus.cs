using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

namespace Intuit.Dalvevik.Quaroria.Service.EasyStep.ElectronicFiling
{
    ///<summary>
    /// The e-file status of the prior-year return transferred into the active return.
    ///</summary>
    public static class ElectronicFilingStatus
    {
        ///<summary>Reads the status (FEFHDSUM:PYEFSTAT), empty when none was transferred.</summary>
        public static string GetPYEFileStatus()
        {
            return TaxDataModelService.Instance.ActiveTaxReturnProject != null ? TaxDataModelService.Instance.GetFormFieldValue("FEFHDSUM", "PYEFSTAT", 0) : string.Empty;
        }
    }
}
