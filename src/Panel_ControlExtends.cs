/*
 * Temporarily replaces button A's click handler and toggles the B, Y and A buttons.
 * ForceSetupBtnAEvent saves the current handler in a static field and installs one that calls
 * onClick; ResetBtnAEvent restores it. Calls must alternate: a second setup before a reset only
 * logs a warning and keeps the first override.
 */
using UnityEngine;
using System;


public static class Panel_ControlExtends
{
    /// <summary>
    /// Static, so one saved handler is shared by every Panel_Control.
    /// </summary>
    private static UIEventListener.VoidDelegate btnAEvent;
    public static void ForceSetupBtnAEvent(this Panel_Control ui, Action onClick)
    {
        if (btnAEvent == null)
        {
            // The saved handler must be read before onClick is overwritten on the next line, or it
            // would be lost.
            btnAEvent = UIEventListener.Get(ui.btnA).onClick;
            UIEventListener.Get(ui.btnA).onClick = (go) =>
            {
                if (onClick != null) onClick();
            };
        }
        else
        {
            Debug.LogWarning("please invoke 'ResetBtnAEvent' at first");
        }
    }
    public static void ResetBtnAEvent(this Panel_Control ui)
    {
        if (btnAEvent != null)
        {
            UIEventListener.Get(ui.btnA).onClick = btnAEvent;
            btnAEvent = null;
        }
    }


    /// <summary>
    /// 设置B,A,Y按钮的高亮状态
    /// </summary>
    /// <param name="btnB">btn B</param>
    /// <param name="btnY">btn Y</param>
    /// <param name="btnA">btn A</param>
    public static void SetupBtnStates(this Panel_Control ui, bool btnB = true, bool btnY = true, bool btnA = true, bool reset = false)
    {
        ui.btnB.SetActive(btnB);
        ui.btnY.SetActive(btnY);
        ui.btnA.SetActive(btnA);

        // When reset is true, CheckButtonAction runs after all three buttons are toggled.
        if (reset)
            ui.CheckButtonAction();
    }

    /// <summary>
    /// 设置A按钮的高亮状态
    /// </summary>
    /// <param name="btnA">btn A</param>
    public static void SetupBtnAState(this Panel_Control ui, bool btnA)
    {
        ui.btnA.SetActive(btnA);
    }

}
