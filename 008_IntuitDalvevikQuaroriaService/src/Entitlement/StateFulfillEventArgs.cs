using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.Entitlement
{
    ///<summary>
    /// The states to purchase and download.
    ///</summary>
    public class StateFulfillEventArgs : EventArgs
    {
        public List<string> StateList { get; set; }

        ///<summary>
        /// Gets or sets a value indicating whether the download was asked for while a return was being opened.
        ///</summary>
        public bool StateDownloadDuringTaxContainerOpen { get; set; }
    }
}
