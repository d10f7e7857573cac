/*
 * Plays the particle system at once when mArea is negative. Otherwise it subscribes to SET_AREA,
 * plays while the event sender, cast to int, equals mArea, and stops for any other area.
 */
using UnityEngine;

public class PlaySSEffect : MonoBehaviour
{
    public int mArea = -1;
    private ParticleSystem mps;
    void Awake()
    {
		UnifiedChange.ResetShader(transform);
        mps = GetComponent<ParticleSystem>();
        if ( mArea < 0 )
        {
            mps.Play();
        }
        else
        {
            EventManager.AddEventListener(MOEvent.SET_AREA,HandleAfterSetArea);
        }
    }

    void OnDestroy()
    {
        if ( mArea >= 0 )
        {
            EventManager.RemoveEventListener(MOEvent.SET_AREA,HandleAfterSetArea);
        }
    }

    void HandleAfterSetArea(object sender,InfoEventArgs info)
    {
        // The area arrives as the event sender, not in InfoEventArgs.
        if ( ( int )sender == mArea )
        {
            mps.Play();
        }
        else
        {
            mps.Stop();
        }
    }
}
