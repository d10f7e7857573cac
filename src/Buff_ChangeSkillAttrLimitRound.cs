/*
 * Temporarily gives every equipped skill of the target the attribute afterProp and puts the old
 * attributes back when the buff ends. Affect records, per skill hashId, the attribute the skill
 * had at that moment (its changgeSkillAttr override if any, else its database attribute), writes
 * afterProp as the override, and registers that record map in the pet's changeSkillAttrBuffList.
 * End writes the recorded values back and unregisters the map. Because the map is shared through
 * that list, other buffs such as Buff_ChangeSkillAttr can change what will be restored. The
 * L-methods repeat this on the online LBattlePkm.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 限定回合数的技能属性转变 
/// </summary>
public class Buff_ChangeSkillAttrLimitRound : BattleBuff {
    [SerializeField]
    private BattleProp afterProp;
    /// <summary>
    /// 属性发生变化的技能 和之前属性
    /// </summary>
    [SerializeField]
    Dictionary<int, BattleProp> beforeChanggeSkillAttr;

    /// <summary>
    /// Created here so Affect can fill it; this same map object is the entry later added to and
    /// removed from the pet's list.
    /// </summary>
    void Awake()
    {
        beforeChanggeSkillAttr = new Dictionary<int, BattleProp>();
    }

    public override void Affect()
    {
        base.Affect();

        BattlePkm targetPoke = Target();
        for (int i = 0; i < targetPoke.skillEquiped.Count; i++)
        {
            int hashid = targetPoke.skillEquiped[i].GetDatabase().hashId;
            // Reading the current effective attribute lets stacked changes unwind in order: base
            // P, an earlier override Q, this buff's R; on End the skill returns to Q, not P.
            BattleProp OrginalSkillAttr = targetPoke.changgeSkillAttr.ContainsKey(hashid)
                ? targetPoke.changgeSkillAttr[hashid]
                : (BattleProp)targetPoke.skillEquiped[i].GetDatabase().attribute;
            // Dictionary.Add throws ArgumentException on a repeated hashId, so each equipped skill
            // hash must be unique and Affect must fill a given map only once.
            beforeChanggeSkillAttr.Add(hashid, OrginalSkillAttr);
            targetPoke.changgeSkillAttr[targetPoke.skillEquiped[i].GetDatabase().hashId] = afterProp;
        }

        targetPoke.changeSkillAttrBuffList.Add(beforeChanggeSkillAttr);
    }

    public override void End()
    {
        base.End();

        BattlePkm targetPoke = Target();

        var enumerator = beforeChanggeSkillAttr.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // This restores each skill to the value stored in the map, which is the skill's attribute
            // from before this buff unless another buff has since rewritten the entry.
            targetPoke.changgeSkillAttr[enumerator.Current.Key] = enumerator.Current.Value;
        }

        if (targetPoke.changeSkillAttrBuffList.Contains(beforeChanggeSkillAttr))
        {
            targetPoke.changeSkillAttrBuffList.Remove(beforeChanggeSkillAttr);
        }
        // From here on the map is null, so End must follow its own Affect exactly once.
        beforeChanggeSkillAttr = null;
    }

    
    public override void LAffect()
    {
        base.LAffect();

        LBattlePkm targetPoke = LTarget();
        for (int i = 0; i < targetPoke.skills.Count; i++)
        {
            int hashid = targetPoke.skills[i].GetDatabase().hashId;
            BattleProp OrginalSkillAttr = targetPoke.changgeSkillAttr.ContainsKey(hashid)
                ? targetPoke.changgeSkillAttr[hashid]
                : (BattleProp)targetPoke.skills[i].GetDatabase().attribute;
            beforeChanggeSkillAttr.Add(hashid, OrginalSkillAttr);
            targetPoke.changgeSkillAttr[targetPoke.skills[i].GetDatabase().hashId] = afterProp;
        }

        targetPoke.changeSkillAttrBuffList.Add(beforeChanggeSkillAttr);
    }

    public override void LEnd()
    {
        base.LEnd();

        LBattlePkm targetPoke = LTarget();

        var enumerator = beforeChanggeSkillAttr.GetEnumerator();
        while (enumerator.MoveNext())
        {
            targetPoke.changgeSkillAttr[enumerator.Current.Key] = enumerator.Current.Value;
        }

        if (targetPoke.changeSkillAttrBuffList.Contains(beforeChanggeSkillAttr))
        {
            targetPoke.changeSkillAttrBuffList.Remove(beforeChanggeSkillAttr);
        }
        beforeChanggeSkillAttr = null;
    }
}
