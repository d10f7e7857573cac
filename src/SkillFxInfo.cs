/*
 * Bundles a skill's user with three target lists, named dmg, buf and abn, for effect playback.
 */
using UnityEngine;
using System.Collections.Generic;

//技能特效相关
public class SkillFxInfo
{
    public SkillFxInfo(LeftPairTarget u, List<LeftPairTarget> d, List<LeftPairTarget> b, List<LeftPairTarget> a)
    {
        user = u;
        dmgTargets = d;
        bufTargets = b;
        abnTargets = a;
    }

    public LeftPairTarget user { get; private set; }
    public List<LeftPairTarget> dmgTargets { get; private set; }
    public List<LeftPairTarget> bufTargets { get; private set; }
    public List<LeftPairTarget> abnTargets { get; private set; }

    /// <summary>
    /// The constructor keeps the callers' list objects, so clearing them here empties them for any
    /// other holder too. The properties are null afterwards, so read them only after a null check.
    /// </summary>
    public void Release()
    {
        user = null;
        if (null != dmgTargets)
        {
            dmgTargets.Clear();
            dmgTargets = null;
        }

        if (null != bufTargets)
        {
            bufTargets.Clear();
            bufTargets = null;
        }

        if (null != abnTargets)
        {
            abnTargets.Clear();
            abnTargets = null;
        }
    }
}
