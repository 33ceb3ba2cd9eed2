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
    /// copy key (field indexes count the fields in key order); a field left empty is in error.
    ///</summary>
    public class FormModel : IFormRenderModel, IFormInteractionModel
    {
        ///<summary>The form id of a copy address ("group/form/number").</summary>
        public static string FormId(string formAddress)
        {
            string[] parts = (formAddress ?? string.Empty).Split('/');
            return parts.Length >= 2 ? parts[parts.Length - 2] : formAddress;
        }

        ///<summary>The form id the engine keeps a copy's values under: "form", then "form#1" for the second copy, ...</summary>
        public static string CopyKey(string formAddress)
        {
            int number;
            string[] parts = (formAddress ?? string.Empty).Split('/');
            return parts.Length >= 2 && int.TryParse(parts[parts.Length - 1], out number) && number > 1 ? FormId(formAddress) + "#" + (number - 1) : FormId(formAddress);
        }

        public IList<string> GetFields(string formAddress)
        {
            return GetValues(formAddress).Keys.ToList();
        }

        ///<summary>Lists the indexes of the fields in error (left empty).</summary>
        public IList<int> GetErrorFields(string formAddress)
        {
            return GetValues(formAddress).Values.Select((value, index) => string.IsNullOrWhiteSpace(value) ? index : -1).Where(i => i >= 0).ToList();
        }

        public string GetHelpAddress(string formAddress)
        {
            return FormId(formAddress);
        }

        public FieldDescriptor GetFieldInDirection(string formAddress, FieldDescriptor current, int direction, bool errorsOnly, bool wrap)
        {
            IList<int> fields = errorsOnly ? GetErrorFields(formAddress) : Enumerable.Range(0, GetFields(formAddress).Count).ToList();
            if (fields.Count == 0)
            {
                return null;
            }

            int at = current != null ? current.FieldIndex : -1;
            int index = direction == 0 ? fields.Where(i => i > at).DefaultIfEmpty(-1).First() : fields.Where(i => i < at).DefaultIfEmpty(-1).Last();
            if (index < 0)
            {
                if (!wrap)
                {
                    return null;
                }

                index = direction == 0 ? fields.First() : fields.Last();
            }

            return new FieldDescriptor { FormAddress = formAddress, FieldIndex = index, ElementIndex = 0 };
        }

        private static SortedDictionary<string, string> GetValues(string formAddress)
        {
            SortedDictionary<string, string> values = new SortedDictionary<string, string>(StringComparer.Ordinal);
            ITaxDataModelService service = TaxDataModelService.Instance;
            if (service.ActiveTaxReturnProject != null)
            {
                string prefix = CopyKey(formAddress) + ":";
                foreach (KeyValuePair<string, string> value in service.GetFieldValues(new TaxReturnProjectContext(service.ActiveTaxReturnProject)))
                {
                    if (value.Key.StartsWith(prefix, StringComparison.Ordinal))
                    {
                        values[value.Key.Substring(prefix.Length)] = value.Value;
                    }
                }
            }

            return values;
        }
    }
}
