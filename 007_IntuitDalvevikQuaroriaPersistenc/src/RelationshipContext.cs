namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// RelationshipContext class which is used for providing relationship info between documents.
    /// </summary>
    public class RelationshipContext
    {
        /// <summary>
        /// Relationship type
        /// </summary>
        public RelationshipType RelationshipType { get; set; }

        /// <summary>
        /// Document from where the relationship starts
        /// </summary>
        public DocumentContext From { get; set; }

        /// <summary>
        /// Document where the reelationship ends
        /// </summary>
        public DocumentContext To { get; set; }
    }
}
