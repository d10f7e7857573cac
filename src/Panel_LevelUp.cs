using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Level-up (and evolution) panel: old and new level, the exp gained and the stats before and
/// after. Closing it calls back; the panel removes itself unless the callback showed it again.
/// </summary>
public class Panel_LevelUp : MonoBehaviour
{
    [SerializeField] GameObject root;
    [SerializeField] UILabel labName;
    [SerializeField] UILabel labLevel;
    [SerializeField] UILabel labExp;
    [SerializeField] UILabel labStats;
    [SerializeField] GameObject btnOk;

    Action onClose;
    Action onClose2;
    int shown;

    void Awake()
    {
        UIEventListener.Get(btnOk).onClick = (go) => Close();
    }

    public void ShowPanel(DaldedorData oldPkm, DaldedorData newPkm, int oldLevel, int exp, Action done)
    {
        Fill(oldPkm, newPkm, oldLevel, exp);
        onClose = done;
        onClose2 = null;
    }

    /// <summary>First step of an evolution shown from the creature screen: old → newInfo; a then b run on close.</summary>
    public void NewShowPanel(DaldedorData oldPkm, DaldedorData newPkm, DaldedorData newInfo, int oldLevel, int exp, Action a, Action b)
    {
        Fill(oldPkm, newInfo, oldLevel, exp);
        onClose = a;
        onClose2 = b;
    }

    void Fill(DaldedorData oldPkm, DaldedorData newPkm, int oldLevel, int exp)
    {
        shown++;
        root.SetActive(true);
        string oldName = oldPkm.GetDatabase().GetName();
        string newName = newPkm.GetDatabase().GetName();
        if (oldPkm.hashId != newPkm.hashId)
        {
            labName.text = string.Format(Localization.Get("k5254"), oldName, newName);
        }
        else
        {
            labName.text = newName;
        }
        labLevel.text = string.Format(Localization.Get("k5255"), oldLevel, newPkm.level);
        labExp.text = string.Format(Localization.Get("k5256"), exp);
        DaldedorAbility o = oldPkm.GetAbility();
        DaldedorAbility n = newPkm.GetAbility();
        labStats.text = string.Format(Localization.Get("k5257"),
            o.health, n.health, o.attack, n.attack, o.defence, n.defence,
            o.specificAttack, n.specificAttack, o.specificDefence, n.specificDefence, o.speed, n.speed);
    }

    void Close()
    {
        int before = shown;
        Action a = onClose;
        Action b = onClose2;
        onClose = null;
        onClose2 = null;
        if (a != null)
        {
            a();
        }
        if (b != null)
        {
            b();
        }
        // Shown again from a callback (the next step): stay.
        if (shown != before)
        {
            return;
        }
        if (GameUIControl.Instance != null)
        {
            GameUIControl.Instance.DeletePanel(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
