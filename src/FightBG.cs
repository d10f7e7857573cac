/*
 * Holds the battle background texture; Awake resets shaders under this transform.
 */
using UnityEngine;

public class FightBG : MonoBehaviour
{
    //战斗背景
    public Texture batholithTex;

    private void Awake()
    {
        //对于UI特效，转换shader为UI特效专用shader
        UnifiedChange.ResetShader(transform);
    }
}
