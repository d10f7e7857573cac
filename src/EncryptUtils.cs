/*
 * Routes the Old methods to DES with its old device key and the plain methods to AES with its
 * device-derived key.
 */
using System.Security.Cryptography;

public static class EncryptUtils
{
    public static string EncryptOld(string s)
    {
        return DESUtils.EncryptOld(s);
    }

    public static string DecryptOld(string s)
    {
        return DESUtils.DecryptOld(s);
    }

    public static string Encrypt(string input)
    {
        return AESUtils.Encrypt(input);
    }

    public static string Decrypt(string input)
    {
        return AESUtils.Decrypt(input);
    }
}
