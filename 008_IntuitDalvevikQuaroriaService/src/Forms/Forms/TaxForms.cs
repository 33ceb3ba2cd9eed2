using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Quaroria.Service.Forms.RenderModel;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

namespace Intuit.Dalvevik.Quaroria.Service.Forms.Forms
{
    ///<summary>
    /// The form operations of the active return.
    ///</summary>
    public interface IForms
    {
        bool EnableDebugMenuFillAll(string formAddress);

        void DebugMenuFillAllFields(bool uniqueLetters, string formAddress);

        string GetStateTaxSummaryForm();

        string GetTaxHistoryForm();
    }

    ///<summary>
    /// Gives access to the forms.
    ///</summary>
    public interface IFormsAccessor
    {
        IForms Forms { get; }
    }

    ///<summary>
    /// The data of the return as a list, for the tax data view.
    ///</summary>
    public interface ITaxDataService
    {
        ///<summary>Gives the return's values keyed by "form:field:element".</summary>
        IDictionary<string, string> GetTaxData();
    }

    ///<summary>
    /// Gives access to the controls of the window hosting a form.
    ///</summary>
    public interface IFormsViewControlAccessor
    {
    }

    ///<summary>
    /// The forms of the active return in the engine.
    ///</summary>
    public class CoreFormsAccessor : IFormsAccessor, IForms
    {
        public IForms Forms
        {
            get { return this; }
        }

        public bool EnableDebugMenuFillAll(string formAddress)
        {
            return TaxDataModelService.Instance.ActiveTaxReturnProject != null && !string.IsNullOrEmpty(formAddress);
        }

        ///<summary>Fills every field of the copy's form with "X" (or a letter per field when uniqueLetters).</summary>
        public void DebugMenuFillAllFields(bool uniqueLetters, string formAddress)
        {
            ITaxDataModelService service = TaxDataModelService.Instance;
            string formId = FormModel.CopyKey(formAddress);
            IList<string> fields = new FormModel().GetFields(formAddress);
            Dictionary<string, string> values = new Dictionary<string, string>();
            for (int i = 0; i < fields.Count; i++)
            {
                values[formId + ":" + fields[i]] = uniqueLetters ? ((char)('A' + i % 26)).ToString() : "X";
            }

            service.SetFieldValues(new TaxReturnProjectContext(service.ActiveTaxReturnProject), values);
        }

        public string GetStateTaxSummaryForm()
        {
            return FindCopy("STSUM");
        }

        public string GetTaxHistoryForm()
        {
            return FindCopy("TAXHIST");
        }

        private static string FindCopy(string formId)
        {
            ITaxDataModelService service = TaxDataModelService.Instance;
            if (service.ActiveTaxReturnProject == null)
            {
                return string.Empty;
            }

            ContainerCopy copy = service.EnumerateContainerCopies(new EnumerateContainerCopiesContext(service.ActiveTaxReturnProject))
                .SelectMany(g => g.Containers).FirstOrDefault(c => c.TemplateId == formId);
            return copy != null ? copy.Address : string.Empty;
        }
    }

    ///<summary>
    /// The forms side of the active return: the events that open and close forms.
    ///</summary>
    public class TaxForms
    {
        public TaxForms(IFormsAccessor formsAccessor)
        {
            FormsAccessor = formsAccessor ?? new CoreFormsAccessor();
        }

        ///<summary>Gets or sets the forms of the application.</summary>
        public static TaxForms Instance { get; set; }

        public event EventHandler<FormsDisplayEventArgs> DisplayForm = delegate { };
        public event EventHandler CloseAllOpenedForms = delegate { };
        public event EventHandler RefreshFormErrors = delegate { };
        public event EventHandler<ItemizationDisplayEventArgs> DisplayItemization = delegate { };

        public IFormsAccessor FormsAccessor { get; private set; }

        ///<summary>Gets the prior-year values of the return (TAXHIST fields) by field.</summary>
        public IDictionary<string, string> TaxHistory
        {
            get
            {
                ITaxDataModelService service = TaxDataModelService.Instance;
                if (service.ActiveTaxReturnProject == null)
                {
                    return new Dictionary<string, string>();
                }

                return service.GetFieldValues(new TaxReturnProjectContext(service.ActiveTaxReturnProject))
                    .Where(v => v.Key.StartsWith("TAXHIST:", StringComparison.Ordinal)).ToDictionary(v => v.Key.Substring(8), v => v.Value);
            }
        }

        ///<summary>Gives the form id of a copy address.</summary>
        public string GetFormId(string formAddress)
        {
            return FormModel.FormId(formAddress);
        }
    }

    ///<summary>
    /// The forms opened, most recent last.
    ///</summary>
    public class HistoryCommand
    {
        private readonly List<string> myHistory = new List<string>();

        public void AddToHistory(string formAddress)
        {
            myHistory.Remove(formAddress);
            myHistory.Add(formAddress);
        }

        public void RemoveFromHistory(string formAddress)
        {
            myHistory.RemoveAll(a => a == formAddress);
        }

        ///<summary>Gives the form opened last, null when none.</summary>
        public string GetTheLastFormInHistory()
        {
            return myHistory.Count > 0 ? myHistory[myHistory.Count - 1] : null;
        }
    }
}
