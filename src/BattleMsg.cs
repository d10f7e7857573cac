/*
 * Sends battle messages to the fighting panel's message box, or to the warning log when no panel
 * exists, then schedules the optional callback.
 */
using UnityEngine;

/// <summary>
/// 战斗提示信息打印
/// </summary>
public static class BattleMsg
{
    const string LFormat        = "[6dd5d4]{0}[-]";
    const string RFormat        = "[ff9b43]{0}[-]";

    public static void Log(string log, System.Action callback = null)
    {
        Panel_Fighting p = Panel_Fighting.Instance;
        if (null != p)
            p.AddMsgToMsgBox(log);
        else
            Debug.LogWarning(log);
        //等待0.2f秒后调用callback，防止其回调处理后无法展示log
        LogicHelper.WaitFor(callback, 0.2f);
    }

    public static void Log(bool left, string log, System.Action callback = null)
    {
        // The side picks which of the two color-tag formats wraps the text before it goes through
        // the plain Log overload.
        Log(string.Format((left ? LFormat : RFormat), log), callback);
    }
}
