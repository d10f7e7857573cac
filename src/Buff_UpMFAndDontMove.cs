/*
 * Buff that adds its serialized rank changes to the target once and keeps the target from acting
 * while the buff lasts. One method set drives a local BattlePkm and the L-prefixed set drives an
 * LBattlePkm in network games. Affect must run before Tick and End, since they use the target it
 * stores.
 */
using UnityEngine;

public class Buff_UpMFAndDontMove : BattleBuff
{
    [SerializeField]
    private ModifyRanks modifyRanks;
    private BattlePkm bp;
    private LBattlePkm lBp;

    public override void Affect()
    {
        base.Affect();
        bp = Target();
        // With no target, lifeTime is set to 0 and no ranks change; later Tick and End calls then
        // do nothing because the stored target is null.
        if (bp == null)
        {
            //Target为null做个标识
            lifeTime = 0;
            return;
        }

        bp.ModifyRanksAddValue(modifyRanks);
    }

    public override void Tick()
    {
        base.Tick();

        if (null != bp && bp.actionAble)
            bp.actionAble = false;
    }

    public override void End()
    {
        base.End();
        if (null != bp && !bp.actionAble)
            bp.actionAble = true;
    }

    #region 网络游戏中的新方法
    public override void LAffect()
    {
        base.LAffect();
        lBp = LTarget();
        if (lBp == null)
        {
            //Target为null做个标识
            lifeTime = 0;
            return;
        }

        lBp.ModifyRanksAddValue(modifyRanks);
    }

    public override void LTick()
    {
        base.LTick();

        if (null != lBp && lBp.actionAble)
            lBp.SetActionAble(false);
    }

    public override void LEnd()
    {
        base.LEnd();
        if (null != lBp && !lBp.actionAble)
            lBp.SetActionAble(true);
    }
    #endregion
}
