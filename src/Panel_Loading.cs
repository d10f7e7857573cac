/*
 * Shows a progress bar along with the cycling loading images and animates the bar toward target
 * values. PlayLoading splits the distance into steps of 0.01 added every 0.006 seconds, plus one
 * final remainder step, and isPlaying is true while this runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Panel_Loading : MonoBehaviour {
    public UISlider loadingCount;
    public LdPlayElvesImg playElvesImg;

    public bool isPlaying { get; private set; }
    public bool bUse { get; private set; }

    private float stepTime = 0.006f;
    private float step = 0.01f;

    void Start()
    {
        gameObject.SetActive(false);
    }

    public void Show(bool bShow)
    {
        gameObject.SetActive(bShow);
        bUse = bShow;
        if (bShow)
        {
            SetValue(0);
            playElvesImg.Play();
        }
        else
        {
            playElvesImg.Stop();
        }
    }

    public void SetValue(float v)
    {
        loadingCount.value = v;
    }

    public void PlayLoading(float v)
    {
        // A new target replaces any animation in progress; a target at or below the current value
        // leaves the bar where it is.
        StopAllCoroutines();
        float c = v - loadingCount.value;
        if (c > 0)
        {
            // From 0.3 to 0.555 the gap 0.255 becomes 25 full steps and a 0.005 remainder. The
            // coroutine waits before its first change, so isPlaying set just after is not cleared
            // early.
            StartCoroutine(PlayLoadingIn((int)(c / step), c % step));
            isPlaying = true;
        }
    }

    private IEnumerator PlayLoadingIn(int count, float endVal)
    {
        while (count > 0)
        {
            yield return new WaitForSeconds(stepTime);
            loadingCount.value += step;
            count--;
        }
        if (endVal > 0)
        {
            yield return new WaitForSeconds(stepTime);
            loadingCount.value += endVal;
        }
        isPlaying = false;
    }
}
