/*
 * Runs simple per-frame tweens as coroutines on one scene-wide component reached through Instance,
 * for transform position and scale and for several NGUI widget values. Each public method only
 * starts its coroutine. The coroutine reads the start value, waits a frame, then adds
 * Time.deltaTime and lerps by elapsed over duration until elapsed reaches duration, and finally
 * calls the optional callback. The tweens share nothing but the host MonoBehaviour, so StopAll or
 * destroying the object cancels them all at once.
 */
using UnityEngine;
using System.Collections;

public class CustomMotion : MonoBehaviour
{
    /// <summary>
    /// Holds the component that last ran Awake, and OnDestroy sets it back to null.
    /// </summary>
    static CustomMotion instance;
    public static CustomMotion Instance
    {
        get
        {
            return instance;
        }
    }

	void Awake ()
	{
        instance = this;
	}

    void OnDestroy()
    {
        instance = null;
    }

    public void StopAll()
    {
        // Cancels every running tween on this component. Their callbacks are then never invoked,
        // and the targets keep their partly interpolated values.
        StopAllCoroutines();
    }

    public void TPos(Transform target, float duration, Vector3 to, System.Action fl)
    {
        StartCoroutine(TPosIn(target, duration, to, fl));
    }

    /// <summary>
    /// The start value is read at call time, because StartCoroutine runs the body up to the first
    /// yield at once. Lerp clamps t to [0,1], so the last step lands exactly on to. Example: a
    /// duration of 0.5 with 0.2 s frames gives t = 0.4, then 0.8, then 1.2 clamped to 1, after
    /// which the loop breaks and fl runs.
    /// </summary>
    IEnumerator TPosIn(Transform target, float duration, Vector3 to, System.Action fl)
    {
        Vector3 from = target.localPosition;
        float count = 0f;

        while (true)
        {
            // Yielding before the first step means nothing changes during the calling frame.
            yield return null;

            count += Time.deltaTime;

            target.localPosition = Vector3.Lerp(from, to, count / duration);

            if (count >= duration)
                break;
        }

        if (fl != null) fl();
    }


    public void TScale(Transform target, float duration, Vector3 to, System.Action fl)
    {
        StartCoroutine(TScaleIn(target, duration, to, fl));
    }

    IEnumerator TScaleIn(Transform target, float duration, Vector3 to, System.Action fl)
    {
        Vector3 from = target.localScale;
        float count = 0f;

        while (true)
        {
            yield return null;

            count += Time.deltaTime;

            target.localScale = Vector3.Lerp(from, to, count / duration);

            if (count >= duration)
                break;
        }

        if (fl != null) fl();
    }

    public void TUIAlpha(Transform target, float duration, float to, System.Action fl)
    {
        StartCoroutine(TUIAlphaIn(target, duration, to, fl));
    }

    IEnumerator TUIAlphaIn(Transform target, float duration, float to, System.Action fl)
    {
        UIWidget widget = target.GetComponent<UIWidget>();

        // If target has no UIWidget, the coroutine ends at once and fl is never called.
        if (widget != null)
        {
            float from = widget.alpha;
            float count = 0f;

            while (true)
            {
                yield return null;

                count += Time.deltaTime;

                widget.alpha = Mathf.Lerp(from, to, count / duration);

                if (count >= duration)
                    break;
            }

            if (fl != null) fl();
        }
    }

    public void TUINumberValueI(UILabel target, string format, float duration, int from, int to, System.Action fl)
    {
        StartCoroutine(TUINumberValueIIn(target, format, duration, from, to, fl));
    }

    IEnumerator TUINumberValueIIn(UILabel target, string format, float duration, int from, int to, System.Action fl)
    {
        float count = 0f;

        while (true)
        {
            yield return null;

            count += Time.deltaTime;

            // The cast truncates toward zero. From 0 to 10 at t = 0.55, the value 5.5 is shown as
            // 5, and the final frame clamps t to 1 and shows exactly to.
            int res = (int)Mathf.Lerp(from, to, count / duration);
            target.text = string.Format(format, res);

            if (count >= duration)
                break;
        }

        if (fl != null) fl();
    }

    public void TUIFillAmount(UISprite target, float duration, float to, System.Action fl)
    {
        StartCoroutine(TUIFillAmountIn(target, duration, to, fl));
    }

    IEnumerator TUIFillAmountIn(UISprite target, float duration, float to, System.Action fl)
    {
        float from = target.fillAmount;
        float count = 0f;

        while (true)
        {
            yield return null;

            count += Time.deltaTime;

            target.fillAmount = Mathf.Lerp(from, to, count / duration);

            if (count >= duration)
                break;
        }

        if (fl != null) fl();
    }

    public void TUIFillAmountAndColor(UISprite target, float duration, float to, Color lowColor, Color fullColor, System.Action fl)
    {
        StartCoroutine(TUIFillAmountAndColorIn(target, duration, to, lowColor, fullColor, fl));
    }

    IEnumerator TUIFillAmountAndColorIn(UISprite target, float duration, float to, Color lowColor, Color fullColor, System.Action fl)
    {
        float from = target.fillAmount;
        float count = 0f;

        while (true)
        {
            yield return null;

            count += Time.deltaTime;

            target.fillAmount = Mathf.Lerp(from, to, count / duration);

            // The color follows the current fill rather than elapsed time. A fillAmount of 0.25
            // gives a color a quarter of the way from lowColor to fullColor.
            target.color = Color.Lerp(lowColor, fullColor, target.fillAmount);

            if (count >= duration)
                break;
        }

        if (fl != null) fl();
    }

}
