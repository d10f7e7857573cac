using System;
using UnityEngine;


/// <summary>
/// Nature multipliers: 1 is neutral, and a value above 1 marks the boosted stat.
/// </summary>
[Serializable]
public class DaldedorTemper
{
    public enum Enums
    {
        HARDY,		//HARDY		尚未确定	 	
        LONELY,		//LONELY		下降 高 上升 低 		物攻 物防
        BRAVE,		//BRAVE		下降 高 上升 快速		物攻 速度
        ADAMANT,		//ADAMANT		上升 高 下降 特攻		物攻 特攻
        NAUGHTY,		//NAUGHTY		上升 高 下降 特防		物攻 特防
        BOLD,		//BOLD		下降 高 上升 低		物防 物攻
        DOCILE,		//DOCILE		尚未确定 	 	
        RELAXED,		//RELAXED		下降 高 上升 快速		物防 速度
        IMPISH,		//IMPISH		上升 高 下降 特攻		物防 特攻
        LAX,		//LAX		上升 高 下降 特防		物防 特防
        TIMID,		//TIMID		下降 高 上升 低		速度 物攻
        HASTY,		//HASTY		下降 高 上升 低		速度 物防
        SERIOUS,		//SERIOUS		尚未确定 	 	
        JOLLY,		//JOLLY		下降 高 上升 快速		速度 特攻
        NAIVE,		//NAIVE		下降 高 上升 快速		速度 特防
        MODEST,		//MODEST		下降 高 上升 特攻		特攻 物攻
        MILD,		//MILD		下降 高 上升 低		特攻 物防
        QUIET,		//QUIET		下降 高 上升 快速		特攻 速度
        BASHFUL,		//BASHFUL		尚未确定 	 	
        RASH,		//RASH		下降 高 上升 特攻		特攻 特防
        CALM,		//CALM		下降 高 上升 特防		特防 物攻
        GENTIE,	//GENTLE		下降 高 上升 物防		特防 特防
        SASSY,		//SASSY		下降 高 上升 速度		特防 速度
        CAREFUL,		//CAREFUL		下降 高 上升 特防		特防 特攻
        QUIRKY,		//QUIRKY		尚未确定 
    }

    public string nameKey;

    public string descKey;

    public float attack = 1f;//物攻a

    public float defence = 1f;//物防d

    public float specificAttack = 1f;//特攻c

    public float specificDefence = 1f;//特防p

    public float speed = 1f;//速度s


    public string GetName()
    {
        return Localization.Get(nameKey);
    }


    public string GetDesc()
    {
        return Localization.Get(descKey);
    }


    /// <summary>
    /// Checks stats in a fixed order and returns 1..5 for the first one above 1, so with several
    /// boosts the earliest one wins.
    /// </summary>
    public int GetRecommendAbIndex()
    {
        if (attack > 1f)
        {
            return 1;
        }
        if (defence > 1f)
        {
            return 2;
        }
        if (specificAttack > 1f)
        {
            return 3;
        }
        if (specificDefence > 1f)
        {
            return 4;
        }
        if (speed > 1f)
        {
            return 5;
        }

        return 0;
    }

}
