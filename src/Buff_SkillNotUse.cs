/*
 * Blocks the target from using skills while the buff lasts: Affect clears skillAble and End sets
 * it again, offline directly and online through SetSkillAble.
 */
using UnityEngine;
/// <summary>
/// 克制技能是否能使用
/// </summary>
public class Buff_SkillNotUse : BattleBuff
{

    public override void Affect()
    {
        BattlePkm targetPoke = Target();

        if (targetPoke != null)
            targetPoke.skillAble = false;
    }

    public override void End()
    {
        BattlePkm targetPoke = Target();

        if (targetPoke != null)
            targetPoke.skillAble = true;
    }


    public override void LAffect()
    {
        LBattlePkm targetPoke = LTarget();

        if (targetPoke != null)
            targetPoke.SetSkillAble(false);
    }

    public override void LEnd()
    {
        LBattlePkm targetPoke = LTarget();

        if (targetPoke != null)
            targetPoke.SetSkillAble(true);
    }





    /// <summary>
    /// Restores skill use on both paths if the buff is destroyed while the flag is still off.
    /// </summary>
    void OnDestroy()
    {
        BattlePkm targetPoke = Target();
        if (targetPoke != null && !targetPoke.skillAble)
            targetPoke.skillAble = true;


        LBattlePkm targetPoke1 = LTarget();
        if (targetPoke1 != null && !targetPoke1.skillAble)
            targetPoke1.SetSkillAble(true);
    }
}
