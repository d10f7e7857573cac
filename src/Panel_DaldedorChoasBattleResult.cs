/*
 * Result screen for a chaos battle. On a win it shows the next streak number and grants the
 * rewards set for that number; on a loss it grants a flat 100 gold. Rewards are granted when the
 * panel is shown, not on confirm. Either confirm button runs the stored callback and then deletes
 * the panel.
 */
using System;
using UnityEngine;

public class Panel_DaldedorChoasBattleResult : MonoBehaviour
{
    /// <summary>
    /// Texture group id shared with every DaldedorChoasBattleWinReward row, both to load and to
    /// unload icons.
    /// </summary>
    public const int rewardgroup = 23333;
    
    [SerializeField]
    private GameObject win;
    [SerializeField]
    private GameObject lost;
    [SerializeField]
    private GameObject winConfirmBtn;
    [SerializeField]
    private GameObject lostConfirmBtn;
    [SerializeField]
    private ParticleSystem winPar;
    [SerializeField]
    private ParticleSystem lostPar;
    [SerializeField]
    private UILabel winVictoryLab;
    [SerializeField]
    private UITable winTable;
    [SerializeField]
    private GameObject winReward_Prefab;




    System.Action endCallback;
    void Start()
    {
        UIEventListener.Get(winConfirmBtn).onClick = WinConfirmBtnClick;
        UIEventListener.Get(lostConfirmBtn).onClick = LostConfirmBtnClick;
    }


    public void ShowWinOrLostResult(bool result, System.Action callback)
    {
        if (result)
        {
            UnifiedChange.ResetShader(winPar.transform);
            // The label and the reward lookup both use victory plus one as this win's streak
            // number.
            winVictoryLab.text = (MonoSingleton<DaldedorChoasBattleMgr>.Instance.victory + 1).ToString();
            win.SetActive(true);
            WinReward();
        }
        else
        {
            UnifiedChange.ResetShader(lostPar.transform);
            lost.SetActive(true);
            LostReward();
        }
        // The callback is stored only after the rewards are granted; a confirm click before Show
        // runs no callback.
        endCallback = callback;
        
    }

    void WinReward()
    {
        DaldedorChoasBattleMgr pcbmgr = MonoSingleton<DaldedorChoasBattleMgr>.Instance;
        int winvictoryindex = pcbmgr.victory + 1;
        DaldedorChoasBattleReward winReward = pcbmgr.GetReward(winvictoryindex);
        // When no table entry matches this streak number, nothing is shown or granted.
        if (winReward == null)
        {
            return;
        }
        GameData curdate = DataManager.I.currData;
        
        for (int i = 0, imax = winReward.id.Count; i < imax; i++)
        {
            DaldedorChoasBattleWinReward pcbwr = NGUITools.AddChild(winTable.gameObject, winReward_Prefab).GetComponent<DaldedorChoasBattleWinReward>();
            // Id 4002 grants experience from CalExp instead of num[i]. Every other id goes to
            // ApplyAwards with num[i] from the parallel list, so num needs at least as many
            // entries as id.
            if (winReward.id[i] == 4002)
            {
                string exp = string.Format(Localization.Get("k5206"), CalExp(winvictoryindex));
                pcbwr.SetRewardInfo(winReward.id[i], exp, 0);
                curdate.exp += CalExp(winvictoryindex);
            }
            else
            {
                pcbwr.SetRewardInfo(winReward.id[i], null, winReward.num[i]);
                int indexid = winReward.id[i];
                int indexnum = winReward.num[i];
                MonoSingleton<MissionManager>.Instance.ApplyAwards(indexid, indexnum);
            }
        }
    }

	void LostReward()
	{
		// A loss always pays a fixed 100 gold, whatever the streak.
		DataManager.I.currData.ChangeGold(100);
	}

    /// <summary>
    /// Piecewise linear experience by streak: 3000 plus 1000 per win after the first, up to 20
    /// (index 20 gives 22000). Then 1200 more per win up to 30 (30 gives 34000), then 1500 per win
    /// after that (31 gives 35500). An index below 1 falls in the first branch, so 0 gives 2000.
    /// </summary>
    int CalExp(int index)
    {
        if (index <= 20)
        {
            return Mathf.RoundToInt(3000 + 1000 * (index - 1));
        }
        else if (index > 20 && index <= 30)
        {
            return Mathf.RoundToInt(22000 + 1200 * (index - 20));
        }
        else if (index > 30)
        {
            return Mathf.RoundToInt(34000 + 1500 * (index - 30));
        }
        else
        {
            return 0;
        }
    }

    void WinConfirmBtnClick(GameObject go)
    {
        if (endCallback != null)
        {
            endCallback.Invoke();
        }
		GameUIControl.Instance.DeletePanel(gameObject);
    }

    void LostConfirmBtnClick(GameObject go)
    {
        if (endCallback != null)
        {
            endCallback.Invoke();
        }
		GameUIControl.Instance.DeletePanel(gameObject);
    }
}
