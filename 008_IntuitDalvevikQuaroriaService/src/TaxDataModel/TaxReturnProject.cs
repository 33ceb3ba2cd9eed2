namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    ///<summary>
    /// A tax return open in a tax data model runtime.
    ///</summary>
    public class TaxReturnProject
    {
        ///<summary>
        /// Gets or sets the id of the tax return project.
        ///</summary>
        public string Id { get; set; }

        ///<summary>
        /// Gets or sets the id of the runtime that holds the project.
        ///</summary>
        public string RuntimeId { get; set; }
    }
}
