/*
 * Tracks progress counters for achievements and raises an achievement tip when a counter reaches a
 * threshold. Game events come in through the public hooks: catching, evolving, levelling, fishing,
 * missions, badges, boxes and NPCs. Each hook raises one or more counters and passes the new value
 * to ProcessAchi, together with the matching threshold list from AchievementMan. ProcessAchi
 * writes a snapshot into the current save, records tip state in achiDataList and queues reached
 * achievements in itemInfoList. The DelayShow coroutine hands that queue to the tip panel once the
 * main control panel is free. SaveData and LoadData move the counters to and from the serializable
 * AchiToolData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementTool : MonoSingleton<AchievementTool>
{
	/// <summary>
	/// Serializable mirror of the counter fields below, one field per counter, filled by SaveData
	/// and read back by LoadData.
	/// </summary>
	[Serializable]
	public class AchiToolData
	{
		public int pmTypeNum;

		public List<string> pmType;

		public int pmAttrNum;

		public List<int> pmAttr;

		public int superNum;

		public int highNum;

		public int ultraNum;

		public List<int> superList;

		public List<int> highList;

		public int evolutionNum;

		public List<DaldedorData> evoPMList;

		public int fullLevelNum;

		public int maxLevelOne;

		public int fishPMNum;

		public int fishPMEvoNum;

		public int fishPMSuperNum;

		public int boxNum;

		public int badgeNum;

		public int npcNum;

		public int mainMissionNum;

		public int branchMissionNum;
	}

	/// <summary>
	/// Per-achievement flags kept in achiDataList and matched by hashID; AddAchiData writes isGet,
	/// isTip and curNum but never sets isShow, so new entries keep it false.
	/// </summary>
	[Serializable]
	public class AchiData
	{
		public bool isGet;

		public bool isTip;

		public int hashID;

		public int curNum;

		public bool isShow;
	}

	[HideInInspector]
    public int pmTypeNum;

	/// <summary>
	/// Hash IDs of counted creatures, stored as strings; CheckPMNum parses each back with
	/// int.Parse, so every entry must be a numeric string.
	/// </summary>
	[HideInInspector]
    public List<string> pmType;

	[HideInInspector]
    public int pmAttrNum;

	[HideInInspector]
    public List<int> pmAttr;

	[HideInInspector]
    public int superNum;

	[HideInInspector]
    public int highNum;

	[HideInInspector]
    public int ultraNum;

	/// <summary>
	/// Battle attributes already counted for SuperRare; CheckPMRare adds to this list and raises
	/// superNum together, one for one.
	/// </summary>
	[HideInInspector]
    public List<int> superList;

	[HideInInspector]
    public List<int> highList;

	[HideInInspector]
    public int evolutionNum;

	[HideInInspector]
    public List<DaldedorData> evoPMList;

	[HideInInspector]
    public int fullLevelNum;

	/// <summary>
	/// Highest level seen on any single creature, not a count; CheckPMLevel only ever raises it.
	/// </summary>
	[HideInInspector]
    public int maxLevelOne;

	[HideInInspector]
    public int fishPMNum;

	[HideInInspector]
    public int fishPMEvoNum;

	[HideInInspector]
    public int fishPMSuperNum;

	[HideInInspector]
    public int boxNum;

	[HideInInspector]
    public int badgeNum;

	[HideInInspector]
    public int npcNum;

	[HideInInspector]
    public int mainMissionNum;

	[HideInInspector]
    public int branchMissionNum;

	/// <summary>
	/// Tip and claim flags per achievement; GetAchiDataByID falls back to a fresh all-false entry
	/// for IDs not yet in it.
	/// </summary>
	[HideInInspector]
    public List<AchiData> achiDataList = new List<AchiData>();

	/// <summary>
	/// Set when the DelayShow coroutine starts; while it is true, further tips only append to
	/// itemInfoList instead of starting another coroutine.
	/// </summary>
	[HideInInspector]
    public bool isLoadTip;

	/// <summary>
	/// Achievements waiting for the tip panel; DelayShow passes this same list object to
	/// UiAchievementTip.Show.
	/// </summary>
	private List<Achievement> itemInfoList = new List<Achievement>();

	/// <summary>
	/// The lists are created here so the Check methods can run before LoadData supplies saved ones;
	/// the mission end callbacks are routed into the two mission counters.
	/// </summary>
	private void Awake()
    {
        this.pmType = new List<string>();
        this.pmAttr = new List<int>();
        this.superList = new List<int>();
        this.highList = new List<int>();
        this.evoPMList = new List<DaldedorData>();
        Mission.mainEnd = CompleteMainMission;
        Mission.sideEnd = CompleteBranchMission;
    }

	/// <summary>
	/// Counts distinct evolution groups: a creature is skipped when any stored hash ID shares its
	/// evolveGroupId. With "12" stored and a new creature 15 in the same group, the loop returns
	/// and pmTypeNum stays the same; a creature from a new group is added and ProcessAchi gets the
	/// raised count.
	/// </summary>
	private void CheckPMNum(DaldedorData pmData)
	{
		int evolveGroupId = pmData.GetDatabase().evolveGroupId;
		for (int i = 0; i < pmType.Count; i++)
		{
			// Each stored ID is looked up in the database on every call, so the cost grows with
			// the number of counted groups.
			if (DaldedorMgr.Instance.GetDaldedorDataInDB(int.Parse(pmType[i])).evolveGroupId == evolveGroupId)
			{
				return;
			}
		}
		if (pmType.IndexOf(pmData.hashId.ToString()) == -1)
		{
			pmType.Add(pmData.hashId.ToString());
			pmTypeNum++;
			ProcessAchi(AchievementMan.Instance.pmNumList, pmTypeNum);
		}
	}

	/// <summary>
	/// Counts distinct battle attributes; an attribute already in pmAttr changes nothing and raises
	/// no tip.
	/// </summary>
	private void CheckPMAttr(DaldedorData pmData)
	{
		int battleAttribute = pmData.GetDatabase().battleAttribute;
		if (pmAttr.IndexOf(battleAttribute) == -1)
		{
			pmAttr.Add(battleAttribute);
			pmAttrNum++;
			ProcessAchi(AchievementMan.Instance.parNumList, pmAttrNum);
		}
	}

	/// <summary>
	/// Counts distinct attributes per rarity: two SuperRare creatures of one attribute raise
	/// superNum once, while a HighRare of that attribute still counts toward highNum. Other
	/// rarities fall through the switch untouched.
	/// </summary>
	private void CheckPMRare(DaldedorData pmData)
	{
		PkmRare rare = pmData.GetDatabase().rare;
		int battleAttribute = pmData.GetDatabase().battleAttribute;
		switch (rare)
		{
		case PkmRare.HighRare:
			if (highList.IndexOf(battleAttribute) == -1)
			{
				highNum++;
				highList.Add(battleAttribute);
				ProcessAchi(AchievementMan.Instance.highList, highNum);
			}
			break;
		case PkmRare.SuperRare:
			if (superList.IndexOf(battleAttribute) == -1)
			{
				superNum++;
				superList.Add(battleAttribute);
				ProcessAchi(AchievementMan.Instance.superList, superNum);
			}
			break;
		}
	}

	/// <summary>
	/// There is no de-duplication here: every UltraRare creature passed in raises ultraNum by one.
	/// </summary>
	private void CheckPMUltra(DaldedorData pmData)
	{
		if (pmData.GetDatabase().rare == PkmRare.UltraRare)
		{
			ultraNum++;
			ProcessAchi(AchievementMan.Instance.ultraList, ultraNum);
		}
	}

	/// <summary>
	/// Tracks a maximum rather than a count: levels 10 and then 8 leave maxLevelOne at 10, and the
	/// second call raises no check.
	/// </summary>
	private void CheckPMLevel(DaldedorData pmData)
	{
		int level = pmData.level;
		if (level > maxLevelOne)
		{
			maxLevelOne = level;
			ProcessAchi(AchievementMan.Instance.levelList, maxLevelOne);
		}
	}

	/// <summary>
	/// Counts calls, not creatures: a creature at or above DaldedorData.MaxLevel counts again each
	/// time it passes through CatchPM or UpLevelPM.
	/// </summary>
	private void CheckPMFullLevel(DaldedorData pmData)
	{
		int level = pmData.level;
		if (level >= DaldedorData.MaxLevel)
		{
			fullLevelNum++;
			ProcessAchi(AchievementMan.Instance.fullLevelList, fullLevelNum);
		}
	}

	/// <summary>
	/// The AI id is resolved to its settings and then to the database entry that supplies evolved
	/// and rare. Each fishing counter only moves from 0 to 1, so these achievements can be met only
	/// by a threshold of 1.
	/// </summary>
	public void FishPM(int aiId)
	{
		DaldedorMgr instance = DaldedorMgr.Instance;
		DaldedorAISettings daldedorAISettings = instance.GetDaldedorAISettings(aiId);
		DaldedorDataInDB daldedorDataInDB = instance.GetDaldedorDataInDB(daldedorAISettings.daldedorId);
		if (fishPMNum == 0)
		{
			fishPMNum++;
			ProcessAchi(AchievementMan.Instance.fishPMList, fishPMNum);
		}
		int evolved = daldedorDataInDB.evolved;
		// An evolved value above 1 is what counts toward fishPMEvoNum.
		if (evolved > 1 && fishPMEvoNum == 0)
		{
			fishPMEvoNum++;
			ProcessAchi(AchievementMan.Instance.fishEvoPMList, fishPMEvoNum);
		}
		if (daldedorDataInDB.rare == PkmRare.SuperRare && fishPMSuperNum == 0)
		{
			fishPMSuperNum++;
			ProcessAchi(AchievementMan.Instance.fishSuperPM, fishPMSuperNum);
		}
	}

	public void CatchPMRemove()
	{
	}

	/// <summary>
	/// Runs all six checks in order; each one may call ProcessAchi on its own, which saves and can
	/// queue tips.
	/// </summary>
	public void CatchPM(DaldedorData pmData)
	{
		CheckPMNum(pmData);
		CheckPMAttr(pmData);
		CheckPMRare(pmData);
		CheckPMUltra(pmData);
		CheckPMLevel(pmData);
		CheckPMFullLevel(pmData);
	}

	/// <summary>
	/// Saves the snapshot first, then raises a tip once for each achievement in achievements with totalNum
	/// at or below num that is not yet got, tipped or shown; isTip is recorded so the same tip
	/// never fires twice.
	/// </summary>
	private void ProcessAchi(List<Achievement> achievements, int num)
	{
		DataManager.I.currData.toolData = SaveData();
		foreach (Achievement item in achievements)
		{
			AchiData achiDataByID = GetAchiDataByID(item.hashID);
			// With num 3, an achievement whose totalNum is 3 fires; one whose totalNum is 5 waits
			// for a later, higher count.
			if (!achiDataByID.isGet && item.totalNum <= num && !achiDataByID.isTip && !achiDataByID.isShow)
			{
				item.isTip = true;
				AddAchiData(item);
				LoadTipUI(item);
				// The main panel mark is refreshed only when that panel exists and is active.
				if (Panel_Main.Instance != null && Panel_Main.Instance.isActiveAndEnabled)
				{
					Panel_Main.Instance.SetAchiMarkState();
				}
			}
		}
	}

	/// <summary>
	/// Evolution skips the ultra and level checks; each call raises evolutionNum by one.
	/// </summary>
	public void EvolutionPM(DaldedorData pmData)
	{
		evolutionNum++;
		CheckPMNum(pmData);
		CheckPMAttr(pmData);
		CheckPMRare(pmData);
	}

	/// <summary>
	/// Same checks as CatchPM except the ultra check, so levelling an UltraRare creature never
	/// raises ultraNum.
	/// </summary>
	public void UpLevelPM(DaldedorData pmData)
	{
		CheckPMNum(pmData);
		CheckPMAttr(pmData);
		CheckPMRare(pmData);
		CheckPMLevel(pmData);
		CheckPMFullLevel(pmData);
	}

	/// <summary>
	/// Reached through Mission.sideEnd, which Awake wires up; each completion adds one.
	/// </summary>
	public void CompleteBranchMission()
	{
		branchMissionNum++;
		ProcessAchi(AchievementMan.Instance.bracnchList, branchMissionNum);
	}

	public void CompleteMainMission()
	{
		mainMissionNum++;
		ProcessAchi(AchievementMan.Instance.mainList, mainMissionNum);
	}

	/// <summary>
	/// Each call adds one with no check for repeats, and the new total is tested against the badge
	/// thresholds.
	/// </summary>
	public void GetBadge()
	{
		badgeNum++;
		ProcessAchi(AchievementMan.Instance.badgeList, badgeNum);
	}

	public void GetFish()
	{
	}

	public void GetBox()
	{
		boxNum++;
		ProcessAchi(AchievementMan.Instance.boxList, boxNum);
	}

	public void GetNPC()
	{
		npcNum++;
		ProcessAchi(AchievementMan.Instance.npcList, npcNum);
	}

	/// <summary>
	/// Upsert by hashID: a matching entry is overwritten in place, otherwise a new one is appended,
	/// so this method never adds a second entry for the same ID.
	/// </summary>
	public void AddAchiData(Achievement achiItem)
	{
		for (int i = 0; i < achiDataList.Count; i++)
		{
			if (achiDataList[i].hashID == achiItem.hashID)
			{
				achiDataList[i].isGet = achiItem.isGet;
				achiDataList[i].isTip = achiItem.isTip;
				achiDataList[i].curNum = achiItem.curNum;
				return;
			}
		}
		AchiData achiData = new AchiData();
		achiData.hashID = achiItem.hashID;
		achiData.isGet = achiItem.isGet;
		achiData.isTip = achiItem.isTip;
		achiData.curNum = achiItem.curNum;
		achiDataList.Add(achiData);
	}

	/// <summary>
	/// Linear search by ID; the fallback entry is not added to achiDataList, so changes made to it
	/// are not kept.
	/// </summary>
	public AchiData GetAchiDataByID(int achiID)
	{
		for (int i = 0; i < achiDataList.Count; i++)
		{
			AchiData result = achiDataList[i];
			if (achiDataList[i].hashID == achiID)
			{
				return result;
			}
		}
		AchiData achiData = new AchiData();
		achiData.hashID = achiID;
		return achiData;
	}

	/// <summary>
	/// Queues the achievement and starts DelayShow only if no display is already pending.
	/// </summary>
	private void LoadTipUI(Achievement item)
	{
		itemInfoList.Add(item);
		if (!isLoadTip)
		{
			isLoadTip = true;
			StartCoroutine(DelayShow());
		}
	}

	/// <summary>
	/// Maps an achievement's PmType to its live counter, read from the singleton instance; a type
	/// with no case gives 0, so it never meets a positive totalNum.
	/// </summary>
	public int ChooseAchievementType(Achievement achievement)
	{
		int result = 0;
		switch (achievement.pmType)
		{
		case PmType.pmNum:
			result = MonoSingleton<AchievementTool>.Instance.pmTypeNum;
			break;
		case PmType.parNum:
			result = MonoSingleton<AchievementTool>.Instance.pmAttrNum;
			break;
		case PmType.high:
			result = MonoSingleton<AchievementTool>.Instance.highNum;
			break;
		case PmType.super:
			result = MonoSingleton<AchievementTool>.Instance.superNum;
			break;
		case PmType.ultra:
			result = MonoSingleton<AchievementTool>.Instance.ultraNum;
			break;
		case PmType.level:
			result = MonoSingleton<AchievementTool>.Instance.maxLevelOne;
			break;
		case PmType.evolutionNum:
			result = MonoSingleton<AchievementTool>.Instance.evolutionNum;
			break;
		case PmType.fullLevel:
			result = MonoSingleton<AchievementTool>.Instance.fullLevelNum;
			break;
		case PmType.badgeNum:
			result = MonoSingleton<AchievementTool>.Instance.badgeNum;
			break;
		case PmType.pmFish:
			result = MonoSingleton<AchievementTool>.Instance.fishPMNum;
			break;
		case PmType.pmFishEvo:
			result = MonoSingleton<AchievementTool>.Instance.fishPMEvoNum;
			break;
		case PmType.pmFishSuper:
			result = MonoSingleton<AchievementTool>.Instance.fishPMSuperNum;
			break;
		case PmType.box:
			result = MonoSingleton<AchievementTool>.Instance.boxNum;
			break;
		case PmType.npc:
			result = MonoSingleton<AchievementTool>.Instance.npcNum;
			break;
		case PmType.mainMission:
			result = MonoSingleton<AchievementTool>.Instance.mainMissionNum;
			break;
		case PmType.branchMission:
			result = MonoSingleton<AchievementTool>.Instance.branchMissionNum;
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns true when any achievement in any group is reached, unclaimed and shown (isShow ==
	/// 1); it scans every entry without stopping early.
	/// </summary>
	public bool CheckAchievementState(List<List<Achievement>> list)
	{
		bool result = false;
		for (int i = 0; i < list.Count; i++)
		{
			List<Achievement> achievements = list[i];
			for (int j = 0; j < achievements.Count; j++)
			{
				int num = MonoSingleton<AchievementTool>.Instance.ChooseAchievementType(achievements[j]);
				if (num >= achievements[j].totalNum && !achievements[j].isGet && achievements[j].isShow == 1)
				{
					result = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Polls every two seconds until Panel_Control is active and neither the operation tutorial nor
	/// the captured tip is open, then requests the tip panel once and leaves the loop.
	/// </summary>
	private IEnumerator DelayShow()
	{
		while (true)
		{
			if (Panel_Control.Instance != null && Panel_Control.Instance.isActiveAndEnabled && UISingleton<UIOperationTutorial>.Instance == null && UISingleton<UICapturedTip>.Instance == null)
			{
				// The callback reads itemInfoList when it runs, so tips queued between the request
				// and the load are included.
				GameUIControl.Instance.LoadUINP(GameUIType.Panel_AchievementTip, delegate(GameObject gu)
				{
					UiAchievementTip component = gu.GetComponent<UiAchievementTip>();
					if (component != null)
					{
						component.Show(itemInfoList);
					}
				});
				break;
			}
			yield return new WaitForSeconds(2f);
		}
	}

	/// <summary>
	/// Counters are copied by value, but the lists are the live objects, so the snapshot keeps
	/// changing as this component adds to them.
	/// </summary>
	public AchiToolData SaveData()
    {
        AchiToolData result = new AchiToolData();
        result.pmTypeNum = this.pmTypeNum;
        result.pmType = this.pmType;
        result.pmAttrNum = this.pmAttrNum;
        result.pmAttr = this.pmAttr;
        result.superNum = this.superNum;
        result.highNum = this.highNum;
        result.ultraNum = this.ultraNum;
        result.superList = this.superList;
        result.highList = this.highList;
        result.evolutionNum = this.evolutionNum;
        result.evoPMList = this.evoPMList;
        result.fullLevelNum = this.fullLevelNum;
        result.maxLevelOne = this.maxLevelOne;
        result.badgeNum = this.badgeNum;
        result.boxNum = this.boxNum;
        result.npcNum = this.npcNum;
        result.fishPMNum = this.fishPMNum;
        result.fishPMEvoNum = this.fishPMEvoNum;
        result.fishPMSuperNum = this.fishPMSuperNum;
        result.mainMissionNum = this.mainMissionNum;
        result.branchMissionNum = this.branchMissionNum;
        return result;
    }

	/// <summary>
	/// Adopts the saved lists themselves, so later counting edits atd's lists too; atd and its
	/// lists must be non-null, because the Check methods call IndexOf and Count on them.
	/// </summary>
	public void LoadData(AchiToolData atd)
    {
        this.pmTypeNum = atd.pmTypeNum;
        this.pmType = atd.pmType;
        this.pmAttrNum = atd.pmAttrNum;
        this.pmAttr = atd.pmAttr;
        this.superNum = atd.superNum;
        this.highNum = atd.highNum;
        this.ultraNum = atd.ultraNum;
        this.superList = atd.superList;
        this.highList = atd.highList;
        this.evolutionNum = atd.evolutionNum;
        this.evoPMList = atd.evoPMList;
        this.fullLevelNum = atd.fullLevelNum;
        this.maxLevelOne = atd.maxLevelOne;
        this.badgeNum = atd.badgeNum;
        this.boxNum = atd.boxNum;
        this.npcNum = atd.npcNum;
        this.fishPMNum = atd.fishPMNum;
        this.fishPMEvoNum = atd.fishPMEvoNum;
        this.fishPMSuperNum = atd.fishPMSuperNum;
        this.mainMissionNum = atd.mainMissionNum;
        this.branchMissionNum = atd.branchMissionNum;
    }
}
