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
        if (container != null)
        {
            UIEventListener.Get(container).onClick = (go) => ClickContainer();
        }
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
            if (tips[i] != null)
            {
                tips[i].SetActive(i == step);
            }
        }
        if (hpBarMark != null)
        {
            hpBarMark.SetActive(step == 1);
        }
    }

    public void HideTips()
    {
        for (int i = 0; i < tips.Count; i++)
        {
            if (tips[i] != null)
            {
                tips[i].SetActive(false);
            }
        }
        if (hpBarMark != null)
        {
            hpBarMark.SetActive(false);
        }
    }

    public void EnableInput(bool enable)
    {
        if (blocker != null)
        {
            blocker.SetActive(!enable);
        }
    }

    /// <summary>The action a click on the container runs; null clears it and hides the container.</summary>
    public void SetContainerEvent(Action act)
    {
        containerEvent = act;
        if (container != null)
        {
            container.SetActive(act != null);
        }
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
        if (hpBarMark != null && hpBar != null)
        {
            hpBarMark.transform.position = hpBar.transform.position;
        }
    }
}
