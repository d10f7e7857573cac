using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 新技能学习UI相关信息
/// </summary>
public class GetNewSkillUIInfo
{
    //有升级后新学会技能的宝可梦
    public DaldedorData target;
    //其新学会的技能列表
    public List<SkillData> skillLearned = new List<SkillData>();
}
