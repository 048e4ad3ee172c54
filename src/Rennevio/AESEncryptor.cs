using System.Security.Cryptography;
using System.Text;

namespace Rennevio
{
    public static class EncryptionOptions
    {
        public enum AESBits { BITS128 = 128, BITS192 = 192, BITS256 = 256 }
    }

    /// <summary>
    /// AES in CBC mode with PKCS7 padding; the key and the IV are derived from the key text, so the
    /// same text always gives the same cipher.
    /// </summary>
    public class AESEncryptor
    {
        private readonly byte[] m_key;
        private readonly byte[] m_iv;

        public AESEncryptor(string key, EncryptionOptions.AESBits bits)
        {
            byte[] hash = SHA512.HashData(Encoding.UTF8.GetBytes(key));
            m_key = new byte[(int)bits / 8];
            m_iv = new byte[16];
            System.Array.Copy(hash, m_key, m_key.Length);
            System.Array.Copy(hash, hash.Length - 16, m_iv, 0, 16);
        }

        public byte[] Encrypt(byte[] data)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_key;
                return aes.EncryptCbc(data, m_iv);
            }
        }

        public byte[] Decrypt(byte[] data)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_key;
                return aes.DecryptCbc(data, m_iv);
            }
        }
    }
}
