/*
 * Queues reward notices and shows them on a Panel_GetAwards, holding them back while a battle runs
 * or a mission tip is on screen. SetAwardsItem sorts each award: items whose database type is
 * Importance go one at a time through a separately loaded AwardPanel, tracked in item_forPanel,
 * and all others join the item list that the ShowItem coroutine drains. The two paths share pg,
 * which both load lazily, and flag_showImportant, which stops a drain while an important panel is
 * pending. callback11 is a static hook run once when the important queue empties.
 */
using UnityEngine;
using System.Collections;

public class GetAwardsManager : MonoSingleton<GetAwardsManager>
{

    public GameObject CheckPoint;
    /// <summary>
    /// Set while ShowItem is draining the list, so a second drain cannot start at the same time.
    /// </summary>
    bool In = false;
    /// <summary>
    /// Set when an Importance item arrives. It stops ShowItem's drain loop and is cleared when an
    /// AwardPanel closes.
    /// </summary>
    bool flag_showImportant = false;
    /// <summary>
    /// True while an AwardPanel is loading or open, so later Importance items wait in item_forPanel
    /// instead of opening another panel.
    /// </summary>
    bool flag_LoadPanel = false;

    ItemMgr imgr;

    bool isLock = false;

    /// <summary>
    /// Ordinary awards waiting for display, shown oldest first.
    /// </summary>
    System.Collections.Generic.List<ItemAwards> item = new System.Collections.Generic.List<ItemAwards>();
    public Panel_GetAwards pg;

    /// <summary>
    /// Hash ids of Importance items still to show, oldest first.
    /// </summary>
    public System.Collections.Generic.List<int> item_forPanel = new System.Collections.Generic.List<int>();
    public static System.Action callback11;

    void Start()
    {
        // imgr is resolved here, so SetAwardsItem depends on Start having run before it looks
        // items up.
        imgr = MonoSingleton<ItemMgr>.Instance;
    }
    void OnEnable()
    {


        // Starts the endless display loop each time the component is enabled.
        StartCoroutine(ShowItem());

    }    
    
