/*
 * Keeps the serialized achievement templates and builds working copies that carry the player's
 * saved progress, then sorts those copies into category lists. Instance is fetched lazily from
 * InstanceHolder and refreshed from DataManager's current save data; if the holder returns null,
 * the next access tries again. The grouped lists and AllList share the same copy objects, so a
 * change made through one is seen through all, while the serialized templates stay untouched.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementMan : ScriptableObject
{

    private static AchievementMan _instance;
    public static AchievementMan Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = MonoSingleton<InstanceHolder>.Instance.GetAchievementMan();
                if(_instance != null)
                    _instance.CloneAndRefreshAchiList(DataManager.I.currData.achiDataList);
            }
            return _instance;
        }
    }


    /// <summary>
    /// Template records; AddAchi appends here, and additions reach the working copies only when
    /// CloneAndRefreshAchiList runs again.
    /// </summary>
    [SerializeField]
    List<Achievement> achiList = new List<Achievement>();

    public List<List<Achievement>> pmList;
    public List<Achievement> pmNumList;
    public List<Achievement> parNumList;
    public List<Achievement> highList;
    public List<Achievement> superList;
    public List<Achievement> ultraList;
    public List<Achievement> levelList;
    public List<Achievement> fullLevelList;

    public List<List<Achievement>> eventList;
    public List<Achievement> fishPMList;
    public List<Achievement> fishEvoPMList;
    public List<Achievement> fishSuperPM;
    public List<Achievement> boxList;

    public List<List<Achievement>> fightList;
    public List<Achievement> npcList;
    public List<Achievement> badgeList;

    public List<List<Achievement>> missionList;
    public List<Achievement> mainList;
    public List<Achievement> bracnchList;

    /// <summary>
    /// Working copies built from achiList; every category list holds references into this list.
    /// </summary>
    private List<Achievement> cloneAchilist;

    /// <summary>
    /// The saved list is copied first because GetAchiData removes each match from the copy, so the
    /// caller's list keeps its entries. Each template is cloned into a fresh Achievement and, if a
    /// saved entry with its hashID exists, takes isGet, isTip and curNum from it; templates with no
    /// saved entry keep their template progress.
    /// </summary>
    public void CloneAndRefreshAchiList(List<AchievementTool.AchiData> achiDataList)
    {
        cloneAchilist = new List<Achievement>();
        List<AchievementTool.AchiData> cloneAchiDataList = new List<AchievementTool.AchiData>();
        // clone 
        for (int j = 0; j < achiDataList.Count; j++)
        {
            cloneAchiDataList.Add(achiDataList[j]);
        }

        for (int i = 0; i < achiList.Count; i++)
        {
            Achievement achie = achiList[i];

            Achievement ach = new Achievement();
            ach.CloneSelf(achie);
            AchievementTool.AchiData data = GetAchiData(ach.hashID, cloneAchiDataList);
            if (data != null)
            {
                ach.isGet = data.isGet;
                ach.isTip = data.isTip;
                ach.curNum = data.curNum;
            }
            cloneAchilist.Add(ach);
        }

        this.FilterPmType();
    }

    /// <summary>
    /// Removing the matched entry means each saved entry is applied to at most one achievement, the
    /// first one in achiList order with that hashID, and later searches scan a shorter list.
    /// </summary>
    AchievementTool.AchiData GetAchiData(int hashID, List<AchievementTool.AchiData> cloneAchiDataList)
    {     
        for (int i = 0; i < cloneAchiDataList.Count; i++)
        {
            AchievementTool.AchiData item = cloneAchiDataList[i];
            if (item.hashID == hashID)
            {
                cloneAchiDataList.RemoveAt(i);
                return item;
            }
        }
        return null;
    }


    /// <summary>
    /// Only the PmType values listed here are grouped; achievements of other types are reachable
    /// only through AllList or GetAchiByHashID. The order inside each outer list (pmList,
    /// fightList, missionList, eventList) is fixed by these initializers.
    /// </summary>
    void FilterPmType()
    {
        pmNumList = GetAchisByPMType(PmType.pmNum);
        parNumList = GetAchisByPMType(PmType.parNum);
        highList = GetAchisByPMType(PmType.high);
        superList = GetAchisByPMType(PmType.super);
        ultraList = GetAchisByPMType(PmType.ultra);
        levelList = GetAchisByPMType(PmType.level);
        fullLevelList = GetAchisByPMType(PmType.fullLevel);
        pmList = new List<List<Achievement>>() { pmNumList, parNumList, highList, superList, ultraList, levelList, fullLevelList };

        npcList = GetAchisByPMType(PmType.npc);
        badgeList = GetAchisByPMType(PmType.badgeNum);
        fightList = new List<List<Achievement>>() { npcList, badgeList };

        mainList = GetAchisByPMType(PmType.mainMission);
        bracnchList = GetAchisByPMType(PmType.branchMission);
        missionList = new List<List<Achievement>>() { mainList, bracnchList };


        fishPMList = GetAchisByPMType(PmType.pmFish);
        fishEvoPMList = GetAchisByPMType(PmType.pmFishEvo);
        fishSuperPM = GetAchisByPMType(PmType.pmFishSuper);
        boxList = GetAchisByPMType(PmType.box);
        eventList = new List<List<Achievement>>() { fishPMList, fishEvoPMList,fishSuperPM, boxList };
    }

    public List<Achievement> AllList()
    {
        return cloneAchilist;
    }


    List<Achievement> GetAchisByPMType(PmType _type)
    {
        List<Achievement> arr = new List<Achievement>();
        for(int i = 0; i < cloneAchilist.Count; i++)
        {
            if(cloneAchilist[i].pmType == _type)
            {
                arr.Add(cloneAchilist[i]);
            }
        }
        return arr;
    }

    /// <summary>
    /// Returns the first working copy with this hashID, or null when none matches.
    /// </summary>
    public Achievement GetAchiByHashID(int hashID)
    {
        foreach (Achievement achievement in cloneAchilist)
        {
            if (achievement.hashID == hashID)
            {
                return achievement;
            }
        }
        return null;
    }

    public void AddAchi(Achievement achi)
    {
        achiList.Add(achi);
    }
}
