/*
 * UI panel singleton that shows a door plate label with an alpha tween and a position tween.
 * SetLab sets the text and registers the callback for the end of the alpha tween, and Reset
 * rewinds both tweens.
 */
using UnityEngine;
using System;

public class Panel_DoorPlateShow : UISingleton<Panel_DoorPlateShow>
{
    [SerializeField]
    private UILabel lab;

    public UISprite root_sp;

    public TweenAlpha ta;
    public TweenPosition tp;

    public void SetLab(string content, Action callBack)
    {
        lab.text = content;
        ta.SetOnFinished(callBack.Invoke);
    }

    public void Reset()
    {
        ta.ResetToBeginning();
        tp.ResetToBeginning();
    }
}
