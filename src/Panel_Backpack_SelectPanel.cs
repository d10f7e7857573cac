using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Target picker of the backpack: Show(item) asks the bag item to be used (Item.ApplyUsingInPanel); the item calls
/// back ShowSelectDaldedorPanel with its handler, either per creature (the party is listed, a row click applies it)
/// or for the player (a confirm button). The handler reports in ICount how many items it used; those are taken
/// from the bag and its message is shown. ShowUI is the hand-in picker of missions (pick count creatures).
/// </summary>
public class Panel_Backpack_SelectPanel : MonoBehaviour
{
    public static Panel_Backpack_SelectPanel Instance { get; private set; }

    [SerializeField] private GameObject rowParent;
    [SerializeField] private GameObject rowPrefab;
    [SerializeField] private UILabel labItemName;
    [SerializeField] private UILabel labItemAmount;
    [SerializeField] private UILabel labUseAmount;
    [SerializeField] private UILabel labSelectTips;
    [SerializeField] private GameObject btnUseAdd;
    [SerializeField] private GameObject btnUseCut;
    [SerializeField] private GameObject btnSelectConfirm;
    [SerializeField] private GameObject btnSelectClose;

    private List<UILabel> rows = new List<UILabel>();
    private List<DaldedorData> party = new List<DaldedorData>();

    private ItemData itemData;
    private int useAmount = 1;
    private Func<DaldedorData, ICount, string> onPickedDaldedor;
    private Func<ICount, string> onConfirm;
    /// <summary>The creature the running handler was picked for (UseMachine equips it).</summary>
    private DaldedorData picked;

    private Action<List<DaldedorData>, Action> onHandIn;
    private int handInCount;
    private Action onHandInClose;
    private List<DaldedorData> handIn = new List<DaldedorData>();

