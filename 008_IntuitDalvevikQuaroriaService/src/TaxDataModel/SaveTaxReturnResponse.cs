namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// This class represents the response to 'ITaxReturnInfo.SaveTaxReturn'.
    /// </summary>
    public class SaveTaxReturnResponse
    {
        ///<summary>
        /// Gets or sets result.
        ///</summary>
        public TaxReturnSaveResult Result { get; set; }

        ///<summary>
        /// Gets or sets return file info.
        ///</summary>
        public ReturnInfo ReturnInfo { get; set; }
    }
}
