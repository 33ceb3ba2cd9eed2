using Intuit.Dalvevik.Quaroria.Service.Authentication;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    ///<summary>
    /// A tax return open in a tax data model runtime.
    ///</summary>
    public class TaxReturnProject
    {
        ///<summary>
        /// Gets or sets the id of the tax return project.
        ///</summary>
        public string Id { get; set; }

        ///<summary>
        /// Gets or sets the id of the runtime that holds the project.
        ///</summary>
        public string RuntimeId { get; set; }

        ///<summary>
        /// Gets or sets the file the return was read from or last written to (empty for a new return).
        ///</summary>
        public string PersistenceName { get; set; }

        ///<summary>
        /// Gets or sets a value indicating whether the return changed since it was read or written.
        ///</summary>
        public bool Dirty { get; set; }

        ///<summary>
        /// Gets or sets the password that protects the return's file (null when none).
        ///</summary>
        public AuthenticationCredentialsData Credentials { get; set; }
    }
}
