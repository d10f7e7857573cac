/*
 * Drives one row of the achievement list UI: SetData fills the labels and icon from an
 * Achievement, asks AchievementTool for the current progress count and shows a progress label, a
 * claim button or the completed mark. Claiming marks the achievement as got, records it with
 * AchievementTool, grants its rewards through UIAchievement, redraws the row and refreshes the
 * notice marks.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementItem : MonoBehaviour {

    [SerializeField] UILabel stateLabel;
    [SerializeField] UILabel achiLabel;
    [SerializeField] UILabel contentLabel;
    [SerializeField] UILabel pointLabel;
    [SerializeField] UILabel diamondLabel;
    [SerializeField] UIButton getBtn;
    [SerializeField] UISprite icon;
    [SerializeField] UISprite back;
    [SerializeField] UISprite complete;
    [HideInInspector]public Achievement achievement;



    /// <summary>
    /// Linear search of AchievementTool's saved list; returns the first entry with the given
    /// hashID, or null when none matches.
    /// </summary>
    AchievementTool.AchiData GetChangAchevement(int hashID)
    {
       List<AchievementTool.AchiData> list = MonoSingleton<AchievementTool>.Instance.achiDataList;
        for(int i = 0; i < list.Count; i++)
        {
            if (list[i].hashID == hashID)
                return list[i];
        }
        return null;
    }


    void Awake()
    {
        // Clicking the row itself only highlights it through UIAchievement, while the button
        // performs the claim.
        UIEventListener.Get(gameObject).onClick = ClickMe;
        UIEventListener.Get(getBtn.gameObject).onClick = ClickGetBtn;
    }

    void ClickGetBtn(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        // isGet is set before SetData so that the redraw below takes the claimed branch of
        // ShowState and hides the button.
        achievement.isGet = true;
        
        MonoSingleton<AchievementTool>.Instance.AddAchiData(achievement);
        MonoSingleton<UIAchievement>.Instance.AddAchiPoint(achievement.awardIDList, achievement.amountList);
        SetData(achievement);

        MonoSingleton<UIAchievement>.Instance.ChangeMark();
        if (Panel_Main.Instance != null)
        {
            Panel_Main.Instance.SetAchiMarkState();
        }
    }

    void ClickMe(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        MonoSingleton<UIAchievement>.Instance.ChangeItemSprite(back);
    }

    public void SetData(Achievement _achievement)
    {
        achievement = _achievement;
        achiLabel.text = Localization.Get(achievement.awardName);
        contentLabel.text = Localization.Get(achievement.content);
        pointLabel.text = achievement.diamond.ToString();
        diamondLabel.text = achievement.point.ToString();
        icon.spriteName = achievement.awardIcon;
        // The value returned here is used as the row's current progress count.
        int num = MonoSingleton<AchievementTool>.Instance.ChooseAchievementType(_achievement);
        ProcessAll(num);
    }



    /// <summary>
    /// Stores curNum on the achievement and returns true only when it is already claimed. Unclaimed
    /// rows show the button once curNum reaches totalNum and the state label otherwise, so exactly
    /// one of the two is visible.
    /// </summary>
    bool ShowState(int curNum, int totalNum)
    {
        achievement.curNum = curNum;
        if (achievement.isGet)   // 领过了
        {
            complete.gameObject.SetActive(true);
            stateLabel.text = string.Empty;
            getBtn.gameObject.SetActive(false);
            return true;
        }
        else
        {
            complete.gameObject.SetActive(false);
            getBtn.gameObject.SetActive(curNum >= totalNum);
            stateLabel.gameObject.SetActive(!(curNum >= totalNum)); 
            return false;
        }
    }

    public void SetIconTexture(Texture texture)
    {
        icon.mainTexture = texture;
    }

    void ProcessAll(int num)
    {
        // The progress text is written only for unclaimed rows; for example num 3 with totalNum 10
        // gives "(3/10)". When the goal is met the text is still set, but its label is hidden.
        if (!ShowState(num, achievement.totalNum))
        {
            stateLabel.text = "(" + num + "/" + achievement.totalNum + ")";
        }
    }



    public void DestroyME()
    {
        achievement = null;
        Destroy(gameObject);
    }

    public void DestroyTexture()
    {
    }

    void OnDestroy()
    {
    }

}
