/*
 * Display data for a daldedor outside the bag, using absolute hp and maxHp instead of a ratio.
 */
using UnityEngine;

/// <summary>
/// 背包宝可梦外宝可梦UI信息
/// </summary>
public class UIPkmNotInBag
{
    public int level;

    public int attribute;

    public int hp;

    public int maxHp;

    public string pkmIcon;

    public string pkmName;

    public bool teamLeft;
}
