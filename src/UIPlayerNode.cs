/*
 * One player row in the LAN lobby. UpdatePanel stores the NetworkPlayer id and chooses which
 * buttons appear, and each button forwards this node, or a ready request, to UILanSystem. The
 * ready button starts the battle on the server and reports readiness on a client.
 */
using UnityEngine;

public class UIPlayerNode : MonoBehaviour
{
    [SerializeField] private UITexture texIcon;
    [SerializeField] private GameObject btnLookUp;
    [SerializeField] private GameObject btnLookUpSelf;
    [SerializeField] private GameObject btnReady;
    [SerializeField] private UILabel    labReady;
    [SerializeField] private GameObject btnSendGift;
    [SerializeField] private GameObject readyingTips;
    [SerializeField] private UILabel    labName;
    [SerializeField] private UILabel    labNum;

    public NetworkPlayer id { get; private set; }

    void Awake()
    {
        UIEventListener.Get(btnLookUp).onClick     = ClickBtnLookUp;
        // Both look-up buttons share one handler.
        UIEventListener.Get(btnLookUpSelf).onClick = ClickBtnLookUp;
        UIEventListener.Get(btnReady).onClick      = ClickBtnReady;
        UIEventListener.Get(btnSendGift).onClick   = ClickBtnSendGift;
    }

    void OnDestroy()
    {
        texIcon.mainTexture = null;
    }

    public void UpdatePanel(NetworkPlayer id, Texture icon, string name, int num, bool readying)
    {
        this.id           = id;
        texIcon.mainTexture = icon;
        labName.text        = name;
		labNum.text         = string.Format(Localization.Get("k8335"), num);
		// The key for the ready label depends on whether this side is the server.
		labReady.text       = Localization.Get(Network.isServer ? "k8336" : "k8337");
        // The local player's row shows its own look-up button and the ready button, and never the
        // gift button or the readying tip.
        if (Network.player == this.id)
        {
            btnLookUpSelf.SetActive(true);
            btnSendGift.SetActive(false);
            readyingTips.SetActive(false);
            btnReady.SetActive(true);
        }
        else
        {
            btnLookUpSelf.SetActive(false);
            // For other players, the gift button is offered only while they are not readying;
            // otherwise the readying tip shows.
            btnSendGift.SetActive(!readying);
            readyingTips.SetActive(readying);
            btnReady.SetActive(false);
        }
    }

    void ClickBtnReady(GameObject go)
    {
        if (Network.isServer)
        {
            UISingleton<UILanSystem>.Instance.StartBattle();
        }
        else
        {
            UISingleton<UILanSystem>.Instance.ReadyForBattle();
        }
    }

    void ClickBtnLookUp(GameObject go)
    {
        UISingleton<UILanSystem>.Instance.LookUpPlayer(this);
    }

    void ClickBtnSendGift(GameObject go)
    {
        UISingleton<UILanSystem>.Instance.OpenSendGiftPanel(this);
    }
}
