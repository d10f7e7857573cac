/*
 * Holds the serialized tables: species catalogue, experience curves, evolve groups, tempers, AI,
 * area, fishing and DaldedorChoasBattleSelf settings. It answers lookups on them by linear scan,
 * returning the first match. Instance is fetched from InstanceHolder on first access and cached in
 * a static field. A miss returns null, -1, 0 or a fallback depending on the method, and temper
 * lookups clamp instead. GetDaldedorDataInDBsByGroupId chains GetEvolveGroup and
 * GetDaldedorDataInDB to turn a group's ids into catalogue rows.
 */
using UnityEngine;

using Random = UnityEngine.Random;
using System.Collections.Generic;



public class DaldedorMgr : ScriptableObject
{
    /// <summary>
    /// Unity's overloaded == makes a destroyed asset compare equal to null, so the getter would
    /// fetch it again from InstanceHolder.
    /// </summary>
    private static DaldedorMgr _instance;
    public static DaldedorMgr Instance
    {
        get
        {
            if (_instance == null)
                _instance = InstanceHolder.Instance.GetDaldedorMgr();
            return _instance;
        }
    }


    [SerializeField]
    private List<DaldedorDataInDB> database = new List<DaldedorDataInDB>();

    [SerializeField]
    private List<ExpSettings> expSettings = new List<ExpSettings>();

    [SerializeField]
    private List<EvolveGroup> evolveGroups = new List<EvolveGroup>();

    [SerializeField]
    private List<DaldedorTemper> daldedorTempers = new List<DaldedorTemper>();

    [SerializeField] private List<DaldedorAISettings> daldedorAISettings = new List<DaldedorAISettings>();

    [SerializeField]
    private List<DaldedorAreaSettings> daldedorAreaSettings = new List<DaldedorAreaSettings>();

    [SerializeField]
    private List<FishingSettings> fishingSettings = new List<FishingSettings>();

    [SerializeField]
    private List<DaldedorChoasBattleSelf> daldedorchoasbattleself = new List<DaldedorChoasBattleSelf>();


    public int GetDaldedorSize()
    {
        return database.Count;
    }

    #region ai
    /// <summary>
    /// Returns the pole's AI id from the first settings entry for the area, or -1 when no fishing
    /// settings match.
    /// </summary>
    public int GetFishingAIInArea(GameAreaType area, FishingPole.Enums poleType)
    {
        for (int i = 0, imax = fishingSettings.Count; i < imax; i++)
        {
            FishingSettings ai = fishingSettings[i];

            if (ai.areaId == (int)area)
            {
                return ai.GetAIId(poleType);
            }
        }
        return -1;
    }

    /// <summary>
    /// An area with no settings gets odds of 0.
    /// </summary>
    public float GetOddsInArea(GameAreaType area)
    {
        for (int i = 0, imax = daldedorAreaSettings.Count; i < imax; i++)
        {
            DaldedorAreaSettings ai = daldedorAreaSettings[i];

            if (ai.areaId == (int)area)
            {
                return ai.GetOddsInArea();
            }
        }
        return 0;
    }
    /// <summary>
    /// areaType is passed unchanged to GetDaldedorAIId; -1 means no area settings matched.
    /// </summary>
    public int GetDaldedorAIInArea(GameAreaType area, int areaType = -100)
    {
        for (int i = 0, imax = daldedorAreaSettings.Count; i < imax; i++)
        {
            DaldedorAreaSettings ai = daldedorAreaSettings[i];

            if (ai.areaId == (int)area)
            {
                return ai.GetDaldedorAIId(areaType);
            }
        }
        return -1;
    }

    /// <summary>
    /// An unknown area logs a warning and falls back to a maximum level of 100.
    /// </summary>
    public int GetMaxLvInArea(int areaId)
    {
        for (int i = 0, imax = daldedorAreaSettings.Count; i < imax; i++)
        {
            DaldedorAreaSettings ai = daldedorAreaSettings[i];

            if (ai.areaId == areaId)
            {
                return ai.GetMaxLvInArea();
            }
        }

        Debug.LogWarning("[Error] 查找不到这个区域的精灵分布设置");

        return 100;
    }