    public void SetMallTips(string text)
    {
        if (pg == null)
        {
            if (Panel_GetAwards.Instance == null)
            {
                // The panel loads asynchronously, so the tip is shown once the load finishes.
                GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_GetAwards, (go) =>
                {
                    pg = go.GetComponent<Panel_GetAwards>();
                    pg.ShowUITipsPanel(text);
                });
                // Returns here because pg stays null until the load finishes.
                return;
            }
            else
                pg = Panel_GetAwards.Instance;
        }
        pg.ShowUITipsPanel(text);
    }    
    
    public void SetAwardsItem(int amount, string icon, string name, int hashId = 0)
    {
        if (pg == null)
        {
            if (Panel_GetAwards.Instance == null)
            { 
                // The panel arrives later; awards queued in the meantime stay in the item list,
                // because ShowItem waits for pg.
                GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_GetAwards, (go) =>
                {
                    pg = go.GetComponent<Panel_GetAwards>();
                });
            }
            else
                pg = Panel_GetAwards.Instance;
        }

        Item _item = null;
        _item = imgr.GetItem(hashId);
        if (_item != null)
        {
            if (_item.database.itemType == ItemType.Importance)
            {
                flag_showImportant = true;

                // An amount of -100 marks a re-entry for an id that was already taken off
                // item_forPanel, so the id is not queued twice.
                if (amount != -100)
                {
                    item_forPanel.Add(hashId);
                }

                if (!flag_LoadPanel)
                {
                    flag_LoadPanel = true;
                    GameUIControl.Instance.LoadUINoMaskNP(GameUIType.GetAward_panel, (go) =>
                    {
                        AwardPanel ap = go.GetComponent<AwardPanel>();

                        if (amount != -100)
                        {
                            // Drops the entry now being shown; for a -100 re-entry the id was
                            // removed before the call.
                            item_forPanel.RemoveAt(0);
                        }

                        // Example: A and B arrive together, so item_forPanel becomes [A, B] and
                        // one panel loads, showing A and leaving [B]. Closing that panel finds B
                        // waiting, removes it and re-enters with -100. Closing B's panel finds the
                        // list empty and fires callback11.
                        ap.SetInfo(_item, delegate
                        {
                            flag_LoadPanel = false;
                            GameUIControl.Instance.DeletePanel(go);

                            if (flag_showImportant)
                            {
                                if (item_forPanel.Count == 0)
                                {
                                    if (callback11 != null)
                                    {
                                        callback11();
                                        callback11 = null;
                                    }
                                }
                            }
                             
                            // Cleared after the callback check; a re-entry below sets it again.
                            flag_showImportant = false;
                            if (item_forPanel.Count > 0)
                            {
                                int id = item_forPanel[0];
                                item_forPanel.RemoveAt(0);
                                SetAwardsItem(-100, string.Empty,string.Empty, id);
                            }
                        });
                    });
                }
            }
            else
            {
                // Ordinary award types are queued for ShowItem.
                item.Add(new ItemAwards() { amount = amount, icon = icon, itemName = name, hashId = hashId });
            }
        }
        else
        {
            // A hash id that ItemMgr does not return also goes to the ordinary queue.
            item.Add(new ItemAwards() { amount = amount, icon = icon, itemName = name, hashId = hashId });
        }
    }
    System.Collections.IEnumerator ShowItem()
    {

        while (true)
        {
            if (item.Count > 0)
            {
                // While either of these panels is open, one award is shown per pass after a 0.2 s
                // wait, skipping the battle and mission-tip checks.
                if (MonoSingleton<UIAchievement>.Instance != null || MonoSingleton<Panel_ExChangeReward>.Instance != null)
                {
                    yield return new WaitForSeconds(0.2f);
                    if (item.Count > 0 && pg != null)
                    {
                        ItemAwards ia = item[0];
                        item.RemoveAt(0);
                        pg.Show(ia.amount, ia.icon, ia.itemName);
                    }
                }
                else
                {
                    yield return new WaitForSeconds(0.1f);
                    // Polls every fixed update until no battle is running, no UIMissionTipAnim
                    // exists and pg is loaded. It then shows all queued awards unless an
                    // Importance item interrupts.
                    while (true)
                    {
                        if (!MonoSingleton<BattleMgr>.Instance.battling)
                        {
                            UIMissionTipAnim umi = FindObjectOfType<UIMissionTipAnim>();
                            if (umi == null && !In && pg != null)
                            {
                                In = true;
                                while (item.Count > 0)
                                {
                                    if (flag_showImportant)
                                        break;
                                    if (item.Count == 0)
                                        break;


                                    ItemAwards ia = item[0];
                                    item.RemoveAt(0);
                                    pg.Show(ia.amount, ia.icon, ia.itemName);
                                }
                                In = false;
                                break;
                            }
                        }
                        yield return new WaitForFixedUpdate();
                    }
                }
                yield return null;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    System.Collections.IEnumerator ShowApItem(AwardPanel ap, Item _item)
    {
        while (true)
        {
            if (pg.root.GetComponentsInChildren<AwardsItem>().Length == 0)
            {
                ap.SetInfo(_item,delegate {
                    GameUIControl.Instance.DeletePanel(ap.gameObject);
                    flag_showImportant = false;
                    StartCoroutine(ShowItem());
                });
                break;
            }
            yield return new WaitForSeconds(1);

        }

    }
    System.Collections.IEnumerator Loop()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            if (!isLock && item.Count > 0) 
            {
                while (item.Count > 0)
                {
                    if (flag_showImportant)
                        break;
                    if (item.Count == 0)
                        break;


                    ItemAwards ia = item[0];
                    item.RemoveAt(0);
                    pg.Show(ia.amount, ia.icon, ia.itemName);
                }
            }
        }
    }
}
/// <summary>
/// One queued ordinary award. ShowItem passes its amount, icon and name to Panel_GetAwards.Show.
/// </summary>
public class ItemAwards
{
    public int amount;
    public string itemName;
    public string icon;
    public int hashId;
}
