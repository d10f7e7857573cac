/*
 * Plays the target particle effect at a position and waits until it stops. It then calls the
 * callback and destroys this object. Calls made while it is playing, or without a target, are
 * ignored.
 */
using UnityEngine;
using System.Collections;

public class TreasureChestEF : MonoBehaviour {
    public ParticleSystem target;


    public void Play(Vector3 pos, System.Action fl) {
        if (target == null || target.isPlaying) {
            return;
        }
        transform.position = pos;
        target.Play();
        StartCoroutine(CheckFinish(fl));
    }

    private IEnumerator CheckFinish(System.Action fl) {
        while (target.isPlaying) {
            yield return null;
        }
        fl();
        Destroy(gameObject);
    }
}
