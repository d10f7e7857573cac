/// <summary>
/// Maps each AbnormalState to the strings the UI needs for it: an effect resource name, a localized
/// display name and an icon sprite name. Each lookup is a plain switch, and any state it does not
/// list yields string.Empty, so callers should treat an empty result as nothing to show.
/// </summary>
public static class AbnormalStateUtils
{
    public static string GetFxName(AbnormalState abn)
    {
        switch(abn)
        {
            case AbnormalState.Poisoning: return "abfxpoisoning";
            case AbnormalState.Burn:      return "abfxburn";
            case AbnormalState.Palsy:     return "abfxpalsy";
            case AbnormalState.Sleep:     return "abfxsleep";
            case AbnormalState.Frozen:    return "abfxfrozen";
            case AbnormalState.Chaos:     return "abfxchaos";
            case AbnormalState.Afraid:    return "abfxafraid";
        }
        // Also reached for any enum value outside the listed states.
        return string.Empty;
    }

    public static string GetName(AbnormalState abn)
    {
        switch (abn)
        {
            case AbnormalState.Poisoning: return Localization.Get("k5052");
            case AbnormalState.Burn: return Localization.Get("k5053");
            case AbnormalState.Palsy: return Localization.Get("k5054");
            case AbnormalState.Sleep: return Localization.Get("k5055");
            case AbnormalState.Frozen: return Localization.Get("k5056");
            case AbnormalState.Chaos: return Localization.Get("k5057");
            case AbnormalState.Afraid: return Localization.Get("k5058");
        }
        return string.Empty;
    }

    public static string GetIconName(AbnormalState abn)
    {
        switch (abn)
        {
            // Only five states have an icon here; Chaos and Afraid fall through to string.Empty
            // even though they have an effect and a name.
            case AbnormalState.Palsy: return "1 mabi";
            case AbnormalState.Poisoning:
                return "1 zhongdu";
            case AbnormalState.Sleep: return "1 shuimian";
            case AbnormalState.Frozen: return "1 bingdong";
            case AbnormalState.Burn: return "1 shaoshang";
        }
        return string.Empty;
    }
}
