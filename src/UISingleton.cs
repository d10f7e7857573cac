using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the UI panels: the Instance lookup of MonoSingleton, plus the panel's root object (set on
/// the panel view) that Show turns on and off.
/// </summary>
public class UISingleton<T> : MonoSingleton<T> where T : MonoBehaviour
{
    /// <summary>The panel's visible part; its active state tells whether the panel is shown.</summary>
    public GameObject root;

    public void Show(bool isShow)
    {
        root.SetActive(isShow);
    }

    /// <summary>
    /// Makes list hold exactly size rows: new rows are prefab copies under parent (onAdd is called on
    /// each), extra rows at the end are destroyed (onRemove first). Every row is then set to active.
    /// </summary>
    protected void ModifyListSize<TItem>(int size, List<TItem> list, GameObject parent, GameObject prefab,
        Action<TItem> onAdd, Action<TItem> onRemove, bool active) where TItem : Component
    {
        while (list.Count < size)
        {
            TItem item = NGUITools.AddChild(parent, prefab).GetComponent<TItem>();
            if (onAdd != null)
                onAdd(item);
            list.Add(item);
        }
        for (int i = list.Count - 1; i >= size; i--)
        {
            TItem item = list[i];
            if (onRemove != null)
                onRemove(item);
            if (item != null)
                Destroy(item.gameObject);
            list.RemoveAt(i);
        }
        for (int i = 0; i < list.Count; i++)
        {
            list[i].gameObject.SetActive(active);
        }
    }

    protected void OnDestroy()
    {
    }
}
