namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// This is the context used to support the 'RemoveGroupCopy' action of
    /// a 'ITaxDataService'.
    /// </summary>
    public class RemoveGroupCopyContext : TaxReturnProjectContext
    {
        /// <summary>
        /// Empty rather than null when nothing is set.
        /// </summary>
        private string myGroupCopyAddress = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveGroupCopyContext"/> class.
        /// </summary>
        /// <param name="taxReturn">The tax return in which to perform the remove.</param>
        public RemoveGroupCopyContext(TaxReturnProject taxReturn)
            : base(taxReturn)
        {
        }

        /// <summary>
        /// Gets or sets the group copy address.
        /// </summary>
        public string GroupCopyAddress
        {
            get
            {
                return myGroupCopyAddress;
            }
            set
            {
                myGroupCopyAddress = value;
            }
        }
    }
}
