using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

namespace Intuit.Dalvevik.Quaroria.Service.Forms.RenderModel
{
    ///<summary>
    /// Gives the fields a form copy shows.
    ///</summary>
    public interface IFormRenderModel
    {
        ///<summary>Lists the field keys ("field:element") of a copy in display order.</summary>
        IList<string> GetFields(string formAddress);
    }

    ///<summary>
    /// How the user moves through a form copy.
    ///</summary>
    public interface IFormInteractionModel
    {
        ///<summary>Gives the help key of a form copy.</summary>
        string GetHelpAddress(string formAddress);

        ///<summary>
        /// Gives the field after (direction 0) or before (1) the current one; errorsOnly keeps to
        /// fields in error; wrap goes round the end; null when there is none.
        ///</summary>
        FieldDescriptor GetFieldInDirection(string formAddress, FieldDescriptor current, int direction, bool errorsOnly, bool wrap);
    }

    ///<summary>
    /// The forms of a copy as the engine holds them: its fields are the values stored under its
    /// form id (field indexes count the fields in key order).
    ///</summary>
    public class FormModel : IFormRenderModel, IFormInteractionModel
    {
        ///<summary>The form id of a copy address ("group/form/number").</summary>
        public static string FormId(string formAddress)
        {
            string[] parts = (formAddress ?? string.Empty).Split('/');
            return parts.Length >= 2 ? parts[parts.Length - 2] : formAddress;
        }

        public IList<string> GetFields(string formAddress)
        {
            ITaxDataModelService service = TaxDataModelService.Instance;
            if (service.ActiveTaxReturnProject == null)
            {
                return new List<string>();
            }

            string prefix = FormId(formAddress) + ":";
            return service.GetFieldValues(new TaxReturnProjectContext(service.ActiveTaxReturnProject)).Keys
                .Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).Select(k => k.Substring(prefix.Length)).OrderBy(k => k, StringComparer.Ordinal).ToList();
        }

        public string GetHelpAddress(string formAddress)
        {
            return FormId(formAddress);
        }

        public FieldDescriptor GetFieldInDirection(string formAddress, FieldDescriptor current, int direction, bool errorsOnly, bool wrap)
        {
            int count = errorsOnly ? 0 : GetFields(formAddress).Count;
            if (count == 0)
            {
                return null;
            }

            int index = (current != null ? current.FieldIndex : -1) + (direction == 0 ? 1 : -1);
            if (index < 0 || index >= count)
            {
                if (!wrap)
                {
                    return null;
                }

                index = (index + count) % count;
            }

            return new FieldDescriptor { FormAddress = formAddress, FieldIndex = index, ElementIndex = 0 };
        }
    }
}
