/*
 * Encrypts and decrypts strings with Rijndael, using its default 128-bit block, CBC mode and PKCS7
 * padding, and returns ciphertext as Base64. The one-argument overloads use a key built once from
 * the device's unique identifier through MD5Hash.Get and then cached in a static field. Encrypt
 * and Decrypt must be given the same key string, and they share the fixed IV, so a round trip
 * restores the text.
 */
using System;
using System.IO;
using System.Security.Cryptography;

public class AESUtils
{
    /// <summary>
    /// Cached result of GetKey; it stays empty until the first one-argument Encrypt or Decrypt
    /// call.
    /// </summary>
    private static string key;
    public AESUtils()
    {

    }
    /// <summary>
    /// Fixed 16-byte IV shared by Encrypt and Decrypt. It must match the 128-bit block size, and
    /// changing it makes existing ciphertext unreadable.
    /// </summary>
    static byte[] vertor = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF, 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

    private static string GetKey()
    {
        if (string.IsNullOrEmpty(key))
        {
            key = MD5Hash.Get(UnityEngine.SystemInfo.deviceUniqueIdentifier);
        }
        return key;
    }

    public static string Encrypt(string input)
    {
        return Encrypt(input, GetKey());
    }

    public static string Encrypt(string input, string key)
    {
        // A null input is encrypted as the empty string, which still yields one full padded block:
        // 16 bytes, or 24 Base64 characters.
        if (input == null)
            input = string.Empty;

        SymmetricAlgorithm algorithm = Rijndael.Create();
        byte[] inputByteArray = System.Text.Encoding.UTF8.GetBytes(input);
        // The key's UTF-8 byte length must be one Rijndael accepts (16, 24 or 32 bytes), or this
        // setter throws.
        algorithm.Key = System.Text.Encoding.UTF8.GetBytes(key);
        algorithm.IV = vertor;

        byte[] outByteArray = null;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
            {
                cryptoStream.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock writes the padded last block, and ToArray must come after it or
                // that block would be missing from the output.
                cryptoStream.FlushFinalBlock();
                outByteArray = memoryStream.ToArray();
                cryptoStream.Close();
                memoryStream.Close();
            }
        }
        return Convert.ToBase64String(outByteArray);
    }

    public static string Decrypt(string input)
    {
        return Decrypt(input, GetKey());
    }

    public static string Decrypt(string input, string key)
    {
        // Input that is not valid Base64 throws FormatException, and null throws
        // ArgumentNullException.
        byte[] inputByteArray = Convert.FromBase64String(input);
        SymmetricAlgorithm algorithm = Rijndael.Create();
        algorithm.Key = System.Text.Encoding.UTF8.GetBytes(key);
        algorithm.IV = vertor;

        // The buffer is sized to the ciphertext, which exceeds the plaintext by 1 to 16 padding
        // bytes. For example, a 5-byte text encrypts to 16 bytes, so 11 trailing buffer bytes stay
        // zero.
        byte[] outByteArray = new byte[inputByteArray.Length];
        using (MemoryStream memoryStream = new MemoryStream(inputByteArray))
        {
            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, algorithm.CreateDecryptor(), CryptoStreamMode.Read))
            {
                // With throwOnEndOfStream false, the read stops at the shorter decrypted length
                // instead of throwing.
                cryptoStream.ReadAtLeast(outByteArray, outByteArray.Length, false);
                cryptoStream.Close();
                memoryStream.Close();
            }
        }
        // Removing NUL characters strips the zero fill left in the buffer; any NUL characters in
        // the original text are removed as well.
        return System.Text.Encoding.UTF8.GetString(outByteArray).Replace("\0", string.Empty);
    }
}
