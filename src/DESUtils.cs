/*
 * Encrypts and decrypts strings with DES and writes the ciphertext as uppercase hex. It offers two
 * 8-character keys derived from the device identifier: the Old pair interleaves identifier
 * characters with fixed letters, while the plain pair takes the identifier's first eight
 * characters after removing hyphens. Both keys are cached in static fields after first use. The
 * same key string supplies both the DES key and the IV. Failures inside the try blocks are only
 * logged, so a method can return partial or empty text instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class DESUtils
{
    //加密秘钥
    private static string keyOld;
    /// <summary>
    /// Cached result of GetKeyBase, filled on the first GetKey call.
    /// </summary>
    private static string key;

    private static string GetKeyOld()
    {
        if (string.IsNullOrEmpty(keyOld))
        {
            string iid = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            int length = iid.Length;
            // Eight characters in this order: first, 'F', second, '6', last, 'u', second-to-last,
            // 'V'. An identifier "abcdef" gives "aFb6fueV". The identifier needs at least two
            // characters.
            keyOld = new System.Text.StringBuilder().Append(iid[0]).Append('F').Append(iid[1]).Append('6').Append(iid[length - 1]).Append('u').Append(iid[length - 2]).Append('V').ToString();
        }
        return keyOld;
    }

    private static string GetKeyBase()
    {
        // Hyphens are removed, the first eight characters are taken, and any shortfall is padded
        // with 'X', so the result is always eight characters long; "ab-c" gives "abcXXXXX".
        string iid = UnityEngine.SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty);
        int length = iid.Length;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < 8; i++)
        {
            if (i >= length)
            {
                builder.Append('X');
            }
            else
            {
                builder.Append(iid[i]);
            }
        }
        return builder.ToString();
    }

    public static string GetKey()
    {
        if (string.IsNullOrEmpty(key))
        {
            key = GetKeyBase();
        }
        return key;
    }

    public static string EncryptOld(string input)
    {
        return Encrypt(input, GetKeyOld());
    }

    public static string Encrypt(string input)
    {
        return Encrypt(input, GetKey());
    }

    public static string Encrypt(string input, string key)
    {
        DESCryptoServiceProvider Dp = new DESCryptoServiceProvider();
        // Encoding.Default is used here and in Decrypt, and both sides must use the same encoding
        // for the text to round-trip.
        Byte[] Convert = Encoding.Default.GetBytes(input);//定义字节数组，用来存储要加密的字符串
        try
        {
            // DES needs an 8-byte key and IV. A key string of any other ASCII length makes these
            // setters throw, which is only logged, and the provider then keeps the key and IV it
            // already held.
            Dp.Key = Encoding.ASCII.GetBytes(key);//定义密钥
            Dp.IV = Encoding.ASCII.GetBytes(key);//定义密钥向量
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }
        MemoryStream ms = new MemoryStream();
        CryptoStream encStream = new CryptoStream(ms, Dp.CreateEncryptor(), CryptoStreamMode.Write);
        try
        {
            encStream.Write(Convert, 0, Convert.Length);
            encStream.FlushFinalBlock();
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }
        StringBuilder Code = new StringBuilder();
        try
        {
            foreach (byte b in ms.ToArray())
            {
                // Each byte becomes two uppercase hex digits, so 0x0A becomes "0A". Because DES
                // blocks are 8 bytes, the result length is a multiple of 16 characters.
                Code.AppendFormat("{0:X2}", b);//以十六进制的形式转换成string
            }
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }
        return Code.ToString();
    }


    /// 解密（DES加密的逆过程）
    /// 首先将字符串string（16进制）转换成Byte[],然后解密
    public static string DecryptOld(string input)
    {
        return Decrypt(input, GetKeyOld());
    }

    public static string Decrypt(string input)
    {
        return Decrypt(input, GetKey());
    }

    public static string Decrypt(string input, string key)
    {
        DESCryptoServiceProvider Dp = new DESCryptoServiceProvider();
        // Each pair of hex characters becomes one byte. An odd trailing character is ignored
        // because of the integer division, so 33 characters give 16 bytes.
        Byte[] Convert = new Byte[input.Length / 2];//定义字节数组，用来存储要解密的字符串
        try
        {
            for (int i = 0; i < input.Length / 2; i++)
            {
                // A pair that is not valid hex ends the loop once the exception is logged, leaving
                // the remaining bytes zero.
                Convert[i] = System.Convert.ToByte(input.Substring(i * 2, 2), 16);//转换16进制string为byte
            }
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }
        try
        {
            Dp.Key = Encoding.ASCII.GetBytes(key);//定义密钥
            Dp.IV = Encoding.ASCII.GetBytes(key);//定义密钥向量
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.ToString());
        }
        MemoryStream ms = new MemoryStream();
        CryptoStream Decstream = new CryptoStream(ms, Dp.CreateDecryptor(), CryptoStreamMode.Write);
        try
        {
            Decstream.Write(Convert, 0, Convert.Length);
            // FlushFinalBlock checks and removes the padding; if it throws, ms holds only what was
            // already written.
            Decstream.FlushFinalBlock();
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.ToString());
        }
        // Decoded with Encoding.Default to mirror Encrypt.
        return Encoding.Default.GetString(ms.ToArray());
    }
}
