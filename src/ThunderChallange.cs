/*
 * Swaps this banner's material texture when the "MOE_SET_AREA" event arrives with sender 727. It
 * uses texture[1] when the saved data holds all five Daldedor ids listed in CanChallange and
 * texture[0] otherwise, then calls ScaleAdjustX.Adjust in both cases. The listener added in Awake
 * is removed in OnDestroy so the event no longer reaches a destroyed banner.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 决战索罗雅斯特入口的横幅背景
/// </summary>
public class ThunderChallange : MonoBehaviour
{
    /// <summary>
    ///背景要根据条件不同改变
    /// </summary>
    public Texture[] texture;
    void Awake()
    {
        EventManager.AddEventListener("MOE_SET_AREA", HandleAfterSetArea);
    }
    void OnDestroy()
    {
        EventManager.RemoveEventListener("MOE_SET_AREA", HandleAfterSetArea);
    }
    void HandleAfterSetArea(object sender, InfoEventArgs info)
    {
        if((int)sender == 727)
        {
            if(CanChallange())
            {
                GetComponent<Renderer>().material.mainTexture = texture[1];
                GetComponent<ScaleAdjustX>().Adjust();
            }
            else
            {
                GetComponent<Renderer>().material.mainTexture = texture[0];
                GetComponent<ScaleAdjustX>().Adjust();
            }
        }
    }
    /// <summary>
    /// 能否挑战的判断条件
    /// </summary>
    /// <returns></returns>
    bool CanChallange()
    {
        int count = 0;
        var daldedors = DataManager.I.currData.GetDaldedors();
        List<int> daldedorIDs = new List<int> { 10070, 10071, 10072, 10073, 10089 };

        for (int i = 0, length = daldedorIDs.Count; i < length; i++)
        {
            for (int j = 0, jLength = daldedors.Count; j < jLength; j++)
            {
                // The break counts each listed id at most once, so count reaches 5 only when all
                // five are owned.
                if (daldedorIDs[i] == daldedors[j].hashId)
                {
                    count++;
                    break;
                }
            }
        }

        return count == 5 ? true : false;
    }
}
