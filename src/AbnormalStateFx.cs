/*
 * One-shot effect: Awake hides and stops the particle system, Play shows it at a position and
 * starts it, and a coroutine waits for it to stop, runs the callback, then destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

public class AbnormalStateFx : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem ps;

    void Awake()
    {
        UnifiedChange.ResetShader(transform);
        ps.gameObject.SetActive(false);
        ps.Stop();
    }

    void OnDestroy()
    {
        ps = null;
    }

    public void Play(Vector3 pos, Action callback)
    {
        ps.gameObject.SetActive(true);
        ps.transform.position = pos;
        ps.Play();

        StartCoroutine(WaitForStop(callback));
    }

    IEnumerator WaitForStop(Action callback)
    {
        while(ps.isPlaying)
        {
            yield return 1;
        }

        if (callback != null) callback();

        yield return 1;

        // Destroys this host object, not only the particle system, so each instance can be played
        // once.
        Destroy(gameObject);
    }
}
