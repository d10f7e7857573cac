/*
 * Serializable shop entry holding group, price data and payment currency. Its hashId selects the
 * matching Item through ItemMgr.
 */
using UnityEngine;
using System;


[Serializable]
public class Mall
{
	public enum GroupDType{
		none,
		GiftPackage,	//礼包
		Boutique,		//精品
		CheapGoods,		//特价物品
		DiamondRecharge,//钻石充值
	}
	public enum TypeForBuy{
		Gold = 4001,
		Diamond = 4003,
		RMB = 0,
		None = -1,
	}
	public int hashId;
	public int id;
	public GroupDType group;
	public int amount;
	public int price_Android_HK;
	public int payAmount;
	public TypeForBuy buyType = TypeForBuy.Diamond;

	public Item GetDataBase()
	{
		return ItemMgr.Instance.GetItem(hashId);
	}
}
