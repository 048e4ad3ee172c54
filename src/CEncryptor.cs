/*
 * Encrypts and decrypts whole files, streams or byte arrays with Rennevio.AESEncryptor set to 256
 * bits under a string key. Each route reads its full input into one byte array before the cipher
 * runs, and the decrypting routes end in DecryptByteToByte, which builds a new cipher on each
 * call.
 */
using System.IO;

public static class CEncryptor
{
    public static void EncryptToFile(string strSourcePath, string strTargetPath, string key)
    {
        FileInfo fi = new FileInfo(strSourcePath);
        // A missing source is skipped silently: no target is created and nothing is thrown.
        if (fi.Exists)
        {
            // FileMode.Create makes a new target or truncates an existing one.
            FileStream fs = new FileStream(strTargetPath, FileMode.Create);
            FileStream reader = File.OpenRead(strSourcePath);
            EncryptToStream(reader, fs, key);

            fs.Close();
            reader.Close();
        }
    }

    public static void EncryptToStream(Stream readingStream, Stream writingStream, string key)
    {
        var cipher = new Rennevio.AESEncryptor(key, Rennevio.EncryptionOptions.AESBits.BITS256);
        // The whole input is held in memory, and reading Length needs a seekable stream.
        byte[] readerByteArray = new byte[readingStream.Length];
        readingStream.Read(readerByteArray, 0, (int)readingStream.Length);

        // Neither stream is flushed or closed here; the caller owns both.
        byte[] encrypted = cipher.Encrypt(readerByteArray);      
        writingStream.Write(encrypted, 0, encrypted.Length);
    }

    /// <summary>
    /// The source is read fully, closed and decrypted before the target opens, so both paths may name
    /// the same file, and a failed decryption leaves the target untouched.
    /// </summary>
    public static void DecryptToFile(string strSourcePath, string strTargetPath, string key)
    {
        FileInfo fi = new FileInfo(strSourcePath);
        if (fi.Exists)
        {
            FileStream reader = File.OpenRead(strSourcePath);

            byte[] read = new byte[reader.Length];  
            reader.Read(read, 0, (int)reader.Length);

            reader.Close();

            byte[] target = DecryptByteToByte(read, key);
            FileStream fs = new FileStream(strTargetPath, FileMode.Create);
            fs.Write(target, 0, target.Length);
            fs.Close();
        }
    }

    /// <summary>
    /// Returns null for a missing file, the same value DecryptByteToByte gives for null input.
    /// </summary>
    public static byte[] DecryptToByte(string strSourcePath, string key)
    {
        FileInfo fi = new FileInfo(strSourcePath);
        if (fi.Exists)
        {
            FileStream reader = File.OpenRead(strSourcePath);

            byte[] inputByteArray = new byte[reader.Length];
            reader.Read(inputByteArray, 0, (int)reader.Length);

            reader.Close();

            return DecryptByteToByte(inputByteArray, key);
        }
        return null;
    }

    public static byte[] DecryptByteToByte(byte[] inputByteArray, string key)
    {
        // Null input returns null before any cipher is built.
        if (inputByteArray == null)
        {
            return null;
        }
        var cipher = new Rennevio.AESEncryptor(key, Rennevio.EncryptionOptions.AESBits.BITS256);
        byte[] result = cipher.Decrypt(inputByteArray);
        return result;
    }
}
