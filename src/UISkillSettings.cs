/*
 * Shows one creature's equipped and learned skills, set beforehand with SetCurrent, and lets
 * clicks rearrange them. UpdatePanel rebuilds both lists from current and is run again after every
 * change. Equipped rows are fixed slots wired in Awake, while learned rows are made by
 * ModifyListSize with ClickLearned attached. selectedEquiped keeps the picked equipped slot
 * between clicks. The back button loads the details panel, then clears current and deletes this
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skill settings of one creature: the four equipped skills and the learned ones. Pick an equipped row, then a
/// learned row to swap them; a learned row alone is equipped when a slot is free; the picked equipped row clicked
/// again goes back to the learned list.
/// </summary>
public class UISkillSettings : UISingleton<UISkillSettings>
{
    /// <summary>
    /// Static, so it outlives the panel; only the back button's load callback clears it.
    /// </summary>
    public static DaldedorData current { get; private set; }

    [SerializeField] private List<ElvesSkillNode> equipedNodes = new List<ElvesSkillNode>();
    [SerializeField] private GameObject learnedParent;
    [SerializeField] private GameObject learnedPrefab;
    [SerializeField] private UILabel labName;
    [SerializeField] private UILabel labTips;
    [SerializeField] private GameObject btnBack;

    private List<ElvesSkillNode> learnedNodes = new List<ElvesSkillNode>();
    /// <summary>
    /// Index into current.skillEquiped of the picked slot, or -1 for none; reset after each change
    /// because the rows are rebuilt.
    /// </summary>
    private int selectedEquiped = -1;

    /// <summary>Must be called before the panel is loaded.</summary>
    public static void SetCurrent(DaldedorData pd)
    {
        current = pd;
    }

    public void UpdatePanel()
    {
        labName.text = current.GetDatabase().GetName();
        List<SkillData> equiped = current.skillEquiped;
        // Slots past the equipped count are hidden; with 4 nodes and 2 skills, rows 0 and 1 show
        // and rows 2 and 3 hide.
        for (int i = 0; i < equipedNodes.Count; i++)
        {
            if (i < equiped.Count)
            {
                ShowSkill(equipedNodes[i], equiped[i]);
            }
            else
            {
                equipedNodes[i].Hide();
            }
        }
        List<SkillData> learned = current.skillLearned;
        // onAdd wires only newly made rows; rows kept from earlier calls already carry
        // ClickLearned.
        ModifyListSize(learned.Count, learnedNodes, learnedParent, learnedPrefab,
            node => UIEventListener.Get(node.gameObject).onClick = ClickLearned, null, true);
        for (int i = 0; i < learned.Count; i++)
        {
            ShowSkill(learnedNodes[i], learned[i]);
        }
        root.SetActive(true);
    }

    private static void ShowSkill(ElvesSkillNode node, SkillData sd)
    {
        SkillDataInDB db = sd.GetDatabase();
        node.Show(db.attribute, db.nameKey, db.power, sd.times, db.times, -1, db.damageType);
    }

    private void ClickEquiped(GameObject go)
    {
        int index = equipedNodes.IndexOf(go.GetComponent<ElvesSkillNode>());
        // Ignores clicks on hidden slots past the equipped count.
        if (index < 0 || index >= current.skillEquiped.Count)
        {
            return;
        }
        // A second click on the same slot unequips it.
        if (selectedEquiped == index)
        {
            selectedEquiped = -1;
            // Refused (nothing changes) when it is the last equipped skill.
            current.MoveSkillToLearned(current.skillEquiped[index]);
            labTips.text = string.Empty;
            UpdatePanel();
            return;
        }
        selectedEquiped = index;
        labTips.text = current.skillEquiped[index].GetDatabase().GetName();
    }

    private void ClickLearned(GameObject go)
    {
        int index = learnedNodes.IndexOf(go.GetComponent<ElvesSkillNode>());
        if (index < 0 || index >= current.skillLearned.Count)
        {
            return;
        }
        SkillData learned = current.skillLearned[index];
        // With a picked slot the two skills swap; otherwise the skill goes into a free slot.
        if (selectedEquiped >= 0)
        {
            current.SwapSkill(current.skillEquiped[selectedEquiped], learned);
        }
        else
        {
            current.MoveSkillToEquiped(learned);
        }
        selectedEquiped = -1;
        labTips.text = string.Empty;
        UpdatePanel();
    }

    private void ClickBtnBack(GameObject go)
    {
        // current is cleared only after the details panel has loaded.
        GameUIControl.Instance.LoadUINP(GameUIType.Panel_Details, gu =>
        {
            current = null;
            GameUIControl.Instance.DeletePanel(gameObject);
        });
    }

    private void Awake()
    {
        UIEventListener.Get(btnBack).onClick = ClickBtnBack;
        for (int i = 0; i < equipedNodes.Count; i++)
        {
            UIEventListener.Get(equipedNodes[i].gameObject).onClick = ClickEquiped;
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }
}
