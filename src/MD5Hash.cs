using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// an MD5 hash function for checking correctness of data.
///摘要算法
/// </summary>
public static class MD5Hash
{
	/// <summary>
	/// 计算输入字符串的 MD5 哈希值
	/// </summary>
	/// <param name="input"></param>
	/// <returns></returns>
	public static string Get(string input)
	{
		// Output is 32 uppercase hex characters, two per byte of the 16-byte digest.
		StringBuilder sBuilder = new StringBuilder();

		using (MD5 md5Hash = MD5.Create())
		{
			// Hashing UTF-8 bytes means the same text gives the same hash on every platform.
			byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

			for (int i = 0; i < data.Length; i++)
				sBuilder.Append(data[i].ToString("X2"));
		}

		return sBuilder.ToString();
	}

	/// <summary>
	/// 验证输入值的哈希值是否等于指定的哈希值，不区分大小写
	/// </summary>
	/// <param name="input">需要验证的输入值</param>
	/// <param name="hash">哈希值</param>
	/// <returns>true 输入值和指定的哈希值匹配，否则为false</returns>
	public static bool Verify(string input, string hash)
	{
		string hashOfInput = Get(input);
		StringComparer comparer = StringComparer.OrdinalIgnoreCase;

		// Case is ignored so a lowercase stored hash still matches the uppercase output of Get.
		if (0 == comparer.Compare(hashOfInput, hash))
			return true;
		else
			return false;
	}
}
