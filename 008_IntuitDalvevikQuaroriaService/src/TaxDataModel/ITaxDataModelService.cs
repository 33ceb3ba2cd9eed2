using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Quaroria.Service.Forms;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    ///<summary>
    /// The front end of the tax calculation engine.
    ///</summary>
    public interface ITaxDataModelService
    {
        ///<summary>
        /// Raised when the calculations on a container copy are complete.
        ///</summary>
        event EventHandler<ContainerCopyEventArgs> CalcsCompleteOnContainer;

        ///<summary>
        /// Raised when the calculations on the active return are complete.
        ///</summary>
        event EventHandler CalcsComplete;

        ///<summary>
        /// Raised when a container copy was removed.
        ///</summary>
        event EventHandler<ContainerCopyEventArgs> ContainerCopyRemoved;

        ///<summary>
        /// Raised when a group copy was removed.
        ///</summary>
        event EventHandler<GroupCopyEventArgs> GroupCopyRemoved;

        ///<summary>
        /// Gets or sets the runtime the application works in.
        ///</summary>
        TdmRuntime ActiveRuntime { get; set; }

        ///<summary>
        /// Gets or sets the return the application works on.
        ///</summary>
        TaxReturnProject ActiveTaxReturnProject { get; set; }

        ///<summary>
        /// Gets or sets where the user is in the active return.
        ///</summary>
        TaxReturnContext ActiveTaxReturnContext { get; set; }

        ///<summary>
        /// Gets the id of the federal formset of the active return.
        ///</summary>
        string FederalFormsetId { get; }

        ///<summary>
        /// Gets a value indicating whether the active form belongs to the federal formset.
        ///</summary>
        bool IsActiveFormsetFederal { get; }

        ///<summary>
        /// Creates a runtime.
        ///</summary>
        TdmRuntime CreateRuntime(CreateRuntimeContext context);

        ///<summary>
        /// Tells which calculation library the runtime uses.
        ///</summary>
        TKEDetails GetTKEDetails();

        ///<summary>
        /// Creates a return from a group template, or reads it from the file the context names.
        ///</summary>
        TaxReturnProject CreateTaxReturnProject(CreateTaxReturnProjectContext context);

        ///<summary>
        /// Writes a return to the file the context names.
        ///</summary>
        TaxReturnProject PersistTaxReturnProject(PersistTaxReturnProjectContext context);

        ///<summary>
        /// Releases a return.
        ///</summary>
        void DeleteTaxReturnProject(TaxReturnProjectContext context);

        ///<summary>
        /// Reads a field value of the active return.
        ///</summary>
        string GetFormFieldValue(string formId, string fieldId, int elementIndex);

        ///<summary>
        /// Reads a field value of a copy of a form of the active return.
        ///</summary>
        string GetFormFieldValue(string formId, string fieldId, int copyIndex, int elementIndex);

        ///<summary>
        /// Writes a field value of the active return.
        ///</summary>
        void SetFormFieldValue(string formId, string fieldId, int elementIndex, string value);

        ///<summary>
        /// Gets every field value of a return, keyed by "form:field:element".
        ///</summary>
        IDictionary<string, string> GetFieldValues(TaxReturnProjectContext context);

        ///<summary>
        /// Sets field values of a return, keyed by "form:field:element".
        ///</summary>
        void SetFieldValues(TaxReturnProjectContext context, IDictionary<string, string> values);

        ///<summary>
        /// Looks up an attribute of the formset whose attribute key has the given value.
        ///</summary>
        string GetFormsetInfoMapValue(string key, string value, string attribute);

        ///<summary>
        /// Reads the taxpayers' names of a return.
        ///</summary>
        TaxPayerInfo GetTaxPayer(TaxReturnProjectContext context);

        ///<summary>
        /// Reads the filing status of each return of a project.
        ///</summary>
        IList<ReturnStatus> GetReturnStatuses(TaxReturnProjectContext context);

        ///<summary>
        /// Lists the group templates of the runtime (or of the return the context names).
        ///</summary>
        IList<GroupTemplate> EnumerateGroupTemplates(EnumerateGroupTemplatesContext context);

        ///<summary>
        /// Lists the container copies of a return by group copy.
        ///</summary>
        IList<ContainerCopyList> EnumerateContainerCopies(EnumerateContainerCopiesContext context);

        ///<summary>
        /// Creates a container copy; the context comes back with the copy.
        ///</summary>
        CreateContainerCopyContext CreateContainerCopy(CreateContainerCopyContext context);

        ///<summary>
        /// Removes a container copy.
        ///</summary>
        bool RemoveContainerCopy(RemoveContainerCopyContext context);

        ///<summary>
        /// Finds or creates the itemization worksheet of a field.
        ///</summary>
        ItemizationDisplayEventArgs CreateItemization(ItemizationDisplayEventArgs args);
    }
}
