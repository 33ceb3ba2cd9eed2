namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    ///<summary>
    /// This is the context used to 'CreateGroupCopy' call to
    /// a 'TaxDataModelService'.
    ///</summary>
    public class CreateGroupCopyContext : TaxReturnProjectContext
    {
        /// <summary>
        /// Null until set; there is no default template.
        /// </summary>
        private string myTemplateId;

        ///<summary>
        /// Initializes a new instance of the <see cref="CreateGroupCopyContext"/> class.
        ///</summary>
        ///<param name="taxReturn">The tax return project in which to apply requested action.</param>
        public CreateGroupCopyContext(TaxReturnProject taxReturn)
            : base(taxReturn)
        {
        }

        ///<summary>
        /// Gets or sets the template id.
        ///</summary>
        public string TemplateId
        {
            get
            {
                return myTemplateId;
            }
            set
            {
                myTemplateId = value;
            }
        }
    }
}
