/*
 * Plays a particle effect once. Awake swaps shaders for UI use and hides the particle system. Play
 * shows it at a position and starts a coroutine that waits for it to stop, runs the callback, then
 * destroys the whole GameObject one frame later.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// buff特效类
/// </summary>
public class BuffFx : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem ps;

    private void Awake()
    {
        //对于UI特效，转换shader为UI特效专用shader
        UnifiedChange.ResetShader(transform);

        ps.gameObject.SetActive(false);
        ps.Stop();
    }

    private void OnDestroy()
    {
        ps = null;
    }

    public void Play(Vector3 pos, System.Action callback)
    {
        ps.gameObject.SetActive(true);
        ps.transform.position = pos;
        ps.Play();

        StartCoroutine(WaitForStop(callback));
    }

    private IEnumerator WaitForStop(System.Action callback)
    {
        while (ps.isPlaying)
        {
            yield return 1;
        }

        if (null != callback)
        {
            callback();
        }

        yield return 1;

        Destroy(gameObject);
    }
}
