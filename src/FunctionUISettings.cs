/*
 * Menu function entry that pairs an id with a localization key; the second getter wraps the title
 * in NGUI underline tags.
 */
using UnityEngine;

[System.Serializable]
public class FunctionUISettings
{
    public int hashId;
    public string titleKey;

    public string GetTitle()
    {
        return Localization.Get(titleKey);
    }

    public string GetTitleWithUnderLine()
    {
        return string.Format("[u]{0}[/u]", Localization.Get(titleKey));
    }
}
