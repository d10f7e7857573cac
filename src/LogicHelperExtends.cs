/*
 * Coroutine bodies behind LogicHelper.WaitFor; each public extension starts the matching private
 * iterator on the given helper. There are four variants: poll a condition with a timeout and
 * report whether it timed out, poll a condition with no limit, wait frames, or wait seconds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 逻辑助手的扩展
/// </summary>
public static class LogicHelperExtends
{
    public static void DoWaitFor(this LogicHelper helper, System.Func<bool> logic, int frames, float timeout, System.Action<bool> callback)
    {
        helper.StartCoroutine(DoWaitFor(logic, frames, timeout, callback));
    }

    //等待某个条件达成后的协程
    private static IEnumerator DoWaitFor(System.Func<bool> logic, int frames, float timeout, System.Action<bool> callback)
    {
        // Time.time follows Time.timeScale, so the timeout stalls while the game is paused at
        // scale zero.
        float rct = Time.time;
        bool btc = false;
        // A null logic skips waiting and reports false at once.
        if (null != logic)
        {
            while (!logic())
            {
                yield return frames;
                // The timeout is checked only after a yield. For example, with a timeout of 2 and
                // a condition that never holds, callback(true) fires at the first check after 2
                // seconds of game time.
                if (Time.time - rct > timeout)
                {
                    btc = true;
                    break;
                }
            }
        }

        if (null != callback)
            callback(btc);
    }

    public static void DoWaitFor(this LogicHelper helper, System.Func<bool> logic, int frames, System.Action callback)
    {
        helper.StartCoroutine(DoWaitFor(logic, frames, callback));
    }

    private static IEnumerator DoWaitFor(System.Func<bool> logic, int frames, System.Action callback)
    {
        if (null != logic)
        {
            // With no timeout, a condition that never becomes true keeps this coroutine alive
            // until its helper is destroyed.
            while (!logic())
            {
                yield return frames;
            }
        }

        LogicHelper.ExcuteCB(callback);
    }

    public static void DoWaitFor(this LogicHelper helper, System.Action callback, int frames)
    {
        helper.StartCoroutine(DoWaitFor(callback, frames));
    }

    private static IEnumerator DoWaitFor(System.Action callback, int frames)
    {
        // A null callback ends the coroutine without waiting at all.
        if (null != callback)
        {
            yield return frames;
            callback();
        }
    }

    public static void DoWaitFor(this LogicHelper helper, System.Action callback, float seconds)
    {
        helper.StartCoroutine(DoWaitFor(callback, seconds));
    }

    private static IEnumerator DoWaitFor(System.Action callback, float seconds)
    {
        if (null != callback)
        {
            yield return new WaitForSeconds(seconds);
            callback();
        }
    }
}
