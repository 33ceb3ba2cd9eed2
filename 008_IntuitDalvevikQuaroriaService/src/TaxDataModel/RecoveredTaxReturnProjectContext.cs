namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// This is the context used for making a 'RecoverTaxReturnProject' call to
    /// a 'TaxDataModelService', which processes an autosyncronized file that was
    /// saved after the user experienced a previous session failure.
    /// </summary>
    /// <remarks>Defect: 827102: Provide a mnemonic object which will be used on recovery more simple.</remarks>
    public class RecoveredTaxReturnProjectContext
    {
        private string myRecoverFileName;
        private string myOriginalFileName;

        ///<summary>
        /// Gets a value indicating whether the context has a save recovery file installed and ready for use.
        ///</summary>
        public bool HasRecovery
        {
            // Null and empty both mean no recovery; OriginalFileName is not considered.
            get
            {
                // If this is set to something, you have a recovery.
                // otherwise, you don't.
                return !string.IsNullOrEmpty(this.RecoveryFileName);
            }
        }

        /// <summary>
        /// Gets or sets the designated recovery file name.
        /// </summary>
        public string RecoveryFileName
        {
            get 
            {
                // Gets the file name of the file that has
                // been designated as the recovery file.
                return myRecoverFileName; 
            }
            set 
            {
                //Sets the file name of the file that is
                // the designated recovery file.
                myRecoverFileName = value; 
            }
        }

        /// <summary>
        /// Gets or sets name of the original file.
        /// </summary>
        public string OriginalFileName
        {
            get 
            { 
                //Gets the name of the original file - 
                // the file whose recovery file is specified
                // by RecoveryFileName.
                return myOriginalFileName; 
            }
            set 
            { 
                //Sets the name of the original file - 
                // the file whose recovery file is specified
                // by RecoveryFileName.
                myOriginalFileName = value; 
            }
        }
    }
}
