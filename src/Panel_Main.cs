using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main menu of the Play scene. btnShow folds and unfolds the menu (panelBG); each menu button
/// of verList/horList opens the panel named at the same index of verPanels/horPanels (a GameUIType
/// name through GameUIControl.LoadUI, any other view name such as Panel_Map through
/// LoadResourceManager). achiMark shows while an achievement waits to be claimed.
/// </summary>
public class Panel_Main : UISingleton<Panel_Main>
{
    public GameObject panelBG;
    public GameObject btnShow;
    public List<GameObject> verList = new List<GameObject>();
    public List<GameObject> horList = new List<GameObject>();
    public List<string> verPanels = new List<string>();
    public List<string> horPanels = new List<string>();
    public GameObject achiMark;

    private Action tutorialEvent;

    void Awake()
    {
        _instance = this;
    }

    new void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    void Start()
    {
        UIEventListener.Get(btnShow).onClick = (go) =>
        {
            panelBG.SetActive(!panelBG.activeSelf);
            RunTutorialEvent();
        };
        BindList(verList, verPanels);
        BindList(horList, horPanels);
        SetAchiMarkState();
        // the store entry of an NPC's menu and the shop counter open the shop
        UIDialogMenu.openFunctionUI = (f) => OpenPanel(GameUIType.panel_Mall.ToString());
    }

    private void BindList(List<GameObject> btns, List<string> panels)
    {
        for (int i = 0; i < btns.Count; i++)
        {
            string panel = i < panels.Count ? panels[i] : null;
            UIEventListener.Get(btns[i]).onClick = (go) =>
            {
                OpenPanel(panel);
                RunTutorialEvent();
            };
        }
    }

    private void OpenPanel(string panel)
    {
        if (string.IsNullOrEmpty(panel))
            return;
        if (Enum.IsDefined(typeof(GameUIType), panel))
        {
            // the party menu, the save list and the lottery fill themselves only when asked, and the mall takes the money bar, as their other openers do
            GameUIControl.Instance.LoadUI((GameUIType)Enum.Parse(typeof(GameUIType), panel), (go) =>
            {
                if (go.GetComponent<UIDaldedorMenu>() != null)
                    go.GetComponent<UIDaldedorMenu>().OpenMenu();
                if (go.GetComponent<Panel_SaveOrLoad>() != null)
                    go.GetComponent<Panel_SaveOrLoad>().UpdatePanel();
                if (go.GetComponent<Panel_lottery>() != null)
                    go.GetComponent<Panel_lottery>().Show();
                if (go.GetComponent<Panel_Mall>() != null)
                    UISingleton<Panel_Money>.Instance.Show(true);
            });
            return;
        }
        LoadResourceManager.Instance.LoadObject(panel + ".unity3d", panel, (go) =>
        {
            if (go == null)
                return;
            go.name = panel;
            GameUIControl.Instance.AddPanel(go, false);
        });
    }

    private void RunTutorialEvent()
    {
        Action ev = tutorialEvent;
        tutorialEvent = null;
        if (ev != null)
            ev();
    }

    /// <summary>Shows or hides the whole menu.</summary>
    public void ShowUI(bool bShow)
    {
        gameObject.SetActive(bShow);
    }

    /// <summary>Unfolds (true) or folds (false) the menu at once.</summary>
    public void HideMenuQuick(bool bShow)
    {
        panelBG.SetActive(bShow);
    }

    public void SetAchiMarkState()
    {
        bool mark = false;
        foreach (AchievementTool.AchiData d in DataManager.I.currData.achiDataList)
        {
            if (d.isTip && !d.isGet)
            {
                mark = true;
                break;
            }
        }
        achiMark.SetActive(mark);
    }

    /// <summary>Runs once after the next menu button click (tutorials).</summary>
    public void SetTutorialEvent(Action ev)
    {
        tutorialEvent = ev;
    }
}
