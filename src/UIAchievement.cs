/*
 * Shows the achievement list panel, with four category tabs and red marks that flag claimable
 * entries. A tab click puts one of AchievementMan's grouped lists into curItemList and, through
 * ChangeBtnSprite, rebuilds the grid in CreatItem. Items come from a pool in allAchiItemList,
 * walked by the curItemIndex cursor. CreatItem resets the cursor, GetAchiItem reuses or
 * instantiates items, and HideResidueItem parks the unused rest under otherGrid. Each tab's mark
 * comes from AchievementTool.CheckAchievementState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAchievement : MonoSingleton<UIAchievement>
{
	[SerializeField]
	private UILabel achiLabel;

	[SerializeField]
	private AchievementItem achievementItem;

	[SerializeField]
	private UIGrid uiGrid;

	[SerializeField]
	private Transform otherGrid;

	[SerializeField]
	private UIScrollView uiSV;

	[SerializeField]
	private GameObject pmBtn;

	[SerializeField]
	private GameObject eventBtn;

	[SerializeField]
	private GameObject fightBtn;

	[SerializeField]
	private GameObject missionBtn;

	[SerializeField]
	private GameObject linkIOSBtn;

	[SerializeField]
	private GameObject closeBtn;

	[SerializeField]
	private UISprite pmSprite;

	[SerializeField]
	private UISprite eventSprite;

	[SerializeField]
	private UISprite fightSprite;

	[SerializeField]
	private UISprite missionSprite;

	[SerializeField]
	private UISprite pmMark;

	[SerializeField]
	private UISprite eventMark;

	[SerializeField]
	private UISprite fightMark;

	[SerializeField]
	private UISprite missionMark;

	/// <summary>
	/// Tab sprite currently drawn as pressed; it stays null until the first tab is chosen.
	/// </summary>
	private UISprite curBtnSprite;

	private UISprite curItemSprite;

	private List<AchievementItem> allAchiItemList;

	/// <summary>
	/// Next pool slot that GetAchiItem hands out, which equals the number of items used since the
	/// last reset.
	/// </summary>
	private int curItemIndex;

	private List<List<Achievement>> curItemList;

	/// <summary>
	/// Destroy resets this to 0 when it is 1.
	/// </summary>
	[HideInInspector]
	public int entrance;

	/// <summary>
	/// Handlers and lists are set here, before OnEnable and Start call ClickPM; the iOS link button
	/// is hidden and gets no handler.
	/// </summary>
	private void Awake()
	{
		UIEventListener.Get(pmBtn).onClick = ClickPM;
		UIEventListener.Get(eventBtn).onClick = ClickEvent;
		UIEventListener.Get(missionBtn).onClick = ClickMission;
		UIEventListener.Get(fightBtn).onClick = ClickFight;
		UIEventListener.Get(closeBtn).onClick = ClickClose;
		linkIOSBtn.gameObject.SetActive(false);
		allAchiItemList = new List<AchievementItem>();
		curItemList = new List<List<Achievement>>();
	}

	/// <summary>
	/// Each enable re-evaluates the marks and reopens the PM tab; passing null skips the click
	/// sound.
	/// </summary>
	private void OnEnable()
	{
		UISingleton<Panel_Money>.Instance.Show(true, 43f);
		ChangeMark();
		ClickPM(null);
	}

	/// <summary>
	/// The null check covers the case where Panel_Money no longer exists when this panel is
	/// disabled.
	/// </summary>
	private void OnDisable()
	{
		if (UISingleton<Panel_Money>.Instance != null)
		{
			UISingleton<Panel_Money>.Instance.ResetLocalheight();
		}
	}

	private void Start()
	{
		ClickPM(null);
		achiLabel.text = DataManager.I.currData.achiPoint.ToString();
		ChangeMark();
		UISingleton<Panel_Money>.Instance.Show(true, 43f);
	}

	/// <summary>
	/// Claimed items are sorted apart, reached but unclaimed ones go first, and the rest go in
	/// between; for example, curNum 5 with totalNum 5 and isGet false is claimable.
	/// </summary>
	private void FilterAchievementItem(AchievementItem aItem, List<AchievementItem> claimable, List<AchievementItem> inProgress, List<AchievementItem> claimed)
	{
		Achievement achievement = aItem.achievement;
		if (achievement.isGet)
		{
			claimed.Add(aItem);
		}
		else if (achievement.curNum >= achievement.totalNum)
		{
			claimable.Add(aItem);
		}
		else
		{
			inProgress.Add(aItem);
		}
	}

	private void CreatItem()
	{
		List<AchievementItem> list = new List<AchievementItem>();
		List<AchievementItem> inProgress = new List<AchievementItem>();
		List<AchievementItem> claimed = new List<AchievementItem>();
		// Resetting the cursor makes the rebuild reuse pooled items from slot 0.
		curItemIndex = 0;
		Transform transform = uiGrid.transform;
		using (List<List<Achievement>>.Enumerator enumerator = curItemList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				List<Achievement> current = enumerator.Current;
				for (int i = 0; i < current.Count; i++)
				{
					Achievement achievement = current[i];
					// An entry with isShow 0 gets no item at all.
					if (achievement.isShow != 0)
					{
						AchievementItem achiItem = GetAchiItem(true);
						achiItem.SetData(achievement);
						FilterAchievementItem(achiItem, list, inProgress, claimed);
					}
				}
			}
		}
		// The claimable list doubles as the result, so the final order is claimable, then in
		// progress, then claimed.
		list.AddRange(inProgress);
		list.AddRange(claimed);
		foreach (AchievementItem item in list)
		{
			// Reparenting and moving each item to last sibling, in list order, make Reposition lay
			// the grid out in that order.
			item.transform.parent = transform;
			item.transform.SetAsLastSibling();
			item.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		uiGrid.Reposition();
		// This must run after the loop, so that curItemIndex marks the first unused pool slot.
		HideResidueItem();
		uiSV.ResetPosition();
	}

	/// <summary>
	/// Loads the award icon under group 5556, the same group OnDestroy unloads; the texture is set
	/// in the callback once loading finishes.
	/// </summary>
	private void LoadIconTextrue(AchievementItem item)
	{
		TextureMgr tmgr = ResourceMgr<Texture, TextureMgr>.Instance;
		int IconGroupId = 5556;
		tmgr.LoadUncompressed(item.achievement.awardIcon, IconGroupId, (Action)delegate
		{
			Texture mon = tmgr.Get2(item.achievement.awardIcon, IconGroupId);
			item.SetIconTexture(mon);
		});
	}

	private void OnDestroy()
	{
		TextureMgr instance = ResourceMgr<Texture, TextureMgr>.Instance;
		if (instance != null)
		{
			instance.UnLoad(5556);
		}
		// Clears the shared singleton reference held for this panel.
		MonoSingleton<UIAchievement>._instance = null;
	}

	/// <summary>
	/// One mark per category, on when CheckAchievementState finds a reached, unclaimed and shown
	/// entry in it.
	/// </summary>
	public void ChangeMark()
	{
		Func<List<List<Achievement>>, bool> arg = MonoSingleton<AchievementTool>.Instance.CheckAchievementState;
		AchievementMan instance = AchievementMan.Instance;
		this.pmMark.gameObject.SetActive(arg(instance.pmList));
		this.eventMark.gameObject.SetActive(arg(instance.eventList));
		this.fightMark.gameObject.SetActive(arg(instance.fightList));
		this.missionMark.gameObject.SetActive(arg(instance.missionList));
    }

	/// <summary>
	/// With 10 pooled items and 6 used, slots 6 to 9 are deactivated and moved under otherGrid;
	/// GetAchiItem advances curItemIndex in step with i.
	/// </summary>
	private void HideResidueItem()
	{
		for (int i = curItemIndex; i < allAchiItemList.Count; i++)
		{
			AchievementItem achiItem = GetAchiItem(false);
			achiItem.transform.parent = otherGrid;
		}
	}

	/// <summary>
	/// Returns the item at the cursor, instantiating a copy of the template when the pool is used
	/// up, then advances the cursor and sets the item's active state.
	/// </summary>
	private AchievementItem GetAchiItem(bool state)
	{
		AchievementItem achievementItem;
		if (curItemIndex >= allAchiItemList.Count)
		{
			achievementItem = UnityEngine.Object.Instantiate(this.achievementItem) as AchievementItem;
			allAchiItemList.Add(achievementItem);
		}
		else
		{
			achievementItem = allAchiItemList[curItemIndex];
		}
		curItemIndex++;
		achievementItem.gameObject.SetActive(state);
		return achievementItem;
	}

	private void ClickLInkIOS(GameObject go)
	{
		ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
	}

	private void ClickPM(GameObject go)
	{
		if (go != null)
		{
			ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
		}
		curItemList = AchievementMan.Instance.pmList;
		ChangeBtnSprite(pmSprite);
	}

	private void ClickEvent(GameObject go)
	{
		ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
		curItemList = AchievementMan.Instance.eventList;
		ChangeBtnSprite(eventSprite);
	}

	private void ClickFight(GameObject go)
	{
		ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
		curItemList = AchievementMan.Instance.fightList;
		ChangeBtnSprite(fightSprite);
	}

	private void ClickMission(GameObject go)
	{
		ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
		curItemList = AchievementMan.Instance.missionList;
		ChangeBtnSprite(missionSprite);
	}

	private void ClickClose(GameObject go)
	{
		ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
		Destroy();
		GameUIControl.Instance.DeletePanel(base.gameObject);
	}

	/// <summary>
	/// Puts the previous tab back to "anniu", marks the new one "anniudown" and rebuilds the grid;
	/// the first call has no previous tab to restore.
	/// </summary>
	private void ChangeBtnSprite(UISprite uiSprite)
	{
		string spriteName = "anniudown";
		string spriteName2 = "anniu";
		if (curBtnSprite == null)
		{
			curBtnSprite = uiSprite;
		}
		else
		{
			curBtnSprite.spriteName = spriteName2;
			curBtnSprite = uiSprite;
		}
		curBtnSprite.spriteName = spriteName;
		CreatItem();
	}

	/// <summary>
	/// Same swap pattern for the selected item: the new one gets "content-back" and the previous
	/// one is restored to "content".
	/// </summary>
	public void ChangeItemSprite(UISprite uiSprite)
	{
		string spriteName = "content";
		string spriteName2 = "content-back";
		if (curItemSprite == null)
		{
			curItemSprite = uiSprite;
		}
		else
		{
			curItemSprite.spriteName = spriteName;
			curItemSprite = uiSprite;
		}
		curItemSprite.spriteName = spriteName2;
	}

	/// <summary>
	/// The points label is refreshed only when ApplyAwards reports success.
	/// </summary>
	public void AddAchiPoint(List<int> awardIDList, List<int> amountList)
	{
		if (MonoSingleton<MissionManager>.Instance.ApplyAwards(awardIDList, amountList))
		{
			achiLabel.text = DataManager.I.currData.achiPoint.ToString();
		}
	}

	/// <summary>
	/// A private helper, not Unity's Object.Destroy: ClickClose calls it to hide the money bar
	/// before deleting the panel.
	/// </summary>
	private void Destroy()
	{
		UISingleton<Panel_Money>.Instance.Show(false, 0f);
		if (entrance == 1)
		{
			entrance = 0;
		}
	}
}
