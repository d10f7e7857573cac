/*
 * While playing, rotates the inherited sprite about z, scaling each fixed step by the real elapsed
 * time.
 */
using UnityEngine;
using System.Collections;

public class Windmill : MapAnimBase {
    private Vector3 rotVal;

    public float speed = -5f;

    void Start() {
        // speed is read once here, so later changes do not alter the rotation.
        rotVal = new Vector3(0f, 0f, speed);
    }

    public override void Play() {
        StopAllCoroutines();
        isPlaying = true;
        StartCoroutine(HandlePlay());
    }

    public override void Stop() {
        StopAllCoroutines();
        isPlaying = false;
    }

    private IEnumerator HandlePlay() {
        float stepTime = 0.0166f;
        float time;
        float timeScale;
        while (true) {
            time = Time.time;
            yield return new WaitForSeconds(stepTime);
            // Makes up for late steps: if 0.0332 s passed, timeScale is 2 and the sprite turns by
            // 2 × speed, which is -10 degrees.
            timeScale = (Time.time - time) / stepTime;
            sprite.transform.Rotate(rotVal * timeScale);
        }
    }
}
