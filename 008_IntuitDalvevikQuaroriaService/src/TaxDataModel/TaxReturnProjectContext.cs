namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// The context of a 'TaxDataModelService' call that works on one tax return project.
    /// </summary>
    public class TaxReturnProjectContext : TaxDataModelContext
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="TaxReturnProjectContext"/> class.
        ///</summary>
        ///<param name="taxReturn">The tax return project in which to apply requested action; a
        /// null project leaves both ids null.</param>
        public TaxReturnProjectContext(TaxReturnProject taxReturn)
            : this(taxReturn != null ? taxReturn.RuntimeId : null, taxReturn != null ? taxReturn.Id : null)
        {
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="TaxReturnProjectContext"/> class.
        ///</summary>
        ///<param name="runtimeId">Id of the tax data runtime in which to apply the action.</param>
        ///<param name="taxReturnProjectId">Id of the tax return project in which to apply requested action.</param>
        public TaxReturnProjectContext(string runtimeId, string taxReturnProjectId)
            : base(runtimeId)
        {
            TaxReturnProjectId = taxReturnProjectId;
        }

        ///<summary>
        /// Gets or sets the tax return project id.
        ///</summary>
        public string TaxReturnProjectId { get; set; }
    }
}