    /// <summary>
    /// Returns the first settings entry whose hashId equals aiId, or null.
    /// </summary>
    public DaldedorAISettings GetDaldedorAISettings(int aiId)
    {
        for (int i = 0, imax = daldedorAISettings.Count; i < imax; i++)
        {
            DaldedorAISettings ais = daldedorAISettings[i];

            if (ais.hashId == aiId)
            {
                return ais;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first entry whose hashId equals aiId, or null.
    /// </summary>
    public DaldedorChoasBattleSelf GetDaldedorChoasBattleSelfSettings(int aiId)
    {
        for (int i = 0, imax = daldedorchoasbattleself.Count; i < imax; i++)
        {
            DaldedorChoasBattleSelf cbac = daldedorchoasbattleself[i];

            if (cbac.hashId == aiId)
            {
                return cbac;
            }
        }

        return null;
    }

    #endregion



    /// <summary>
    /// Clamping maps negative tempers to index 0 and large ones to the last entry; with 25 entries,
    /// temper 30 reads index 24. The list must be non-empty, otherwise indexing throws.
    /// </summary>
    public DaldedorTemper GetTemper(int temper)
    {
        return daldedorTempers[Mathf.Clamp(temper, 0, daldedorTempers.Count - 1)];
    }

    public string GetTemperName(int temper)
    {
        return daldedorTempers[Mathf.Clamp(temper, 0, daldedorTempers.Count - 1)].GetName();
    }

    public string GetTemperDesc(int temper)
    {
        return daldedorTempers[Mathf.Clamp(temper, 0, daldedorTempers.Count - 1)].GetDesc();
    }


    /// <summary>
    /// Returns null when no row has that hashId.
    /// </summary>
    public DaldedorDataInDB GetDaldedorDataInDB(int id)
    {
        foreach (DaldedorDataInDB i in database)
        {
            if (i.hashId == id)
            {
                return i;
            }
        }

        return null;
    }


    /// <summary>
    /// States without a case here return an empty string.
    /// </summary>
    public string GetAbnormalStateName(AbnormalState State)//获取异常状态的名字
    {
        string ChangeName = string.Empty;
        switch (State)
        {
            case AbnormalState.None: ChangeName = Localization.Get("k5130"); break;
            case AbnormalState.Poisoning: ChangeName = Localization.Get("k130010"); break;
            case AbnormalState.Burn: ChangeName = Localization.Get("k130011"); break;
            case AbnormalState.Palsy: ChangeName = Localization.Get("k130012"); break;
            case AbnormalState.Sleep: ChangeName = Localization.Get("k130013"); break;
            case AbnormalState.Frozen: ChangeName = Localization.Get("k130014"); break;
            case AbnormalState.Chaos: ChangeName = Localization.Get("k130015"); break;
            case AbnormalState.Afraid: ChangeName = Localization.Get("k130016"); break;
        }

        return ChangeName;
    }

    public EvolveGroup GetEvolveGroup(int groupId)
    {
        EvolveGroup eg = null;
        for (int i = 0, imax = evolveGroups.Count; i < imax; i++)
        {
            eg = evolveGroups[i];

            if (eg.groupId == groupId)
            {
                return eg;
            }
        }

        return null;
    }

    /// <summary>
    /// A missing group or null id list gives an empty list, and group ids with no catalogue row are
    /// skipped. Each call builds a new list, so callers may clear it.
    /// </summary>
    public List<DaldedorDataInDB> GetDaldedorDataInDBsByGroupId(int groupId)
    {
        List<DaldedorDataInDB> list = new List<DaldedorDataInDB>();

        EvolveGroup group = GetEvolveGroup(groupId);

        if (group != null && group.data != null)
        {
            for (int i = 0, imax = group.data.Count; i < imax; i++)
            {
                DaldedorDataInDB pdInDB = GetDaldedorDataInDB(group.data[i]);

                if (pdInDB != null)
                {
                    list.Add(pdInDB);
                }
            }
        }

        return list;
    }


    /// <summary>
    /// Attribute 0 returns a copy of the whole catalogue; any other value keeps only rows with that
    /// battleAttribute.
    /// </summary>
    public List<DaldedorDataInDB> GetDaldedorDataInDBs(int attribute)
    {
        List<DaldedorDataInDB> list = new List<DaldedorDataInDB>();
        if (attribute == 0)
        {
            list.AddRange(database);
        }
        else
        {
            foreach (DaldedorDataInDB d in database)
            {
                if (d.battleAttribute == attribute)
                {
                    list.Add(d);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the first settings entry whose expRare matches, or null.
    /// </summary>
    public ExpSettings GetExpSettings(ExpRare expRare)
    {
        ExpSettings expSetting = null;
        for (int i = 0, imax = expSettings.Count; i < imax; i++)
        {
            expSetting = expSettings[i];
            if (expSetting.expRare == expRare)
            {
                return expSetting;
            }
        }

        return null;
    }

    /// <summary>
    /// Missing settings yield 0 exp rather than an error.
    /// </summary>
    public int GetExp(ExpRare expRare, int fromLv, int toLv)
    {
        ExpSettings expSetting = GetExpSettings(expRare);
        return expSetting == null ? 0 : expSetting.GetExp(fromLv, toLv);
    }
}
