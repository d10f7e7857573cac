using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Overlay of the capture tutorial: one tip per step (attack, weakened foe's HP bar, open the
/// balls, throw one), a container that takes a click to go on, and an input blocker.
/// </summary>
public class UIBattleTutorial2 : UISingleton<UIBattleTutorial2>
{
    [SerializeField] List<GameObject> tips = new List<GameObject>();
    [SerializeField] GameObject container;
    [SerializeField] GameObject blocker;
    [SerializeField] GameObject hpBarMark;

    Action containerEvent;

    void Awake()
    {
        _instance = this;
        UIEventListener.Get(container).onClick = (go) => ClickContainer();
    }

    new void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
        containerEvent = null;
    }

    public void ShowTips(int step)
    {
        for (int i = 0; i < tips.Count; i++)
        {
            tips[i].SetActive(i == step);
        }
        hpBarMark.SetActive(step == 1);
    }

    public void HideTips()
    {
        for (int i = 0; i < tips.Count; i++)
        {
            tips[i].SetActive(false);
        }
        hpBarMark.SetActive(false);
    }

    public void EnableInput(bool enable)
    {
        blocker.SetActive(!enable);
    }

    /// <summary>The action a click on the container runs; null clears it and hides the container.</summary>
    public void SetContainerEvent(Action act)
    {
        containerEvent = act;
        container.SetActive(act != null);
    }

    void ClickContainer()
    {
        if (containerEvent != null)
        {
            containerEvent();
        }
    }

    /// <summary>Puts the step-1 mark over the foe's HP bar.</summary>
    public void SetHPBar(UISprite hpBar)
    {
        hpBarMark.transform.position = hpBar.transform.position;
    }
}
