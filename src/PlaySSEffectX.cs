/*
 * Plays or stops a particle system depending on whether the current game area is listed in mAreas.
 * Awake applies the check once with TransferManager's current area and then subscribes to
 * SET_AREA, so each later area change repeats the check. OnDestroy unsubscribes.
 */
using UnityEngine;

public class PlaySSEffectX : MonoBehaviour
{
    public int[] mAreas;
    private ParticleSystem mps;
    void Awake()
    {
		UnifiedChange.ResetShader (transform);
        mps = GetComponent<ParticleSystem>();
        //刚进来的时候 判断当前区域 如果是需要显示就进行显示
        HandleAfterSetArea(TransferManager.Instance.currGameArea,null);
        EventManager.AddEventListener(MOEvent.SET_AREA,HandleAfterSetArea);
    }

    void OnDestroy()
    {
        EventManager.RemoveEventListener(MOEvent.SET_AREA,HandleAfterSetArea);
    }

    void HandleAfterSetArea(object sender,InfoEventArgs info)
    {
        if ( CheckShow(( GameAreaType )( int )sender) )
        {
            mps.Play();
        }
        else
        {
            mps.Stop();
        }
    }

    /// <summary>
    /// 检测是否需要显示
    /// </summary>
    /// <param name="gArea"></param>
    /// <returns></returns>
    bool CheckShow(GameAreaType gArea)
    {
        // An empty mAreas matches no area, so the effect stays stopped.
        foreach ( int area in mAreas )
        {
            if ( gArea == ( GameAreaType )area )
            {
                return true;
            }
        }
        return false;
    }
}
