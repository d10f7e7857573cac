/*
 * Plays the MapAnimBase on this object only while a camera renders it. OnWillRenderObject stamps
 * Time.time, and Update counts a stamp that changed since its last check as visible, calling Play
 * or Stop when that differs from isPlaying.
 */
using UnityEngine;

public class CheckRender : MonoBehaviour
{
    public bool bRendering
    {
        get; private set;
    }

    private float lastTime;

    private float currTime;

    private MapAnimBase mapAnim;

    // Use this for initialization
    void Start()
    {
        mapAnim = GetComponent<MapAnimBase>();
    }

    // Update is called once per frame
    void Update()
    {
         bRendering = lastTime != currTime ? true : false;
         lastTime = currTime;
         if (bRendering != mapAnim.isPlaying)
         {
             if (bRendering) mapAnim.Play();
             else mapAnim.Stop();
         }
    }

    void OnWillRenderObject()
    {
        currTime = Time.time;
    }
}
