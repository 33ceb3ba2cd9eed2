using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// This the context used to support the 'EnumerateContainerCopies' action of
    /// a 'ITaxDataService'.
    /// </summary>
    public class EnumerateContainerCopiesContext : TaxReturnProjectContext
    {
        /// <summary>
        /// Starts empty, but the setter allows null, so consumers must not assume a list.
        /// </summary>
        private IList<GroupCopy> myParentCopies = new List<GroupCopy>();

        ///<summary>
        /// Initializes a new instance of the <see cref="EnumerateContainerCopiesContext"/> class.
        ///</summary>
        ///<param name="taxReturnProject">The tax return project in which to apply requested action.</param>
        public EnumerateContainerCopiesContext(TaxReturnProject taxReturnProject)
            : base(taxReturnProject)
        {
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="EnumerateContainerCopiesContext"/> class.
        ///</summary>
        ///<param name="runtimeId">Id of the tax data runtime in which to apply the action.</param>
        ///<param name="taxReturnProjectId">Id of the tax return project in which to apply requested action.</param>
        public EnumerateContainerCopiesContext(string runtimeId, string taxReturnProjectId)
            : base(runtimeId, taxReturnProjectId)
        {
        }

        ///<summary>
        /// Gets or sets parent copies.
        ///</summary>
        public IList<GroupCopy> ParentCopies
        {
            get { return myParentCopies; }
            set { myParentCopies = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to [sort for hierarchical display].
        /// </summary>
        /// <value><c>true</c> if [sort for hierarchical display]; otherwise, <c>false</c>.</value>
        public bool SortForHierarchicalDisplay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [primary].
        /// </summary>
        /// <value><c>true</c> if [primary]; otherwise, <c>false</c>.</value>
        public bool Primary { get; set; }
    }
}
