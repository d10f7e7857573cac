/*
 * Display data for one bag slot's daldedor: slot, level, attribute, health ratio, icon, name and
 * side.
 */
using UnityEngine;

/// <summary>
/// 宝可梦在背包中的UI信息
/// </summary>
public class UIPkmInBag
{
    //序号
    public int inBagIndex;

    public int level;

    public int attribute;

    //血比例
    public float hpRate;

    public string pkmIcon;

    public string pkmName;

    public bool teamLeft;
}
