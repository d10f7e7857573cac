/*
 * Holds one species' static data and derives values from it. It builds the merged skill tree of
 * the species' evolve group, checks whether a skill matches its battle attribute and returns its
 * localized name and description. It also generates a fresh creature at a given level and computes
 * AI stats scaled by level. Temper, group and skill lookups go through the DaldedorMgr and
 * SkillDataMgr singletons.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

/// <summary>
/// Static catalogue row for one species; live creatures are built from it by RandomDaldedor and
/// refer back through hashId.
/// </summary>
[Serializable]
public class DaldedorDataInDB
{
    public PkmRare rare = PkmRare.Rare;

    public ExpRare expRare = ExpRare.D;

    /// <summary>
    /// Compared exactly with a skill's attribute in IsAllowToLearn.
    /// DaldedorMgr.GetDaldedorDataInDBs also filters on it, and there 0 means every species.
    /// </summary>
    public int battleAttribute = 1;

    /// <summary>
    /// Base stats that GetAIAbility scales by level.
    /// </summary>
    public DaldedorAbility racialAbility = new DaldedorAbility();

    public DaldedorAbility strugglingAbilityGetWhenDead = new DaldedorAbility();

    /// <summary>
    /// Key matched by DaldedorMgr.GetDaldedorDataInDB and copied into each creature RandomDaldedor
    /// builds.
    /// </summary>
    public int hashId;

    public int expParam;

    public int evolved; //1为已经进化

    public int evolveId; // 將會進化成目標精靈編號	

    public int evolveLevel; //到達目標等級進化

    /// <summary>
    /// Selects the group whose members' skill trees GetActiveLearnSkills merges.
    /// </summary>
    public int evolveGroupId; //進化群ID，一堆可以互相進化的精靈的集合	

    public string nameKey; // 精灵名字		

    public string descKey; // 精灵背景介绍		

    public string getWayKey; // 精灵路由地点


    public string handBookId;

    public string height; // 身高			

    public string weight; // 体重		

    public string icon; // 图标“icon_” + name

    public string image; // 图片“bust_” + name	

    public string imageBack;

    public int recommendTemper; //捕捉时推荐修改的性格

    public List<ActiveLearnSkill> activeLearnSkill; // 技能树的技能及其等级		

    /// <summary>
    /// Values of 0 or less are ignored by GetActiveLearnSkills; a positive id enters the merged
    /// tree at level 1.
    /// </summary>
    public int defaultSkill; //默认技能

    /// <summary>
    /// GetTemper clamps recommendTemper, so an out-of-range value resolves to the first or last
    /// temper rather than throwing.
    /// </summary>
    public int GetRecommendAbIndex()
    {
        var temper = DaldedorMgr.Instance.GetTemper(recommendTemper);
        return temper.GetRecommendAbIndex();
    }

    public List<ActiveLearnSkill> GetActiveLearnSkills()//返回它及其同一进化组的技能树
    {
        List<ActiveLearnSkill> list = new List<ActiveLearnSkill>();
        // Maps skillId to levelNeed, and the first entry added for an id wins. Default skills
        // therefore keep level 1 even if a tree lists them later, and earlier group members win
        // over later ones. Example: member A has default 10 and tree {10@5, 20@7}, and member B
        // has {20@12}; the result is {10@1, 20@7}.
        Dictionary<int, int> dictionary = new Dictionary<int, int>();

        // If evolveGroupId matches no group, this list is empty and so is the result, including
        // this species' own tree.
        List<DaldedorDataInDB> pakm_list = DaldedorMgr.Instance.GetDaldedorDataInDBsByGroupId(evolveGroupId);
        List<int> defaultSkill_list = new List<int>();

        // Collects each member's positive default skill once.
        for (int i = 0, imax = pakm_list.Count; i < imax; i++)
        {
            DaldedorDataInDB p_base = pakm_list[i];
            if (p_base.defaultSkill > 0 && !defaultSkill_list.Contains(p_base.defaultSkill))
            {
                defaultSkill_list.Add(p_base.defaultSkill);
            }
        }

        for (int i = 0, imax = defaultSkill_list.Count; i < imax; i++)
        {
            int sid = defaultSkill_list[i];

            if (dictionary.ContainsKey(sid))
                continue;

            dictionary.Add(sid, 1);
        }

        // Adds tree skills in group order, skipping null lists, null entries and ids already
        // present.
        for (int i = 0, imax = pakm_list.Count; i < imax; i++)
        {
            DaldedorDataInDB p_base = pakm_list[i];

            List<ActiveLearnSkill> a_learn_skills = p_base.activeLearnSkill;

            if (a_learn_skills == null) continue;
            for (int j = 0, jmax = a_learn_skills.Count; j < jmax; j++)
            {
                ActiveLearnSkill a_learn_skill = a_learn_skills[j];

                if (a_learn_skill == null)
                    continue;


                if (dictionary.ContainsKey(a_learn_skill.skillId))
                    continue;

                dictionary.Add(a_learn_skill.skillId, a_learn_skill.levelNeed);

            }
        }

        foreach (KeyValuePair<int, int> skill in dictionary)
        {

            list.Add(new ActiveLearnSkill
            {
                levelNeed = skill.Value,
                skillId = skill.Key
            });
        }
        dictionary.Clear();
        // pakm_list is a fresh list from GetDaldedorDataInDBsByGroupId, so clearing it touches no
        // shared data.
        pakm_list.Clear();
        defaultSkill_list.Clear();
        return list;

    }


    /// <summary>
    /// An unknown skill id logs a warning and returns false. Otherwise learning needs the skill's
    /// attribute to equal battleAttribute.
    /// </summary>
    public bool IsAllowToLearn(int skillId)
    {
        SkillDataInDB d = SkillDataMgr.Instance.GetData(skillId);

        if (d == null)
        {
            Debug.LogWarning("[Error] not allow to learn skill which with skillId = " + skillId);
            return false;
        }

        return d.attribute == battleAttribute;

    }


    public string GetDesc()
    {
        return Localization.Get(descKey);
    }


    public string GetName()
    {
        return Localization.Get(nameKey);
    }


    public string GetBattleAttributeIconName()
    {
        return BattleAttributeUtil.GetIconName(this.battleAttribute);
    }


    public DaldedorData RandomDaldedor(int lv)
    {
        // Random.Range with int arguments excludes the upper bound, so temper is drawn from 0 to
        // 24.
        DaldedorData d = new DaldedorData
        {
            hashId = hashId,
            level = lv,
            temper = UnityEngine.Random.Range(0, 25)
        };
        d.SetupCatchDate();

        //随机一批技能
        List<SkillData> tryLearnSkills = d.TryLearnNewSkill();
        // Equipped skills are refreshed only when TryLearnNewSkill returned at least one skill.
        if (tryLearnSkills.Count > 0)
            d.RefreshSkillEquiped(true);

        //显示数据
        d.ResetHpAndPP();

        return d;
    }


    /// <summary>
    /// 返回一个属性值： 种族值*（等级*2/100 + 5） AI精灵
    /// </summary>
    /// <returns></returns>
    public DaldedorAbility GetAIAbility(int level)
    {
        DaldedorAbility ab = new DaldedorAbility();

        // Example: racial health 80 at level 50 gives floor(80*2*50*0.01) = 80, plus 50 and 10, so
        // 140.
        ab.health = Mathf.FloorToInt(racialAbility.health * 2 * level * 0.01f) + level + 10;

        // Example: racial attack 60 at level 50 gives floor(60 + 5) = 65. Here the +5 sits inside
        // the floor, whereas health adds level + 10 outside it.
        Func<int, int, int> calcAbility = (r, lv) =>
        {
            return Mathf.FloorToInt(r * 2 * lv * 0.01f + 5);
        };

        ab.attack = calcAbility(racialAbility.attack, level);
        ab.defence = calcAbility(racialAbility.defence, level);
        ab.specificAttack = calcAbility(racialAbility.specificAttack, level);
        ab.specificDefence = calcAbility(racialAbility.specificDefence, level);
        ab.speed = calcAbility(racialAbility.speed, level);

        return ab;
    }
}
