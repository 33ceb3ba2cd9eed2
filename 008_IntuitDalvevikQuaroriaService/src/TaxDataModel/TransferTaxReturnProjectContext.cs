namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// This is the context used for making a 'SaveTaxReturnProject' call to
    /// a 'TaxDataModelService'.
    /// </summary>
    public class TransferTaxReturnProjectContext : TaxReturnProjectContext
    {
        private string myFileNameToTransfer;
        private bool myTransferYearOverYear;
        /// <summary>
        /// Null unless assigned; the context does not create one.
        /// </summary>
        private ITransferHelper myTransferHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferTaxReturnProjectContext"/> class.
        /// </summary>
        /// <param name="project">TaxReturnProject to transfer.</param>
        public TransferTaxReturnProjectContext(TaxReturnProject project)
            : base(project)
        {
        }

        /// <summary>
        /// Gets or sets the name of the file to transfer.
        /// </summary>
        public string FileNameToTransfer
        {
            get
            {
                return myFileNameToTransfer;
            }
            set
            {
                myFileNameToTransfer = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [transfer year over year].
        /// </summary>
        /// <value><c>true</c> if [transfer year over year]; otherwise, <c>false</c>.</value>
        public bool TransferYearOverYear
        {
            get
            {
                return myTransferYearOverYear;
            }

            set
            {
                myTransferYearOverYear = value;
            }
        }

        /// <summary>
        /// Gets or sets the transfer helper.
        /// </summary>
        public ITransferHelper TransferHelper
        {
            get { return myTransferHelper; }
            set { myTransferHelper = value; }
        }
    }
}
