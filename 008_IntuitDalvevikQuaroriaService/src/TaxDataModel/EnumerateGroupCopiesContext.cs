namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// This the context used to support the 'EnumerateGroupCopies' action of
    /// a 'ITaxDataService'.
    /// </summary>
    public class EnumerateGroupCopiesContext : TaxReturnProjectContext
    {

        ///<summary>
        /// Initializes a new instance of the <see cref="EnumerateGroupCopiesContext"/> class.
        ///</summary>
        ///<param name="taxReturnProject">The tax return project in which to apply requested action.</param>
        public EnumerateGroupCopiesContext(TaxReturnProject taxReturnProject)
            : base(taxReturnProject)
        {
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="EnumerateGroupCopiesContext"/> class.
        ///</summary>
        ///<param name="runtimeId">Id of the tax data runtime in which to apply the action.</param>
        ///<param name="taxReturnProjectId">Id of the tax return project in which to apply requested action.</param>
        public EnumerateGroupCopiesContext(string runtimeId, string taxReturnProjectId)
            : base(runtimeId, taxReturnProjectId)
        {
        }

        ///<summary>
        /// Gets or sets hierarchal.
        ///</summary>
        public bool Hierarchal { get; set; }
    }
}
