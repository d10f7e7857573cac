/*
 * Builds an in-memory catalogue of item objects keyed by integer id and serves lookups to the rest
 * of the game. Init has to run before any lookup: it creates each item, sets its tuning fields,
 * and hands it to AddItem. AddItem attaches the matching database record from dataMgr and stores
 * the item only when that record exists and the id is still free. The two temper packages read
 * earlier cards back out of the dictionary, so the cards must be registered before the packages in
 * Init. GetItem, GetItems and GetItemIconAssetNames only read the dictionary, and
 * ApplyUsingInBattle forwards a battle use to the item it finds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemMgr : MonoSingleton<ItemMgr>
{
	[SerializeField]
	private ItemDataMgr dataMgr;
	/// <summary>
	/// Maps item id to its single configured instance. Only AddItem writes to it, and each id is
	/// stored at most once.
	/// </summary>
	private Dictionary<int, Item> dic = new Dictionary<int, Item>();
	/// <summary>
	/// Keep these id lists matched to Init, where HP medicine is 3005–3008, PP medicine is
	/// 3009–3011 and status cures are 3012–3017. Renumbering an item there without editing these
	/// lists leaves them out of step.
	/// </summary>
	public static List<int> AddHpItem = new List<int>() { 3005, 3006, 3007, 3008 };
	public static List<int> AddPPItem = new List<int>() { 3009, 3010, 3011 };
	public static List<int> removeAbnormalItem = new List<int>() { 3012, 3013, 3014, 3015, 3016, 3017 };

	/// <summary>
	/// Every registration must come before the lookups that other code makes. The package entries
	/// further down also depend on the temper cards above them already being in the dictionary.
	/// </summary>
	public void Init()
	{
		// Each id gets a fresh instance because AddItem stores the reference itself. Reusing one
		// object for several ids would make them share type, hpUp and the other fields.
		DaldedorBall daldedorBall = new DaldedorBall();
		daldedorBall.type = DaldedorBall.Enums.Normal;
		this.AddItem(3001, daldedorBall);//精靈球
		daldedorBall = new DaldedorBall();
		daldedorBall.type = DaldedorBall.Enums.Good;
		this.AddItem(3002, daldedorBall);//佳譜球
		daldedorBall = new DaldedorBall();
		daldedorBall.type = DaldedorBall.Enums.High;
		this.AddItem(3003, daldedorBall);//高級球
		daldedorBall = new DaldedorBall();
		daldedorBall.type = DaldedorBall.Enums.Diamond;
		this.AddItem(3004, daldedorBall);//鑽石球
		HPMedicine hPMedicine = new HPMedicine();
		hPMedicine.hpUp = 50;
		this.AddItem(3005, hPMedicine);//傷藥
		hPMedicine = new HPMedicine();
		hPMedicine.hpUp = 100;
		this.AddItem(3006, hPMedicine);//好傷藥
		hPMedicine = new HPMedicine();
		hPMedicine.hpUp = 200;
		this.AddItem(3007, hPMedicine);//藍藥
		hPMedicine = new HPMedicine();
		hPMedicine.hpUp = 300;
		this.AddItem(3008, hPMedicine);//黃藥
		PPMedicine pPMedicine = new PPMedicine();
		pPMedicine.ppUp = 5;
		this.AddItem(3009, pPMedicine);//PP回復掉
		pPMedicine = new PPMedicine();
		pPMedicine.ppUp = 10;
		this.AddItem(3010, pPMedicine);//PP補充剂
		pPMedicine = new PPMedicine();
		pPMedicine.ppUp = 20;
		this.AddItem(3011, pPMedicine);//PP恢復藥
		RemoveAbnormal removeAbnormal = new RemoveAbnormal();
		removeAbnormal.toRemove = AbnormalState.Sleep;
		this.AddItem(3012, removeAbnormal);//催醒鼓
		removeAbnormal = new RemoveAbnormal();
		removeAbnormal.toRemove = AbnormalState.Poisoning;
		this.AddItem(3013, removeAbnormal);//解毒藥
		removeAbnormal = new RemoveAbnormal();
		removeAbnormal.toRemove = AbnormalState.Palsy;
		this.AddItem(3014, removeAbnormal);//麻痺治療藥
		removeAbnormal = new RemoveAbnormal();
		removeAbnormal.toRemove = AbnormalState.Burn;
		this.AddItem(3015, removeAbnormal);//燒傷治療藥
		removeAbnormal = new RemoveAbnormal();
		removeAbnormal.toRemove = AbnormalState.None;
		this.AddItem(3016, removeAbnormal);//萬靈藥
		removeAbnormal = new RemoveAbnormal();
		removeAbnormal.toRemove = AbnormalState.All;
		this.AddItem(3017, removeAbnormal);//解毒治療劑
		this.AddItem(3018, new AbilityFruit());//個體增強劑
		TemperCard temperCard = new TemperCard();
		// Casts the integers 0 through 24 to temper values, so card 3019 chooses among 25 entries.
		// The cards after it carry four entries or one.
		for (int i = 0; i < 25; i++)
		{
			temperCard.toTemper.Add((DaldedorTemper.Enums)i);
		}
		this.AddItem(3019, temperCard);// 自由性格卡
		temperCard = new TemperCard();
		temperCard.toTemper.AddRange(new DaldedorTemper.Enums[]
		{
			DaldedorTemper.Enums.LONELY,
			DaldedorTemper.Enums.BRAVE,
			DaldedorTemper.Enums.ADAMANT,
			DaldedorTemper.Enums.NAUGHTY
		});
		this.AddItem(3020, temperCard);// 攻擊性格卡
		temperCard = new TemperCard();
		temperCard.toTemper.AddRange(new DaldedorTemper.Enums[]
		{
			DaldedorTemper.Enums.BOLD,
			DaldedorTemper.Enums.IMPISH,
			DaldedorTemper.Enums.LAX,
			DaldedorTemper.Enums.RELAXED
		});
		this.AddItem(3021, temperCard);//防御性格卡
		temperCard = new TemperCard();
		temperCard.toTemper.AddRange(new DaldedorTemper.Enums[]
		{
			DaldedorTemper.Enums.MODEST,
			DaldedorTemper.Enums.QUIET,
			DaldedorTemper.Enums.RASH,
			DaldedorTemper.Enums.MILD
		});
		this.AddItem(3022, temperCard);// 特攻性格卡
		temperCard = new TemperCard();
		temperCard.toTemper.AddRange(new DaldedorTemper.Enums[]
		{
			DaldedorTemper.Enums.CALM,
			DaldedorTemper.Enums.GENTIE,
			DaldedorTemper.Enums.SASSY,
			DaldedorTemper.Enums.CAREFUL
		});
		this.AddItem(3023, temperCard);// 特防性格卡
		temperCard = new TemperCard();
		temperCard.toTemper.AddRange(new DaldedorTemper.Enums[]
		{
			DaldedorTemper.Enums.HASTY,
			DaldedorTemper.Enums.TIMID,
			DaldedorTemper.Enums.JOLLY,
			DaldedorTemper.Enums.NAIVE
		});
		this.AddItem(3024, temperCard);// 速度性格卡
		temperCard = new TemperCard();
		// A single-entry card makes UseTemperCard assign that temper directly, with no random
		// draw.
		temperCard.toTemper.Add(DaldedorTemper.Enums.ADAMANT);
		this.AddItem(3025, temperCard);//固定攻擊性格
		temperCard = new TemperCard();
		temperCard.toTemper.Add(DaldedorTemper.Enums.JOLLY);
		this.AddItem(3026, temperCard);//固定速度性格
		temperCard = new TemperCard();
		temperCard.toTemper.Add(DaldedorTemper.Enums.MODEST);
		this.AddItem(3027, temperCard);//固定特攻性格
		temperCard = new TemperCard();
		temperCard.toTemper.Add(DaldedorTemper.Enums.TIMID);
		this.AddItem(3028, temperCard);//固定速度性格
		this.AddItem(3029, new Emblem());//火山徽章
		this.AddItem(3030, new Emblem());//海洋徽章
		this.AddItem(3031, new Emblem());//雪山徽章
		this.AddItem(3032, new Emblem());//天空徽章
		this.AddItem(3033, new LearnMachine());//技能學習機
		this.AddItem(3034, new ExpMachine());//經驗學習機
		this.AddItem(3035, new GoldMachine());//金錢學習機
		this.AddItem(3036, new StruggleMachine());//努力學習機
		this.AddItem(3037, new RunningShoes());//跑鞋
		this.AddItem(3038, new Bicycle());//自行車
		GoldPackage goldPackage = new GoldPackage();
		goldPackage.getGoldCount = 10000;
		this.AddItem(3039, goldPackage);//金錢大禮包1
		goldPackage = new GoldPackage();
		goldPackage.getGoldCount = 50000;
		this.AddItem(3040, goldPackage);//金錢大禮包2
		ExpPackage expPackage = new ExpPackage();
		expPackage.getExpCount = 100000;
		this.AddItem(3041, expPackage);//經驗大禮包1
		expPackage = new ExpPackage();
		expPackage.getExpCount = 200000;
		this.AddItem(3042, expPackage);//經驗大禮包2
		expPackage = new ExpPackage();
		expPackage.getExpCount = 500000;
		this.AddItem(3043, expPackage);//經驗大禮包3
		SpecialTemperPackage specialTemperPackage = new SpecialTemperPackage();
		// The dictionary indexer throws if 3020–3023 were skipped, for example because their
		// database record was missing. The warning is logged and the package is still registered,
		// holding only the cards added before the failure. An `as` cast on a non-card entry would
		// add null instead of throwing.
		try
		{
			specialTemperPackage.temperList.Add(this.dic[3020] as TemperCard);
			specialTemperPackage.temperList.Add(this.dic[3021] as TemperCard);
			specialTemperPackage.temperList.Add(this.dic[3022] as TemperCard);
			specialTemperPackage.temperList.Add(this.dic[3023] as TemperCard);
		}
		catch (Exception ex)
		{
			Debug.LogWarning(ex.Message);
		}
		this.AddItem(3044, specialTemperPackage);//特殊性格禮包
		ExclusiveTemperPackage exclusiveTemperPackage = new ExclusiveTemperPackage();
		// Same guard for 3025–3028. A missing card stops the remaining adds, and the package keeps
		// a shorter list.
		try
		{
			exclusiveTemperPackage.temperList.Add(this.dic[3025] as TemperCard);
			exclusiveTemperPackage.temperList.Add(this.dic[3026] as TemperCard);
			exclusiveTemperPackage.temperList.Add(this.dic[3027] as TemperCard);
			exclusiveTemperPackage.temperList.Add(this.dic[3028] as TemperCard);
		}
		catch (Exception ex2)
		{
			Debug.LogWarning(ex2.Message);
		}
		this.AddItem(3045, exclusiveTemperPackage);//個性性格禮包
		this.AddItem(3046, new StoneBreaker());//碎岩道具
		this.AddItem(3047, new CarpenterSaw());//鋸子
		this.AddItem(3048, new Submersible());//潛水服
		this.AddItem(3049, new Aircraft());//飛行器
		this.AddItem(3050, new Extinguisher());//滅火器
		FishingPole fishingPole = new FishingPole();
		fishingPole.type = FishingPole.Enums.Shabby;
		// All three rods share odds 1f and differ only in type.
		fishingPole.odds = 1f;
		this.AddItem(3051, fishingPole);//普通鱼竿
		fishingPole = new FishingPole();
		fishingPole.type = FishingPole.Enums.Nice;
		fishingPole.odds = 1f;
		this.AddItem(3052, fishingPole);//优质鱼竿
		fishingPole = new FishingPole();
		fishingPole.type = FishingPole.Enums.Best;
		fishingPole.odds = 1f;
		this.AddItem(3053, fishingPole);//劲钓鱼竿
		HPFruit hpFruit = new HPFruit();
		// Each stat fruit passes its value of 6 to AddStruggling for one stat. The fruit classes
		// report the change that was actually applied, not this number.
		hpFruit.health = 6;
		this.AddItem(3054, hpFruit);//生命之果
		ATKFruit atkFruit = new ATKFruit();
		atkFruit.attack = 6;
		this.AddItem(3055, atkFruit);//力量之果
		DEFFruit defFruit = new DEFFruit();
		defFruit.defence = 6;
		this.AddItem(3056, defFruit);//防御之果
		SATKFruit satkFruit = new SATKFruit();
		satkFruit.specificAttack = 6;
		this.AddItem(3057, satkFruit);//特攻之果
		SDEFFruit sdefFruit = new SDEFFruit();
		sdefFruit.specificDefence = 6;
		this.AddItem(3058, sdefFruit);//特防之果
		SPEFruit spefFruit = new SPEFruit();
		spefFruit.speed = 6;
		this.AddItem(3059, spefFruit);//速度之果
		GoldFruit goldFruit = new GoldFruit();
		goldFruit.goldUp = 50000;
		this.AddItem(3060, goldFruit);//金币宝箱
		DiamonFruit diamonFruit = new DiamonFruit();
		diamonFruit.diamondUp = 15;
		this.AddItem(3061, diamonFruit);//砖石宝箱
		this.AddItem(3062, new TimeHourglass());//时间沙漏
		this.AddItem(3063, new MagicGloves());//魔术手套
		TaskItem taskItem = new TaskItem();
		taskItem.tType = TaskItem.TType.Goods;
		this.AddItem(3064, taskItem);//多蜜的货物
		taskItem = new TaskItem();
		taskItem.tType = TaskItem.TType.CastIron;
		this.AddItem(3065, taskItem);//铸铁
		taskItem = new TaskItem();
		taskItem.tType = TaskItem.TType.NotePage;
		this.AddItem(3066, taskItem);//笔记纸页
		taskItem = new TaskItem();
		taskItem.tType = TaskItem.TType.ModelWeiget;
		this.AddItem(3067, taskItem);//模型配件
		taskItem = new TaskItem();
		taskItem.tType = TaskItem.TType.Earrings;
		this.AddItem(3068, taskItem);//金耳环
		taskItem = new TaskItem();
		taskItem.tType = TaskItem.TType.Shoe;
		this.AddItem(3069, taskItem);//芭蕾鞋
		Insecticide insecticide = new Insecticide();
		insecticide.tType = Insecticide.TType.Normal;
		this.AddItem(3070, insecticide);//普通杀虫剂
		insecticide = new Insecticide();
		insecticide.tType = Insecticide.TType.Good;
		this.AddItem(3071, insecticide);//优质杀虫剂
		insecticide = new Insecticide();
		insecticide.tType = Insecticide.TType.Best;
		this.AddItem(3072, insecticide);//最佳杀虫剂
		this.AddItem(3073, new MagicBox());//魔法盒
		Diamond_DaldedordGift diamond_DaldedordGift = new Diamond_DaldedordGift();
		// The gift holds a list of Daldedor ids alongside its Diamond value.
		diamond_DaldedordGift.daldedorId.AddRange(new int[] { 10070, 10071, 10072, 10073, 10089, 10108 });
		diamond_DaldedordGift.Diamond = 4268;
		this.AddItem(3074, diamond_DaldedordGift);//精靈禮包
		Diamond_GoldGift diamond_GoldGift = new Diamond_GoldGift();
		diamond_GoldGift.Gold = 100000;
		diamond_GoldGift.Diamond = 2538;
		this.AddItem(3075, diamond_GoldGift);//戰鬥準備物資
		Diamond_ExpGift diamond_ExpGift = new Diamond_ExpGift();
		diamond_ExpGift.Diamond = 1638;
		diamond_ExpGift.Exp = 500000;
		this.AddItem(3076, diamond_ExpGift);//訓練成長物資
		Diamond_PropGift diamond_PropGift = new Diamond_PropGift();
		diamond_PropGift.Diamond = 878;
		diamond_PropGift.addItem = new Diamond_PropGift.AddItem();
		diamond_PropGift.addItem.amount = 3;
		// hashId 3004 refers to the Diamond-tier ball registered at the top of Init, so the gift
		// points at an existing catalogue id.
		diamond_PropGift.addItem.hashId = 3004;
		this.AddItem(3077, diamond_PropGift);//鑽石球補充包
		// The three purchase entries are alike except for their Diamond values of 68, 138 and 348.
		Diamond_Buy diamond_Buy = new Diamond_Buy();
		diamond_Buy.Diamond = 68;
		this.AddItem(3078, diamond_Buy);
		diamond_Buy = new Diamond_Buy();
		diamond_Buy.Diamond = 138;
		this.AddItem(3079, diamond_Buy);
		diamond_Buy = new Diamond_Buy();
		diamond_Buy.Diamond = 348;
		this.AddItem(3080, diamond_Buy);
		this.AddItem(3081, new LeaveCave());//離開洞窟道具
		EffectStone effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.HP20;
		this.AddItem(3082, effectStone);//生命進化石
		effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.HP50;
		this.AddItem(3083, effectStone);//生命促進石
		effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.ATK20;
		this.AddItem(3084, effectStone);//力量進化石
		effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.ATK50;
		this.AddItem(3085, effectStone);//力量促進石
		effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.DEF20;
		this.AddItem(3086, effectStone);//防禦進化石
		effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.DEF50;
		this.AddItem(3087, effectStone);//防禦促進石
		effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.SATK20;
		this.AddItem(3088, effectStone);//特攻進化石
		effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.SATK50;
		this.AddItem(3089, effectStone);//特攻促進石
		effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.SDEF20;
		this.AddItem(3090, effectStone);//特防進化石
		effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.SDEF50;
		this.AddItem(3091, effectStone);//特防促進石
		effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.SPE20;
		this.AddItem(3092, effectStone);//速度進化石
		effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.SPE50;
		this.AddItem(3093, effectStone);//速度促進石
		effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.ALL15;
		this.AddItem(3094, effectStone);//純強化石
		effectStone = new EffectStone();
		effectStone.tType = EffectStone.TType.ALL30;
		this.AddItem(3095, effectStone);//進化石
		taskItem = new TaskItem();
		taskItem.tType = TaskItem.TType.Card;
		this.AddItem(3096, taskItem);//賽季卡
		taskItem = new TaskItem();
		taskItem.tType = TaskItem.TType.Rose;
		this.AddItem(3097, taskItem);//致命薔薇
		taskItem = new TaskItem();
		taskItem.tType = TaskItem.TType.Widget;
		this.AddItem(3098, taskItem);//神秘配件
		this.AddItem(3099, new ElasticPlate());//彈簧響板
		this.AddItem(3100, new Emblem());//石之徽章
		this.AddItem(3101, new SpaceDebris());//空間碎片
		this.AddItem(3102, new Emblem());//骯髒的徽章
		this.AddItem(3103, new Emblem());//沉靜的徽章
		this.AddItem(3104, new ConversionFruit());//性格轉化果
	}
	/// <summary>
	/// An id with no database record, or one already taken, is logged and dropped without throwing.
	/// On duplicates the first registration wins, and database is set only on the item that gets
	/// stored.
	/// </summary>
	private void AddItem(int itemId, Item item)
	{
		ItemDataInDB data = this.dataMgr.GetData(itemId);
		if (data == null)
		{
			Debug.LogWarning("[Error] 創建物品失敗, itemId = " + itemId);
			return;
		}
		if (this.dic.ContainsKey(itemId))
		{
			Debug.LogWarning("[Error] 重複創建物品, itemId = " + itemId);
			return;
		}
		item.database = data;
		this.dic.Add(itemId, item);
	}
	/// <summary>
	/// Returns null for any unknown id, including ids that AddItem rejected.
	/// </summary>
	public Item GetItem(int itemId)
	{
		if (this.dic.ContainsKey(itemId))
		{
			return this.dic[itemId];
		}
		return null;
	}
	/// <summary>
	/// Casts with `as`, so an id that holds a different item type returns null, just like an
	/// unknown id.
	/// </summary>
	public Item GetItem<T>(int itemId) where T : Item
	{
		return this.GetItem(itemId) as T;
	}
	/// <summary>
	/// Scans every entry and keeps those whose runtime type is T or derives from it. For example,
	/// GetItems&lt;TemperCard&gt;() collects cards 3019–3028, in the dictionary's enumeration
	/// order.
	/// </summary>
	public List<T> GetItems<T>() where T : Item
	{
		List<T> list = new List<T>();
		foreach (KeyValuePair<int, Item> current in this.dic)
		{
			T t = current.Value as T;
			if (t != null)
			{
				list.Add(t);
			}
		}
		return list;
	}
	/// <summary>
	/// The output has the same length and order as iList. An unknown hashId adds an empty string so
	/// that index i still lines up, and [3001, an unknown id] gives [icon of 3001, ""].
	/// </summary>
	public List<string> GetItemIconAssetNames(List<ItemData> iList)
	{
		List<string> list = new List<string>();
		for (int i = 0; i < iList.Count; i++)
		{
			int hashId = iList[i].hashId;
			Item item = this.GetItem(hashId);
			if (item != null)
			{
				list.Add(item.database.icon);
			}
			else
			{
				list.Add(string.Empty);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns true once a registered item has applied itself to bp, and false when the id is
	/// unknown.
	/// </summary>
	public bool ApplyUsingInBattle(int itemId, BattlePkm bp)
	{
		Item item = this.GetItem(itemId);
		if (item != null)
		{
			item.ApplyUsingInBattle(bp);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Forwards to the item's LBattlePkm overload when the id is registered.
	/// </summary>
	public bool ApplyUsingInBattle(int itemId, LBattlePkm bp)
	{
		Item item = this.GetItem(itemId);
		if (item != null)
		{
			item.ApplyUsingInBattle(bp);
		}
		return false;
	}
}
