/*
 * Fills one exchange entry from the MissionAward with the given hash id. The name comes from its
 * title key, the description from the item or, failing that, the Daldedor record with id
 * ma.data[0], and the shown cost from needAmount. The button's click handler compares the held
 * count of item 3101 with NeedAmount, applies the award, removes the cost and asks
 * Panel_ST_Exchange to refresh; a shortfall shows a localized confirmation box. OnDestroy unloads
 * texture group groupId if the texture manager still exists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 时空之门兑换面板单个兑换举例展示
/// </summary>
public class ST_Exchange_Element : MonoBehaviour {

    [SerializeField]
    UISprite sp_Icon;

    [SerializeField]
    UILabel lab_Name;

    [SerializeField]
    UILabel lab_Desc;

    [SerializeField]
    UILabel lab_Amount;
    /// <summary>
    /// 需要消耗的数量
    /// </summary>
    public int NeedAmount
    {
        get;
        private set;
    }

    [SerializeField]
    GameObject btn_Exchange;

    int hashId;
    MissionAward ma;

    int groupId = 2364;

    public void SetInfomation(int hashId, int needAmount)
    {
        ma = MissionManager.Instance.GetAward(hashId);
        this.hashId = hashId;
        // With no award found it returns at once, so NeedAmount, the labels and the click handler
        // keep what an earlier call set.
        if (ma != null)
        {
            lab_Amount.text = needAmount.ToString();
            NeedAmount = needAmount;
        }
        else
        {
            Debug.LogWarning("奖励ID有误，获取不到奖励的信息！");
            return;
        }
        Item item = ItemMgr.Instance.GetItem(ma.data[0]);
		if (item != null) //如果是物品
        {
            lab_Desc.text = "[b]"  + item.GetDesc();            
        }
        else
        {
            DaldedorDataInDB daldedorDataInDB = DaldedorMgr.Instance.GetDaldedorDataInDB(ma.data[0]);
            if( daldedorDataInDB != null)   //如果是精灵
            {
                lab_Desc.text =  daldedorDataInDB.GetDesc();            
            }
        }
        lab_Name.text = "[b]" + Localization.Get(ma.titleKey);
        UIEventListener.Get(btn_Exchange).onClick = (go) =>
        {
            int Fe = DataManager.I.currData.GetItemAmount(3101, false);//获取拥有的免费兑换券
            // Example: holding 5 with NeedAmount 3 passes; ApplyAwards gets this award with count
            // 1, and only if it returns true are 3 removed, leaving 2.
            if (Fe >= NeedAmount)
            {
                if (MissionManager.Instance.ApplyAwards(new List<int>() {this.hashId},new List<int>() {1}) )
                {
                    DataManager.I.currData.UpdateItemAmount(3101, -NeedAmount);//减兑换券
                    Panel_ST_Exchange.Instance.ChangeShowAmount();
                }
                else
                {
                    Debug.LogWarning("時空之門兌換獎勵失敗，產生未知原因");
                }
               
               
            }
            else
            {
				UIConfirmationBox.Instance.Show(Localization.Get("k8371"));
            }
        };
    }
  
   
    public void SetTexture(string iconName)
    {
		sp_Icon.spriteName = iconName;
	}
    /// <summary>
    /// 改变显示图片
    /// </summary>
    /// <param name="isShow">true为换上亮图，false为换成灰色的图片</param>
    public void SetColor(bool isShow)
    {
        // Disabling the collider is what stops clicks; the sprite swap only changes the look.
        btn_Exchange.GetComponent<BoxCollider>().enabled = isShow;
        if(isShow)
        {
            btn_Exchange.GetComponent<UISprite>().spriteName = "exchange (4)";
        }
        else
        {
            btn_Exchange.GetComponent<UISprite>().spriteName = "exchange (9)";
        }
    }
    void OnDestroy()
    {
        if (ResourceMgr<Texture, TextureMgr>.Instance != null)
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(groupId);
    }
}
