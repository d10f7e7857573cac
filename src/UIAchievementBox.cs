/*
 * Shows four reward boxes that unlock at achievement-point thresholds and pays out each box's
 * awards once. The lists built in Awake are parallel and indexed by box 0 to 3, and ChooseBoxIndex
 * maps the touched sprite's name to that index. Claimed flags live in the save's achiBoxStateList,
 * which getBoxStateList refers to, so claiming a box here updates the save data. Holding a box
 * that cannot be claimed sets pressState, and Update then refills the tips panel every frame until
 * release.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIAchievementBox : MonoSingleton<UIAchievementBox>
{
	[SerializeField]
	private List<UILabel> achiLabelList;

	[SerializeField]
	private List<UISprite> spriteList;

	[SerializeField]
	private ParticleSystem getPs;

	[SerializeField]
	private GameObject award3;

	[SerializeField]
	private List<UILabel> labelList;

	[SerializeField]
	private GameObject tipsPanel;

	[SerializeField]
	private UITexture tipsBack;

	[SerializeField]
	private TweenAlpha ta;

	private bool pressState;

	private string pressName = string.Empty;

	private List<int> achiPointList;

	private List<bool> getBoxStateList;

	private List<List<string>> boxStrList;

	private List<List<int>> awardIDList;

	private List<List<int>> awardNumList;

	private void Awake()
	{
		// Entry k of each awardIDList row pairs with entry k of the same awardNumList row; the
		// last box has three awards instead of two.
		awardIDList = new List<List<int>>
		{
			new List<int>
			{
				4001,
				4003
			},
			new List<int>
			{
				4001,
				4003
			},
			new List<int>
			{
				4001,
				4003
			},
			new List<int>
			{
				4001,
				4003,
				4051
			}
		};
		awardNumList = new List<List<int>>
		{
			new List<int>
			{
				2000,
				10
			},
			new List<int>
			{
				5000,
				15
			},
			new List<int>
			{
				10000,
				20
			},
			new List<int>
			{
				20000,
				30,
				1
			}
		};
		// Achievement points each box needs, in ascending order.
		achiPointList = new List<int>
		{
			1500,
			3000,
			4000,
			5000
		};
		// For each box, index 0 is the unclaimed sprite name and index 1 the claimed one.
		boxStrList = new List<List<string>>
		{
			new List<string>
			{
				"A1",
				"A2"
			},
			new List<string>
			{
				"C1",
				"C2"
			},
			new List<string>
			{
				"B1",
				"B2"
			},
			new List<string>
			{
				"D1",
				"D2"
			}
		};
	}

	private void Start()
	{
		// An empty list is treated as a new save and filled with four unclaimed flags, one per
		// box.
		if (DataManager.I.currData.achiBoxStateList.Count == 0)
		{
			DataManager.I.currData.achiBoxStateList = new List<bool>
			{
				false,
				false,
				false,
				false
			};
		}
		getBoxStateList = DataManager.I.currData.achiBoxStateList;
		for (int i = 0; i < achiPointList.Count; i++)
		{
			int num = achiPointList[i];
			achiLabelList[i].text = "X " + num;
			UIEventListener.Get(spriteList[i].gameObject).onClick = ClickBox;
			UIEventListener.Get(spriteList[i].gameObject).onPress = ClickPress;
			if (getBoxStateList[i])
			{
				spriteList[i].spriteName = boxStrList[i][1];
			}
			else
			{
				spriteList[i].spriteName = boxStrList[i][0];
			}
		}
	}

	/// <summary>
	/// Any name outside Sprite1 to Sprite4 falls back to 0, the first box.
	/// </summary>
	private int ChooseBoxIndex(string goName)
	{
		int result = 0;
		switch (goName)
		{
		case "Sprite1":
			result = 0;
			break;
		case "Sprite2":
			result = 1;
			break;
		case "Sprite3":
			result = 2;
			break;
		case "Sprite4":
			result = 3;
			break;
		}
		return result;
	}

	private void ClickPress(GameObject go, bool state)
	{
		if (state)
		{
			int index = ChooseBoxIndex(go.name);
			int num = achiPointList[index];
			// Tips are shown only for a box that is locked or already claimed: with a threshold of
			// 3000, 2500 points show tips, while 3200 points on an unclaimed box show none,
			// because the click claims it.
			if (num > DataManager.I.currData.achiPoint || (num <= DataManager.I.currData.achiPoint && getBoxStateList[index]))
			{
				pressState = true;
				pressName = go.name;
			}
		}
		else
		{
			// On release, state is false, so this hides the tips panel and stops the per-frame
			// refresh.
			tipsPanel.gameObject.SetActive(state);
			pressState = false;
		}
	}

	private void ClickBox(GameObject go)
	{
		int index = ChooseBoxIndex(go.name);
		int i = achiPointList[index];
		// Re-read so the check uses the save's current list.
		getBoxStateList = DataManager.I.currData.achiBoxStateList;
		if (i <= DataManager.I.currData.achiPoint && !getBoxStateList[index])
		{
			ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
		}
		else
        {
            ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.UnClick);
            return;
        }
        UnifiedChange.ResetShader(getPs.transform);
        getPs.transform.parent = spriteList[index].transform;
        getPs.transform.localPosition = Vector3.zero;
        getPs.gameObject.SetActive(true);
        getPs.Play();
        // Writing the flag updates the save list, and removing the click handler blocks a second
        // claim.
        getBoxStateList[index] = true;
        UIEventListener.Get(spriteList[index].gameObject).onClick = null;
        spriteList[index].spriteName = boxStrList[index][1];
		MonoSingleton<MissionManager>.Instance.ApplyAwards(awardIDList[index], awardNumList[index]);
	}

	private void Update()
	{
		if (pressState)
		{
			SetTipsBoxData();
		}
	}

	private void SetTipsBoxData()
	{
		tipsPanel.gameObject.SetActive(true);
		int index = ChooseBoxIndex(pressName);
		List<int> list = awardNumList[index];
		for (int i = 0; i < list.Count; i++)
		{
			labelList[i].text = list[i].ToString();
		}
		// Three or more awards need the third slot and the taller background.
		if (list.Count >= 3)
		{
			award3.gameObject.SetActive(true);
			tipsBack.SetDimensions(432, 331);
		}
		else
		{
			award3.gameObject.SetActive(false);
			tipsBack.SetDimensions(432, 233);
		}
	}
}
