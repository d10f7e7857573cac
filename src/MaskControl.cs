/*
 * Component that animates a mask material: it fades the _TransVal shader value up, holds it, and
 * fades it back down, while scrolling the _MaskTex offset in a chosen direction. PlayMask sets the
 * scroll velocity from direction and speed, then starts the scrolling coroutine SetOffset and the
 * fade coroutine PlayMaskIn. The fade ends by resetting the offset, stopping the scroll and
 * invoking the callback, and isPlaying blocks overlapping runs.
 */
using UnityEngine;
using System.Collections;

public class MaskControl : MonoBehaviour
{
    private float mSpeed;

    private Vector2 uvSpeed;

    private float transTime;

    private float showTime;

    private bool isPlaying;

    void Awake()
    {
        // Defaults of 0.5 s per fade and a 1 s hold apply until the setters change them.
        uvSpeed = Vector2.zero;
        transTime = 0.5f;
        showTime = 1.0f;
    }

    /// <summary>
    /// Negative speeds become 0; the speed is read only in ComputeUVSpeed, so it must be set before
    /// PlayMask.
    /// </summary>
    public void SetSpeed(float val)
    {
        if (val < 0f)
        {
            val = 0f;
        }
        mSpeed = val;
    }

    public void SetTransTime(int val)
    {
        if (val < 0)
        {
            val = 0;
        }
        transTime = val;
    }

    public void SetShowTime(int val)
    {
        if (val < 0)
        {
            val = 0;
        }
        showTime = val;
    }

    public void SetMaskScale(Vector3 cameraPos)
    {
        var temp = transform.position - cameraPos;
        // renderer.material gives this renderer its own material instance; the scale grows with
        // camera distance, e.g. 10 units away gives 3.5.
        renderer.material.SetFloat("_ScaleVal", temp.magnitude * 0.35f);
    }

    public void SetMaskTexture(Texture tex)
    {
        renderer.material.SetTexture("_MaskTex", tex);
    }

    public void PlayMask(MaskUVDir uvDir, System.Action fl)
    {
        // A call during a run is ignored, and its callback never fires.
        if (isPlaying)
        {
            return;
        }
        isPlaying = true;

        ComputeUVSpeed(uvDir);
        // Started by name so that StopCoroutine("SetOffset") at the end of the fade can stop it.
        StartCoroutine("SetOffset");

        StartCoroutine(PlayMaskIn(fl));
    }

    IEnumerator PlayMaskIn(System.Action fl)
    {
        float count = 0f;
        // Fade-in lerps 0 to 0.7 over transTime; Lerp clamps t to 1, so an overshooting last frame
        // still ends at 0.7.
        while (count < transTime)
        {
            yield return null;
            count += Time.deltaTime;
            renderer.material.SetFloat("_TransVal", Mathf.Lerp(0f,0.7f, count/ transTime));
        }

        yield return new WaitForSeconds(showTime);

        // Fade-out mirrors it from 0.7 down; once count drops below 0, Lerp clamps it to 0.
        count = transTime;
        while (count > 0f)
        {
            yield return null;
            count -= Time.deltaTime;
            renderer.material.SetFloat("_TransVal", Mathf.Lerp(0f, 0.7f,count/ transTime));
        }
        // The offset is reset and isPlaying cleared before the callback, so the callback can start
        // a new run.
        renderer.material.SetTextureOffset("_MaskTex", Vector2.zero);
        isPlaying = false;
        StopCoroutine("SetOffset");

        if (fl != null)
        {
            fl();
        }
    }

    IEnumerator SetOffset()
    {
        float stepTime = 0.0166f;
        while (true)
        {
            float s1 = Time.time;
            yield return new WaitForSeconds(stepTime);
            // WaitForSeconds can overshoot, so each step is scaled by the real elapsed time; e.g.
            // 0.0332 s elapsed gives timeScale 2 and doubles the offset change, keeping the scroll
            // rate tied to time.
            float timeScale = (Time.time - s1) / stepTime;
            Vector2 os = renderer.material.GetTextureOffset("_MaskTex");
            os.x += uvSpeed.x * timeScale;
            os.y += uvSpeed.y * timeScale;
            renderer.material.SetTextureOffset("_MaskTex", os);
        }
    }

    /// <summary>
    /// Top scrolls toward negative v and Right toward negative u; diagonals use mSpeed on both
    /// axes, so they move about 1.41 times faster overall, and an unlisted direction keeps the
    /// previous uvSpeed.
    /// </summary>
    public void ComputeUVSpeed(MaskUVDir uvDir)
    {
        switch (uvDir)
        {
            case MaskUVDir.Top:
                uvSpeed = new Vector2(0, -mSpeed);
                break;
            case MaskUVDir.Bottom:
                uvSpeed = new Vector2(0, mSpeed);
                break;
            case MaskUVDir.Left:
                uvSpeed = new Vector2(mSpeed, 0);
                break;
            case MaskUVDir.Right:
                uvSpeed = new Vector2(-mSpeed, 0);
                break;
            case MaskUVDir.TopLeft:
                uvSpeed = new Vector2(mSpeed, -mSpeed);
                break;
            case MaskUVDir.TopRight:
                uvSpeed = new Vector2(-mSpeed, -mSpeed);
                break;
            case MaskUVDir.BottomLeft:
                uvSpeed = new Vector2(mSpeed, mSpeed);
                break;
            case MaskUVDir.BottomRight:
                uvSpeed = new Vector2(-mSpeed, mSpeed);
                break;
        }
    }
}
