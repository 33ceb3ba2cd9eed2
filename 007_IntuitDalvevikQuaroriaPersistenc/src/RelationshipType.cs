namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// Kind of a link between two documents, written to the manifest as its string value.
    /// </summary>
    public enum RelationshipType
    {
        /// <summary>
        /// A return document and the form-set document it uses.
        /// </summary>
        [StringValue("HOU-CFP")]
        HOUToCFP
    }
}
