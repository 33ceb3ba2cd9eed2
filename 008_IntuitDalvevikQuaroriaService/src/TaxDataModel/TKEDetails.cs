namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    /// <summary>
    /// Class to describe version details of any shared libraries loaded by the TKE Compiler.
    /// </summary>
    public class TKEDetails
    {
        /// <summary>
        /// Gets or sets a value indicating whether this TKE instance run is using a shared lib.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is using shared lib; otherwise, <c>false</c>.
        /// </value>
        public bool IsUsingSharedLib { get; set; }

        /// <summary>
        /// Gets or sets the shared library version.
        /// </summary>
        /// <value>
        /// The shared library version.
        /// </value>
        public string SharedLibraryVersion { get; set; }
    }
}
