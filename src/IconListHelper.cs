/*
 * Merges two icon name lists while keeping first-seen order and skipping null or empty names. For
 * example, x = [a, b] and y = [b, "", c] give [a, b, c]. Neither list may be null, since Count is
 * read directly.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Icon列表助手
/// </summary>
public static class IconListHelper
{
    //2个icon列表合并为一个icon列表，防止添加相同的icon
    public static List<string> Combine(List<string> x, List<string> y)
    {
        List<string> list = new List<string>();

        for (int i = 0, imax = x.Count; i < imax; i++)
        {
            string icon = x[i];
            if (!string.IsNullOrEmpty(icon) && !list.Contains(icon))
                list.Add(icon);
        }

        for (int j = 0, jmax = y.Count; j < jmax; j++)
        {
            string icon = y[j];
            if (!string.IsNullOrEmpty(icon) && !list.Contains(icon))
                list.Add(icon);
        }

        return list;
    }
}
