namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    ///<summary>
    /// This class represents the response to 'ITaxReturnInfo.GetTaxReturn'.
    ///</summary>
    public class GetTaxReturnResponse
    {
        ///<summary>
        /// Gets or sets result.
        ///</summary>
        public ListTaxReturnsResult Result { get; set; }

        ///<summary>
        /// Gets or sets tax return doc
        ///</summary>
        public TaxReturnDocument TaxReturnDocument { get; set; }
    }
}
