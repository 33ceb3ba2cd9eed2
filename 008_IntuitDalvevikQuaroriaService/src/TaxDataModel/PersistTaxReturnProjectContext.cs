using System;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// This is the context used for making a 'SaveTaxReturnProject' call to
    /// a 'TaxDataModelService'.
    /// </summary>
    public class PersistTaxReturnProjectContext : TaxReturnProjectContext
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="PersistTaxReturnProjectContext"/> class.
        ///</summary>
        ///<param name="taxReturnProject">The tax return project to persist.</param>
        ///<param name="name">The name to use for persisting the return.</param>
        public PersistTaxReturnProjectContext(TaxReturnProject taxReturnProject, string name)
            : base(taxReturnProject)
        {
            // The base constructor has already run with the project by now, so the null check
            // comes after base receives it.
            if (taxReturnProject == null)
            {
                throw new ArgumentNullException("taxReturnProject");
            }

            // Ids are copied from the project again after the base call, so this context holds the
            // project's values even if the base stores them differently.
            RuntimeId = taxReturnProject.RuntimeId;
            TaxReturnProjectId = taxReturnProject.Id;
            PersistenceName = name;
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="PersistTaxReturnProjectContext"/> class.
        ///</summary>
        ///<param name="runtime">TdmRuntime for the returnProject to persist.</param>
        ///<param name="taxReturnProjectId">The tax return ID.</param>
        ///<param name="name">The name to use for persisting the return.</param>
        public PersistTaxReturnProjectContext(TdmRuntime runtime, string taxReturnProjectId, string name)
            : this(runtime.Id, taxReturnProjectId, name)
        {

        }

        ///<summary>
        /// Initializes a new instance of the <see cref="PersistTaxReturnProjectContext"/> class.
        ///</summary>
        ///<param name="runtimeId">runtimeId for the returnProject to persist.</param>
        ///<param name="taxReturnProjectId">The tax return ID.</param>
        ///<param name="name">The name to use for persisting the return.</param>
        public PersistTaxReturnProjectContext(string runtimeId, string taxReturnProjectId, string name)
            : base(runtimeId, taxReturnProjectId)
        {
            // The id is reassigned after base(runtimeId, taxReturnProjectId), keeping the property
            // consistent with the argument.
            TaxReturnProjectId = taxReturnProjectId;
            PersistenceName = name;
        }

        ///<summary>
        /// Gets or sets the save filename.
        ///</summary>
        public string PersistenceName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is tax ML file.
        /// </summary>
        /// <value><c>true</c> if this instance is tax ML file; otherwise, <c>false</c>.</value>
        public bool IsTaxMLFile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is "Save As" saved file.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is "Save As" saved file; otherwise, <c>false</c>.
        /// </value>
        public bool IsSaveNewReturnOrSaveAs { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is recovery file which is periodically getting updated for auto sync feature.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is recovery file; otherwise, <c>false</c>.
        /// </value>
        public bool IsRecoveryFile { get; set; }
    }
}
