using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// This class represents the response to 'ITaxReturnInfo.ListTaxReturns'.
    /// </summary>
    public class ListTaxReturnsResponse
    {
        /// <summary>
        /// Gets or sets result.
        /// </summary>
        public ListTaxReturnsResult Result { get; set; }

        ///<summary>
        /// Gets or sets the return list.
        ///</summary>
        public IList<ReturnInfo> ReturnList { get; set; }
    }
}
