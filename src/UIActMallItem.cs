/*
 * One purchasable entry in the activity mall. SetInfo stores the amount, price, award id, pay type
 * and id, resolves the award through MissionManager to fill the name, icon and description, and
 * wires the buy button. A click checks the balance for the pay type, grants the goods, and only
 * after granting calls Pay to deduct the price. ResetParticle separately chooses which attached
 * effect to replay based on the price.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class UIActMallItem : MonoBehaviour {

    [SerializeField]
    UILabel lab_Name;
    [SerializeField]
    UISprite sp_icon;
    [SerializeField]
    UILabel lab_desc;
    [SerializeField]
    GameObject btn_Buy;
    [SerializeField]
    UISprite sp_type;
    [SerializeField]
    UILabel lab_price;
    /// <summary>
    /// Award resolved from AwardId in SetInfo; when it is null, the name, icon and description are
    /// left unchanged.
    /// </summary>
    MissionAward ma;
    Act_Mall.ActMall_PayType type;
    /// <summary>
    /// Assigned only when the award's first data entry is not an item but matches a Daldedor
    /// record; a non-null value makes a click grant a random Daldedor instead of applying the
    /// award.
    /// </summary>
    DaldedorDataInDB db;

    public string awardId=string.Empty;

    public int Amount { get; private set; }

    public double Price { get; private set; }

    public int AwardId { get; private set; }

    public int Id { get; private set; }
    [SerializeField]
    List<ParticleSystem> ps;

	

	// Use this for initialization
	public void SetInfo (int amount,string desc, double price,int awardId,Act_Mall.ActMall_PayType t,int id) {
        Amount = amount;
        Price = price;
        AwardId = awardId;
        type = t;
        Id = id;
        ma = MissionManager.Instance.GetAward(AwardId);
	    if (ma != null)
	    {
	        lab_Name.text = "[b]" + Localization.Get(ma.titleKey);
	        // The first entry of the award data decides the icon: an item icon if it is a known
	        // item, otherwise a Daldedor icon.
	        Item item = MonoSingleton<ItemMgr>.Instance.GetItem(ma.data[0]);
	        if (item != null)
	        {
	            sp_icon.spriteName = item.database.icon;
            }
	        else
	        {
	            db = DaldedorMgr.Instance.GetDaldedorDataInDB(ma.data[0]);
	            if (db != null)
	                sp_icon.spriteName = db.icon;
            }
	        lab_desc.text = desc;
	    }
	    else
	    {
            Debug.LogError("奖励获取失败：" + AwardId);
	    }

	    if (type == Act_Mall.ActMall_PayType.Gold)
	    {
            sp_type.spriteName = "icon_Resource_jinbi";
	    }
	    else if(type == Act_Mall.ActMall_PayType.Diamond)
	    {
            sp_type.spriteName = "g_5";
        }

        lab_price.text = "[b]" + Price;
        UIEventListener.Get(btn_Buy).onClick = go =>
	        {
                //支付
	            if (type == Act_Mall.ActMall_PayType.Gold)
	            {
	                // Each branch compares the balance for its pay type with Price and stops with
	                // a localized tip before anything is granted; a pay type without a branch
	                // skips the check.
	                if (DataManager.I.currData.GetGold() < Price)
	                {
	                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4005"));
	                    Debug.LogWarning("金币不足！");
	                    return;
	                }
	            }
	            else if (type == Act_Mall.ActMall_PayType.Diamond)
	            {
	                if (DataManager.I.currData.GetDiamond() < Price)
	                {
	                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4006"));
                        Debug.LogWarning("钻石不足！");
	                    return;
	                }
	            }
	            else if (type == Act_Mall.ActMall_PayType.Game_Exchang_ticket)
	            {
	                if (DataManager.I.currData.GetGameCenterTicket() < price)
	                {
	                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4007"));
                        Debug.LogWarning("游戏券不足");
	                    return;
	                }
	            }
	            else if (type == Act_Mall.ActMall_PayType.ST_fragment)
	            {
	                if (DataManager.I.currData.GetItemAmount(Panel_ST_Exchange.ST_Item) < Price)
                    {
	                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4008"));
                        Debug.LogWarning("时空之尘不足");

                        return;
	                }
	            }

	            //给物品
	            if (db != null)
	            {
	                var pd = db.RandomDaldedor(1);
	                if (pd != null)
	                {
	                    // The captured-tip panel is loaded only after a successful capture, and
	                    // Pay runs inside its load callback, so the price is taken after the panel
	                    // is placed under the mall's item root.
	                    if (DataManager.I.currData.CaptureDaldedor(pd))
	                    {
                            GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetCeleMonsterData,
	                            obj => {
	                                obj.SetActive(false);
	                                obj.transform.parent = Panel_ActMall.Instance.itemRoot.gameObject.transform;
	                                obj.transform.localPosition = new Vector3(0,0,0);
	                                obj.SetActive(true);
	                                obj.GetComponent<UICapturedTip>().Open(CapturedTitle.GetANewPkm, pd);
	                                Pay();
	                            });
	                    }
	                }
	                else
	                {
	                    Debug.LogError("获得精灵失败" + ma.hashId);
	                }
	            }
	            else
	            {
	                // The award is applied as a one-element batch pairing AwardId with Amount,
	                // e.g. award 12 with amount 3 becomes ins [12] and amounts [3]; Pay runs only
	                // when ApplyAwards reports success.
	                List<int> ins = new List<int> {AwardId};
	                List<int> amounts = new List<int> {Amount};
	                if (MissionManager.Instance.ApplyAwards(ins, amounts))
	                {
	                    Pay();
	                }
	                else
	                {
	                    Debug.LogWarning("购买异常:"+AwardId);
	                }
	            }
	            
            };
	}

    /// <summary>
    /// 重新播放粒子特效
    /// </summary>
    public void ResetParticle()
    {
        if(ps.Count == 1)
        {
            // GetComponentInParent checks the object itself first, so ResetShader receives the
            // particle system's own transform.
            UnifiedChange.ResetShader(ps[0].gameObject.GetComponentInParent<Transform>());
        }
        else if(ps.Count == 0)
        {
            Debug.Log("活動商城特效為空");
        }
        else
        {
            double p = this.Price;
            // With two or more effects the price picks one of the first two: 30 or less replays
            // ps[0] and hides ps[1], e.g. price 30 uses ps[0] and 30.5 uses ps[1]; entries past
            // index 1 are left untouched.
            if (p <= 30)
            {
                UnifiedChange.ResetShader(ps[0].gameObject.GetComponentInParent<Transform>());
                ps[1].gameObject.SetActive(false);
            }
            else
            {
                UnifiedChange.ResetShader(ps[1].gameObject.GetComponentInParent<Transform>());
                ps[0].gameObject.SetActive(false);
            }
        }
       
    }

    /// <summary>
    /// Deducts Price from the balance for the pay type by passing its negation; the int cast
    /// truncates toward zero, so a price of 29.9 takes 29.
    /// </summary>
    void Pay()
    {
        if (type == Act_Mall.ActMall_PayType.Gold)
        {
            DataManager.I.currData.ChangeGold((int)-Price);
        }
        else if (type == Act_Mall.ActMall_PayType.Diamond)
        {
            DataManager.I.currData.ChangeDiamond((int)-Price);
        }
        else if (type == Act_Mall.ActMall_PayType.Game_Exchang_ticket)
        {
            DataManager.I.currData.ChangeGCTicket((int)-Price);   
        }
        else if (type == Act_Mall.ActMall_PayType.ST_fragment)
        {
            DataManager.I.currData.UpdateItemAmount(Panel_ST_Exchange.ST_Item,(int)-Price);
        }
    }
}
