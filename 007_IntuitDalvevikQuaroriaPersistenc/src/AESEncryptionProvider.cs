using System.Security.Cryptography;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Quaroria.Persistence
{
    /// <summary>
    /// Encryption provider implementation in AES algorithm.
    /// </summary>
    public class AESEncryptionProvider : IEncryptionProvider
    {
        /// <summary>
        /// One AES instance serves both directions; every Encrypt or Decrypt call builds a fresh
        /// transform from the current Key and IV, so calls do not share cipher state.
        /// </summary>
        AesCryptoServiceProvider _aes;

        /// <summary>
        /// public constructor of AESEncryptionProvider
        /// </summary>
        /// <param name="aesIV">byte array containig iv</param>
        /// <param name="aesKey">byte array containig key</param>
        public AESEncryptionProvider(byte[] aesIV, byte[] aesKey)
        {
            _aes = new AesCryptoServiceProvider();
            // The IV must be 16 bytes. The Key setter resets KeySize from the key's length, so the
            // 128 here holds only when aesKey is 16 bytes.
            _aes.BlockSize = 128;
            _aes.KeySize = 128;
            _aes.Mode = CipherMode.CBC;
            _aes.Padding = PaddingMode.PKCS7;
            _aes.IV = aesIV;
            _aes.Key = aesKey;
        }

        /// <summary>
        /// This function encrypts input buffer
        /// </summary>
        /// <param name="byteArry">buffer to encrypt.</param>
        /// <returns>encrypted buffer</returns>
        public byte[] Encrypt(byte[] byteArry)
        {
            Logger.Instance().Info("FileIO.AESEncryptionProvider.Encrypt.Start");
            byte[] encryptedArry = null;
            using (ICryptoTransform _encrypter = _aes.CreateEncryptor())
            {
                Logger.Instance().Info("FileIO.AESEncryptionProvider.Encrypt.TransformingByteArray");
                // The whole buffer is processed in one call. PKCS7 always adds 1 to 16 bytes, so
                // 20 bytes become 32 and 32 bytes become 48.
                encryptedArry = _encrypter.TransformFinalBlock(byteArry, 0, byteArry.Length);
            }

            Logger.Instance().Info("FileIO.AESEncryptionProvider.Encrypt.End");
            return encryptedArry;
        }

        /// <summary>
        /// This function decrypts input buffer
        /// </summary>
        /// <param name="byteArry">buffer to decrypt.</param>
        /// <returns>decrypted buffer</returns>
        public byte[] Decrypt(byte[] byteArry)
        {
            Logger.Instance().Info("FileIO.AESEncryptionProvider.Decrypt.Start");
            byte[] decryptedArry = null;
            using (ICryptoTransform _Decrypter = _aes.CreateDecryptor())
            {
                Logger.Instance().Info("FileIO.AESEncryptionProvider.Decrypt.TransformingByteArray");
                // The input length must be a multiple of 16. A wrong key or IV usually surfaces
                // here as a CryptographicException on bad padding.
                decryptedArry = _Decrypter.TransformFinalBlock(byteArry, 0, byteArry.Length);
            }

            Logger.Instance().Info("FileIO.AESEncryptionProvider.Decrypt.End");
            return decryptedArry;
        }
    }
}
