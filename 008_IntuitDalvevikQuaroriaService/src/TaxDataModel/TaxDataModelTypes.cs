using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    // The tax data model's objects as the request contexts name them; the tax engine gives them
    // their content.

    ///<summary>
    /// A copy of a container (a form or worksheet) in a tax return.
    ///</summary>
    public class ContainerCopy
    {
        ///<summary>
        /// The kinds of container copy.
        ///</summary>
        public enum ContainerType
        {
            Form,
            TaxBackdrop,
        }

        ///<summary>
        /// Gets or sets the kind of the copy.
        ///</summary>
        public ContainerType Type { get; set; }

        ///<summary>
        /// Gets or sets the address of the copy ("group copy address/template id/copy number").
        ///</summary>
        public string Address { get; set; }

        ///<summary>
        /// Gets or sets the id of the template the copy is made from.
        ///</summary>
        public string TemplateId { get; set; }

        ///<summary>
        /// Gets or sets the short name shown on the copy's tab.
        ///</summary>
        public string ShortName { get; set; }
    }

    ///<summary>
    /// A copy of a group (a return or a part of it) in a tax return.
    ///</summary>
    public class GroupCopy
    {
        ///<summary>
        /// Gets or sets the address of the copy.
        ///</summary>
        public string Address { get; set; }

        ///<summary>
        /// Gets or sets the template the copy is made from.
        ///</summary>
        public GroupTemplate Template { get; set; }
    }

    ///<summary>
    /// The template a group copy is made from.
    ///</summary>
    public class GroupTemplate
    {
        ///<summary>
        /// The agencies a template serves; copies of state and local templates carry the copy bits.
        ///</summary>
        [Flags]
        public enum AgencyScopeType
        {
            None = 0,
            Federal = 1,
            US = 2,
            State = 4,
            Local = 8,
            StateCopy = 16,
            LocalCopy = 32,
            MinnesotaRules = 64,
        }

        ///<summary>
        /// The features a template may support.
        ///</summary>
        public enum Feature
        {
            TaxSummary,
            TaxHistory,
            VisualAids,
            FormSearch,
        }

        private readonly List<Feature> myFeatures = new List<Feature>();

        ///<summary>
        /// Gets or sets the template id.
        ///</summary>
        public string Id { get; set; }

        ///<summary>
        /// Gets or sets the short name.
        ///</summary>
        public string ShortName { get; set; }

        ///<summary>
        /// Gets or sets the tax year.
        ///</summary>
        public string TaxYear { get; set; }

        ///<summary>
        /// Gets or sets the return type.
        ///</summary>
        public string ReturnType { get; set; }

        ///<summary>
        /// Gets or sets the agency scope.
        ///</summary>
        public AgencyScopeType AgencyScope { get; set; }

        ///<summary>
        /// Gets the supported features.
        ///</summary>
        public IList<Feature> Features
        {
            get { return myFeatures; }
        }

        ///<summary>
        /// Tells whether the template supports a feature.
        ///</summary>
        public bool SupportsFeature(Feature feature)
        {
            return myFeatures.Contains(feature);
        }
    }

    ///<summary>
    /// The address of a field value in a tax return.
    ///</summary>
    public class ValueAddress
    {
        ///<summary>
        /// Gets or sets the address of the container copy.
        ///</summary>
        public string CopyAddress { get; set; }

        ///<summary>
        /// Gets or sets the field index.
        ///</summary>
        public int FieldIndex { get; set; }

        ///<summary>
        /// Gets or sets the element index.
        ///</summary>
        public int ElementIndex { get; set; }

        ///<summary>
        /// Gets or sets a value indicating whether the field is in error.
        ///</summary>
        public bool IsInError { get; set; }
    }

    ///<summary>
    /// A tax return document.
    ///</summary>
    public class TaxReturnDocument
    {
        ///<summary>
        /// Gets or sets the file the document stands for and its format.
        ///</summary>
        public TaxReturnDocumentInfo TaxReturnInfo { get; set; }

        ///<summary>
        /// Gets or sets the TaxML text of a TaxML document.
        ///</summary>
        public string TaxMLData { get; set; }
    }

    ///<summary>
    /// The file a tax return document stands for.
    ///</summary>
    public class TaxReturnDocumentInfo
    {
        public string Name { get; set; }

        public TaxDocumentFormat Format { get; set; }
    }

    ///<summary>
    /// The format of a tax return document.
    ///</summary>
    public enum TaxDocumentFormat
    {
        TaxFile,
        TaxML,
    }

    ///<summary>
    /// Carries out the transfer of a prior return.
    ///</summary>
    public interface ITransferHelper
    {
    }

    ///<summary>
    /// How a container copy dependency is met.
    ///</summary>
    public enum ContainerCopyDependencyType
    {
        None,
    }

    ///<summary>
    /// The result of listing or getting tax returns.
    ///</summary>
    public enum ListTaxReturnsResult
    {
        Success,
        Failure,
    }

    ///<summary>
    /// The result of saving a tax return.
    ///</summary>
    public enum TaxReturnSaveResult
    {
        Success,
        Failure,
    }

    ///<summary>
    /// Tells which container copy an event concerns.
    ///</summary>
    public class ContainerCopyEventArgs : EventArgs
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="ContainerCopyEventArgs"/> class.
        ///</summary>
        ///<param name="copy">The container copy.</param>
        public ContainerCopyEventArgs(ContainerCopy copy)
        {
            Copy = copy;
        }

        ///<summary>
        /// Gets the container copy.
        ///</summary>
        public ContainerCopy Copy { get; private set; }
    }

    ///<summary>
    /// Tells which group copy an event concerns.
    ///</summary>
    public class GroupCopyEventArgs : EventArgs
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="GroupCopyEventArgs"/> class.
        ///</summary>
        public GroupCopyEventArgs(GroupCopy copy)
        {
            Copy = copy;
        }

        ///<summary>
        /// Gets the group copy.
        ///</summary>
        public GroupCopy Copy { get; private set; }
    }

    ///<summary>
    /// The container copies of one group copy.
    ///</summary>
    public class ContainerCopyList
    {
        private readonly List<ContainerCopy> myContainers = new List<ContainerCopy>();

        ///<summary>
        /// Gets or sets the group copy.
        ///</summary>
        public GroupCopy Group { get; set; }

        ///<summary>
        /// Gets the container copies.
        ///</summary>
        public IList<ContainerCopy> Containers
        {
            get { return myContainers; }
        }
    }

    ///<summary>
    /// Where the user is in the active return.
    ///</summary>
    public class TaxReturnContext
    {
        ///<summary>
        /// Gets or sets the address of the active form field.
        ///</summary>
        public ValueAddress ActiveFormFieldAddress { get; set; }

        ///<summary>
        /// Gets or sets the line of the active form.
        ///</summary>
        public string ActiveFormLine { get; set; }

        ///<summary>
        /// Gets or sets the group template of the active form.
        ///</summary>
        public GroupTemplate ActiveGroupTemplate { get; set; }
    }

    ///<summary>
    /// The filing status of one return in a project.
    ///</summary>
    public class ReturnStatus
    {
        ///<summary>
        /// Gets or sets the group template of the return.
        ///</summary>
        public GroupTemplate Template { get; set; }

        ///<summary>
        /// Gets or sets a value indicating whether the return was e-filed.
        ///</summary>
        public bool EFiled { get; set; }

        ///<summary>
        /// Gets or sets a value indicating whether e-filing was paid for.
        ///</summary>
        public bool EFiledPaid { get; set; }

        ///<summary>
        /// Gets or sets a value indicating whether the return is included in the paid product.
        ///</summary>
        public bool IsPaidIncluded { get; set; }
    }

    ///<summary>
    /// The names of the taxpayers of a return and its template.
    ///</summary>
    public class TaxPayerInfo
    {
        ///<summary>
        /// A taxpayer's names.
        ///</summary>
        public class TaxPayer
        {
            ///<summary>Gets or sets the first name.</summary>
            public string FirstName { get; set; }

            ///<summary>Gets or sets the last name.</summary>
            public string LastName { get; set; }

            ///<summary>Gets or sets the business name.</summary>
            public string BusinessName { get; set; }
        }

        ///<summary>
        /// The return the taxpayers file.
        ///</summary>
        public class TaxPayee
        {
            ///<summary>Gets or sets the group template of the return.</summary>
            public GroupTemplate Template { get; set; }
        }

        private readonly List<TaxPayer> myPayer = new List<TaxPayer>();

        ///<summary>
        /// Gets the taxpayers (the primary first).
        ///</summary>
        public IList<TaxPayer> Payer
        {
            get { return myPayer; }
        }

        ///<summary>
        /// Gets or sets the return.
        ///</summary>
        public TaxPayee Payee { get; set; }
    }

    ///<summary>
    /// The formats a tax return file is written in.
    ///</summary>
    public enum TaxFileFormat
    {
        Legacy,
        TaxCsv,
        TaxML,
    }

    ///<summary>
    /// The codes the tax data model services put on a <see cref="Intuit.Dalvevik.Map.ServiceOperationException"/>.
    ///</summary>
    public enum ExceptonCodes
    {
        None = 0,
        TemplateNotFound = 1001,
        UnSupportedProduct = 1002,
        ReadOnlyFile = 1003,
        DiskFull = 1004,
        NullFileWhileSave = 1005,
        Helper_Xamlet_Common_CommonException_Code = 1006,
        m_nNoFormFound = 1007,
    }

    ///<summary>
    /// Thrown when the calculation engine shut down while loading a return.
    ///</summary>
    public class CalcShutdownException : Exception
    {
    }
}
