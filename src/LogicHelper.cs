/*
 * Static entry point for delayed and conditional callbacks. Each WaitFor overload fetches a
 * LogicHelper that is found or created on first use, then starts a coroutine on it through
 * LogicHelperExtends. Because the coroutines run on that GameObject, destroying or disabling it
 * stops any pending waits.
 */
using UnityEngine;

/// <summary>
/// 逻辑助手
/// </summary>
public sealed class LogicHelper : MonoBehaviour
{
    private static LogicHelper instance;

    //获得自身实例，由FindObjectOfType和new GameObject("LogicHelper").AddComponent<LogicHelper>()得到
    private static LogicHelper GetInstance()
    {
        if (null == instance)
        {
            instance = GameObject.FindObjectOfType<LogicHelper>();
            if (null == instance)
                instance = new GameObject("LogicHelper").AddComponent<LogicHelper>();
        }
        return instance;
    }

    //调用扩展里面的方法
    public static void WaitFor(System.Func<bool> logic, int frames, float timeout, System.Action<bool> callback)
    {
        GetInstance().DoWaitFor(logic, frames, timeout, callback);
    }

    public static void WaitFor(System.Func<bool> logic, int frames, System.Action callback)
    {
        GetInstance().DoWaitFor(logic, frames, callback);
    }

    public static void WaitFor(System.Action callback, int frames = 1)
    {
        GetInstance().DoWaitFor(callback, frames);
    }

    public static void WaitFor(System.Action callback, float seconds)
    {
        GetInstance().DoWaitFor(callback, seconds);
    }

    //执行回调函数，就是一个封装而已
    public static void ExcuteCB(System.Action callback)
    {
        // Null callbacks are ignored, so callers can pass optional actions straight through.
        if (null != callback)
            callback();
    }
}
