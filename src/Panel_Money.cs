/*
 * Shows the player's gold and diamond counts and opens the mall from the two buy buttons. Show
 * turns the root on or off, places it vertically, fills both labels and starts RefreshMoney.
 * RefreshMoney polls the values every second and plays a scale tween on whichever label changed.
 * ClickBtnGoToShop is gated by canGoToShop, which SetCanGoToShop controls. When the mall loads, it
 * closes a fixed list of panels and releases some singletons, then opens the mall on a page chosen
 * by which button was clicked.
 */
using UnityEngine;
using System.Collections;

public class Panel_Money : UISingleton<Panel_Money> 
{
    /// <summary>
    /// Wraps a value in bold tags, for example 1500 becomes "[b]1500[/b]". The tween comparison in
    /// RefreshMoney relies on the same format.
    /// </summary>
    private const string LabFormat = "[b]{0}[/b]";

    [SerializeField]
    private UILabel goldLabel;
    [SerializeField]
    private UILabel crystalLabel;
    [SerializeField]
    private GameObject btnToBuyGold;
    [SerializeField]
    private GameObject btnToBuyDiamond;

    [SerializeField]
    private TweenScale gold;
    [SerializeField]
    private TweenScale diamond;

    private bool canGoToShop = true;


    void Awake()
    {
        UIEventListener.Get(btnToBuyGold).onClick = ClickBtnGoToShop;
        UIEventListener.Get(btnToBuyDiamond).onClick = ClickBtnGoToShop;

    }

    /// <summary>
    /// 前往商城
    /// </summary>
    /// <param name="go"></param>
    private void ClickBtnGoToShop(GameObject go)
    {
        if (!canGoToShop)
        {
            return;
        }

        GameUIControl gc = GameUIControl.Instance;
        gc.LoadUIToPoolNP(GameUIType.panel_Mall, delegate(GameObject ui)
        {
            // Prefers the existing Panel_Mall singleton and falls back to the component on the
            // freshly loaded object.
            Panel_Mall mall = Panel_Mall.Instance;
            if (mall == null)
            {
                mall = ui.GetComponent<Panel_Mall>();
            }
            gc.DeletePanel(GameUIType.pnl_ability);
            gc.DeletePanel(GameUIType.Panel_Details);
            gc.DeletePanel(GameUIType.pnl_elves);
            gc.DeletePanel(GameUIType.Panel_SystemSetting);
            gc.DeletePanel(GameUIType.pnl_skill);
            gc.DeletePanel(GameUIType.pnl_store);
            gc.DeletePanel(GameUIType.Panel_HBMsg);
            gc.DeletePanel(GameUIType.Panel_Handbook);
            gc.DeletePanel(GameUIType.pnl_mission);
            gc.DeletePanel(GameUIType.Panel_Backpack);
            gc.DeletePanel(GameUIType.Panel_Achievement);
            gc.DeletePanel(GameUIType.pnl_help);
            gc.DeletePanel(GameUIType.Panel_PersonalInformation);
            gc.DeletePanel(GameUIType.Panel_CelestialMonstersChallange);
            gc.DeletePanel(GameUIType.Panel_SlotMachine);
            gc.DeletePanel(GameUIType.Panel_FiveColorBead);
            gc.DeletePanel(GameUIType.Panel_DigTheChest);
            gc.DeletePanel(GameUIType.Panel_ExChangeReward);
            gc.DeletePanel(GameUIType.Panel_DaldedorChoasBattleStart);
            gc.DeletePanel(GameUIType.Panel_ST_Exchange);
            gc.DeletePanel(GameUIType.Panel_ActMall);
            gc.DeletePanel(GameUIType.Panel_lottery);

            if (UISingleton<SlotMachine>.Instance != null)
            {
                UISingleton<SlotMachine>.Instance.Release();
            }
            if (UISingleton<FiveColorBead>.Instance != null)
            {
                UISingleton<FiveColorBead>.Instance.Release();
            }
            if (UISingleton<DigTheChest>.Instance != null)
            {
                UISingleton<DigTheChest>.Instance.Release();
            }
            // The select menu is released only while the exchange reward panel and the menu both
            // exist.
            if (MonoSingleton<Panel_ExChangeReward>.Instance != null && UISingleton<UISelectMenu>.Instance != null)
            {
                UISingleton<UISelectMenu>.Instance.ReleaseAndClose();
            }
            // The gold button opens the gift package page; the diamond button opens diamond
            // recharge.
            if (go == btnToBuyGold)
            {
                mall.ShowMainPageWhenClose().ShowInOtherPanel(Mall.GroupDType.GiftPackage, Panel_Mall.SelectType.GiftPackage);
            }
            else
            {
                mall.ShowMainPageWhenClose().ShowInOtherPanel(Mall.GroupDType.DiamondRecharge, Panel_Mall.SelectType.DiamondRecharge);
            }
        });
    }

    /// <summary>
    /// 显示货币界面
    /// </summary>
    /// <param name="bShow"></param>
    public void Show(bool bShow,float localH = 0f)
    {
        root.SetActive(bShow);

        // Only the y offset is kept; x and z are reset to 0. Calling with the default puts the bar
        // at the origin.
        root.transform.localPosition = new Vector3(0,localH, 0);

        if (bShow)
        {
            // Labels are set before the coroutine starts, so its first pass finds no difference
            // and plays no tween.
            goldLabel.text = string.Format(LabFormat, DataManager.I.currData.GetGold());
            crystalLabel.text = string.Format(LabFormat, DataManager.I.currData.GetDiamond());
            StartCoroutine(RefreshMoney());
        }
    }


    public void ResetLocalheight()
    {

        root.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 设置Panel可以前往商城(凡是有这个这个面板的都可以去商城)
    /// </summary>
    public void SetCanGoToShop(bool bGo)
    {
        canGoToShop = bGo;
    }

    /// <summary>
    /// 更新金钱和钻石
    /// </summary>
    /// <returns></returns>
    IEnumerator RefreshMoney()
    {
        while (true)
        {
            // While the root is inactive the loop skips its update but keeps waiting one second at
            // a time.
            if (root.activeSelf)
            {
                string goldStr = string.Format(LabFormat, DataManager.I.currData.GetGold());
                string crystalStr = string.Format(LabFormat, DataManager.I.currData.GetDiamond());
                // A tween plays only when the newly formatted text differs from what is shown, for
                // example when gold goes from 100 to 120.
                if (goldLabel.text != goldStr)
                {
                    gold.ResetToBeginning();
                    gold.PlayForward();
                }
                if (crystalLabel.text != crystalStr)
                {
                    diamond.ResetToBeginning();
                    diamond.PlayForward();
                }
                goldLabel.text = goldStr;
                crystalLabel.text = crystalStr;
            }
            yield return new WaitForSeconds(1f);
        }
       
    }
}
