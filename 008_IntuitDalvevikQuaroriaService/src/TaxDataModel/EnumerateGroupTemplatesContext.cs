namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// This class represents the context for enumerating group templates.
    /// </summary>
    public class EnumerateGroupTemplatesContext : TaxDataModelContext
    {
        /// <summary>
        /// Empty rather than null by default, so readers need not check for null.
        /// </summary>
        private string myTaxReturnProjectId = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumerateGroupTemplatesContext"/> class.
        /// </summary>
        /// <param name="runtime">The tax data model runtime.</param>
        public EnumerateGroupTemplatesContext(TdmRuntime runtime)
            : base(runtime.Id)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumerateGroupTemplatesContext"/> class.
        /// </summary>
        /// <param name="runtimeId">The tax data model runtime ID.</param>
        public EnumerateGroupTemplatesContext(string runtimeId)
            : base(runtimeId)
        {
        }

        /// <summary>
        /// Gets or sets the task return project ID.
        /// </summary>
        /// <value>Return project ID.</value>
        public string TaxReturnProjectId
        {
            get { return myTaxReturnProjectId; }
            set { myTaxReturnProjectId = value; }
        }
    }
}
