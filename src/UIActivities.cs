/*
 * Panel built on UIUpdateNotice; its Open only passes through to the base class.
 */
using UnityEngine;


/// <summary>
/// 活动
/// </summary>
public class UIActivities : UIUpdateNotice
{
    //充值返利500元

    [SerializeField]
    private UISprite btnGet500;

    public override void Open(System.Action callback)
    {
        base.Open(callback);
    }

    private void ClickBtnGet500(GameObject go)
    {
    }
}
