/*
 * Defines one reward table entry and applies it to the current save data. TryGetNoShowAward
 * changes gold, experience, diamonds, items, captured Daldedor or achievement points according to
 * awardType, and stores a display name in aWardName. TryGet does the same, then queues the reward
 * with GetAwardsManager for display. GetAwardName returns whatever name the last grant stored.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MissionAward
{
    public AwardType awardType;
    public int hashId;
    //资源不改动的话，无法直接配置，考虑做成配置表。
    public List<int> data;

    public string icon;
    public string titleKey;
    /// <summary>
    /// Set only as a side effect of TryGetNoShowAward, so it is null before the first grant and
    /// keeps the earlier name when an item or Daldedor lookup fails.
    /// </summary>
    private string aWardName;
    public bool TryGet(int amount)
    {
        bool canGet = TryGetNoShowAward(amount);

        // data[0] is passed as the display index, or 0 when data is empty; the display is queued
        // even when the grant returned false.
        int index = 0;
        if (data != null && data.Count > 0)
        {
            index = data[0];
        }
        MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(amount, icon, aWardName, index);
        return canGet;
    }

    /// <summary>
    /// 只获取奖励, 不执行弹窗提示等操作
    /// </summary>
    public bool TryGetNoShowAward(int amount)
    {
        switch (awardType)
        {
            case AwardType.Gold:
                DataManager.I.currData.ChangeGold(amount);
                aWardName = Localization.Get("k80001");
                break;
            case AwardType.Exp:
                DataManager.I.currData.exp += amount;
                aWardName = Localization.Get("k80002");
                break;
            case AwardType.Diamond:
                DataManager.I.currData.ChangeDiamond(amount);
                aWardName = Localization.Get("k80003");
                break;
            case AwardType.Item:
                {
                    // Item and Daldedor awards need data[0] set; an empty data list throws here.
                    var itemId = data[0];
                    var item = MonoSingleton<ItemMgr>.Instance.GetItem(itemId);
                    // A missing item leaves the amounts unchanged, yet the method still returns
                    // true; only an unknown award type returns false.
                    if (item != null)
                    {
                        aWardName = item.GetName();
                        DataManager.I.currData.UpdateItemAmount(itemId, amount);
                    }
                }
                break;
            case AwardType.Daldedor:
                {
                    var daldedorDataId = data[0];
                    var daldedorDataInDb = DaldedorMgr.Instance.GetDaldedorDataInDB(daldedorDataId);
                    if (daldedorDataInDb != null)
                    {
                        aWardName = daldedorDataInDb.GetName();
                        // Each unit rolls a separate Daldedor, so an amount of 3 makes three
                        // capture attempts.
                        for (int j = 0; j < amount; j++)
                        {
                            //数据库还未读档, 这里肯定是第一次获得神兽 (放心设置)
                            var daldedorData = daldedorDataInDb.RandomDaldedor(1);
                            if (daldedorData != null)
                            {
                                daldedorData.TryLearnNewSkill();
                                DataManager.I.currData.CaptureDaldedor(daldedorData);
                            }
                        }
                    }
                }
                break;
            case AwardType.AcPoint:
                aWardName = Localization.Get("k80004");
                DataManager.I.currData.achiPoint += amount;
                break;
            default:
                Debug.LogWarning("undefined award, hashId = " + hashId);
                return false;
        }
        return true;
    }

    public string GetAwardName()
    {
        return aWardName;
    }
}
