using System;

namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// DocumentContext class which is used to get status of a document entity during Save/Update/Delete.
    /// </summary>
    public class DocumentContext
    {        
        /// <summary>
        /// Unique GUI to represent Document in IO Container.
        /// </summary>
        public string EntityId { get; set; }

        /// <summary>
        /// Document content in byte[] format.
        /// </summary>
        public byte[] DocumentContent { get; set; }

        /// <summary>
        /// Document Type
        /// </summary>
        public EntityType DocumentType { get; set; }

        /// <summary>
        /// Uni Guid of the Corresponding CFP document.
        /// </summary>
        public string CFPEntityId { get; set; }

        /// <summary>
        /// CFPs entity version.
        /// </summary>
        public DateTime CFPEntityVersion { get; set; }
    }
}
