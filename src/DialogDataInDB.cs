/*
 * Serializable dialog entry keyed by hashId. It holds an ordered list of DialogItem lines, gives
 * index-based access to them, and collects the distinct image names the lines use.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DialogDataInDB
{
    public int hashId = -1;

    public List<DialogItem> items = new List<DialogItem>();

    public bool IsLastDialogItem(int index)
    {
        // On an empty list only -1 counts as last.
        return index == items.Count - 1;
    }

    public DialogItem GetDialogItem(int index)
    {
        if (index >= 0 && index < items.Count)
        {
            return items[index];
        }
        else
        {
            return null;
        }
    }

    public List<string> GetImageAssetNames()
    {
        List<string> res = new List<string>();

        string image = string.Empty;
        for (int i = 0, max = items.Count; i < max; i++)
        {
            image = items[i].GetImageName();
            // The resolved name from GetImageName is used, empty names are dropped, and each name
            // is kept once in first-seen order.
            if(!string.IsNullOrEmpty(image) && !res.Contains(image))
            {
                res.Add(image);
            }
        }

        return res;
    }
}
