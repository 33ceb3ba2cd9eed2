namespace Intuit.Dalvevik.Quaroria.Service.Forms
{
    ///<summary>
    /// Describes one field element of a form copy.
    ///</summary>
    public class FieldDescriptor
    {
        ///<summary>
        /// Gets or sets the address of the form copy.
        ///</summary>
        public string FormAddress { get; set; }

        ///<summary>
        /// Gets or sets the field index.
        ///</summary>
        public int FieldIndex { get; set; }

        ///<summary>
        /// Gets or sets the element index.
        ///</summary>
        public int ElementIndex { get; set; }
    }
}
