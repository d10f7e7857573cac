/*
 * Static helper that localizes a key and, unless normal is set, turns placeholders in the text
 * into NGUI color-tagged names. The player and rival placeholders become the current names wrapped
 * in a color tag. The third becomes one of two localized words chosen by player type. Any
 * '#'-delimited segment that starts with 'k' is then localized again as a key and colored.
 */
using System.Text;
using System;
using UnityEngine;

public static class LocalizationEx
{
    public const string DFormat = "[3f2a2a]{0}[-]";
    const string PNameKey = "#1#";

    const string RNameKey = "#2#";

    const string SNameKey = "#3#";
    const string PNameFormat = "[ec3cca]{0}[-]";

    const string RNameFormat = "[ec3cca]{0}[-]";
    const string NNameFormat = "[ec3cca]{0}[-]";
    public static string Get(string key,bool normal = false)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }

        string res = Localization.Get(key);

        if (!normal)
        {
            GameData gd = DataManager.I.currData;
            StringBuilder sb = new StringBuilder(res);

            // Replacement must run before the split, because each placeholder contains '#'
            // characters that the split would cut apart.
            sb.Replace(PNameKey, string.Format(PNameFormat, gd.playerName)).
               Replace(RNameKey, string.Format(RNameFormat, gd.rivalName)).
               Replace(SNameKey, gd.mType == PlayerType.Boy ? Localization.Get("k5128") : Localization.Get("k5129"));
            res = sb.ToString();

            // 字符串颜色处理
            string[] split = res.Split('#');

            sb = new StringBuilder();
            string temp;
            for (int i = 0, max = split.Length; i < max; i++)
            {
                temp = split[i];
                if(!string.IsNullOrEmpty(temp))
                {
                    if (temp.StartsWith("k"))
                    {
                        sb.AppendFormat(NNameFormat, Localization.Get(temp));
                    }
                    else
                    {
                        sb.Append(temp);
                    }
                }
            }
            res = sb.ToString();
        }

        return res;
    }

    public static string Get(Color c, string key)
    {
        // The color is encoded as a hex tag ahead of the localized text, and [-] closes it.
        return string.Format("[{0}]{1}[-]", NGUIText.EncodeColor24(c), Get(key));
    }

    public static string Get(Color c, string key, string extend)
    {
        return string.Format("[{0}]{1}{2}[-]", NGUIText.EncodeColor24(c), Get(key), extend);
    }
}
