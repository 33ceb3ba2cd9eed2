namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// The base of the contexts handed to a 'TaxDataModelService' call: names the runtime the
    /// call works in.
    /// </summary>
    public class TaxDataModelContext
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="TaxDataModelContext"/> class.
        ///</summary>
        ///<param name="runtimeId">The id of the runtime in which to apply the action.</param>
        public TaxDataModelContext(string runtimeId)
        {
            RuntimeId = runtimeId;
        }

        ///<summary>
        /// Gets or sets the runtime id.
        ///</summary>
        public string RuntimeId { get; set; }
    }
}
