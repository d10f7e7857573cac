using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One-shot effect of the game-centre mini-games: moved to a local position, its particle systems play for the
/// duration, then it hides and calls back.
/// </summary>
public class GameCenterParticleEF : MonoBehaviour
{
    [SerializeField] private float duration = 0.5f;

    public void Play(Vector3 localPos, Action done)
    {
        transform.localPosition = localPos;
        gameObject.SetActive(true);
        ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < systems.Length; i++)
        {
            systems[i].Play();
        }
        StartCoroutine(WaitEnd(done));
    }

    private IEnumerator WaitEnd(Action done)
    {
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
        if (done != null)
        {
            done();
        }
    }
}
