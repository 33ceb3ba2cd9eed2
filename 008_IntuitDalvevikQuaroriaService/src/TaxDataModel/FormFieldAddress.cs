namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    ///<summary>
    /// This class represents the form field address component of a value address.
    /// </summary>
    public class FormFieldAddress
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FormFieldAddress"/> class.
        /// </summary>
        /// <param name="formId">The form id portion of the tax data model address.</param>
        /// <param name="fieldId">The field id portion of the tax data model address.</param>
        /// <param name="elementIndex">The field element index portion of the tax data model address.</param>
        public FormFieldAddress(string formId, string fieldId, int elementIndex)
        {
            FormId = formId;
            FieldId = fieldId;
            ElementIndex = elementIndex;
        }

        /// <summary>
        /// Gets formId field.
        /// </summary>
        public string FormId { get; private set; }

        /// <summary>
        /// Gets the field ID.
        /// </summary>
        public string FieldId { get; private set; }

        /// <summary>
        /// Gets the element index.
        /// </summary>
        public int ElementIndex { get; private set; }

        ///<summary>
        /// This method tells if the component is empty or not.
        ///</summary>
        ///<returns>returns a value if the component is empty.</returns>
        public bool IsEmpty()
        {
            // Both ids are required; ElementIndex plays no part, so an address with any index but
            // a missing form or field id counts as empty.
            return (string.IsNullOrEmpty(FieldId) || string.IsNullOrEmpty(FormId));
        }

    }
}
