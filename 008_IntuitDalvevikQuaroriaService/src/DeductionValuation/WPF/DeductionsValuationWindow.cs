/*
 * A dialog that asks for the value of donated items. Save copies the text box into ViewModel and
 * sets SaveButtonClicked; after Cancel the model keeps its defaults.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Service.Wpf;

namespace Intuit.Dalvevik.Quaroria.Service.DeductionValuation.WPF
{
    ///<summary>
    /// The valuation dialog's model.
    ///</summary>
    public class DeductionsValuationViewModel
    {
        public bool SaveButtonClicked { get; set; }

        public string Value { get; set; }
    }

    ///<summary>
    /// Asks the user for the value of donated items.
    ///</summary>
    public class DeductionsValuationWindow : DialogWindow
    {
        public DeductionsValuationWindow()
            : base("Item Values")
        {
            ViewModel = new DeductionsValuationViewModel();
            TextBox value = new TextBox { MinWidth = 150 };
            Body = Labeled("Value:", value);
            // Until Save is clicked, Value stays null and SaveButtonClicked stays false, so
            // callers can tell a cancelled dialog from a saved one.
            AddButton("Save", true, (s, e) => { ViewModel.Value = value.Text; ViewModel.SaveButtonClicked = true; });
            AddButton("Cancel", false, null);
        }

        public DeductionsValuationViewModel ViewModel { get; private set; }
    }
}
