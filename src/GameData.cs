/*
 * Holds one serializable save slot: currencies, bag items, party and storage creatures, NPC and
 * object placement, mission and achievement state, progress flags and play time. Gold, diamonds
 * and tickets are kept as DES-encrypted strings v1, v2 and v3, keyed by the first eight characters
 * of an MD5 hash of the device identifier. BeforeSave detaches equipped items into eHolders and
 * copies runtime state from scene singletons. AfterSave and AfterLoad reattach equipment and tidy
 * the bag, and AfterLoad also upgrades older saves and restarts the play-time clock. Most item
 * queries call RefreshItemsInBag first, so they see a bag with empty stacks removed, split and
 * sorted.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class GameData
{
	#region Constants

	/// <summary>
	/// Party size limit used by CaptureDaldedor. TakeDaldedorFromStore and IsFullDaldedorInBag
	/// compare against the literal 6 instead, so a new limit has to be written in those places as
	/// well.
	/// </summary>
	public const int MaxDaldedorSize = 6;
	/// <summary>
	/// Save format versions compared by UpGrade in ascending order. The values skip 3 and 5, and
	/// VERSION_MAX equals VERSION_2_2_2, so a save at VERSION_MAX skips every upgrade step.
	/// </summary>
	public const int VERSION_1_0_0 = 0;
	public const int VERSION_2_0_0 = 1;
	public const int VERSION_2_1_0 = 2;
	public const int VERSION_2_1_4 = 4;
	public const int VERSION_2_2_0 = 6;
	public const int VERSION_2_2_1 = 7;
	public const int VERSION_2_2_2 = 8;
	public const int VERSION_MAX = 8;
	/// <summary>
	/// Upper bound for the encrypted currencies; ChangeGold, ChangeDiamond and ChangeGCTicket clamp
	/// into 0..MAXNUMBER.
	/// </summary>
	public const int MAXNUMBER = 9999999;

	#endregion
	
		
	/// <summary>
	/// Cached key. It is static, so it is computed once and shared by every GameData instance in
	/// the process.
	/// </summary>
	private static string _e;
	private static string e
	{
		get
		{ 
			// The key is built lazily on first use. A save encrypted under a different key decodes
			// to 0 through GetNumberBase, because decryption or parse failures are caught there.
			if(string.IsNullOrEmpty(_e))
			{
				string uniqueId = SystemInfo.deviceUniqueIdentifier;
				if(string.IsNullOrEmpty(uniqueId))
				{
					// When the platform reports no identifier, a fixed seed is hashed instead, so
					// the key is still eight characters long.
					_e = MD5Hash.Get("10086").Substring(0, 8);
				}
				else
				{
					_e = MD5Hash.Get(SystemInfo.deviceUniqueIdentifier).Substring(0, 8);
				}
				// Last fallback, so DESUtils never receives an empty key.
				if(string.IsNullOrEmpty(_e))
				{
					_e = "XXXXXXXX";
				}
			}
			return _e;
		}
	}
	
	/// <summary>
	/// Sets up a new game. Version is set to VERSION_MAX so a later AfterLoad skips every upgrade
	/// step. The three currencies start as encrypted "0" rather than empty strings.
	/// </summary>
	public void Init()
	{
		this.version = VERSION_MAX;
		this.tsLayerData = new TSLayerData();
		this.tsLayerData.inLayer = 0;
		this.tsLayerData.maxLayer = 1;
		this.tsLayerData.reviveTimes = TimeSpaceMgr.MaxReviveTimes;
		this.v1 = DESUtils.Encrypt("0", e);
		this.v2 = DESUtils.Encrypt("0", e);
		this.v3 = DESUtils.Encrypt("0", e);
	}
	
	// ----------------------------------------------
	
	public List<AchievementTool.AchiData> achiDataList = new List<AchievementTool.AchiData>();
	public List<bool> achiBoxStateList = new List<bool>();
	public bool IsFirstPlayTutorial_Learner;
	
	/// <summary>
	/// 用于升级后的存档兼容
	/// </summary>
	public int version;
			
	/// <summary>
	/// Default layer 9, the same layer that the 2.0.0 upgrade step assigns when it resets the
	/// player position.
	/// </summary>
	public int inLayer = 9;
	
	public int targetStoryMissionId = -1;

	/// <summary>
	/// Plain currency fields. In this class they are read only by the VERSION_2_2_1 upgrade step.
	/// All current reads and writes go through v1 to v3.
	/// </summary>
	public int diamond;
	public int gold;
	public int gamecenterTicket;
	
	public int autoHPCount;
	public int autoPPCount;
	public int autoBUFFCount;
			
	/// <summary>
	/// 备份数据，防止被修改
	/// </summary>
	public string v1;
	/// <summary>
	/// v1 holds gold, v2 diamonds and v3 game center tickets, each as the DES-encrypted decimal
	/// string of the amount.
	/// </summary>
	public string v2;
	public string v3;

	public string fileName;

	public int achiPoint;
	public AchievementTool.AchiToolData toolData;

	public int exp;
	public string date;
	public MapAreaType mapType;
	public GameAreaType areaType;
	public int x;
	public int y;
	public RoleDir direction;
	public PlayerType mType;

	public PlayState playState;
	public bool isInRun;
	public bool isInWater;
	
	/// <summary>
	/// Party list, filled up to MaxDaldedorSize by CaptureDaldedor. Overflow goes to store. Index
	/// order is the party order used by SwapDaldedorsInBag and GetDaldedor.
	/// </summary>
	public List<DaldedorData> daldedors = new List<DaldedorData>();
	public int currentFloor_windCity = -1;
	public List<DaldedorData> store = new List<DaldedorData>();

	/// <summary>
	/// Bag contents. The equipped item of a party or store creature also appears here as a stack.
	/// TryGetEquipTarget identifies such stacks by object identity, and AddItem, RemoveItem,
	/// GetItemAmount and UpdateItemAmount exclude them.
	/// </summary>
	public List<ItemData> items = new List<ItemData>();

	public List<MissionData> missions = new List<MissionData>();

	public HenchmanLoadData henchmanData;

	//pm open flag map data
	public List<DaldedorOpen> daldedorMap = new List<DaldedorOpen>();

	//全地区面上NPC 地块 挑战精灵和主线精灵
	public List<NPCLoadData> allNpcLoadData = new List<NPCLoadData>();

	//全地区（由开发添加的）的任务NPC都走这里
	public List<NPCLoadData> taskNpcLoadData = new List<NPCLoadData>();

	public List<ItemLoadData> itemLoadData = new List<ItemLoadData>();

	//保存进入地图时的人物座标
	public List<NPCSavData> npcAreaPoints = new List<NPCSavData>();

	//已经激活了挑战NPC的所有地区的地块的ID
	public List<MapActNode> mapActAreas = new List<MapActNode>();

	public List<BrainGameData> brainGameData = new List<BrainGameData>();

	public bool allowResetAllHpAndPP = false;
	public bool allowOpenStoreInBag = false;

	public string playerName;
	public string rivalName;
	
	public FastTravelPoint quickRetuenPos;

	public bool isPassWindCity = false;//是否通关风系神兽关卡，取消限制
	public bool isPassFireCity = false;//是否通关火系神兽关卡，取消限制
	
	public bool isChallangeFireCelestialMonster = false;
	public bool isChallangeWaterCelestialMonster = false;
	public bool isChallangeWoodCelestialMonster = false;
	public bool isChallangeWindCelestialMonster = false;
	public int challangeCelestialMonsterCount = 0;
	public bool isChallangeMachineCelestialMonster = false;
	public bool isChallangeThunderCelestialMonster = false;
	
	public int challangeWaterCelestialMonsterCount = 1;
	public int successChallangeWaterCelestialMonsterCount = 1;
	
	public int woodInspire = 0;
	public int waterInspire = 0;
	public int windInspire = 0;
	public int fireInspire = 0;
	public int machineInspire = 0;
	public int thunderInspire = 0;
	
	public int DaldedorChoasBattleVictoried = 0;
	
	/// <summary>
	/// Start of the current play-time interval. GetStrPlayTime sets it, and GetEndPlayTime measures
	/// from it.
	/// </summary>
	private DateTime logTime = new DateTime();
	
	public string logBeginPlayGameTime;
	public int playHourCount = 0;
	public int playMinuteCount = 0;
	
	
	public bool isPassRemoveGame = false;
	
	public AreaRestrict areaRestrict;

	public int noEncountCount;
	
	/// <summary>
	/// Holds equipment only between BeforeSave and AfterSave or AfterLoad. The rest of the time it
	/// is an empty list or null.
	/// </summary>
	public List<EquipHolder> eHolders;

	public TSLayerData tsLayerData;
	
	#region 货币系统的存取接口
	
	/// <summary>
	/// Decrypts one currency string with the device key and parses it as an int. A decryption
	/// exception, an empty result or a parse failure each log a warning or fall through, and the
	/// method returns 0. The currency getters therefore never throw and read a damaged value as
	/// zero.
	/// </summary>
	private int GetNumberBase(string _v)
	{
		string s = string.Empty;
		int result = 0;
		try
		{
			s = DESUtils.Decrypt(_v, e);
		}
		catch (Exception ex)
		{
			s = string.Empty;
			Debug.LogWarning(ex.Message);
		}
		
		if(!string.IsNullOrEmpty(s))
		{
			try
			{
				result = Convert.ToInt32(s);
			}
			catch (Exception ex)
			{
				result = 0;
				Debug.LogWarning(ex.Message);
			}
		}
		
		return result;
	}
	
	public int GetGold()
	{
		return GetNumberBase(this.v1);
	}
	
	/// <summary>
	/// Read, add, clamp and re-encrypt. Example: stored 9,999,990 plus 50 clamps to 9,999,999, and
	/// stored 30 minus 100 clamps to 0.
	/// </summary>
	public void ChangeGold(int amount)
	{
		int max = GetGold();
		max = Mathf.Clamp(max + amount, 0, MAXNUMBER);
		this.v1 = DESUtils.Encrypt(max.ToString(), e);
	}
	
	
	public int GetDiamond()
	{
		return GetNumberBase(this.v2);
	}
	
	/// <summary>
	/// Same read, clamp and re-encrypt pattern as ChangeGold, applied to v2.
	/// </summary>
	public void ChangeDiamond(int amount)
	{
		int max = GetDiamond();
		max = Mathf.Clamp(max + amount, 0, MAXNUMBER);
		this.v2 = DESUtils.Encrypt(max.ToString(), e);
	}
	
	
	public int GetGameCenterTicket()
	{
		return GetNumberBase(this.v3);
	}
	
	/// <summary>
	/// Same pattern again, applied to v3.
	/// </summary>
	public void ChangeGCTicket(int amount)
	{
		int max = GetGameCenterTicket();
		max = Mathf.Clamp(max + amount, 0, MAXNUMBER);
		this.v3 = DESUtils.Encrypt(max.ToString(), e);
	}
	
	
	#endregion
	
	/// <summary>
	/// Sets the counter as given, with no range check, unlike Add and Sub.
	/// </summary>
	public void SetNoEncountCount(int val)
	{
		this.noEncountCount = val;
	}
	
	/// <summary>
	/// Non-positive amounts are ignored, so this can never lower the counter.
	/// </summary>
	public void AddNoEncountCount(int val)
	{
		if(val < 1)
		{
			return;
		}
		
		this.noEncountCount += val;
	}
	
	public void SubNoEncountCount(int val)
	{
		// Does nothing for non-positive amounts or when the counter is already 0. This keeps the
		// notice below from being shown again for a counter that has already run out.
		if(val < 1 || noEncountCount <= 0)
		{
			return;
		}
		
		this.noEncountCount -= val;
		// The counter is clamped to 0 when it runs out. Example: 3 minus 5 gives 0. Player control
		// is then locked until the localized confirmation box is dismissed.
		if(this.noEncountCount <= 0)
		{
			this.noEncountCount = 0;
			GameUIControl.Instance.NotAllowControl();
			UIConfirmationBox.Instance.Show(Localization.Get("k150000"),
			                       () =>
			                       {
									GameUIControl.Instance.AllowControl();
									}
			                       );
		}
	}
	
	public void SetUpDate()
	{
		// Local-time timestamp string; SaveOtherData writes the same format.
		date = string.Format("{0:yyyy/MM/dd HH:mm:ss}", DateTime.Now.ToLocalTime());
	}
	

	
	/// <summary>
	/// Collects each distinct non-empty icon name in bag order. Duplicate stacks and items without
	/// an icon add nothing.
	/// </summary>
	public List<string> GetItemIconNamesInBag()
	{
		List<string> icons = new List<string>();
		for (int i = 0, count = items.Count; i < count; i++)
		{
			string icon = items[i].GetItemIconName();
			if (!string.IsNullOrEmpty(icon) && !icons.Contains(icon))
			{
				icons.Add(icon);
			}
		}
		return icons;
	}
	
	
	public void RefreshItemsInBag()
	{
		// Walks backwards so RemoveAt does not shift an unvisited element into the current index.
		// Zero and negative stacks are dropped.
		for (int i = this.items.Count-1; i >= 0; i--)
		{
			if(items[i].amount <= 0)
			{
				this.items.RemoveAt(i);
			}
		}
		
		// items is reassigned to whatever Item.Split returns, so a caller that kept the old list
		// reference may no longer see the live bag.
		items = Item.Split(items);
		
		if(items.Count > 1)
		{
			items.Sort(new SortItemData());
		}
	}

	/// <summary>
	/// 添加物品到背包
	/// </summary>
	public bool AddItem(ItemData itemData)
	{
		// Refuses an object that the bag already contains, or one that is the equipped item of a
		// creature. The bag is refreshed right after the add, so the new stack may be split and
		// resorted.
		if (!items.Contains(itemData))
		{
			if (TryGetEquipTarget(itemData) == null)
			{
				items.Add(itemData);
				this.RefreshItemsInBag();

				// Adding any of these four item ids also triggers AchievementTool.GetBadge.
				// UpdateItemAmount checks the same four ids.
				List<int> vFlags = new List<int>(){3029, 3030, 3031, 3032};
				if(vFlags.IndexOf(itemData.hashId) != -1)
				{
					AchievementTool.Instance.GetBadge();
				}
				
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// 删除一个物品
	/// </summary>
	public bool RemoveItem(ItemData itemData)
	{
		// Only an unequipped bag entry can be removed; an equipped instance returns false and
		// stays in items.
		if(items.Contains(itemData))
		{
			if (TryGetEquipTarget(itemData) == null)
			{
				items.Remove(itemData);
				return true;
			}
		}
		
		return false;
	}

	public bool GetPassState(MapAreaType type)
	{
		bool result = false;
		// Only water, wind and fire map to stored flags; water reads isPassRemoveGame. Every other
		// area, including unknown enum values, reports false.
		switch (type)
		{
		case MapAreaType.TM_naimei:
			result = false;
			break;
		case MapAreaType.TM_Suidao:
			result = false;
			break;
		case MapAreaType.TM_Water:
			result = this.isPassRemoveGame;
			break;
		case MapAreaType.TM_Wood:
			result = false;
			break;
		case MapAreaType.TM_Wind:
			result = this.isPassWindCity;
			break;
		case MapAreaType.TM_Fire:
			result = this.isPassFireCity;
			break;
		case MapAreaType.Undefined:
			result = false;
			break;
		default:
			break;
		}
		return result;
	}
	
	
	/// <summary>
	/// 删除物品集合
	/// </summary>
	/// <param name="itemDatas">Item datas.</param>
	public void RemoveItems(List<ItemData> itemDatas)
	{
		// Iterates the given list, not items, so removing from the bag does not disturb the loop.
		// Each failure is logged, and the remaining entries are still processed.
		for (int i = 0, count = itemDatas.Count; i < count; i++)
		{
			ItemData item = itemDatas[i];
			if (!RemoveItem(item))
			{
				Debug.LogWarning("[Error] 删除物品失败, id = " + item.hashId);
			}
		}
	}

	public void RemoveItems(int itemId)
	{
		// GetItems returns a new list, so RemoveItems can delete the matched stacks from the bag
		// while walking it.
		RemoveItems(GetItems(itemId));
	}

	public List<ItemData> GetItemsInBattle(bool daldedorBall)
	{
		this.RefreshItemsInBag();
		
		List<ItemData> result = new List<ItemData>();
		
		// Adds up the amounts of all stacks with the same id. Example: two stacks of id 5 holding
		// 3 and 4 become one entry of 7. The result holds new ItemData objects, not bag entries.
		Dictionary<int, int> amountMap = new Dictionary<int, int>();
		for (int i = 0, count = this.items.Count; i < count; i++)
		{
			ItemData item = this.items[i];
			if(item.amount > 0)
			{
				if(!amountMap.ContainsKey(item.hashId))
				{
					amountMap.Add(item.hashId, item.amount);
				}
				else
				{
					amountMap[item.hashId] += item.amount;
				}
			}
		}
		
		ItemMgr itemMgr = ItemMgr.Instance;
		foreach (KeyValuePair<int, int> kvp in amountMap)
		{
			Item item = itemMgr.GetItem(kvp.Key);
			// Keeps only ids that ItemMgr knows and marks usable in battle. The flag then selects
			// either the capture balls only or everything except them.
			if(item != null && item.database.useAbleInBattle)
			{
				if(item is DaldedorBall)
				{
					if(daldedorBall)
					{
						result.Add(new ItemData(){hashId=kvp.Key, amount=kvp.Value});
					}
				}
				else
				{
					if(!daldedorBall)
					{
						result.Add(new ItemData(){hashId=kvp.Key, amount=kvp.Value});
					}
				}
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Returns a copy, so callers can change the bag while iterating the result.
	/// </summary>
	public List<ItemData> GetItems()
	{
		this.RefreshItemsInBag();
		
		List<ItemData> result = new List<ItemData>();
		result.AddRange(items);
		
		return result;
	}
	
	public List<ItemData> GetItems(ItemType type)
	{
		this.RefreshItemsInBag();
		
		List<ItemData> result = new List<ItemData>();

		for (int i = 0, count = items.Count; i < count; i++)
		{
			ItemData item = items[i];
			if (item.GetItemType() == type)
			{
				result.Add(item);
			}
		}
		
		return result;
	}
	
	public List<ItemData> GetItems(int itemId)
	{
		this.RefreshItemsInBag();
		
		List<ItemData> result = new List<ItemData>();
		
		for (int i = 0, count = items.Count; i < count; i++)
		{
			ItemData item = items[i];
			if (item.hashId == itemId)
			{
				result.Add(item);
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Reads every HP and PP medicine id from the ItemMgr catalogue, not from the bag, without
	/// duplicates; HP ids come first.
	/// </summary>
	public List<int> GetHPAndPPItemIds()
	{
		List<int> resulets = new List<int>();
		
		List<HPMedicine> hpItems = ItemMgr.Instance.GetItems<HPMedicine>();
		for (int i = 0, count = hpItems.Count; i < count; i++)
		{
			int id = hpItems[i].database.hashId;
			if(!resulets.Contains(id))
			{
				resulets.Add(id);
			}
		}
		
		List<PPMedicine> ppItems = ItemMgr.Instance.GetItems<PPMedicine>();
		for (int i = 0, count = ppItems.Count; i < count; i++)
		{
			int id = ppItems[i].database.hashId;
			if(!resulets.Contains(id))
			{
				resulets.Add(id);
			}
		}
		
		return resulets;
	}
	
	public List<ItemData> GetItems(List<int> itemIds)
	{
		this.RefreshItemsInBag();
		
		List<ItemData> result = new List<ItemData>();
		
		for (int i = 0, count = items.Count; i < count; i++)
		{
			ItemData item = items[i];
			if (itemIds.Contains(item.hashId))
			{
				result.Add(item);
			}
		}
		
		return result;
	}
	
	public List<ItemData> GetTemperItems()
	{
		this.RefreshItemsInBag();
		
		// Each GetItems call refreshes the bag again. The result is grouped by temper card id in
		// the order of Item.GetAllIds.
		List<int> temperCardIds = Item.GetAllIds<TemperCard>();
		List<ItemData> result = new List<ItemData>();
		
		for (int i = 0, count = temperCardIds.Count; i < count; i++)
		{
			result.AddRange(this.GetItems(temperCardIds[i]));
		}
		
		return result;
	}
	
	public bool HasTemperItems()
	{
		this.RefreshItemsInBag();
		
		for (int i = 0, count = items.Count; i < count; i++)
		{
			// Get may return null for an id with no catalogue entry; such stacks are skipped.
			Item item = items[i].Get();
			if(item != null)
			{
				if(item is TemperCard)
				{
					return true;
				}
			}
		}
		
		return false;
	}

	public bool HasItem(int itemId)
	{
		// Counts stacks, not amounts, and includes equipped stacks, because GetItems does not
		// filter them.
		return GetItems(itemId).Count > 0;
	}

	/// <summary>
	/// 【itemId】
	/// &gt;0有效
	/// ---------------------------
	/// 【includeEquipedItems】
	/// true 包含已装备的物品
	/// false 不包含已装备的物品
	/// </summary>
	/// <returns>The item amount.</returns>
	/// <param name="itemId">Item identifier.</param>
	/// <param name="includeEquipedItems">If set to <c>true</c> include equiped items.</param>
	public int GetItemAmount(int itemId, bool includeEquipedItems = false)
	{
		// Does not refresh the bag; zero-amount stacks add nothing to the total anyway.
		int re = 0;

		for (int i = 0, count = items.Count; i < count; i++)
		{
			ItemData item = items[i];
			if (item.hashId == itemId)
			{
				if (includeEquipedItems)
				{
					re += item.amount;
				}
				else
				{
					if (TryGetEquipTarget(item) == null)
					{
						re += item.amount;
					}
				}
			}
		}

		return re;
	}

	/// <summary>
	/// Moves equipment out of the creatures before a save. For each party and store slot whose
	/// itemId is positive, the slot index, the list it belongs to and the item id are recorded in a
	/// new eHolders list. The equip item object is fetched before UnEquipItem, so its bag entry can
	/// still be found and removed. Saved data thus holds equipment only in eHolders, and
	/// EquipHolderToEquip reverses this.
	/// </summary>
	void EquipToEquipHolder()
	{
		this.eHolders = new List<EquipHolder>();
		for(int i = 0, count = this.daldedors.Count;i < count;i ++)
		{
			DaldedorData data = this.daldedors[i];
			if(data.itemId > 0)
			{
				EquipHolder holder = new EquipHolder();
				holder.index = i;
				holder.store = false;
				holder.equip = data.itemId;
				this.eHolders.Add(holder);
			}
			
			ItemData itemData = data.GetEquipItemData();
			if(this.items.Contains(itemData))
			{
				this.items.Remove(itemData);
			}
			
			this.daldedors[i].UnEquipItem();
		}

		for(int i = 0, count = this.store.Count;i < count;i ++)
		{
			DaldedorData data = this.store[i];
			if(data.itemId > 0)
			{
				EquipHolder holder = new EquipHolder();
				holder.index = i;
				holder.store = true;
				holder.equip = data.itemId;
				this.eHolders.Add(holder);
			}
			
			ItemData itemData = data.GetEquipItemData();
			if(this.items.Contains(itemData))
			{
				this.items.Remove(itemData);
			}

			this.store[i].UnEquipItem();
		}
	}
	
	/// <summary>
	/// With a null eHolders, nothing is restored, but the field is still reset to an empty list.
	/// Each holder's index must still be valid in daldedors or store.
	/// </summary>
	void EquipHolderToEquip()
	{
		if(this.eHolders != null)
		{
			for(int i = 0, count = this.eHolders.Count;i < count;i ++)
			{
				EquipHolder holder = this.eHolders[i];
				// Restores the item id on the recorded creature and adds its equip item back to
				// the bag as a stack.
				if(holder.store)
				{
					DaldedorData data = this.store[holder.index];
					data.itemId = holder.equip;
					this.items.Add(data.GetEquipItemData());
				}
				else
				{
					DaldedorData data = this.daldedors[holder.index];
					data.itemId = holder.equip;
					this.items.Add(data.GetEquipItemData());
				}
			}
		}
		
		// Clearing the holders means a second call, such as AfterLoad after AfterSave, adds no
		// duplicate stacks.
		this.eHolders = new List<EquipHolder>();
	}
	
	public int UpdateItemAmount(int itemId, int change)
	{
		int sum = 0;
		// GetItems returns a separate list, so the RemoveAt below only filters this working copy.
		// Equipped stacks are excluded from both the sum and later removal.
		List<ItemData> list = GetItems(itemId);
		for (int i = list.Count - 1; i >= 0; i--)
		{
			ItemData item = list[i];
			if(TryGetEquipTarget(item) != null)
			{
				list.RemoveAt(i);
			}
			else
			{
				sum += item.amount;
			}
		}

		// Example: unequipped stacks of 3 and 4 give sum 7. A change of +2 adds a new stack of 2
		// and returns 9. A change of -5 removes both stacks, adds one stack of 2 and returns 2. A
		// change of -9 logs a warning, changes nothing and returns 7.
		if (sum > 0)
		{
			//原始数量大于0，表示有该物品，所以修改的时候需要去掉原有的该物品条目
			if (change > 0)
			{
				//如果增加，则直接写入
				items.Add(new ItemData(){hashId = itemId, amount = change});
				this.RefreshItemsInBag();
				sum += change;
			}
			else if(change == 0)
			{
				//不变
			}
			else
			{
				//带入计算，如果为负数则日志输出
				if(sum + change < 0)
				{
					Debug.LogWarning("[Error] 物品不足，跳过处理");
				}
				else
				{
					sum += change;
					//如果小于0，那么如果有就除去，没有不用管
					//如果大于0，那么如果有就除去，没有就新加入
					for (int i = list.Count - 1; i >= 0; i--)
					{
						items.Remove(list[i]);
					}
					if (sum > 0)
					{
						// The remainder is written back as a single stack. When the result is
						// exactly 0, no stack is added, so the item leaves the bag.
						items.Add(new ItemData(){hashId = itemId, amount = sum});
						this.RefreshItemsInBag();
					}
				}
			}
		}
		else
		{
			//原始数量小于等于零，表示没有该物品
			if (change > 0)
			{
				//数量大于0，表示增加
				items.Add(new ItemData(){hashId = itemId, amount = change});
				this.RefreshItemsInBag();
				sum += change;
			}
		}

		List<int> vFlags = new List<int>(){3029, 3030, 3031, 3032};
		// The badge is granted only for additions. A negative or zero change with one of these ids
		// does not trigger it.
		if(vFlags.IndexOf(itemId) != -1 && change > 0)
		{
			AchievementTool.Instance.GetBadge();
		}
		
		return sum;
	}
	
	/// <summary>
	/// 存储成功后执行
	/// </summary>
	public void AfterSave()
	{
		// Undoes the equipment detachment done by BeforeSave, so play continues with creatures
		// still equipped.
		EquipHolderToEquip();
		this.RefreshItemsInBag();
	}
	
	/// <summary>
	/// 存储之前执行
	/// </summary>
	public void BeforeSave()
	{
		// Order matters. Play time is measured first, and GetEndPlayTime restarts the clock.
		// tsLayerData is made non-null, equipment is moved into eHolders, then scene state and
		// achievements are copied in. Every call must be followed by AfterSave, or equipment stays
		// detached.
		GetEndPlayTime();//计算游戏时间
		CheckTSLayerData();
		
		EquipToEquipHolder();
		
		this.SaveOtherData();//保存其他数据
		
		SaveAchievement();
	}

	void SaveOtherData()
	{
		// Position, map and NPC data are copied only when a player exists. The mission manager is
		// asked to save in either case.
		PlayerControl player = PlayerControl.Instance;
		TransferManager tm = TransferManager.Instance;
		if(player != null)
		{
			this.x = player.tX;
			this.y = player.tY;
			this.direction = player.roleDir;
			this.playState = player.playState;
			this.mapType = tm.currMapArea;
			this.areaType = tm.currGameArea;
			this.isInRun = player.bRun;
			this.isInWater = player.bSwim;
			this.inLayer = player.inLayer;
			
			if(player.henchman != null && this.henchmanData != null)
			{
				// Henchman position is copied only when both the scene henchman and the saved
				// record exist; otherwise the old values remain.
				this.henchmanData.x = player.henchman.tX;
				this.henchmanData.y = player.henchman.tY;
				this.henchmanData.dir = player.henchman.roleDir;
			}
			
			this.date = string.Format("{0:yyyy/MM/dd HH:mm:ss}", DateTime.Now.ToLocalTime());
			
			//进入地图前的居民位置
			npcAreaPoints = RoleManager.Instance.GetAreaNPCPoints(tm.currMapArea, tm.currGameArea);
			

			this.areaRestrict = MapManager.Instance.areaRestrict;
			
			//保存书刊类移动物件
			MapManager.Instance.SaveMutObj();
		}
		
		//任务执行管理器以及会话保存
		MissionManager.Instance.SaveData();
	}

	#region GetSet

	/// <summary>
	/// 装载成功后执行
	/// </summary>
	public void AfterLoad()
	{
		// Order matters. tsLayerData is created if missing, equipment is reattached and the bag
		// tidied before UpGrade runs. The play-time clock then starts, and achievements are pushed
		// to the tool.
		CheckTSLayerData();
		EquipHolderToEquip();
		RefreshItemsInBag();
		
		UpGrade();
		
		GetStrPlayTime();//开始计算时间
		
		LoadAchievement();
	}
	
	void LoadAchievement()
	{
		AchievementTool tool = AchievementTool.Instance;
		// The tool receives this list object itself, not a copy, so changes made by the tool
		// appear here until SaveAchievement reads it back.
		tool.achiDataList = achiDataList;
		tool.LoadData(toolData);
		
		AchievementMan.Instance.CloneAndRefreshAchiList(achiDataList);
	}
	
	void SaveAchievement()
	{
		AchievementTool tool = AchievementTool.Instance;
		toolData = tool.SaveData();
		achiDataList = tool.achiDataList;
	}
	
	void UpGrade() 
	{
		// A chain of independent ifs, each raising version to the next value. An old save
		// therefore runs every later step in order. Example: a save at VERSION_2_1_0 runs the
		// 2.1.0, 2.1.4, 2.2.0 and 2.2.1 steps, then the two unconditional calls at the end.
		if(version >= VERSION_MAX)
		{
			return;
		}
		
		//装载升级相关代码
		if(version == VERSION_1_0_0)
		{
			for (int i = 0, count = missions.Count; i < count; i++)
			{
				MissionData item = missions[i];
				// Only the first entry with id 1043 is examined; the loop breaks whether or not
				// its state qualified. State changes for other missions are queued in
				// MissionManager.afterLoad rather than applied here.
				if(item.hashId == 1043)
				{
					if(item.state == (int)Mission.State.Finished ||
						item.state == (int)Mission.State.NotApply)
					{
						Mission.IdPairState pair = new Mission.IdPairState();
						pair.id = 1044;
						pair.toState = Mission.ToState.PickUped;
						
						MissionManager.afterLoad.Add(pair);
						UnifiedChange.To_V_2_0();
					}
					break;
				}
			}
			
			version = VERSION_2_0_0;
		}
		
		if(version == VERSION_2_0_0)
		{
			for (int i = 0, count = missions.Count; i < count; i++)
			{
				MissionData item = missions[i];
				if(item.hashId == 2124)
				{
					if(item.state == (int)Mission.State.Finished 
						|| item.state == (int)Mission.State.NotApply)
					{
						Mission.IdPairState pair = new Mission.IdPairState();
						pair.id = 2125;
						pair.toState = Mission.ToState.PickUped;
						MissionManager.afterLoad.Add(pair);
						UnifiedChange.To_V_2_1_C2();
						break;
					}
				}
				else if(item.hashId == 2002)
				{
					// A save caught while this mission is in progress has its player position,
					// facing, layer and state reset to a fixed spot in the wood area.
					if(item.state == (int)Mission.State.Start)
					{
						this.mapType = MapAreaType.TM_Wood;
						this.areaType = GameAreaType.WO_T1;
						this.x = 30;
						this.y = 14;
						this.direction = RoleDir.down;
						this.inLayer = 9;
						this.playState = PlayState.idle;
						
						UnifiedChange.To_V_2_1_C1();
						
						break;
					}
				}
			}
			
			// Unlike the loop above, this one does not break, so every matching entry for either
			// id queues its unlock.
			for (int i = 0, count = missions.Count; i < count; i++)
			{
				MissionData item = missions[i];
				if(item.hashId == 1024)
				{
					if(item.state == (int)Mission.State.Finished
						|| item.state == (int)Mission.State.NotApply)
					{
						Mission.IdPairState pair = new Mission.IdPairState();
						pair.id = 30103;
						pair.toState = Mission.ToState.UnLocked;
						
						MissionManager.afterLoad.Add(pair);
						
						UnifiedChange.To_V_2_1_C4();
					}
				}
				else if(item.hashId == 1052)
				{
					if(item.state == (int)Mission.State.Finished
						|| item.state == (int)Mission.State.NotApply)
					{
						Mission.IdPairState pair = new Mission.IdPairState();
						pair.id = 30100;
						pair.toState = Mission.ToState.UnLocked;
						MissionManager.afterLoad.Add(pair);
						UnifiedChange.To_V_2_1_C5();
					}
				}
			}
			
			version = VERSION_2_1_0;
		}
		
		if(version == VERSION_2_1_0)
		{
			for (int i = 0, count = this.missions.Count; i < count; i++)
			{
				MissionData item = this.missions[i];
				if(item.hashId == 2125)
				{
					if(item.state == (int)Mission.State.Start)
					{
						// Moves the stored task NPC only if its record exists; a missing record is
						// skipped silently.
						NPCLoadData npcData = GetTaskNPCLoadData("k10004");
						if(npcData != null)
						{
							npcData.x = 144;
							npcData.y = 111;
						}
					}
					break;
				}
			}
			version = VERSION_2_1_4;
		}
		
		if(version == VERSION_2_1_4)
		{
			for (int i = 0, count = missions.Count; i < count; i++)
			{
				MissionData item = missions[i];
				if(item.hashId == 2126)
				{
					// Uses >= Finished, so any state ordered after Finished also qualifies.
					if(item.state >= (int)Mission.State.Finished)
					{
						Mission.IdPairState pair = new Mission.IdPairState();
						pair.id = 2127;
						pair.toState = Mission.ToState.PickUped;
						MissionManager.afterLoad.Add(pair);
						pair = new Mission.IdPairState();
						pair.id = 1055;
						pair.toState = Mission.ToState.PickUped;
						MissionManager.afterLoad.Add(pair);
						
						//后期更新做兼容
						NPCLoadData npcData = this.GetTaskNPCLoadData("k10062");
						if(npcData != null)
						{
							npcData.loadState = LoadState.LoadAndActive;
							npcData.battleState = NPCBattleState.BattleAndSendMissionParam;
							npcData.missionId = 2127;
							npcData.taskSignType = TaskSignType.FinishM;
						}
						else
						{
							Debug.LogWarning("[Error] Not find task npc load data, key = k10062");
						}
					}
					break;
				}
			}
			
			version = VERSION_2_2_0;
		}
		
		if(version == VERSION_2_2_0)
		{
			UnifiedChange.To_V_2_2_1_C1();
			
			version = VERSION_2_2_1;
		}

		if(version == VERSION_2_2_1)
		{
			// Saves below VERSION_2_2_2 get v1 to v3 rebuilt from the plain gold, diamond and
			// gamecenterTicket fields, replacing whatever v1 to v3 held.
			v1 = DESUtils.Encrypt(gold.ToString(), e);
			v2 = DESUtils.Encrypt(diamond.ToString(), e);
			v3 = DESUtils.Encrypt(gamecenterTicket.ToString(), e);
			
			version = VERSION_2_2_2; 
		}

		// These two calls run for every save that was below VERSION_MAX on entry, whatever its
		// starting version.
		UnifiedChange.To_V_2_1_C3();
		UnifiedChange.To_V_2_2_C1();
		version = VERSION_MAX;
	}
	
	void CheckTSLayerData()
	{
		// Only a missing object is created. An existing one is left as loaded, and the new one
		// keeps the default inLayer.
		if(this.tsLayerData == null)
		{
			this.tsLayerData = new TSLayerData();
			this.tsLayerData.maxLayer = 1;
			this.tsLayerData.reviveTimes = TimeSpaceMgr.MaxReviveTimes;
		}
	}
	
	/// <summary>
	/// 根据ItemData</summary>
	/// 找到该物品对应的宝可梦
	/// <param name="itemData"></param>
	/// <returns></returns>
	public DaldedorData TryGetEquipTarget(ItemData itemData)
	{
		// Matches by object identity, not by item id. A bag stack with the same id but a different
		// object returns null. The party is searched before the store.
		for (int i = 0, size = daldedors.Count; i < size; i++)
		{
			DaldedorData pkmData = daldedors[i];
			if (ReferenceEquals(pkmData.GetEquipItemData(), itemData))
			{
				return pkmData;
			}
		}
		for (int i = 0, size = store.Count; i < size; i++)
		{
			DaldedorData storePkmData = store[i];
			if (ReferenceEquals(storePkmData.GetEquipItemData(), itemData))
			{
				return storePkmData;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// 捕获精灵
	/// </summary>
	public bool CaptureDaldedor(DaldedorData target)
	{
		
		// A creature already in the party or store, by its equality, is rejected and nothing else
		// happens.
		if (!daldedors.Contains(target) && !store.Contains(target))
		{
			AchievementTool.Instance.CatchPM(target);
			
			target.TryLearnNewSkill();
			
			//放置到队伍或者仓库
			if (daldedors.Count < MaxDaldedorSize)
			{
				daldedors.Add(target);
			}
			else
			{
				store.Add(target);
			}
			//修改场中精灵背景为绿色
			DaldedorOpen po = this.GetDaldedorOpen(target.hashId);
			if(po.flag != 2)
			{
				po.flag = 2;
			}
			
			//完成图鉴登记任务
			List<CatchMission> missions = new List<CatchMission>();
			// Every CatchMission in the loaded scene that is in the Start state is told which
			// creature was caught.
			missions.AddRange(UnityEngine.Object.FindObjectsOfType<CatchMission>());
			for (int i = 0; i < missions.Count; i++)
			{
				if(missions[i].state == (int)Mission.State.Start)
				{
					MissionManager.Instance.SendParam(new MonsterID(){hashId=missions[i].hashId, monsterId=target.hashId});
				}
			}
			
			return true;
		}
		
		return false;
	}
	
	#region 场中精灵标识
	
	/// <summary>
	/// A missing id is created and stored with its default flag. Lookups therefore grow daldedorMap
	/// and never return null.
	/// </summary>
	public DaldedorOpen GetDaldedorOpen(int pkmId)
	{
		for(int i = 0, count = this.daldedorMap.Count;i < count;i ++)
		{
			DaldedorOpen po = this.daldedorMap[i];
			if(po.hashId == pkmId)
			{
				return po;
			}
		}
		
		DaldedorOpen newPo = new DaldedorOpen(){hashId=pkmId};
		this.daldedorMap.Add(newPo);
		return newPo;
	}
	
	public static void MeetDaldedorInBattle()
	{
		// Static helper that acts on DataManager.I.currData, marking every BattlePkm present in
		// the scene as met.
		GameData gd = DataManager.I.currData;
		BattlePkm[] bps = UnityEngine.Object.FindObjectsOfType<BattlePkm>();
		for (int i = 0, count = bps.Length; i < count; i++)
		{
			gd.MeetDaldedor(bps[i].hashId);
		}
	}
	
	public void MeetDaldedor(int hashId)
	{
		DaldedorOpen po = this.GetDaldedorOpen(hashId);
		
		// Flag 2 is set if the id is found in the party or store. Otherwise 0 becomes 1 and 1
		// stays 1. A 2 is never lowered by this method.
		if(po.flag != 2)
		{
			for (int i = 0, count = daldedors.Count; i < count; i++)
			{
				DaldedorData item = daldedors[i];
				if(item.hashId == hashId)
				{
					po.flag = 2;
					break;
				}
			}
		}
		
		if(po.flag != 2)
		{
			for (int i = 0, count = store.Count; i < count; i++)
			{
				DaldedorData item = store[i];
				if(item.hashId == hashId)
				{
					po.flag = 2;
					break;
				}
			}
		}
		
		if(po.flag == 0)
		{
			po.flag = 1;
		}
	}
	#endregion
	
	public List<string> GetDaldedorIconNames()
	{
		List<string> icons = new List<string>();
		for (int i = 0, count = this.daldedors.Count; i < count; i++)
		{
			// One icon per party slot, in party order.
			icons.Add(daldedors[i].GetDatabase().icon);
		}
		return icons;
	}

	/// <summary>
	/// 所有宝可梦的血条和PP条是否都是满的
	/// </summary>
	/// <returns></returns>
	public bool IsFullHpAndPP()
	{
		// An empty party counts as full HP and PP.
		for (int i = 0, count = daldedors.Count; i < count; i++)
		{
			if(!daldedors[i].IsFullHpAndPP())
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// 恢复所有宝可梦的血条和PP条
	/// </summary>
	public void ResetAllHpAndPP()
	{
		for (int i = 0, count = daldedors.Count; i < count; i++)
		{
			daldedors[i].ResetHpAndPP();
		}
	}
	
	private void UnEquipStorePkmsItem()
	{
		for (int i = 0, count = store.Count; i < count; i++)
		{
			store[i].UnEquipItem();
		}
	}
	
	/// <summary>
	/// 交换宝可梦在背包中的位置
	/// </summary>
	/// <param name="startIndex">开始索引值</param>
	/// <param name="endIndex">结束索引值</param>
	/// <returns></returns>
	public bool SwapDaldedorsInBag(int startIndex, int endIndex)
	{
		int size = this.daldedors.Count;
		// Fails for negative indices, a start index outside the party or equal indices. An end
		// index at or past the end moves the start creature to the back instead of swapping.
		// Example: [A,B,C] with (0,5) becomes [B,C,A].
		if (startIndex >= 0 && endIndex >= 0
			&& startIndex < size 
			&& startIndex != endIndex)
		{
			if (endIndex >= size)
			{
				DaldedorData pkmData = this.daldedors[startIndex];
				daldedors.Remove(pkmData);
				daldedors.Add(pkmData);
				
				return true;
			}
			else if (endIndex < size)
			{
				DaldedorData startPkmData = this.daldedors[startIndex];
				DaldedorData endPkmData = this.daldedors[endIndex];
				// Each RemoveAt and Insert pair replaces the element at one index, so the list
				// length never changes. Example: [A,B,C] with (0,2) becomes [C,B,A].
				if (startIndex > endIndex)
				{
					this.daldedors.RemoveAt(startIndex);
					this.daldedors.Insert(startIndex, endPkmData);
					
					this.daldedors.RemoveAt(endIndex);
					this.daldedors.Insert(endIndex, startPkmData);
				}
				else
				{
					this.daldedors.RemoveAt(endIndex);
					this.daldedors.Insert(endIndex, startPkmData);
					
					this.daldedors.RemoveAt(startIndex);
					this.daldedors.Insert(startIndex, endPkmData);
				}
				
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// 判断队伍宝可梦的健康值是否都是0
	/// [True] 都是0
	/// [False] 不都是0
	/// </summary>
	/// <returns><c>true</c>, if all health empty was ised, <c>false</c> otherwise.</returns>
	public bool IsAllHealthEmpty()
	{
		// An empty party reports true.
		for (int i = 0, count = daldedors.Count; i < count; i++)
		{
			if(daldedors[i].health > 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 获取所有的精灵
	/// </summary>
	/// <returns></returns>
	public List<DaldedorData> GetDaldedors()
	{
		List<DaldedorData> result = new List<DaldedorData>();
		// Copy of the party, so callers can reorder or remove creatures while iterating.
		result.AddRange(daldedors);
		
		return result;
	}
	
	/// <summary>
	/// 从背包中删除一个宝可梦
	/// </summary>
	/// <param name="pd"></param>
	/// <returns></returns>
	public bool BagRemoveDaldedor(DaldedorData pd)
	{
		if(daldedors.Contains(pd))
		{
			return daldedors.Remove(pd);
		}
		
		return false;
	}
	
	/// <summary>
	/// 根据索引得到一个宝可梦
	/// </summary>
	/// <returns></returns>
	public DaldedorData GetDaldedor(int index)
	{
		// Out-of-range indices return null instead of throwing; PutDaldedorInStore and
		// SwapDaldedorFromStore rely on this check.
		if(index < 0 || daldedors.Count <= index)
		{
			return null;
		}
		
		return daldedors[index];
	}
	
	/// <summary>
	/// 获得背包宝可梦数量
	/// </summary>
	/// <returns></returns>
	public int GetDaldedorSize()
	{
		return daldedors.Count;
	}
	
	/// <summary>
	/// 获得背包宝可梦尚未死亡的数量
	/// </summary>
	/// <returns></returns>
	public int GetDaldedorNotDeadedSize()
	{
		int sum = 0;
		for (int i = 0, count = daldedors.Count; i < count; i++)
		{
			DaldedorData item = daldedors[i];
			// Counts party creatures with health above 0.
			if(item.health > 0)
			{
				sum++;
			}
		}
		return sum;
	}
	
	/// <summary>
	/// 背包是否满员
	/// [True]满员
	/// [False]未满员
	/// </summary>
	/// <returns><c>true</c>, if full daldedor in bag was ised, <c>false</c> otherwise.</returns>
	public bool IsFullDaldedorInBag()
	{
		return daldedors.Count == 6;
	}
	
	/// <summary>
	/// 是否允许在队伍界面恢复全部宝可梦的血条和PP条
	/// </summary>
	/// <returns></returns>
	public bool IsAllowToResetAllHpAndPPInDaldedorMenu()
	{
		return allowResetAllHpAndPP;
	}
	
	/// <summary>
	/// 解锁界面恢复功能
	/// </summary>
	public bool UnlockResetBtnInDaldedorMenu()
	{
		// Requires at least 100 diamonds; the unlock flag is set and 100 are taken only after the
		// check passes.
		if (GetDiamond() < 100)
		{
			return false;
		}
		
		this.allowResetAllHpAndPP = true;
		
		ChangeDiamond(-100);
		
		return true;
	}
	
	public bool IsPassWindCity()
	{
		return this.isPassWindCity;
	}
	public void SetIsPassWindCity(bool isPass)
	{
		this.isPassWindCity = isPass;
	}
	
	#region 宝可梦仓库
	/// <summary>
	/// 从仓库中删除宝可梦
	/// </summary>
	/// <param name="pd"></param>
	public void DeleteDaldedorInStore(DaldedorData pd)
	{
		if(store.Contains(pd))
		{
			store.Remove(pd);
		}
	}
	
	/// <summary>
	/// 把背包中的宝可梦放入仓库中
	/// [return]
	/// true:放入成功
	/// false:放入失败
	/// </summary>
	/// <param name="index"></param>
	public bool PutDaldedorInStore(int index)
	{
		DaldedorData daldedor = GetDaldedor(index);
		if (daldedor != null)
		{
			// The creature's item is unequipped before the move, and the creature goes to the
			// front of the store.
			daldedor.UnEquipItem();
			//放入仓库
			//从背包中删除
			daldedors.RemoveAt(index);
			store.Insert(0,daldedor);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 背包和仓库宝可梦交换
	/// [return]
	/// true:交换成功
	/// false:交换失败
	/// </summary>
	public bool SwapDaldedorFromStore(int daldedorIndex, int storeIndex)
	{
		DaldedorData daldedor = GetDaldedor(daldedorIndex);//从背包中拿取宝可梦
		//交换
		if (daldedor != null && storeIndex >= 0 && storeIndex < store.Count)
		{
			daldedor.UnEquipItem();
			
			daldedors.RemoveAt(daldedorIndex);
			daldedors.Insert(daldedorIndex, store[storeIndex]);
			store.RemoveAt(storeIndex);
			store.Insert(0, daldedor);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 把宝可梦从仓库拿取至背包中
	/// [return]
	/// true:拿取成功
	/// false:拿取失败
	/// </summary>
	public bool TakeDaldedorFromStore(DaldedorData pd)
	{
		if(store.Contains(pd))
		{
			// Appended at the end of the party when fewer than six are present.
			if(daldedors.Count < 6)
			{
				daldedors.Add(pd);
				store.Remove(pd);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// 得到仓库中所有宝可梦的图标文件名称
	/// </summary>
	public System.Collections.Generic.List<string> GetIconNamesInStore()
	{
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		DaldedorDataInDB daldedor = null;
		for (int i = 0; i < store.Count;i++)
		{
			// An empty string is added for a creature missing from the database, so the icon list
			// stays aligned index by index with store.
			daldedor = store[i].GetDatabase();
			if(daldedor != null)
			{
				list.Add(daldedor.icon);
			}
			else
			{
				list.Add(string.Empty);
				Debug.LogWarning("[Error] not find daldedor in database, id = "+store[i].hashId);
			}
		}
		
		return list;
	}
	
	/// <summary>
	/// 仓库排序
	/// </summary>
	public void SortStoreList()
	{
		// Uses the default comparer of DaldedorData.
		store.Sort();
	}
	
	/// <summary>
	/// 获得仓库精灵列表
	/// </summary>
	public System.Collections.Generic.List<DaldedorData> GetStore()
	{
		// Copy of the store list, detached from later store changes.
		System.Collections.Generic.List<DaldedorData> result = new System.Collections.Generic.List<DaldedorData>();
		result.AddRange(store);
		
		return result;
	}
	
	/// <summary>
	/// 获得仓库宝可梦数量
	/// </summary>
	/// <returns></returns>
	public int GetStoreSize()
	{
		return store.Count;
	}
	
	#endregion
	
	public bool IsAllowToOpenStoreInBagInDaldedorMenu()
	{
		return allowOpenStoreInBag;
	}
	
	/// <summary>
	/// 解锁仓库功能
	/// </summary>
	public bool UnlockStoreBtnInDaldedorMenu()
	{
		// Same 100-diamond rule as UnlockResetBtnInDaldedorMenu.
		if (GetDiamond() < 100)
		{
			return false;
		}
		
		this.allowOpenStoreInBag = true;
		
		ChangeDiamond(-100);
		
		return true;
	}
	
	public int GetDaldedorOpenInFlagOwned()
	{
		// Both counters call RefreshPkmOpF first, so owned creatures are always counted as flag 2.
		// The unlocked count, flag above 0, includes owned ones.
		RefreshPkmOpF();
		
		int sum = 0;
		
		for(int i = 0, count = this.daldedorMap.Count;i < count;i ++)
		{
			if(this.daldedorMap[i].flag == 2)
			{
				sum ++;
			}
		}
		
		return sum;
	}
	
	public int GetDaldedorOpenInFlagUnLocked()
	{
		RefreshPkmOpF();
		
		int sum = 0;
		
		for(int i = 0, count = this.daldedorMap.Count;i < count;i ++)
		{
			if(this.daldedorMap[i].flag > 0)
			{
				sum ++;
			}
		}
		
		return sum;
	}

	/// <summary>
	/// Marks every owned creature as 2 before counting, so the counts include creatures added
	/// without going through CaptureDaldedor.
	/// </summary>
	void RefreshPkmOpF()
	{
		// GetDaldedorOpen creates missing entries, so this can also grow daldedorMap.
		for(int i = 0, count = this.daldedors.Count;i < count;i ++)
		{
			GetDaldedorOpen(this.daldedors[i].hashId).flag = 2;
		}
		
		for(int i = 0, count = this.store.Count;i < count;i ++)
		{
			GetDaldedorOpen(this.store[i].hashId).flag = 2;
		}
	}

	#region NPC管理

	public NPCLoadData GetTaskNPCLoadData(string key)
	{
		// Keyed by key only, not by area; the first match wins.
		for(int i = 0, count = this.taskNpcLoadData.Count;i < count;i ++)
		{
			NPCLoadData npc = this.taskNpcLoadData[i];
			if(npc.key == key)
			{
				return npc;
			}
		}
		
		return null;
	}

	public void SetTaskNPCLoadData(NPCLoadData npc)
	{
		// Passing the stored object itself is a no-op. A different object with the same key
		// replaces the old one through remove and add, which moves it to the end of the list.
		NPCLoadData _npc = GetTaskNPCLoadData(npc.key);
		if (_npc == null)
		{
			//如果不存在就创建
			taskNpcLoadData.Add(npc);
		}
		else if (!ReferenceEquals(_npc, npc))
		{
			taskNpcLoadData.Remove(_npc);
			taskNpcLoadData.Add(npc);
		}
	}
	
	/// <summary>
	/// 返回指定地区的NPCLoadData，如果返回null则表示该地区不存在该NPC
	/// </summary>
	public NPCLoadData GetNPCLoadData(string key, GameAreaType area)
	{
		// Keyed by key and area together, so the same key may have one record per area.
		for(int i = 0, count = this.allNpcLoadData.Count;i < count;i ++)
		{
			NPCLoadData npc = this.allNpcLoadData[i];
			if(npc.key == key && npc.areaType == area)
			{
				return npc;
			}
		}
		
		return null;
	}
	
	public NPCLoadData GetNPCLoadData(string key, int area)
	{
		// Casts the int straight to GameAreaType without a range check.
		return GetNPCLoadData(key, (GameAreaType)area);
	}
	
	/// <summary>
	/// 一个参数的时候取当前area
	/// </summary>
	public NPCLoadData GetNPCLoadData(string key)
	{
		// Uses TransferManager's current game area.
		return GetNPCLoadData(key, TransferManager.Instance.currGameArea);
	}
	
	public void SetNPCLoadData(NPCLoadData npc)
	{
		// Same upsert rule as SetTaskNPCLoadData, but matched on key and area.
		NPCLoadData _npc = GetNPCLoadData(npc.key, npc.areaType);
		if (_npc == null)
		{
			//如果不存在就创建
			allNpcLoadData.Add(npc);
		}
		else if (!ReferenceEquals(_npc, npc))
		{
			allNpcLoadData.Remove(_npc);
			allNpcLoadData.Add(npc);
		}
	}
	#endregion

	#region 物件管理

	/// <summary>
	/// 通过属性获得一个物件
	/// [return]
	/// 数据结构
	/// </summary>
	/// <param name="hashId">Hash identifier.</param>
	public ItemLoadData GetItemLoadData(int hashId)
	{
		// Uses TransferManager's current map and game area.
		return GetItemLoadData(hashId, 
		                       TransferManager.Instance.currMapArea, 
		                       TransferManager.Instance.currGameArea);
	}
	
	public ItemLoadData GetItemLoadData(int hashId, MapAreaType mapType, GameAreaType areaType)
	{
		for (int i = 0, count = this.itemLoadData.Count; i < count; i++)
		{
			ItemLoadData item = itemLoadData[i];
			// An object record is identified by id, map and area together.
			if (item.hashId == hashId && item.mapType == mapType && item.areaType == areaType)
			{
				return item;
			}
		}
		
		return null;
	}
	
	public void SetItemLoadData(ItemLoadData item)
	{
		// Same upsert rule, matched on id, map and area.
		ItemLoadData _item = GetItemLoadData(item.hashId, item.mapType, item.areaType);
		if (_item == null)
		{
			//如果不存在就创建
			itemLoadData.Add(item);
		}
		else if (!ReferenceEquals(_item, item))
		{
			itemLoadData.Remove(_item);
			itemLoadData.Add(item);
		}
	}
	#endregion

	/// <summary>
	/// 根据玩家性别得到头像名称
	/// </summary>
	public string GetPlayerIconName()
	{
		// Any PlayerType other than Boy gets the girl icon.
		return mType == PlayerType.Boy? "icon_Leadboy" : "icon_Leadgirl";
	}
	
	/// <summary>
	/// 得到对手头像名称
	/// </summary>
	public string GetRivalIconName()
	{
		return "icon_Rival";
	}
	
	public void GetStrPlayTime()
	{
		// Marks the start of a new play-time interval.
		this.logTime = DateTime.Now;
	}
	
	public void GetEndPlayTime()
	{
		// Adds the whole minutes elapsed since logTime; leftover seconds are dropped at each call.
		// Example: 135 minutes adds 2 hours and 15 minutes. If that brings the minutes to 70, the
		// carry below turns it into 1 more hour and 10 minutes. A span of zero or less is added to
		// the minutes as is.
		DateTime endTime = DateTime.Now;
		TimeSpan newEndTime = new TimeSpan(endTime.Ticks);
		TimeSpan newStrTime = new TimeSpan(this.logTime.Ticks);
		TimeSpan ts = newEndTime.Subtract(newStrTime);
		int min = (int)ts.TotalMinutes;
		if(min > 0)
		{
			playHourCount += min / 60;
			playMinuteCount += min % 60;
		}
		else
		{
			playMinuteCount += min;
		}
		
		if(playMinuteCount >= 60)
		{
			playHourCount += playMinuteCount / 60;
			playMinuteCount %= 60;
		}

		// Restarts the interval, so the next measurement counts only time after this call.
		GetStrPlayTime();
	}
	#endregion
}
