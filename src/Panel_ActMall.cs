/*
 * Builds the activity mall list from the serialized rows and closes it on request. Awake publishes
 * the panel as Instance and wires the close button. Start adds and fills one item per mall row.
 * Closing deletes the panel and hides the money panel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Activity mall: one UIActMallItem per row of malls under the list root; captured-creature tips open under itemRoot.
/// </summary>
public class Panel_ActMall : MonoBehaviour
{
    public static Panel_ActMall Instance { get; private set; }

    public Transform itemRoot;
    [SerializeField] private Panel_ActMall_Root listRoot;
    [SerializeField] private GameObject itemPrefab;
    [SerializeField] private GameObject btnClose;
    [SerializeField] private List<Act_Mall> malls = new List<Act_Mall>();

    void Awake()
    {
        Instance = this;
        UIEventListener.Get(btnClose).onClick = ClickClose;
    }

    void Start()
    {
        // The list starts empty here, so it holds only the rows built below.
        listRoot.list = new List<UIActMallItem>();
        for (int i = 0; i < malls.Count; i++)
        {
            Act_Mall row = malls[i];
            UIActMallItem item = NGUITools.AddChild(listRoot.table.gameObject, itemPrefab).GetComponent<UIActMallItem>();
            item.gameObject.SetActive(true);
            item.SetInfo(row.amount, Localization.Get(row.descKey), row.price, row.awardId, row.payType, row.id);
            listRoot.list.Add(item);
        }
        // The table is repositioned once, after every row is added.
        listRoot.table.Reposition();
    }

    private void ClickClose(GameObject go)
    {
        GameUIControl.Instance.DeletePanel(gameObject);
        UISingleton<Panel_Money>.Instance.Show(false);
    }

    void OnDestroy()
    {
        // Only this panel clears Instance, so a newer panel stays registered.
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
