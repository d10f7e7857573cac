/*
 * Once applied, turns every equipped skill of the target whose base database attribute equals
 * orginalSkillAttr into afterSkillAttr by writing the pet's changgeSkillAttr override map, keyed
 * by skill hashId. It also rewrites every value in the pet's changeSkillAttrBuffList, which holds
 * maps of pre-change attributes such as those registered by Buff_ChangeSkillAttrLimitRound, so a
 * timed change that later restores from its map brings its skills back as afterSkillAttr instead
 * of their earlier attribute. The online path does the same on the LBattlePkm and sends each write
 * through RPCInBattle.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 技能属性转变成 在战斗开始后 
/// </summary>
public class Buff_ChangeSkillAttr : BattleBuff
{    
    [SerializeField] private BattleProp orginalSkillAttr;
    [SerializeField] private BattleProp afterSkillAttr;

    public override void Affect()
    {
        base.Affect();
        BattlePkm targetPoke = Target();
        //修改宠物原有的技能
        for (int i = 0; i < targetPoke.skillEquiped.Count; i++)
        {
            // Matches on the attribute stored in the skill's database entry, not on any override
            // already in changgeSkillAttr, so a skill changed earlier by another buff is still
            // picked by its base attribute.
            if (targetPoke.skillEquiped[i].GetDatabase().attribute == (int)orginalSkillAttr)
            {
                int hashid = targetPoke.skillEquiped[i].GetDatabase().hashId;
                targetPoke.changgeSkillAttr[hashid] = afterSkillAttr;
            }
        }
        //修改这只宠物中的之后使用的技能
        List<Dictionary<int, BattleProp>> changeSkillAttrBuffList = targetPoke.changeSkillAttrBuffList;
        // Example with attributes P, Q, R: a timed buff recorded skill X as P and set it to Q;
        // with orginalSkillAttr P and afterSkillAttr R this loop turns the recorded P into R, so X
        // ends as R when that buff ends.
        for (int i = 0; i < changeSkillAttrBuffList.Count; i++)
        {
            var changeSkillAttrBuff = changeSkillAttrBuffList[i];

            // The keys are copied to a list first so the map is not written while its key
            // collection is being enumerated.
            List<int> hashIdList = new List<int>();
            var enumerator = changeSkillAttrBuff.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                hashIdList.Add(enumerator.Current);
            }
            for (int j = 0; j < hashIdList.Count; j++)
            {
                var hashid = hashIdList[j];
                changeSkillAttrBuff[hashid] = afterSkillAttr;
            }
        }
    }


    public override void LAffect()
    {
        LBattlePkm targetPoke = LTarget();
        //修改原有技能
        for (int i = 0; i < targetPoke.skills.Count; i++)
        {
            if (targetPoke.skills[i].GetDatabase().attribute  == (int)orginalSkillAttr)
            {
                targetPoke.changgeSkillAttr[targetPoke.skills[i].GetDatabase().hashId] = afterSkillAttr;
                RPCInBattle.Instance.SyncPkmChangeSkill(playerId, inBagIndex, targetPoke.skills[i].GetDatabase().hashId, (int)afterSkillAttr);
            }
        }
        //修改之后技能
        List<Dictionary<int, BattleProp>> changeSkillAttrBuffList = targetPoke.changeSkillAttrBuffList;
        for (int i = 0; i < changeSkillAttrBuffList.Count; i++)
        {
            var changeSkillAttrBuff = changeSkillAttrBuffList[i];

            List<int> hashIdList = new List<int>();
            var enumerator = changeSkillAttrBuff.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                hashIdList.Add(enumerator.Current);
            }
            for (int j = 0; j < hashIdList.Count; j++)
            {
                var hashid = hashIdList[j];
                changeSkillAttrBuff[hashid] = afterSkillAttr;
                // The map's list index i is sent with the hashId so the matching entry in the list
                // can be addressed on the receiving side.
                RPCInBattle.Instance.SyncPkmChangeSkillBuff(playerId, inBagIndex, i, hashid, (int)afterSkillAttr);
            }
        }
    }

}
