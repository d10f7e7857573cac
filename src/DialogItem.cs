/*
 * Serializable single dialog line with localization keys for the speaker and the content, an image
 * name and a side flag. Names and content are localized with the current player and rival names
 * filled in, and the image name is turned into a texture through the texture manager.
 */
using System;

using UnityEngine;

[System.Serializable]
public class DialogItem
{
    const string PNameKey = "#1#";

    const string RNameKey = "#2#";

    const string Colon = ":";

    public string nameKey;

    public string contentKey;

    public string image;

    public bool left;

    public string GetName()
    {
        if(string.IsNullOrEmpty(nameKey))
        {
            return string.Empty;
        }

        // Both placeholder keys are replaced with plain names from the current game data, without
        // the color tags LocalizationEx adds.
        return Localization.Get(nameKey).Replace(PNameKey, DataManager.I.currData.playerName).Replace(RNameKey, DataManager.I.currData.rivalName);
    }

    public string GetNameWithColon()
    {
        return GetName() + Colon;
    }

    public string GetContent()
    {
        if (string.IsNullOrEmpty(contentKey))
        {
            return string.Empty;
        }

        // Content goes through LocalizationEx, which fills placeholders with colored names and
        // localizes '#'-marked keys.
        return LocalizationEx.Get(contentKey);
    }

    public Texture GetImage(int groupId)
    {
        return ResourceMgr<Texture, TextureMgr>.Instance.Get2(GetImageName(), groupId);
    }

    public string GetImageName()
    {
        if (string.IsNullOrEmpty(image))
        {
            return string.Empty;
        }

        // The player placeholder as the image picks the bust that matches the current player type;
        // any other non-empty value is used as the image name directly.
        if (image == PNameKey)
        {
            if (DataManager.I.currData.mType == PlayerType.Boy)
            {
                return "bust_Leadboy";
            }
            else
            {
                return "bust_Leadgirl";
            }
        }
        else
        {
            return image;
        }
    }
}