    void Awake()
    {
        Instance = this;
        UIEventListener.Get(btnUseAdd).onClick = ClickAdd;
        UIEventListener.Get(btnUseCut).onClick = ClickCut;
        UIEventListener.Get(btnSelectConfirm).onClick = ClickConfirm;
        UIEventListener.Get(btnSelectClose).onClick = ClickClose;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>Opens the picker for the bag item; the item answers with ShowSelectDaldedorPanel (or acts at once).</summary>
    public void Show(ItemData item)
    {
        itemData = item;
        onHandIn = null;
        useAmount = 1;
        labSelectTips.text = string.Empty;
        gameObject.SetActive(true);
        ApplyItem();
    }

    public void ShowSelectDaldedorPanel(Func<DaldedorData, ICount, string> onPicked)
    {
        onPickedDaldedor = onPicked;
        onConfirm = null;
        btnSelectConfirm.SetActive(false);
        FillParty();
    }

    public void ShowSelectDaldedorPanel(Func<ICount, string> onConfirm)
    {
        this.onConfirm = onConfirm;
        onPickedDaldedor = null;
        btnSelectConfirm.SetActive(true);
        party.Clear();
        ResizeRows(0);
    }

    /// <summary>Hand-in picker: the player marks count creatures of the party, confirm passes them with a close action.</summary>
    public void ShowUI(Action<List<DaldedorData>, Action> onPicked, int count, Action onClose)
    {
        itemData = null;
        onPickedDaldedor = null;
        onConfirm = null;
        onHandIn = onPicked;
        handInCount = count;
        onHandInClose = onClose;
        handIn.Clear();
        labItemName.text = string.Empty;
        labItemAmount.text = string.Empty;
        labUseAmount.text = string.Empty;
        labSelectTips.text = string.Empty;
        btnUseAdd.SetActive(false);
        btnUseCut.SetActive(false);
        btnSelectConfirm.SetActive(true);
        gameObject.SetActive(true);
        FillParty();
    }

    /// <summary>
    /// Equips the machine (or stone) on the creature picked for the running handler: one free unit is taken from the
    /// bag stacks; an item the creature held before goes back to the bag. Returns the tip.
    /// </summary>
    public string UseMachine(Item machine, ref bool success)
    {
        success = false;
        GameData gd = DataManager.I.currData;
        string itemName = machine.GetName();
        string pkmName = picked.GetDatabase().GetName();
        int id = machine.database.hashId;
        if (picked.itemId == id && picked.GetEquipItemData() != null)
        {
            return string.Format(Localization.Get("k5250"), itemName, pkmName);
        }
        ItemData free = null;
        List<ItemData> stacks = gd.GetItems(id);
        for (int i = 0; i < stacks.Count; i++)
        {
            if (gd.TryGetEquipTarget(stacks[i]) == null && stacks[i].amount > 0)
            {
                free = stacks[i];
                break;
            }
        }
        if (free == null)
        {
            return string.Format(Localization.Get("k5251"), itemName);
        }
        if (picked.GetEquipItemData() != null)
        {
            picked.UnEquipItem();
        }
        ItemData unit = free;
        if (free.amount > 1)
        {
            gd.UpdateItemAmount(id, -1);
            unit = machine.NewItemData(1);
            gd.items.Add(unit);
        }
        string error;
        success = picked.EquipItem(unit, out error);
        if (!success)
        {
            Debug.LogWarning(error);
            return error;
        }
        return string.Format(Localization.Get("k5252"), itemName, pkmName);
    }

    private void ApplyItem()
    {
        Item item = itemData.Get();
        int have = DataManager.I.currData.GetItemAmount(itemData.hashId, false);
        labItemName.text = item.GetName();
        labItemAmount.text = have.ToString();
        labUseAmount.text = useAmount.ToString();
        btnUseAdd.SetActive(have > 1);
        btnUseCut.SetActive(have > 1);
        onPickedDaldedor = null;
        onConfirm = null;
        // The items take the use as a change of the stack: -useAmount.
        item.ApplyUsingInPanel(-useAmount);
        if (onPickedDaldedor == null && onConfirm == null)
        {
            // Used at once (gold or diamond boxes, tools): nothing to pick.
            Close();
        }
    }

    private void ClickAdd(GameObject go)
    {
        if (useAmount < DataManager.I.currData.GetItemAmount(itemData.hashId, false))
        {
            useAmount++;
            ApplyItem();
        }
    }

    private void ClickCut(GameObject go)
    {
        if (useAmount > 1)
        {
            useAmount--;
            ApplyItem();
        }
    }

    private void FillParty()
    {
        party = DataManager.I.currData.GetDaldedors();
        ResizeRows(party.Count);
        for (int i = 0; i < party.Count; i++)
        {
            DaldedorData data = party[i];
            rows[i].text = string.Format(Localization.Get("k5253"), data.GetDatabase().GetName(), data.level, data.GetHealthBarString());
            rows[i].transform.Find("Mark").gameObject.SetActive(handIn.Contains(data));
        }
    }

    private void ResizeRows(int size)
    {
        while (rows.Count < size)
        {
            UILabel row = NGUITools.AddChild(rowParent, rowPrefab).GetComponent<UILabel>();
            row.gameObject.name = rows.Count.ToString();
            UIEventListener.Get(row.gameObject).onClick = ClickRow;
            rows.Add(row);
        }
        for (int i = 0; i < rows.Count; i++)
        {
            rows[i].gameObject.SetActive(i < size);
        }
    }

    private void ClickRow(GameObject go)
    {
        int index = rows.IndexOf(go.GetComponent<UILabel>());
        if (index < 0 || index >= party.Count)
        {
            return;
        }
        DaldedorData data = party[index];
        if (onHandIn != null)
        {
            if (handIn.Contains(data))
            {
                handIn.Remove(data);
            }
            else if (handIn.Count < handInCount)
            {
                handIn.Add(data);
            }
            FillParty();
            return;
        }
        if (onPickedDaldedor == null)
        {
            return;
        }
        picked = data;
        ICount icount = new ICount();
        string msg = onPickedDaldedor(data, icount);
        picked = null;
        AfterUse(icount, msg);
    }

    private void ClickConfirm(GameObject go)
    {
        if (onHandIn != null)
        {
            if (handIn.Count < handInCount)
            {
                return;
            }
            onHandIn(new List<DaldedorData>(handIn), CloseHandIn);
            return;
        }
        if (onConfirm == null)
        {
            return;
        }
        ICount icount = new ICount();
        string msg = onConfirm(icount);
        AfterUse(icount, msg);
    }

    /// <summary>Takes the used items from the bag, redraws, shows the message; closes when the stack is gone or a pack was opened.</summary>
    private void AfterUse(ICount icount, string msg)
    {
        int hashId = itemData.hashId;
        // Handlers report the used amount with either sign (fruits 1, medicines the -useAmount they got).
        int used = Mathf.Abs(icount.count);
        if (used > 0)
        {
            if (Panel_Backpack.Instance != null)
            {
                Panel_Backpack.Instance.Refresh(used);
            }
            else
            {
                DataManager.I.currData.UpdateItemAmount(hashId, -used);
            }
        }
        else if (Panel_Backpack.Instance != null)
        {
            Panel_Backpack.Instance.Refresh();
        }
        labSelectTips.text = msg;
        UISingleton<UIConfirmationBox>.Instance.Show(msg);
        int left = DataManager.I.currData.GetItemAmount(hashId, false);
        if (icount.isGiftPage || left <= 0)
        {
            Close();
            return;
        }
        if (useAmount > left)
        {
            useAmount = left;
        }
        ApplyItem();
    }

    private void CloseHandIn()
    {
        Action close = onHandInClose;
        onHandIn = null;
        onHandInClose = null;
        handIn.Clear();
        Close();
        if (close != null)
        {
            close();
        }
    }

    private void ClickClose(GameObject go)
    {
        if (onHandIn != null)
        {
            CloseHandIn();
            return;
        }
        Close();
    }

    private void Close()
    {
        onPickedDaldedor = null;
        onConfirm = null;
        itemData = null;
        btnUseAdd.SetActive(true);
        btnUseCut.SetActive(true);
        GameUIControl.Instance.DeletePanel(gameObject);
    }
}
