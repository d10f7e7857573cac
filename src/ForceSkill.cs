/*
 * Plain record of a forced skill: skill id, bag slot, lifetime and buff id.
 */
using UnityEngine;

/// <summary>
/// 强制技能
/// </summary>
public class ForceSkill
{
    public int skillId;
    public int inBagIndex;
    public int lifeTime;
    public int buffId;
}
