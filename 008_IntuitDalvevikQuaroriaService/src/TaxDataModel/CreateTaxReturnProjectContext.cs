using System.Linq;
using Intuit.Dalvevik.Quaroria.Service.Authentication;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// This is the context used for making a 'CreateTaxReturnProject' call to
    /// a 'TaxDataModelService'.
    /// </summary>
    public class CreateTaxReturnProjectContext : TaxDataModelContext
    {
        /// <summary>
        /// Null unless set; a null value means the create is not a recovery.
        /// </summary>
        private RecoveredTaxReturnProjectContext myRecoveryContext;

        ///<summary>
        /// Initializes a new instance of the <see cref="CreateTaxReturnProjectContext"/> class.
        ///</summary>
        ///<param name="runtime"> The runtime on which to create the tax return.</param>
        public CreateTaxReturnProjectContext(TdmRuntime runtime)
            : this(runtime.Id)
        {
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="CreateTaxReturnProjectContext"/> class.
        ///</summary>
        ///<param name="runtimeId"> The id of the runtime on which to create the tax return.</param>
        public CreateTaxReturnProjectContext(string runtimeId)
            : base(runtimeId)
        {
        }

        ///<summary>
        /// Gets or sets the group template id.
        ///</summary>
        public string GroupTemplateId { get; set; }

        ///<summary>
        /// Gets or sets the persistence filename.
        ///</summary>
        public string PersistenceName { get; set; }

        /// <summary>
        /// Gets or sets the recovered tax return project context.
        ///</summary>
        public RecoveredTaxReturnProjectContext RecoverContext
        {
            // No check ties this to a non-empty recovery file; readers should test HasRecovery.
            get { return myRecoveryContext; }
            set { myRecoveryContext = value; }
        }

        /// <summary>
        /// Flag whether the file is a TaxML file
        /// </summary>
        /// <value>True, if is taxml file.</value>
        public bool IsTaxMLFile { get; set; }

        /// <summary>
        /// Gets or sets the raw TaxML data of the return (as opposed to loading from TaxML document or TaxML file).
        /// </summary>
        /// <value>TaxML data.</value>
        public string TaxMLData { get; set; }

        /// <summary>
        /// Gets or sets the password the file is opened with.
        /// </summary>
        public AuthenticationCredentialsData Credentials { get; set; }
    }

}
