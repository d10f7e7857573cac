/*
 * A panel counts as folded when panelBG is inactive and hidden when its own GameObject is
 * inactive. TryFolding clicks btnShow through its listener only when the current fold state
 * differs from the one requested.
 */
using UnityEngine;


public static class Panel_MainExtends
{
    public static bool IsFolding(this Panel_Main ui)//获取menu是否折叠
    {
        return !ui.panelBG.activeSelf;
    }

    public static bool IsHide(this Panel_Main ui)
    {
        return !ui.gameObject.activeSelf;
    }

    public static void TryFolding(this Panel_Main ui, bool folding)//尝试折叠它
    {
        if (ui.IsFolding() != folding)
        {
            //从关闭状态转变为打开状态
            //或者，打开状态转变为关闭状态
            UIEventListener.Get(ui.btnShow).TryOnClick();
        }
    }
}
