/*
 * Reads and writes whole text files, and converts strings to and from AES ciphertext written as
 * uppercase hex, using a key and IV fixed when the single Instance is built. EncryptString passes
 * plaintext to EncryptStringToBytes_Aes and hex-encodes the bytes. DecryptString parses the hex
 * back to bytes and hands them to DecryptStringFromBytes_Aes, so its input must be text produced
 * by EncryptString.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

public class DataHandle
{
    public static readonly DataHandle Instance = new DataHandle();
    /// <summary>
    /// File.CreateText replaces any existing file, and WriteLine adds a line terminator after
    /// content.
    /// </summary>
    public void CreateFile(string content, string path)
    {
        using (StreamWriter sw = File.CreateText(path))
        {
            sw.WriteLine(content);
        }
    }

    /// <summary>
    /// Lines are joined with their breaks dropped, so text written as "a\nb" comes back as "ab".
    /// The trailing newline added by CreateFile also disappears.
    /// </summary>
    public string LoadFile(string path)
    {
        string content = string.Empty;
        using (StreamReader sr = File.OpenText(path))
        {
            string str = string.Empty;
            while ((str = sr.ReadLine()) != null)
            {
                content += str;
            }
        }
        return content;
    }

    /// <summary>
    /// Shared by EncryptString and DecryptString. AES accepts only keys of 16, 24 or 32 bytes and a
    /// 16-byte IV, so any other length makes the Aes setters throw.
    /// </summary>
    byte[] mKey;
    byte[] mIV;

    private DataHandle()
    {
        mKey = UTF8Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF");
        mIV = UTF8Encoding.UTF8.GetBytes("IV_PLACEHOLDER00");
    }

    public string EncryptString(string plainText)
    {
        byte[] encrypted = EncryptStringToBytes_Aes(plainText, mKey, mIV);

        StringBuilder hex = new StringBuilder(encrypted.Length * 2);
        foreach (byte b in encrypted)
        {
            // Each byte becomes two uppercase hex digits, for example 10 becomes "0A", so the
            // output is twice as long as the ciphertext.
            hex.AppendFormat("{0:X2}", b);
        }

        return hex.ToString();
    }

    public string DecryptString(string cipherText)
    {
        // Integer division drops an odd trailing character, and a pair that is not hex makes
        // Convert.ToByte throw FormatException.
        var length = cipherText.Length / 2;

        byte[] encrypted = new byte[length];

        for (var i = 0; i < length; ++i)
        {
            encrypted[i] = Convert.ToByte(cipherText.Substring(i * 2, 2), 16);

        }

        var str = DecryptStringFromBytes_Aes(encrypted, mKey, mIV);

        return str;
    }

    public byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
    {
        // An empty plaintext is rejected just like null, so EncryptString("") throws.
        if (plainText == null || plainText.Length <= 0)
            throw new ArgumentNullException("plainText");
        if (Key == null || Key.Length <= 0)
            throw new ArgumentNullException("Key");
        if (IV == null || IV.Length <= 0)
            throw new ArgumentNullException("Key");
        byte[] encrypted;

        using (Aes aesAlg = Aes.Create())
        {
            aesAlg.Key = Key;
            aesAlg.IV = IV;

            ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(plainText);
                    }
                    // ToArray must come after the StreamWriter is disposed. Disposing it closes
                    // the CryptoStream, which then writes the final padded block into msEncrypt.
                    encrypted = msEncrypt.ToArray();
                }
            }
        }


        return encrypted;
    }

    public string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
    {
        if (cipherText == null || cipherText.Length <= 0)
            throw new ArgumentNullException("cipherText");
        if (Key == null || Key.Length <= 0)
            throw new ArgumentNullException("Key");
        if (IV == null || IV.Length <= 0)
            throw new ArgumentNullException("Key");

        string plaintext = null;

        using (Aes aesAlg = Aes.Create())
        {
            aesAlg.Key = Key;
            aesAlg.IV = IV;

            ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

            using (MemoryStream msDecrypt = new MemoryStream(cipherText))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                {
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                    {
                        // Bytes that do not decrypt to valid padding under this key and IV make
                        // the read throw CryptographicException rather than return text.
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }
        }

        return plaintext;
    }
}
