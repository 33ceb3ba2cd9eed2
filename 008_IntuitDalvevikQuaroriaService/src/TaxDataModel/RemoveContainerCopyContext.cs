namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// This is the context used to support the 'RemoveContainerCopy' action of
    /// a 'ITaxDataService'.
    /// </summary>
    public class RemoveContainerCopyContext : TaxReturnProjectContext
    {
        /// <summary>
        /// Defaults to empty, so an unset address reads as empty, not null.
        /// </summary>
        private string myContainerFormAddress = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveContainerCopyContext"/> class.
        /// </summary>
        /// <param name="taxReturn">The tax return in which to perform the remove.</param>
        public RemoveContainerCopyContext(TaxReturnProject taxReturn)
            : base(taxReturn)
        {
        }

        /// <summary>
        /// Gets or sets the container form address.
        /// </summary>
        public string ContainerFormAddress
        {
            get
            {
                return myContainerFormAddress;
            }

            set
            {
                myContainerFormAddress = value;
            }
        }
    }
}
