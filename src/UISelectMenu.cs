/*
 * Lets the player pick one of six party slots to swap with the daldedor selected in UIStoreMenu.
 * Opening loads all party icon names into texture group 1020 and fills the six slot widgets once
 * loading finishes. Clicking a slot moves the single highlight. Accept and cancel both close,
 * unload the group and refresh the store menu, but only accept swaps.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISelectMenu : UISingleton<UISelectMenu>
{
    public const int GroupId = 1020;

    [SerializeField] private GameObject btnCancel;
    [SerializeField] private GameObject btnAccept;
    [SerializeField] private List<UISelectPkm> pkms;

    /// <summary>
    /// Index of the highlighted slot in pkms, or -1 for none.
    /// </summary>
    private int selected = -1;

    public void OpenAndUpdatePanel()
    {
        selected = -1;
        GameData gd = DataManager.I.currData;
        ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(gd.GetDaldedorIconNames(), GroupId, () =>
        {
            for(int i = 0; i < 6; ++i)
            {
                pkms[i].UpdatePanel(gd.GetDaldedor(i));
            }
        });
        root.SetActive(true);
    }

    public void ReleaseAndClose()
    {
        selected = -1;
        for(int i = 0, length = pkms.Count; i < length; ++i)
        {
            pkms[i].Release();
        }
        if(ResourceMgr<Texture, TextureMgr>.Instance != null)
        {
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(GroupId);
        }
        root.SetActive(false);
    }

    public void ClickPkm(UISelectPkm ui)
    {
        int index = pkms.IndexOf(ui);
        // Clicking the highlighted slot again keeps it selected.
        if(selected == index)
        {
            return;
        }
        if(selected >= 0)
        {
            pkms[selected].SetSelectState(false);
        }
        selected = index;
        pkms[selected].SetSelectState(true);
    }

    private void ClickBtnCancel(GameObject ui)
    {
        ReleaseAndClose();
        UISingleton<UIStoreMenu>.Instance.UpdatePanel();
    }

    private void ClickbtnAccept(GameObject ui)
    {
        if(selected < 0) { return; }
        GameData gd = DataManager.I.currData;
        // The chosen party slot is swapped with the store entry's index. The store's selection is
        // cleared after closing so the refreshed store shows none.
        gd.SwapDaldedorFromStore(selected, gd.store.IndexOf(UIStoreMenu.selected));
        ReleaseAndClose();
        UIStoreMenu.selected = null;
        UISingleton<UIStoreMenu>.Instance.UpdatePanel();
    }

    private void Awake()
    {
        UIEventListener.Get(btnCancel).onClick = ClickBtnCancel;
        UIEventListener.Get(btnAccept).onClick = ClickbtnAccept;
    }
}
