using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// Represents a container copy dependency.
    /// </summary>
    public class CreateContainerCopyDependency
    {
        /// <summary>
        /// Gets or sets the container template id.
        /// </summary>
        /// <value>The container template id.</value>
        public string ContainerTemplateId { get; set; }

        /// <summary>
        /// Gets or sets the copy.
        /// </summary>
        /// <value>The copy.</value>
        public ContainerCopy Copy { get; set; }

        /// <summary>
        /// Gets or sets the possible copies.
        /// </summary>
        /// <value>The possible copies.</value>
        public IList<ContainerCopy> PossibleCopies { get; set; }

        /// <summary>
        /// Gets or sets the child copy dependency info.
        /// </summary>
        /// <value>The child copy dependency info.</value>
        public CreateContainerCopyDependency ChildCopyDependency { get; set; }

        /// <summary>
        /// Gets or sets the copy name.
        /// </summary>
        /// <value>The copy name.</value>
        public string CopyName { get; set; }

        /// <summary>
        /// Gets or sets the copy prompt
        /// </summary>
        public string CopyPrompt { get; set; }

        /// <summary>
        /// Gets or sets the copy use type.
        /// </summary>
        public ContainerCopyDependencyType ResolutionType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is create available.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is create available; otherwise, <c>false</c>.
        /// </value>
        public bool IsCreateAvailable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is single assoc.
        /// </summary>
        public bool IsSingleAssociation { get; set; }

        /// <summary>
        /// Gets or sets the long name.
        /// </summary>
        /// <value>The long name.</value>
        public string LongName { get; set; }

        /// <summary>
        /// Gets or sets the short name.
        /// </summary>
        /// <value>The short name.</value>
        public string ShortName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the number of copies being used
        /// </summary>
        public int UsedCopies { get; set; }

        /// <summary>
        /// Gets or sets the number of copies that can still be created (based upon the container template mRPT value)
        /// </summary>
        /// <remarks>
        /// 0 indicates there are no more copies that can be created, 
        /// -1 indicates there is no limit on the number of copies
        /// and any other value indicates the number of additional copies that can be created.
        /// </remarks>
        public int RemainingCopies { get; set; }
    }

    /// <summary>
    /// This is the context used to 'CreateContainerCopy' call to
    /// a 'TaxDataModelService'.
    /// </summary>
    public class CreateContainerCopyContext : TaxReturnProjectContext
    {
        private ContainerCopy myContainer;
        /// <summary>
        /// Empty rather than null by default.
        /// </summary>
        private string myContainerTemplateId = string.Empty;
        /// <summary>
        /// Starts as an empty list; the setter may replace it with null.
        /// </summary>
        private IList<CreateContainerCopyDependency> myDependencies = new List<CreateContainerCopyDependency>();

        ///<summary>
        /// Initializes a new instance of the <see cref="CreateContainerCopyContext"/> class.
        ///</summary>
        ///<param name="taxReturn">The tax return project in which to apply requested action.</param>
        public CreateContainerCopyContext(TaxReturnProject taxReturn)
            : base(taxReturn)
        {
        }

        ///<summary>
        /// Gets or sets the container template id.
        ///</summary>
        public string ContainerTemplateId
        {
            get
            {
                return myContainerTemplateId;
            }
            set
            {
                myContainerTemplateId = value;
            }
        }

        ///<summary>
        /// Gets or sets the copy.
        ///</summary>
        public ContainerCopy Copy
        {
            // Null until set.
            get { return myContainer; }
            set { myContainer = value; }
        }

        ///<summary>
        /// Gets or sets the linked To field value address.
        ///</summary>
        public ValueAddress DynamicLinkAddress { get; set; }

        /// <summary>
        /// Gets or sets the static linked to field value address.
        /// </summary>
        public ValueAddress QZTargetAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this container is a linked container.
        /// </summary>
        public bool IsLinkContext {get; set;}

        /// <summary>
        /// Gets or sets a value indicating whether this instance is linked.
        /// </summary>
        /// <value><c>true</c> if this instance is linked; otherwise, <c>false</c>.</value>
        public bool IsLinked { get; set; }

        /// <summary>
        /// Gets or sets the dependencies.
        /// </summary>
        /// <value>The dependencies.</value>
        public IList<CreateContainerCopyDependency> Dependencies
        {
            get { return myDependencies; }
            set { myDependencies = value; }
        }
    }
}
