/*
 * Keeps the target from acting while the buff lasts: Affect only remembers the target, each Tick
 * sets actionAble to false, and End or OnDestroy sets it back to true. Offline state lives in
 * targetPoke and online state in lTargetPoke, which is changed through SetActionAble.
 */
using UnityEngine;

/// <summary>
/// 施法后一轮的说明
/// </summary>
public class Buff_DontMove : BattleBuff
{
    BattlePkm targetPoke;
    LBattlePkm lTargetPoke;

	public override void Affect()
    {
        targetPoke = Target();
    }

    public override void Tick()
    {
        // Reapplied every tick, so the flag stays off even if something else turned it back on in
        // between.
        if (targetPoke != null && targetPoke.actionAble)
            targetPoke.actionAble = false;
        base.Tick();
    }

    public override void End()
    {
        if (targetPoke != null && !targetPoke.actionAble)
            targetPoke.actionAble = true;
    }
    

    public override void LAffect()
    {
        lTargetPoke = LTarget();
    }

    public override void LTick()
    {
        if (lTargetPoke != null && lTargetPoke.actionAble)
            lTargetPoke.SetActionAble(false);
        base.LTick();
    }

    public override void LEnd()
    {
        if (lTargetPoke != null && !lTargetPoke.actionAble)
            lTargetPoke.SetActionAble(true);
    }


    /// <summary>
    /// Restores the flag if the buff is destroyed while it is still off, then drops both references
    /// and calls Release.
    /// </summary>
    void OnDestroy()
    {
        if (lTargetPoke != null && !lTargetPoke.actionAble)
            lTargetPoke.SetActionAble(true);
        if (targetPoke != null && !targetPoke.actionAble)
            targetPoke.actionAble = true;

        targetPoke = null;
        lTargetPoke = null;

        Release();
    }
}
