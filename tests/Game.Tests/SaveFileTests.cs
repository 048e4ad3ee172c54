/*
 * Checks the save-file helpers on real files in fresh temp folders. It covers CEncryptor's file
 * round trip and its failure cases, the receipt file's save, reload and delete, and the text
 * format of the MD5 hash.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

public class SaveFileTests
{
    static string NewFolder()
    {
        // A GUID in N format gives each test a new folder, so no file from another run is found.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void EncryptedFileDecryptsBackAndMissingFileGivesNull()
    {
        string dir = NewFolder();
        string plain = Path.Combine(dir, "plain.txt"), secret = Path.Combine(dir, "secret.bin"), back = Path.Combine(dir, "back.txt");
        byte[] data = Encoding.UTF8.GetBytes("option=1;sound=0");
        File.WriteAllBytes(plain, data);

        CEncryptor.EncryptToFile(plain, secret, "key");
        // The encrypted file must differ from the plain bytes.
        Assert.NotEqual(data, File.ReadAllBytes(secret));
        CEncryptor.DecryptToFile(secret, back, "key");

        Assert.Equal(data, File.ReadAllBytes(back));
        Assert.Equal(data, CEncryptor.DecryptToByte(secret, "key"));
        // A missing file gives null rather than an exception.
        Assert.Null(CEncryptor.DecryptToByte(Path.Combine(dir, "none.bin"), "key"));

        // Decrypted in place with the wrong key: the decryption fails and the file stays as it was.
        Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => CEncryptor.DecryptToFile(secret, secret, "wrong"));
        Assert.Equal(data, CEncryptor.DecryptToByte(secret, "key"));
    }

    [Fact]
    public void ReceiptsSurviveSaveAndLoadInAnEncryptedFile()
    {
        string dir = NewFolder();
        ReceiptFile.InitFilePath(dir);
        ReceiptFile.Load();
        ReceiptFile.Add("order-1", "receipt-1");
        ReceiptFile.Add("order-2", "receipt-2");

        string text = File.ReadAllText(Path.Combine(dir, "Shoot.rpt"));
        // The receipts are written encrypted, so the XML root tag does not appear in the file
        // text.
        Assert.DoesNotContain("<root>", text);

        ReceiptFile.Load();
        Assert.Equal(2, ReceiptFile.count);
        Assert.Equal("receipt-2", ReceiptFile.Find("order-2"));
        // GetHead returns the first receipt added.
        Assert.Equal("receipt-1", ReceiptFile.GetHead());

        ReceiptFile.Delete("order-1");
        ReceiptFile.Delete("order-2");
        Assert.Null(ReceiptFile.Find("order-1"));
        // Deleting the last receipt removes the file itself.
        Assert.False(File.Exists(Path.Combine(dir, "Shoot.rpt")));
    }

    [Fact]
    public void Md5IsHyphenatedUpperCaseHex()
    {
        // Each byte is written as two upper-case hex digits, with the bytes joined by hyphens, so
        // 16 bytes give 47 characters.
        Assert.Equal("90-01-50-98-3C-D2-4F-B0-D6-96-3F-7D-28-E1-7F-72", new Rennevio.MD5Encryptor().GetMD5(Encoding.ASCII.GetBytes("abc")));
    }
}
