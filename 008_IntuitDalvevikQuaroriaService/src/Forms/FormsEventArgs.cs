using System;
using Intuit.Dalvevik.Quaroria.Service.Help;

namespace Intuit.Dalvevik.Quaroria.Service.Forms
{
    ///<summary>
    /// The field a quick zoom starts from.
    ///</summary>
    public class QuickZoomObject
    {
        ///<summary>Gets or sets the address of the form copy.</summary>
        public string FormCopyAddress { get; set; }

        ///<summary>Gets or sets the field index.</summary>
        public int FieldIndex { get; set; }

        ///<summary>Gets or sets the element index.</summary>
        public int ElementIndex { get; set; }
    }

    ///<summary>
    /// Asks for a form to be shown: a copy by address, or a new copy of a template.
    ///</summary>
    public class FormsDisplayEventArgs : EventArgs
    {
        ///<summary>Gets or sets the address of the form copy.</summary>
        public string FormCopyAddress { get; set; }

        ///<summary>Gets or sets the template of the form to create when no copy is given.</summary>
        public string FormTemplateAddress { get; set; }

        ///<summary>Gets or sets the template a dynamic link creates.</summary>
        public string DynamicLinkFormTemplateAddress { get; set; }

        ///<summary>Gets or sets the field a quick zoom starts from.</summary>
        public QuickZoomObject QuickZoomObject { get; set; }

        ///<summary>Gets or sets the field index to focus.</summary>
        public int FieldIndex { get; set; }

        ///<summary>Gets or sets the element index to focus.</summary>
        public int ElementIndex { get; set; }

        ///<summary>Gets or sets a value indicating whether the focused field is in error.</summary>
        public bool IsInError { get; set; }

        ///<summary>Gets or sets a value indicating whether the form opens in a popup.</summary>
        public bool ShowAsPopup { get; set; }

        ///<summary>Gets or sets the name shown on the form's tab.</summary>
        public string DisplayName { get; set; }

        ///<summary>Gets or sets the form id of the copy.</summary>
        public string FormID { get; set; }
    }

    ///<summary>
    /// Names the field whose itemization is shown, and the itemization's form.
    ///</summary>
    public class ItemizationDisplayEventArgs : EventArgs
    {
        ///<summary>Gets or sets the address of the form copy (the field's form on request, the worksheet on reply).</summary>
        public string FormAddress { get; set; }

        ///<summary>Gets or sets the field index.</summary>
        public int FieldIndex { get; set; }

        ///<summary>Gets or sets the element index.</summary>
        public int ElementIndex { get; set; }
    }

    ///<summary>
    /// Asks for help on a screen.
    ///</summary>
    public class DisplayHelpEventArgs : EventArgs
    {
        ///<summary>Gets or sets the kind of help.</summary>
        public HelpType Type { get; set; }

        ///<summary>Gets or sets the screen or topic id.</summary>
        public string ScreenId { get; set; }

        ///<summary>Gets or sets a value indicating whether help shows in a popup.</summary>
        public bool PopupHelp { get; set; }
    }

    ///<summary>
    /// Carries the value the calculator pastes.
    ///</summary>
    public class CalculatorPasteEventArgs : EventArgs
    {
        ///<summary>Gets or sets the value.</summary>
        public string PasteValue { get; set; }
    }

    ///<summary>
    /// Asks for the return to be printed.
    ///</summary>
    public class PrintTaxReturnEventArgs : EventArgs
    {
    }

    ///<summary>
    /// The forms service: keeps track of the forms open on screen.
    ///</summary>
    public interface IFormsService
    {
        ///<summary>
        /// Tells the service a form was closed.
        ///</summary>
        void CloseForm(string formAddress);
    }
}
