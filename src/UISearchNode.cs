/*
 * One room found by the LAN search. A full room shows fullTips instead of the join button, and
 * joining passes this node to UILanSystem.TryToJoinRoom.
 */
using UnityEngine;

public class UISearchNode : MonoBehaviour
{
    [SerializeField] private GameObject btnJoin;
    [SerializeField] private UITexture  texIcon;
    [SerializeField] private UILabel    labTitle;
    [SerializeField] private GameObject fullTips;

    void Awake()
    {
        UIEventListener.Get(btnJoin).onClick = ClickBtnJoin;
    }

    void OnDestroy()
    {
        texIcon.mainTexture = null;
    }

    public void UpdatePanel(Texture icon, string title, bool full)
    {
        texIcon.mainTexture = icon;
        labTitle.text       = title;
        fullTips.SetActive(full);
        btnJoin.SetActive(!full);
    }

    void ClickBtnJoin(GameObject go)
    {
        UISingleton<UILanSystem>.Instance.TryToJoinRoom(this);
    }
}
