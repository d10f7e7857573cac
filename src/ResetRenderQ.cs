using UnityEngine;

public class ResetRenderQ : MonoBehaviour
{
    /// <summary>
    /// 整体渲染层次偏移量
    /// </summary>
    public int queueOffset;
	// Use this for initialization
	void Start () 
    {
        // The offset is relative to the current queue and is applied once at Start; a negative
        // value lowers it.
        renderer.material.renderQueue += queueOffset;
	}
}
