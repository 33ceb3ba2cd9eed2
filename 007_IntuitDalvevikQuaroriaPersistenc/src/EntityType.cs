namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// Kind of a document in the container, written to the manifest as its string value.
    /// </summary>
    public enum EntityType
    {
        /// <summary>
        /// The tax return document.
        /// </summary>
        [StringValue("HOU")]
        HOU,

        /// <summary>
        /// The form-set (CFP) document that goes with a return.
        /// </summary>
        [StringValue("CFP")]
        CFP
    }
}
