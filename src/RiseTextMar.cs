/*
 * Pools RiseText instances. Each request reuses the first list entry whose isPlaying is false, or
 * clones reseTextPre under the prefab's parent at unit scale and adds it to riseTexts, then calls
 * Play. The int overload passes an empty message so Play shows the status sprite for msgType.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 浮动字体管理器
/// </summary>
public class RiseTextMar : MonoBehaviour {

    public List<RiseText> riseTexts;
    public GameObject reseTextPre;

    public void PlayRiseText(Vector3 pos, string msg, int msgType = 0)
    {
        RiseText riseText = GetRiseText();
        riseText.Play(pos, msg, msgType);
    }
    public void PlayRiseText(Vector3 pos, int msgType = 0)
    {
        RiseText riseText = GetRiseText();
        riseText.Play(pos, string.Empty, msgType);
    }
    RiseText GetRiseText()
    {
        foreach (var item in riseTexts)
        {
            if (!item.isPlaying)
            {
                return item;
            }
        }
        var riseText = ((GameObject)Instantiate(reseTextPre)).GetComponent<RiseText>();
        riseText.transform.parent = reseTextPre.transform.parent;
        riseText.transform.localScale = Vector3.one;
        riseTexts.Add(riseText);
        return riseText;
    }
}
