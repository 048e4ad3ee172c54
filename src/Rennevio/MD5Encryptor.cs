/*
 * Computes MD5 digests of bytes or text, returned by BitConverter as sixteen uppercase hex pairs
 * joined by hyphens.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Rennevio
{
    public class MD5Encryptor
    {
        public MD5Encryptor()
        {
        }
        public string GetMD5(byte[] value)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            return BitConverter.ToString(md5.ComputeHash(value));
        }

        public string GetMD5(string value)
        {
            // Text bytes come from Encoding.Default, so the hash follows the platform's default
            // encoding.
            return GetMD5(Encoding.Default.GetBytes(value));
        }
    }
}
