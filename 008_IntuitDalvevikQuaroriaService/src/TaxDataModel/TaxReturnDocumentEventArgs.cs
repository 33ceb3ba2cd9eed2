using System;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    ///<summary>
    /// Asks the application to open a tax return document.
    ///</summary>
    public class OpenTaxReturnDocumentEventArgs : EventArgs
    {
        public TaxReturnDocument TaxReturnDocument { get; set; }
    }

    ///<summary>
    /// Asks the application to close the open tax return.
    ///</summary>
    public class CloseTaxReturnDocumentEventArgs : EventArgs
    {
        public bool CloseWithoutPromptingForSave { get; set; }

        public bool IsTaxMLReturn { get; set; }
    }

    ///<summary>
    /// Asks the application to save a tax return, in the format given.
    ///</summary>
    public class SaveTaxReturnDocumentEventArgs : EventArgs
    {
        public TaxDocumentFormat SaveAsFormat { get; set; }

        public TaxReturnProject TaxReturn { get; set; }

        public string TargetFileName { get; set; }

        public bool SaveAs { get; set; }
    }
}
