/*
 * Manages the game's save slots: a JSON index of GameDataInfo entries, one data file per slot
 * under the save folder, and the GameData currently in play. Init must run first. It creates the
 * folder, converts existing data once from the JCUtils.DeserializeOld format (guarded by a
 * PlayerPrefs flag), and loads the index into infoList. Public methods take positions in infoList,
 * while file names use each entry's _index number from MakeDataIndex. LoadData, SaveData and
 * ReplaceData move currData and currIndex between memory and disk and rewrite the index after each
 * change. Loaded or default data is reconciled with the current NPC and map configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UObject = UnityEngine.Object;
using UnityEngine;
using DG.Tweening;

public class DataManager
{
    /// <summary>
    /// PlayerPrefs key whose presence marks the one-time conversion in Init as done.
    /// </summary>
    public const string MAKE_ENCRYPT_UPDATE = "make_encrypt_update";
    private static DataManager _instance;
    /// <summary>
    /// Created lazily on first access; Init still has to be called before other members use
    /// infoList.
    /// </summary>
    public static DataManager I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DataManager();
            }
            return _instance;
        }
    }

    public GameData currData { private set; get; }
    /// <summary>
    /// Position of the loaded save in infoList, or -1 when there is none. DeleteData, SaveData and
    /// ReplaceData keep it in step with the list.
    /// </summary>
    public int currIndex { private set; get; }

    //索引信息集合
    private List<GameDataInfo> infoList;
    private string indexURL;//索引文件路径
    private string rootURL;//存档根目录

    public void Init()
    {
        // Rebuilding the list and clearing currIndex means a second Init call discards the
        // in-memory slot state.
        infoList = new List<GameDataInfo>();

        currIndex = -1;

        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        rootURL = Paths.savePath + "Save";
        if (!Directory.Exists(rootURL))
        {
            Directory.CreateDirectory(rootURL);
        }

        //存储索引信息
        indexURL = Paths.savePath + "Save/index.unity3d";

        // Captured before the conversion, which can rewrite the index file; the early return
        // further down relies on this value.
        bool hasIndexFile = File.Exists(indexURL);
        if (!PlayerPrefs.HasKey(MAKE_ENCRYPT_UPDATE))
        {
            if (hasIndexFile)
            {
                //首次加载，对旧存档进行数据转换
                string strj = FileUtils.ReadAllText(indexURL);
                if (!string.IsNullOrEmpty(strj))
                {
                    // The old index is a '#'-separated list of file numbers: "3#7#" yields 3 and
                    // 7, and the empty piece is skipped.
                    string[] strs = strj.Split(new char[] { '#' });
                    for (int i = 0, imax = strs.Length; i < imax; i++)
                    {
                        string s = strs[i];
                        if (string.IsNullOrEmpty(s))
                        {
                            continue;
                        }
                        bool b1 = true;
                        int index = 0;
                        try
                        {
                            // Pieces that are not integers are logged and skipped.
                            index = Convert.ToInt32(s);
                        }
                        catch (Exception e)
                        {
                            b1 = false;
                            Debug.LogWarning(e.Message);
                        }
                        if (!b1)
                        {
                            continue;
                        }
                        // From here, any failed step drops only this entry: the file must exist,
                        // read as non-empty, parse in the old format, re-serialize and be written
                        // back.
                        string dataURL = MakeDataURL(index);
                        if (!File.Exists(dataURL))
                        {
                            continue;
                        }
                        s = FileUtils.ReadAllText(dataURL);//首次加载，先将旧存档进行加密存储
                        if (string.IsNullOrEmpty(s))
                        {
                            continue;
                        }
                        GameData data = null;
                        try
                        {
                            data = JCUtils.DeserializeOld<GameData>(s);
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning(e.Message);
                            continue;
                        }
                        try
                        {
                            s = JCUtils.Serialize(data);
                        }
                        catch (Exception e)
                        {
                            s = string.Empty;
                            Debug.LogWarning(e.Message);
                        }
                        if (string.IsNullOrEmpty(s))
                        {
                            continue;
                        }
                        bool b2 = true;
                        try
                        {
                            b2 = FileUtils.WriteAllText(dataURL, s);
                        }
                        catch (Exception e)
                        {
                            b2 = false;
                            Debug.LogWarning(e.Message);
                        }
                        if (!b2)
                        {
                            continue;
                        }
                        // The converted entry keeps its old file number as _index.
                        infoList.Add(GameDataInfo.CreateInstance(data, index));
                    }
                    // The rebuilt list overwrites the old index as JSON, so later reads take the
                    // JSON path below.
                    strj = JsonConvert.SerializeObject(infoList);
                    try
                    {
                        FileUtils.WriteAllText(indexURL, strj);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(e);
                    }
                }
            }
            // The flag is set whether or not an index file existed, so the conversion runs at most
            // once per PlayerPrefs store.
            PlayerPrefs.SetInt(MAKE_ENCRYPT_UPDATE, 1);
        }

        // Without an index file at start, infoList stays empty.
        if (!hasIndexFile)
        {
            return;
        }
        string json = FileUtils.ReadAllText(indexURL);
        if (string.IsNullOrEmpty(json))
        {
            return;
        }
        try
        {
            // A malformed index falls back to an empty list instead of failing Init.
            infoList = JsonConvert.DeserializeObject<List<GameDataInfo>>(json);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
            infoList = new List<GameDataInfo>();
        }
    }

    private string MakeDataURL(int index)
    {
        // File number 3 maps to savePath + "Save/gdata_3.unity3d".
        return string.Format("{0}Save/gdata_{1}.unity3d", Paths.savePath, index);
    }

    private int MakeDataIndex()
    {
        //使用封存一个索引列表的方式
        List<int> useIndexs = new List<int>();
        for (int i = 0, imax = infoList.Count; i < imax; i++)
        {
            useIndexs.Add(infoList[i]._index);
        }
        //选择最小未使用过的整数
        int index = 1;
        while (useIndexs.Contains(index))
        {
            index++;
        }
        return index;
    }

    //存档数量信息
    public int Size()
    {
        return infoList.Count;
    }

    //删除存档
    public bool DeleteData(int index)
    {
        // index is a position in infoList, not a file number.
        if (!HasData(index))
        {
            Debug.LogWarning("[Error] index = " + index);
            return false;
        }
        //获得索引
        GameDataInfo info = infoList[index];
        //删除存档
        string path = MakeDataURL(info._index);
        // The data file is deleted before the entry is removed and the index is rewritten.
        FileUtils.DeleteFile(path);

        infoList.RemoveAt(index);
        // Keeps currIndex on the same entry. Deleting the current entry clears it to -1, and
        // deleting an earlier entry shifts it down: with currIndex 3, deleting position 1 gives 2.
        if (currIndex == index)
        {
            currIndex = -1;
        }
        else if (currIndex > index)
        {
            currIndex--;
        }

        //持久化
        try
        {
            FileUtils.WriteAllText(indexURL, JsonConvert.SerializeObject(infoList));
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
            return false;
        }
        return true;
    }

    //读取存档
    public bool LoadData(int index)
    {
        if (!HasData(index))
        {
            Debug.LogWarning("[Error] index = " + index);
            return false;
        }
        GameDataInfo info = infoList[index];
        string url = MakeDataURL(info._index);
        string json = FileUtils.ReadAllText(url);
        if (string.IsNullOrEmpty(json))
        {
            Debug.LogWarning("[Error] index = " + index);
            return false;
        }
        // Counterpart of the JCUtils.Serialize calls used when saving.
        GameData data = JCUtils.Deserialize<GameData>(json);
        if (data == null)
        {
            Debug.LogWarning("[Error] index = " + index);
            return false;
        }
        //加载数据
        currData = data;
        // Reconciliation with the current NPC and item configuration runs before AfterLoad.
        // currIndex changes only after the load has succeeded.
        CheckLoadData(currData);
        currData.AfterLoad();
        //更改当前索引
        currIndex = index;
        return true;
    }

    //新增存档
    public bool SaveData(string newName = "")
    {
        if (currData == null)
        {
            return false;
        }
        // An empty newName keeps the existing fileName.
        if (!string.IsNullOrEmpty(newName))
        {
            currData.fileName = newName;
        }
        currData.BeforeSave();

        //生成新索引
        int genIndex = MakeDataIndex();

        bool b_save = true;
        try
        {
            //生成对应存档
            FileUtils.WriteAllText(MakeDataURL(genIndex), JCUtils.Serialize(currData));
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
            b_save = false;
        }
        // AfterSave runs even when the write failed, so each BeforeSave is paired with an
        // AfterSave.
        currData.AfterSave();

        if (!b_save)
        {
            return false;
        }

        // The new entry goes to the front, keeping the latest save first, and currIndex points at
        // it.
        infoList.Insert(0, GameDataInfo.CreateInstance(currData, genIndex));
        //更改当前索引
        currIndex = 0;

        //持久化
        try
        {
            FileUtils.WriteAllText(indexURL, JsonConvert.SerializeObject(infoList));
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
            return false;
        }
        return true;
    }

    //替换存档
    public bool ReplaceData()
    {
        // Requires currData and a currIndex that points at an existing entry. After SetDefaultData
        // with no save yet, currIndex is -1 and nothing is replaced.
        if (currData == null || currIndex < 0 || currIndex >= infoList.Count || infoList.Count == 0)
        {
            return false;
        }
        currData.BeforeSave();

        //获得索引
        GameDataInfo info = infoList[currIndex];
        //更新存档
        infoList.RemoveAt(currIndex);
        // The entry moves to the front with refreshed info but keeps its file number, so the same
        // data file is overwritten.
        infoList.Insert(0, GameDataInfo.CreateInstance(currData, info._index));
        currIndex = 0;

        bool b_save = true;
        try
        {
            //更新文件
            FileUtils.WriteAllText(MakeDataURL(info._index), JCUtils.Serialize(currData));
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
            b_save = false;
        }
        currData.AfterSave();

        if (!b_save)
        {
            return false;
        }

        //更新索引
        try
        {
            FileUtils.WriteAllText(indexURL, JsonConvert.SerializeObject(infoList));
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
            return false;
        }
        return true;
    }

    public void TrySaveGameData(Action callback = null)
    {
        // Without a callback the replace runs at once; with one, the replace and the later
        // callback are both handed to LogicHelper.WaitFor with 1. ReplaceData's result is not
        // passed on, so the callback follows whether or not the save succeeded.
        Action call = () =>
        {
            ReplaceData();
            LogicHelper.WaitFor(callback, 1);
        };
        if (callback == null)
        {
            call();
        }
        else
        {
            LogicHelper.WaitFor(call, 1);
        }
    }

    private void CheckLoadData(GameData data)
    {
        // The NPC pass runs before the item pass on the same data, and both replace the save's
        // lists.
        CheckNPCLoadData(data);
        CheckItemLoadData(data);
    }

    private void CheckNPCLoadData(GameData data)
    {
        List<NPCCData> allTaskNpcs = RoleManager.Instance.GetTaskNPCData();
        //检查存档任务NPC信息
        //剔除已过时的NPC信息
        List<NPCLoadData> taskNpcLoadData = data.taskNpcLoadData;
        // tmp_del collects the entries to keep: a saved task NPC entry survives only if some
        // current task NPC has the same nameKey. All other entries are dropped when the list is
        // replaced.
        List<NPCLoadData> tmp_del = new List<NPCLoadData>();
        foreach (NPCLoadData loadData in taskNpcLoadData)
        {
            foreach (NPCCData cdata in allTaskNpcs)
            {
                if (cdata.nameKey == loadData.key)
                {
                    tmp_del.Add(loadData);
                    break;
                }
            }
        }
        data.taskNpcLoadData = tmp_del;

        //添加新NPC信息
        foreach (NPCCData cdata in allTaskNpcs)
        {
            // Each current task NPC without a saved entry gets a new one that starts with
            // DoNotLoad.
            if (data.GetTaskNPCLoadData(cdata.nameKey) == null)
            {
                NPCLoadData loadData = new NPCLoadData();
                loadData.key = cdata.nameKey;
                loadData.mapType = cdata.mapArea;
                loadData.loadState = LoadState.DoNotLoad;
                data.SetTaskNPCLoadData(loadData);
            }
        }

        //检查存档非任务NPC信息
        List<NPCCData> allNoTaskNpcs = RoleManager.Instance.GetNoTaskNPCData();
        //剔除已过时的NPC信息
        List<NPCLoadData> noTaskNpcLoadData = data.allNpcLoadData;
        List<NPCLoadData> tmp_del2 = new List<NPCLoadData>();
        foreach (NPCLoadData loadData in noTaskNpcLoadData)
        {
            foreach (NPCCData cdata in allNoTaskNpcs)
            {
                // Non-task NPCs match on both nameKey and gameArea, so one key can have an entry
                // per area.
                if (cdata.nameKey == loadData.key && cdata.gameArea == loadData.areaType)
                {
                    tmp_del2.Add(loadData);
                    break;
                }
            }
        }
        data.allNpcLoadData = tmp_del2;

        //添加新NPC信息
        foreach (NPCCData cdata in allNoTaskNpcs)
        {
            if (data.GetNPCLoadData(cdata.nameKey, cdata.gameArea) == null)
            {
                NPCLoadData loadData = new NPCLoadData();
                loadData.key = cdata.nameKey;
                loadData.mapType = cdata.mapArea;
                // A new non-task NPC starts active. It uses its default animation only when no
                // default direction is set, and it is marked to battle for awards only when its
                // role is Fight.
                loadData.inDefaultAnim = cdata.defDirection == RoleDir.nullDir;
                loadData.loadState = LoadState.LoadAndActive;
                loadData.areaType = cdata.gameArea;
                if (cdata.roleFunType == RoleFunType.Fight)
                {
                    loadData.battleState = NPCBattleState.BattleAndGetAwards;
                }
                else
                {
                    loadData.battleState = NPCBattleState.DoNotBattle;
                }
                data.SetNPCLoadData(loadData);
            }
        }
    }

    private void CheckItemLoadData(GameData data)
    {
        List<MutableObjArea> allObjs = MapManager.Instance.GetAllMutObjArea();
        //检查存档物品信息
        //剔除已过时的物品信息
        List<ItemLoadData> itemLoadData = data.itemLoadData;
        // Here tmp_del again holds the kept entries: an item survives only if an object with the
        // same idInArea sits in an area with the same map and area types.
        List<ItemLoadData> tmp_del = new List<ItemLoadData>();
        foreach (ItemLoadData loadData in itemLoadData)
        {
            foreach (MutableObjArea each in allObjs)
            {
                foreach (MutableObjBase cdata in each.mutObjList)
                {
                    if (loadData.hashId == cdata.idInArea && loadData.mapType == each.mapArea && loadData.areaType == each.gameArea)
                    {
                        tmp_del.Add(loadData);
                        break;
                    }
                }
            }
        }
        data.itemLoadData = tmp_del;

        //添加新物品信息
        foreach (MutableObjArea each in allObjs)
        {
            foreach (MutableObjBase cdata in each.mutObjList)
            {
                // Missing items are added at their default position; task objects start with
                // DoNotLoad and all others start active.
                if (data.GetItemLoadData(cdata.idInArea, each.mapArea, each.gameArea) == null)
                {
                    ItemLoadData loadData = new ItemLoadData();
                    loadData.hashId = cdata.idInArea;
                    loadData.mapType = each.mapArea;
                    loadData.areaType = each.gameArea;
                    loadData.x = cdata.defX;
                    loadData.y = cdata.defY;
                    if (cdata.mType == MutObjType.Task)
                    {
                        loadData.loadState = LoadState.DoNotLoad;
                    }
                    else
                    {
                        loadData.loadState = LoadState.LoadAndActive;
                    }
                    data.SetItemLoadData(loadData);
                }
            }
        }
    }

    public void SetDefaultData()
    {
        currData = new GameData();
        currData.Init();
        // CheckLoadData first fills entries for every configured NPC and item, and then the three
        // task NPCs below are placed and activated. Each key must exist in the task NPC
        // configuration, because the returned entries are used without a null check.
        CheckLoadData(currData);
        NPCLoadData keepLoadData2 = currData.GetTaskNPCLoadData("k10001");
        keepLoadData2.areaType = GameAreaType.WO_T1_H4_L1;
        keepLoadData2.loadState = LoadState.LoadAndActive;
        NPCLoadData keepLoadData5 = currData.GetTaskNPCLoadData("k10005");
        keepLoadData5.areaType = GameAreaType.WO_T2_H4_L1;
        keepLoadData5.loadState = LoadState.LoadAndActive;
        keepLoadData5.battleState = NPCBattleState.DoNotBattle;
        NPCLoadData keepLoadData3 = currData.GetTaskNPCLoadData("k10035");
        keepLoadData3.areaType = GameAreaType.WO_T3_H2_L1;
        keepLoadData3.loadState = LoadState.LoadAndActive;
    }

    public void InitConfig(PlayerType type, string playerName, string rivalName)
    {
        // currData must already be set by SetDefaultData or LoadData. This fixes the starting map,
        // area and position and gives a fresh AreaRestrict.
        currData.mType = type;
        currData.playerName = playerName;
        currData.rivalName = rivalName;
        currData.mapType = MapAreaType.TM_Wood;
        currData.areaType = GameAreaType.WO_T1_H4_L2;
        currData.x = 164;
        currData.y = 37;
        currData.areaRestrict = new AreaRestrict();
    }


    /// <summary>
    /// 获取存档名
    /// </summary>
    public string GetSave_Name(int index)
    {
        // index is an infoList position with no bounds check, so an out-of-range value throws;
        // check HasData first. The same holds for GetDataTime and GetDataAre.
        return infoList[index]._name;
    }

    /// <summary>
    /// 获取存档时刻
    /// </summary>
    public string GetDataTime(int index)
    {
        return infoList[index]._date;
    }


    /// <summary>
    /// 获取存档当地
    /// </summary>
    public string GetDataAre(int index)
    {
        return infoList[index].GetAreaName();
    }

    //存档是否存在
    public bool HasData(int index)
    {
        // Checks a list position, not a file number: any value from 0 to Size() - 1 is valid.
        return index >= 0 && index < infoList.Count;
    }
}
