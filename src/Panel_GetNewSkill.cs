/*
 * Pages through creatures that learned skills, one page each, showing the name and the learned
 * skill names one per line. Show resets to page 0, and each OK click moves one page on. Passing
 * the last page, or starting with an empty list, calls Finish. Finish hides root, then runs the
 * stored callback or, if there is none, removes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// "Learned a new skill" panel: one creature per page, OK steps on. After the last page the
/// callback runs (the caller removes the panel); without a callback the panel removes itself.
/// </summary>
public class Panel_GetNewSkill : MonoBehaviour
{
    public static Panel_GetNewSkill Instance { get; private set; }

    [SerializeField] GameObject root;
    [SerializeField] UILabel labName;
    [SerializeField] UILabel labSkills;
    [SerializeField] GameObject btnOk;

    List<GetNewSkillUIInfo> infos = new List<GetNewSkillUIInfo>();
    int page;
    Action done;

    void Awake()
    {
        Instance = this;
        UIEventListener.Get(btnOk).onClick = (go) => Next();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Show(List<GetNewSkillUIInfo> infos)
    {
        Show(infos, null);
    }

    public void Show(List<GetNewSkillUIInfo> infos, Action done)
    {
        this.infos = infos;
        this.done = done;
        page = 0;
        root.SetActive(true);
        // An empty list goes straight to Finish, since ShowPage would otherwise index infos[0] out
        // of range.
        if (this.infos.Count == 0)
        {
            Finish();
        }
        else
        {
            ShowPage();
        }
    }

    void ShowPage()
    {
        GetNewSkillUIInfo info = infos[page];
        labName.text = info.target.GetDatabase().GetName();
        var names = new List<string>();
        for (int i = 0; i < info.skillLearned.Count; i++)
        {
            names.Add(info.skillLearned[i].GetDatabase().GetName());
        }
        labSkills.text = string.Join("\n", names.ToArray());
    }

    void Next()
    {
        page++;
        if (page < infos.Count)
        {
            ShowPage();
        }
        else
        {
            Finish();
        }
    }

    void Finish()
    {
        root.SetActive(false);
        // The callback is cleared before it runs, so a callback that calls Show again keeps the
        // new callback it passes.
        Action cb = done;
        done = null;
        if (cb != null)
        {
            cb();
        }
        else if (GameUIControl.Instance != null)
        {
            GameUIControl.Instance.DeletePanel(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
