namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// AES key and IV.
    /// </summary>
    public class AESEncryptionConstants
    {
        /// <summary>
        /// manifest IV.
        /// </summary>
        public const string Manifest_IV = "<MANIFEST_IV>";

        /// <summary>
        /// manifest Key
        /// </summary>
        public const string Manifest_Key = "<MANIFEST_KEY>";
    }
}
