/*
 * Builds the creature handbook grid from the save's creature map and shows one entry's detail on a
 * click. Init copies the map and sorts it by hashId so that node i shows entries[i]. It grows the
 * node pool to fit but never shrinks it, and hides the surplus nodes. ClickNode finds a node's
 * position in the pool to read back its entry, so nodes and entries must stay index-aligned. The
 * back button loads the elves menu and deletes this panel once that menu is ready.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creature handbook: one node per entry of the save's creature map, unknown while locked, grey while only met,
/// coloured once owned; a shown entry opens its detail (HBMsgNode, name, description).
/// </summary>
public class Panel_Handbook : MonoBehaviour
{
    [SerializeField] private GameObject nodeParent;
    [SerializeField] private GameObject nodePrefab;
    [SerializeField] private UILabel labOwned;
    [SerializeField] private UILabel labMet;
    [SerializeField] private GameObject msgRoot;
    [SerializeField] private HBMsgNode msgNode;
    [SerializeField] private UILabel msgName;
    [SerializeField] private UILabel msgDesc;
    [SerializeField] private GameObject btnBack;
    [SerializeField] private GameObject btnMsgClose;

    private List<HandbookNode> nodes = new List<HandbookNode>();
    private List<DaldedorOpen> entries = new List<DaldedorOpen>();

    public void Init()
    {
        GameData gd = DataManager.I.currData;
        labOwned.text = gd.GetDaldedorOpenInFlagOwned().ToString();
        labMet.text = gd.GetDaldedorOpenInFlagUnLocked().ToString();
        // Sorting a copy leaves the order of the save's own map untouched.
        entries = new List<DaldedorOpen>(gd.daldedorMap);
        entries.Sort((a, b) => a.hashId.CompareTo(b.hashId));
        // Nodes are only ever added, so a later Init reuses the existing ones. Every node shares
        // the single ClickNode handler.
        while (nodes.Count < entries.Count)
        {
            HandbookNode node = NGUITools.AddChild(nodeParent, nodePrefab).GetComponent<HandbookNode>();
            node.gameObject.SetActive(true);
            UIEventListener.Get(node.gameObject).onClick = ClickNode;
            nodes.Add(node);
        }
        for (int i = 0; i < nodes.Count; i++)
        {
            if (i >= entries.Count)
            {
                nodes[i].HideAll();
                continue;
            }
            DaldedorDataInDB db = DaldedorMgr.Instance.GetDaldedorDataInDB(entries[i].hashId);
            // A locked entry shows only the unknown icon. Any other flag shows the icon and name,
            // coloured only when the flag is Owned.
            if (entries[i].flag == DaldedorOpen.Lock)
            {
                nodes[i].ShowUnknownIcon();
            }
            else
            {
                nodes[i].ShowElvesIcon(db.icon, db.GetName(), entries[i].flag == DaldedorOpen.Owned);
            }
        }
        msgRoot.SetActive(false);
    }

    private void ClickNode(GameObject go)
    {
        int index = nodes.IndexOf(go.GetComponent<HandbookNode>());
        // A hidden surplus node, or an object not in the pool, has no entry and is ignored.
        if (index < 0 || index >= entries.Count)
        {
            return;
        }
        DaldedorDataInDB db = DaldedorMgr.Instance.GetDaldedorDataInDB(entries[index].hashId);
        if (entries[index].flag == DaldedorOpen.Lock)
        {
            msgNode.ShowUnknownIcon();
            msgName.text = "???";
            msgDesc.text = string.Empty;
        }
        else
        {
            msgNode.Show(db.icon, entries[index].flag == DaldedorOpen.Owned);
            msgName.text = db.GetName();
            msgDesc.text = db.GetDesc();
        }
        msgRoot.SetActive(true);
    }

    private void ClickBtnBack(GameObject go)
    {
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.pnl_elves, ui =>
        {
            // The menu opens and this panel is deleted only inside the load callback, so the
            // handbook stays up until the elves panel exists.
            UISingleton<UIDaldedorMenu>.Instance.OpenMenu();
            GameUIControl.Instance.DeletePanel(gameObject);
        });
    }

    private void Awake()
    {
        UIEventListener.Get(btnBack).onClick = ClickBtnBack;
        UIEventListener.Get(btnMsgClose).onClick = go => msgRoot.SetActive(false);
    }
}
