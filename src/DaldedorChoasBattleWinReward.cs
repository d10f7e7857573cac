/*
 * Shows one reward row: loads the award's icon into the texture group shared with the result
 * panel, then writes either preformatted experience text or the award name, amount and a localized
 * suffix.
 */
using UnityEngine;

public class DaldedorChoasBattleWinReward : MonoBehaviour
{
    [SerializeField]
    private UITexture icon;
    [SerializeField]
    private UILabel des;

    void Start()
    {

    }

    public void SetRewardInfo(int rewardid, string exp, int num)
    {
        string texname = MonoSingleton<MissionManager>.Instance.GetAward(rewardid).icon;
        string name = Localization.Get(MonoSingleton<MissionManager>.Instance.GetAward(rewardid).titleKey);
        TextureMgr resTex = ResourceMgr<Texture, TextureMgr>.Instance;
            resTex.LoadUncompressed(texname, Panel_DaldedorChoasBattleResult.rewardgroup, (tex) =>
            {
                icon.mainTexture = tex;
            });
        // Id 4002 is the experience award; its text arrives already formatted in exp and num is
        // ignored. Other ids show name followed by num.
        if (rewardid == 4002)
        {
            des.text = exp;
        }
        else
        {
            des.text = name + num.ToString() + Localization.Get("k5211");
        }
    }

    void OnDestroy()
    {
        icon.mainTexture = null;
        ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(Panel_DaldedorChoasBattleResult.rewardgroup);
    }
}
