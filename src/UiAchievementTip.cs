/*
 * Shows queued achievement tips one at a time, each for 1.5 seconds. Show takes the list and
 * starts the clock. Update refreshes the labels from the first entry; when its time is up, it
 * drops that entry and then either plays the sound and sets the icon for the next one, or destroys
 * the tip once the list is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class UiAchievementTip : MonoSingleton<UiAchievementTip>
{

	[SerializeField]
	private GameObject tips;
	[SerializeField]
	private UILabel lName; //成就名称
	[SerializeField]
	private UILabel lContent; //成就描述
	[SerializeField]
	private TweenPosition tp;//动画
	[SerializeField]
	private TweenAlpha ta;//动画

    [SerializeField]
    private   UISprite icon;


	private bool bTime;

	private List<Achievement> itemInfoList = new List<Achievement> ();

	private float startTime = 1.5f;
	

	private bool isClick;
	// Use this for initialization
	void Awake ()
	{
		UIEventListener.Get (tips.gameObject).onClick = ClickToOpen;
	}
	
	void Start ()
	{
		tp.ResetToBeginning ();
		tp.PlayForward ();

	}

	void Update ()
	{
		if (bTime) {
			startTime -= Time.deltaTime;
			lName.text = Localization.Get(itemInfoList [0].awardName);
			lContent.text = Localization.Get(itemInfoList [0].content);
			
			
			if (startTime <= 0) {
				startTime = 1.5f;
				itemInfoList.RemoveAt (0);
				if (itemInfoList.Count <= 0) {

					bTime = false;
					itemInfoList = new List<Achievement> ();
					// Clears AchievementTool's isLoadTip flag before the tip destroys itself.
					AchievementTool.Instance.isLoadTip = false;
					Destroy (this.gameObject);
				} else {
                    ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.Achievement);
                    icon.spriteName = itemInfoList[0].awardIcon;
				}
			

			}
		}
	}

	//显示成就提示消息
	public void Show (List<Achievement> _itemInfoList)
	{
		// Keeps the caller's list itself, so the removals in Update also empty that list; it needs
		// at least one entry.
		itemInfoList = _itemInfoList;
		bTime = true;
        ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.Achievement);
        icon.spriteName = itemInfoList[0].awardIcon;
	}

    private void LoadIconTextrue(string iconName)
    {
        var tmgr = ResourceMgr<Texture, TextureMgr>.Instance;
        tmgr.LoadUncompressed(iconName, 5557, () =>
        {
            Texture t = tmgr.Get2(iconName, 5557);
            icon.mainTexture = t;
        });
    }

    /// <summary>
    /// Unloads the texture group that the icon loader uses and clears the singleton's instance
    /// field.
    /// </summary>
    private void OnDestroy()
    {
        var tmgr = ResourceMgr<Texture, TextureMgr>.Instance;
        if (tmgr != null)
        {
            tmgr.UnLoad(5557);
        }
        _instance = null;
    }

    private void ClickToOpen(GameObject go){
		if(isClick){
			isClick = true;
		}
	}
}
