namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// Encrypts and decrypts a buffer with a key the provider was made with.
    /// </summary>
    public interface IEncryptionProvider
    {
        byte[] Encrypt(byte[] byteArry);

        byte[] Decrypt(byte[] byteArry);
    }
}
