/*
 * Maps a battle attribute number to an icon sprite name through a fixed switch, for wherever an
 * attribute icon is shown.
 */
using UnityEngine;

public static class BattleAttributeUtil
{
    public static string GetIconName(int battleAttribute)
    {
        switch (battleAttribute)
        {
            case 11: return "icon_putong";
            case 0: return "icon_quanbu";
            case 1: return "icon_mu";
            case 2: return "icon_shui";
            case 3: return "icon_feng";
            case 4: return "icon_huo";
            case 5: return "icon_tu";
            case 6: return "icon_lei";
            case 7: return "icon_jixie";
            case 8: return "icon_gedou";
            case 9: return "icon_guang";
            case 10: return "icon_an";
            // Any number outside 0 to 11 yields an empty string rather than null, so callers can
            // test the result with string.IsNullOrEmpty.
            default: return string.Empty;
        }
    }
}
