/*
 * ScriptableObject asset holding the award and story battle tables, looked up by hashId with a
 * linear search in which the first match wins. The list overload of ApplyAwards grants each award
 * together with its display through TryGet, while the single-award overload grants silently
 * through TryGetNoShowAward.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionDataMgr : ScriptableObject
{
    [SerializeField]
    List<MissionAward> awards = new List<MissionAward>();

    [SerializeField]
    List<StoryBattle> battles = new List<StoryBattle>();

    public MissionAward GetAward(int awardId)
    {
        for (int i = 0, len = awards.Count; i < len; i++)
        {
            var item = awards[i];
            if (item.hashId == awardId)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// amounts must be at least as long as awardIds; granting stops at the first failure, and
    /// awards granted before it stay applied.
    /// </summary>
    public bool ApplyAwards(List<int> awardIds, List<int> amounts)
    {
        for (int i = 0, len = awardIds.Count; i < len; i++)
        {
            var award = GetAward(awardIds[i]);
            if (award == null)
            {
                Debug.LogWarning("[Error] 沒有對應獎勵, id = " + awardIds[i]);
                return false;
            }
            if (!award.TryGet(amounts[i]))
            {
                Debug.LogWarning("[Error] 獲得獎勵失敗, id = " + awardIds[i]);
                return false;
            }
        }
        return true;
    }

    public bool ApplyAwards(int awardId, int amount)
    {
        var award = GetAward(awardId);
        if (award == null)
        {
            Debug.LogWarning("[Error] 沒有對應獎勵, id = " + awardId);
            return false;
        }
        if (!award.TryGetNoShowAward(amount))
        {
            Debug.LogWarning("[Error] 獲得獎勵失敗, id = " + awardId);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Battles are keyed by the hashId of the mission they belong to; a miss logs a warning and
    /// returns null.
    /// </summary>
    public StoryBattle GetStoryBattle(int storyBattleMissionId)
    {
        for (int i = 0, len = battles.Count; i < len; i++)
        {
            var item = battles[i];
            if (item.hashId == storyBattleMissionId)
            {
                return item;
            }
        }

        Debug.LogWarning("[Error] 查找劇情任務戰鬥信息失敗， id = " + storyBattleMissionId);
        return null;
    }
}
