// Stand-in for NGUI's Localization: the key-to-text table in assets/localization.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class Localization
{
	/// <summary>Held only; the table is the same for every language.</summary>
	public static string language { get; set; }

	static Dictionary<string, string> table;
	static string loadedFrom;

	/// <summary>The text for key, or the key itself when the table has none.</summary>
	public static string Get(string key)
	{
		if (key == null) return null;
		string text;
		return Table().TryGetValue(key, out text) ? text : key;
	}

	public static string Get(string key, bool warnIfMissing)
	{
		return Get(key);
	}

	/// <summary>Read once for each assets root: &lt;StandIn.AssetsRoot&gt;/localization.json, empty where there is none.</summary>
	static Dictionary<string, string> Table()
	{
		string root = StandIn.AssetsRoot;
		if (table == null || loadedFrom != root)
		{
			loadedFrom = root;
			table = new Dictionary<string, string>();
			string path = root == null ? null : Path.Combine(root, "localization.json");
			if (path != null && File.Exists(path))
				table = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? table;
		}
		return table;
	}
}
