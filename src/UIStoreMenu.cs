using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Storage box: lists the stored creatures. Clicking one selects it and opens UISelectMenu to swap it with a team
/// slot; the take button moves the selected one into the team while it has room.
/// </summary>
public class UIStoreMenu : UISingleton<UIStoreMenu>
{
    /// <summary>The stored creature picked last; UISelectMenu swaps it and clears it.</summary>
    public static DaldedorData selected;

    [SerializeField] private GameObject rowParent;
    [SerializeField] private GameObject rowPrefab;
    [SerializeField] private UILabel labCount;
    [SerializeField] private UILabel labTips;
    [SerializeField] private GameObject btnTake;
    [SerializeField] private GameObject btnBack;

    private List<UILabel> rows = new List<UILabel>();
    private Action returnCallBack;

    public void UpdatePanel()
    {
        List<DaldedorData> store = DataManager.I.currData.GetStore();
        ModifyListSize(store.Count, rows, rowParent, rowPrefab,
            row => UIEventListener.Get(row.gameObject).onClick = ClickRow, null, true);
        for (int i = 0; i < store.Count; i++)
        {
            DaldedorData data = store[i];
            rows[i].text = string.Format(Localization.Get("k5259"), data.GetDatabase().GetName(), data.level);
        }
        labCount.text = store.Count.ToString();
        if (selected == null || !store.Contains(selected))
        {
            selected = null;
            labTips.text = string.Empty;
        }
        root.SetActive(true);
    }

    public void SetReturnBtnCallBack(Action callback)
    {
        returnCallBack = callback;
    }

    private void ClickRow(GameObject go)
    {
        int index = rows.IndexOf(go.GetComponent<UILabel>());
        List<DaldedorData> store = DataManager.I.currData.GetStore();
        if (index < 0 || index >= store.Count)
        {
            return;
        }
        selected = store[index];
        labTips.text = rows[index].text;
        if (UISingleton<UISelectMenu>.Instance != null)
        {
            UISingleton<UISelectMenu>.Instance.OpenAndUpdatePanel();
        }
    }

    private void ClickBtnTake(GameObject go)
    {
        if (selected == null)
        {
            return;
        }
        if (DataManager.I.currData.TakeDaldedorFromStore(selected))
        {
            UpdatePanel();
        }
        else
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8244"));
        }
    }

    /// <summary>Back runs the return callback once when one is set, else reopens the party menu.</summary>
    private void ClickBtnBack(GameObject go)
    {
        selected = null;
        Action callback = returnCallBack;
        returnCallBack = null;
        if (callback != null)
        {
            callback();
            GameUIControl.Instance.DeletePanel(gameObject);
            return;
        }
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.pnl_elves, ui =>
        {
            UISingleton<UIDaldedorMenu>.Instance.OpenMenu();
            GameUIControl.Instance.DeletePanel(gameObject);
        });
    }

    private void Awake()
    {
        UIEventListener.Get(btnTake).onClick = ClickBtnTake;
        UIEventListener.Get(btnBack).onClick = ClickBtnBack;
    }

    void OnDestroy()
    {
        _instance = null;
        selected = null;
    }
}
