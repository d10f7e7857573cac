/*
 * Orders battle actions for execution when used with a sort: higher MainAction values come first.
 * Among skills, one marked actionAtFirst precedes one that is not, and higher speed breaks
 * remaining ties.
 */
using System.Collections.Generic;

public class SortBattleAction : IComparer<BattleAction>
{
    /// <summary>
    /// A negative result means x runs first. Example: two skills without actionAtFirst and speeds
    /// 80 and 60 return -1, so x goes first.
    /// </summary>
    public int Compare(BattleAction x, BattleAction y)
    {
        int xVal = (int) x.mainAction;
        int yVal = (int) y.mainAction;
        if (xVal < yVal) return 1;
        if (xVal == yVal)
        {
            // Ties between non-skill actions, or skills whose actioner or data cannot be resolved,
            // return 0, leaving their relative order to the sort.
            if (x.mainAction == MainAction.Skill &&
                x.actioner != null && y.actioner != null)
            {
                BattlePkm sub = x.actioner.GetBattleDaldedor();
                BattlePkm obj = y.actioner.GetBattleDaldedor();
                if (sub != null && obj != null)
                {
                    SkillDataMgr sdM = SkillDataMgr.Instance;
                    SkillDataInDB subSk = sdM.GetData(x.skillId);
                    SkillDataInDB objSk = sdM.GetData(y.skillId);
                    if (subSk != null && objSk != null)
                    {
                        if (subSk.actionAtFirst)
                        {
                            if (objSk.actionAtFirst)
                            {
                                xVal = sub.speed;
                                yVal = obj.speed;
                                if (xVal < yVal) return 1;
                                if (xVal > yVal) return -1;
                            }
                            else return -1;
                        }
                        else
                        {
                            if (objSk.actionAtFirst)
                            {
                                return 1;
                            }
                            else
                            {
                                xVal = sub.speed;
                                yVal = obj.speed;
                                if (xVal < yVal) return 1;
                                if (xVal > yVal) return -1;
                            }
                        }
                    }
                }
            }
            return 0;
        }
        return -1;
    }
}
