using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Temper change animation of the ability screen: shows its effect object for a while, hides it, then calls back.
/// </summary>
public class UITemperAnim : MonoSingleton<UITemperAnim>
{
    [SerializeField] private GameObject effect;
    [SerializeField] private float duration = 1.0f;

    public void Play(Action done)
    {
        StartCoroutine(PlayAnim(done));
    }

    private IEnumerator PlayAnim(Action done)
    {
        effect.SetActive(true);
        yield return new WaitForSeconds(duration);
        effect.SetActive(false);
        if (done != null)
        {
            done();
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }
}
