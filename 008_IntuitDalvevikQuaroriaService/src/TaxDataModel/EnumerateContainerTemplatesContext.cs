using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// This class represent the context for enumerating container templates.
    /// </summary>
    public class EnumerateContainerTemplatesContext : TaxDataModelContext
    {
        /// <summary>
        /// Starts as an empty list, but the setter accepts null, so consumers cannot assume it is
        /// non-null.
        /// </summary>
        private IList<GroupTemplate> myParentTemplates = new List<GroupTemplate>();
        /// <summary>
        /// Defaults to empty rather than null when no project is given.
        /// </summary>
        private string myTaxReturnProjectId = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumerateContainerTemplatesContext"/> class.
        /// </summary>
        /// <param name="runtime">The <see cref="TdmRuntime"/> in which to apply requested action.</param>
        public EnumerateContainerTemplatesContext(TdmRuntime runtime)
            : base(runtime.Id)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumerateContainerTemplatesContext"/> class.
        /// </summary>
        /// <param name="runtimeId">Id of the runtime in which to apply the action.</param>
        public EnumerateContainerTemplatesContext(string runtimeId)
            : base(runtimeId)
        {
        }

        /// <summary>
        /// Gets or sets parents templates for the container templates.
        /// </summary>
        public IList<GroupTemplate> ParentTemplates
        {
            get { return myParentTemplates; }
            set { myParentTemplates = value; }
        }

        /// <summary>
        /// Gets or sets the tax return project id.
        /// </summary>
        /// <value>Tax return project id.</value>
        public string TaxReturnProjectId
        {
            get { return myTaxReturnProjectId; }
            set { myTaxReturnProjectId = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to sort for hierarchical display.
        /// </summary>
        /// <value>True, if is hierarchical display.</value>
        public bool SortForHierarchicalDisplay { get; set; }
    }
}
