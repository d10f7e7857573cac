using Newtonsoft.Json;


/// <summary>
///  存储文件
///  序列化和反序列化操作
/// </summary>
public static class JCUtils
{
	/// <summary>
	/// 序列化数据
	/// </summary>
	/// <param name="obj">T类</param>
	/// <returns>string T类对象的序列化字符</returns>
	public static string SerializeOld(object obj)
	{
		// The Old pair must be used together: data written with SerializeOld only reads back
		// through DeserializeOld.
		return EncryptUtils.EncryptOld(JsonConvert.SerializeObject(obj));
	}

	/// <summary>
	/// 反序列化为存档数据
	/// </summary>
	/// <param name="s">原始数据</param>
	/// <returns>GameData 游戏界面要用到的数据</returns>
	public static T DeserializeOld<T>(string s)
	{
		// A null or empty save string yields default(T), which is null for classes, so callers
		// must handle a missing save.
		if (string.IsNullOrEmpty(s))
			return default(T);
		else
			return JsonConvert.DeserializeObject<T>(EncryptUtils.DecryptOld(s));
	}

	/// <summary>
	/// 序列化数据
	/// </summary>
	/// <param name="obj">T类</param>
	/// <returns>string T类对象的序列化字符</returns>
	public static string Serialize(object obj)
	{
		// JSON is produced first and then encrypted; Deserialize reverses this as
		// decrypt-then-parse.
		return EncryptUtils.Encrypt(JsonConvert.SerializeObject(obj));
	}

	/// <summary>
	/// 反序列化为存档数据
	/// </summary>
	/// <param name="s">原始数据</param>
	/// <returns>GameData 游戏界面要用到的数据</returns>
	public static T Deserialize<T>(string s)
	{
		if (string.IsNullOrEmpty(s))
			return default(T);
		else
			return JsonConvert.DeserializeObject<T>(EncryptUtils.Decrypt(s));
	}
}
