/*
 * Runs one foldable section of mission titles: UpdatePanel rebuilds items from the UIMissionItem
 * children of tab, shows or hides them by foldOut, turns the arrow icon and relays out. A header
 * click toggles foldOut, reruns UpdatePanel and asks UIMissionMenu to relayout.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMissionTable : MonoBehaviour
{
    public UITable tab;

    [SerializeField]
    private Transform icon;

    [HideInInspector]
    public List<UIMissionItem> items = new List<UIMissionItem>();  
    private bool foldOut = true;

    public void UpdatePanel()
    {
        // Upright when expanded, turned 90 degrees about z when folded.
        icon.localRotation = (foldOut ? Quaternion.identity : Quaternion.Euler(0f, 0f, 90f));
        items.Clear();
        Transform transform = tab.transform;
        int i = 0;
        int childCount = transform.childCount;
        while (i < childCount)
        {
            UIMissionItem component = transform.GetChild(i).GetComponent<UIMissionItem>();
            if (component != null)
            {
                items.Add(component);
            }
            i++;
        }
        int j = 0;
        int count = items.Count;
        while (j < count)
        {
            items[j].gameObject.SetActive(foldOut);
            j++;
        }
        tab.Reposition();
    }

    private void OnClick()
    {
        foldOut = !foldOut;
        UpdatePanel();
        // Called after the fold change so the menu's outer table and scroll view fit the new
        // height.
        UISingleton<UIMissionMenu>.Instance.ClickMissionTab(this);
    }

    private void OnDestroy()
    {
        items.Clear();
        items = null;
    }
}
