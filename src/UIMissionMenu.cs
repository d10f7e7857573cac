/*
 * Drives a mission screen whose left side lists main and side missions in two foldable tables and
 * whose right side shows the chosen mission's target, pickup NPC, icon and award rows. Start calls
 * UpdatePanel, which fills both tables from MissionManager, lays out the left side, then fills the
 * right side. UIMissionTable and UIMissionItem call back through the singleton instance on clicks.
 * The field selected is shared state that UpdatePanelRight defaults when null and Release clears.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMissionMenu : UISingleton<UIMissionMenu>
{
    [SerializeField]
    private UIScrollView sv;

    [SerializeField]
    private UITable tabMissions;

    [SerializeField]
    private UITable tabAwards;

    [SerializeField]
    private UILabel labTarget;

    [SerializeField]
    private UILabel labPickUpNPC;

    [SerializeField]
    private UISprite spPickUp;

    [SerializeField]
    private UITexture texPickUp;

    [SerializeField]
    private UIMissionTable tabMain;

    [SerializeField]
    private UIMissionTable tabSide;

    [SerializeField]
    private GameObject btnBack;

    [SerializeField]
    private GameObject titlePrefab;

    [SerializeField]
    private GameObject awardPrefab;

    [SerializeField]
    private UIAtlas atlasNPC;

    /// <summary>
    /// Currently highlighted title; null means none chosen yet, and UpdatePanelRight then picks a
    /// default.
    /// </summary>
    private UIMissionItem selected;

    public void ClickMissionTab(UIMissionTable ui)
    {
        UpdatePanelLeft();
    }

    /// <summary>
    /// Clicking the already selected title does nothing; otherwise the old title is unhighlighted
    /// before the new one is marked and the right side rebuilt.
    /// </summary>
    public void ClickMissionTitle(UIMissionItem ui)
    {
        if (selected == ui)
        {
            return;
        }
        if (selected != null && selected != ui)
        {
            selected.SetSelect(false);
        }
        selected = ui;
        selected.SetSelect(true);
        UpdatePanelRight();
    }

    private void UpdatePanelRight()
    {
        // Default choice is the first main mission, else the first side mission; for example, an
        // empty main table with two side missions selects the side table's first item.
        if (selected == null)
        {
            if (tabMain != null && tabMain.items.Count != 0)
            {
                selected = tabMain.items[0];
            }
            else if (tabSide != null && tabSide.items.Count != 0)
            {
                selected = tabSide.items[0];
            }
        }
        if (selected == null)
        {
            ResetMissionInfo();
            return;
        }
        selected.SetSelect(true);
        Mission mission = MonoSingleton<MissionManager>.Instance.GetMission(selected.missionId);
        if (mission == null)
        {
            ResetMissionInfo();
            Debug.LogWarning("[Error] id = " + selected.missionId);
            return;
        }
        // Old award rows are removed first so repeated selections do not stack awards.
        ResetAwardInfo();
        if (labTarget != null)
        {
            labTarget.text = mission.GetTargetDesc();
        }
        if (labPickUpNPC != null)
        {
            labPickUpNPC.text = mission.GetPickUpNPCName();
        }
        string spriteName = mission.GetTargetIconName();
        if (spPickUp != null)
        {
            spriteName = mission.GetPickUpIconName();
            spPickUp.atlas = atlasNPC;
            spPickUp.spriteName = spriteName;
        }
        int i = 0;
        int count = mission.awards.Count;
        // awards and awardsAmount are read with the same index, so awardsAmount needs at least as
        // many entries as awards.
        while (i < count)
        {
            UIAwardItem component = NGUITools.AddChild(tabAwards.gameObject, awardPrefab).GetComponent<UIAwardItem>();
            if (component != null)
            {
                component.UpdatePanel(mission.awards[i], mission.awardsAmount[i]);
            }
            i++;
        }
        // Lays out now and also sets repositionNow so the table lays out again on its next update.
        tabAwards.Reposition();
        tabAwards.repositionNow = true;
    }

    private void UpdatePanelLeft()
    {
        tabMissions.Reposition();
        sv.ResetPosition();
    }

    public void UpdatePanel()
    {
        UpdateTab(tabMain, Mission.MainType.Main);
        UpdateTab(tabSide, Mission.MainType.Side);
        UpdatePanelLeft();
        UpdatePanelRight();
    }

    private void ClickBtnBack(GameObject go)
    {
        Release();
        GameUIControl.Instance.DeletePanel(gameObject);
        UISingleton<Panel_Money>.Instance.Show(false, 0f);
    }

    private void UpdateTab(UIMissionTable tab, Mission.MainType type)
    {
        if (tab == null)
        {
            return;
        }
        List<Mission> missions = MonoSingleton<MissionManager>.Instance.GetMissions(type, true);
        Mission mission = null;
        // Walks backwards so RemoveAt does not shift entries not yet visited; missions with a
        // parent and those in state 0 or 4 are dropped.
        for (int i = missions.Count - 1; i >= 0; i--)
        {
            mission = missions[i];
            if (mission.HasParentMission() || mission.state == 4 || mission.state == 0)
            {
                missions.RemoveAt(i);
            }
        }
        int count = missions.Count;
        // The loop below indexes tab.items up to count, so this call must leave at least count
        // entries there.
        ModifyListSize(count, tab.items, tab.tab.gameObject, titlePrefab, null, null, true);
        for (int j = 0; j < count; j++)
        {
            tab.items[j].UpdatePanel(missions[j]);
        }
        // The table then rebuilds its items list from its children and applies its fold state.
        tab.UpdatePanel();
    }

    private void ResetAwardInfo()
    {
        Transform transform = tabAwards.transform;
        // Only children carrying UIAwardItem are destroyed; other children of the award table
        // stay.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            UIAwardItem component = transform.GetChild(i).GetComponent<UIAwardItem>();
            if (component != null)
            {
                UnityEngine.Object.Destroy(component.gameObject);
            }
        }
    }

    private void ResetMissionInfo()
    {
        ResetAwardInfo();
        if (labTarget != null)
        {
            labTarget.text = string.Empty;
        }
    }

    private void Release()
    {
        if (selected != null)
        {
            selected.SetSelect(false);
            selected = null;
        }
        atlasNPC = null;
        if (spPickUp != null)
        {
            if (spPickUp.atlas != null)
            {
                spPickUp.atlas = null;
            }
            spPickUp = null;
        }
        ResetMissionInfo();
    }

    private void OnDestroy()
    {
        Release();
        // Clears the stored singleton instance so it no longer points at this destroyed menu.
        UISingleton<UIMissionMenu>._instance = null;
    }

    private void Awake()
    {
        if (spPickUp != null)
        {
            spPickUp.spriteName = string.Empty;
        }
        UIEventListener.Get(btnBack).onClick = ClickBtnBack;
    }

    private void Start()
    {
        UpdatePanel();
    }
}
