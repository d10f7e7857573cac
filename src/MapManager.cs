/*
 * Runs the event layer of the overworld tile map. It reads per-tile event codes from the current
 * map, answers walkability, bridge, jump, swim and encounter questions for the movement code, and
 * sends interactive tiles to menus, minigames and battles. It also owns the mutable objects of the
 * current area, building them from fixed definitions plus per-save load state. The load and unload
 * coroutines share the bLoadingMObj and bDeleteMObj flags, so an unload waits for a running load
 * and a load waits for both. Most area changes follow one order: cover the screen, remove old NPCs
 * and objects, set the new area, load new content, place the player, then uncover and release
 * input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using tk2dRuntime.TileMap;


public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Each constant is a tile intVal as returned by GetNodeEvent. Values repeat across constants
    /// and are told apart by the layer that is read. For example, 72 is CLIMB_AN_ANGLE when
    /// CheckNodePass reads layer 11, but TIME_SPACE_GATE_SWITCH when TryTriggerTimeSpaceGateEvent
    /// reads layer 8. Likewise, 51 and 52 appear both as jump codes and as game-center codes.
    /// </summary>
    public const int IMPASSIBILITY = 3;
    public const int CLIMB_AN_ANGLE = 72;
    public const int GRASS = 201;
    public const int POND = 202;
    public const int HOT_SPRING = 203;
    public const int OPEN_LEVEL = 30;
    /// <summary>
    /// PassCheck handles codes from PASS_CHECK_MIN inclusive to PASS_CHECK_MAX exclusive, so 100
    /// through 124. CheckTaskEventData takes the next band, 125 through 149, and DoorplateInForWard
    /// takes 150 through 170 inclusive.
    /// </summary>
    public const int PASS_CHECK_MIN = 100;
    public const int PASS_CHECK_MAX = 125;
    public const int TIME_SPACE_GATE_SWITCH = 72;
    public const int TIME_SPACE_GATE_MENU = 81;
    public const int MEDICAL_INSTRUMENTS = 65;
    public const int MAP_TRANSFER = 6;
    public const int TRANSFER_X = 19;
    /// <summary>
    /// CheckJumpInPoint rejects anything outside JUMP_NORTH..JUMP_EAST before its switch, so all
    /// four jump codes must lie inside that span to be handled.
    /// </summary>
    public const int JUMP_NORTH = 51;
    public const int JUMP_SOUTH = 52;
    public const int JUMP_WEST = 53;
    public const int JUMP_EAST = 54;
    /// <summary>
    /// CheckOffset reads these from layer 8 and shifts a coordinate by one tile. "Up" adds to y,
    /// the same y-up convention used by the jump, bridge and fishing code.
    /// </summary>
    public const int OFFSET_UP = 59;
    public const int OFFSET_DOWN = 60;
    public const int OFFSET_LEFT = 61;
    public const int OFFSET_RIGHT = 62;
    /// <summary>
    /// SwitchMoveCheck's range test spans SWITCHMOVE_OUT to SWITCHMOVE_IN, and the swim and fishing
    /// helpers read these two codes from layer 7.
    /// </summary>
    public const int SWITCHMOVE_OUT = 25;
    public const int SWITCHMOVE_IN = 26;
    public const int LANSYS = 63;
    public const int GAME_CENTER_SlotMachin = 50;
    public const int GAME_CENTER_FiveColorBead = 51;
    public const int GAME_CENTER_DigTheChest = 52;
    public const int POKE_STORE = 64;
    public const int CELESTIAL_MONSTERS_XFire = 66;
    public const int CELESTIAL_MONSTERS_Wood = 67;
    public const int CELESTIAL_MONSTERS_Tree = 68;
    public const int CELESTIAL_MONSTERS_Water = 69;
    public const int CELESTIAL_MONSTERS_Machine = 70;
    public const int CELESTIAL_MONSTERS_Thunder = 71;
    public const int DALDEDORCHOASBATTLE_FIGHT = 80;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it refers to the most recently woken MapManager,
    /// and is null after that one is destroyed.
    /// </summary>
    public static MapManager Instance { get; private set; }
    public GrassEFControl grassEffectPre;  //草类特效预制
    public ExcalmatoryMark excalmatoryMarkPre;  //惊叹无表现
    public TreasureChestEF treasureChestEFPre;  //开宝箱特效
    public Transform taskSign;  //任务标志预制

    /// <summary>
    /// Created empty in Awake. While its eventMap is null, GetNodeEvent returns -1 and
    /// GetMapNodeWorldPos returns Vector3.zero.
    /// </summary>
    public MapCtrlNode currMap { get; private set; }                   //当前地图数据
    /// <summary>
    /// Filled once in Start from fixed data. It holds one entry per map area, each with areaDatas
    /// per game area, each listing MutableObjBase definitions. Per-save state comes separately from
    /// ItemLoadData in the game data.
    /// </summary>
    private List<MutableObjData> mutObjDatas;  //所有可变物数据
    public TreasureReward treasureReward;   //开宝箱奖励
    public AreaRestrict areaRestrict { get; set; } //地图区域限制
    /// <summary>
    /// The live controls used for collision, asking, triggers and pressure checks. HandleMutObjLoad
    /// and AddMutObj add to it, and RemoveMutObj takes entries out.
    /// </summary>
    private List<MutableObjControl> mutObjList; //已加载的可变物列表
    /// <summary>
    /// The subset of mapAnimMap that CheckMapAnimShow currently has switched on; it is cleared and
    /// rebuilt on each call.
    /// </summary>
    private List<MapAnimCS> mapAnims { get; set; }           //已加载的地图动画列表
    private AreaTransition areaTran;     //区域过渡点

    private RoleManager roleMar;
    private TransferManager tranMar;    //传送管理器
    private GameUIControl uiControl;    //界面控件 

    /// <summary>
    /// Parent of every loaded object prefab and instance. It is made DontDestroyOnLoad in Start, so
    /// its children outlive scene loads until destroyed here.
    /// </summary>
    private Transform moContainer;      //可变物品容器 

    /// <summary>
    /// True while HandleMutObjLoad is working through an area; DestroyAreaMutObjIn waits until it
    /// clears.
    /// </summary>
    private bool bLoadingMObj = false;      //是否正在加载物品object
    /// <summary>
    /// Passed to each new control's Init. It is reset to false after every load attempt, including
    /// when the area has no data, so setting it to true affects only the next load.
    /// </summary>
    public bool mutLoadSave { get; set; }     //可变物体是否根据原来物体保存的数据加载
    /// <summary>
    /// True for the whole of DestroyAreaMutObjIn. HandleMutObjLoad will not start while it is set,
    /// and stops after its current object if it becomes true mid-load.
    /// </summary>
    private bool bDeleteMObj = false;       //物品object是否需要卸载

    /// <summary>
    /// True from the start of ForceToBornPoint's transition until its final fade-out callback runs.
    /// </summary>
    static public bool goingToBornPoint { get; private set; }
    /// <summary>
    /// Called by CheckTaskEventData with the task event list for an event code; its result becomes
    /// that method's result.
    /// </summary>
    public Func<List<int>, bool> taskEventDataCB;   //任务事件的处理回调
    /// <summary>
    /// Grid of registered map animations indexed [x, y], 256 by 256. AddAnimMap and the window
    /// scanned by CheckMapAnimShow must keep both coordinates within 0..255.
    /// </summary>
    private MapAnimCS[,] mapAnimMap;

    void Awake()
    {
        // rcCurrMutObjs is created here with the other collections, so the load and unload
        // coroutines find it ready whenever they run.
        Instance = this;
        currMap = new MapCtrlNode();
        mutObjList = new List<MutableObjControl>();
        mapAnims = new List<MapAnimCS>();
        mapAnimMap = new MapAnimCS[256, 256];
        rcCurrMutObjs = new Dictionary<MutableObjBase, MutableObjControl>();
    }

    void OnDestroy()
    {
        Instance = null;
    }

    // Use this for initialization
    void Start()
    {
        // mutObjDatas is filled through the ref argument. Every lookup below, such as
        // GetMutObjAreaData and GetAllMutualObject, iterates it and therefore needs Start to have
        // run.
        ProjFileManager.Instance.fixedDataMar.GetMutObjData(ref this.mutObjDatas);

        areaTran = AreaTransition.Instance;
        roleMar = RoleManager.Instance;
        tranMar = TransferManager.Instance;
        uiControl = GameUIControl.Instance;

        //创建动态物品容器
        moContainer = (new GameObject("AllMutObj")).transform;
        // Children of this root survive scene loads, so loaded objects stay until
        // DestroyAreaMutObjIn, DestroyMutObj or the prefab cleanup removes them.
        DontDestroyOnLoad(moContainer);
    }

    /// <summary>
    /// Registers an animation at a tile and hides it. It stays hidden until a CheckMapAnimShow
    /// window covers that tile.
    /// </summary>
    public void AddAnimMap(MapAnimCS m, int x, int y)
    {
        mapAnimMap[x, y] = m;
        m.gameObject.SetActive(false);
    }

    public void RemoveAnimMap(int x, int y)
    {
        mapAnimMap[x, y] = null;
    }

    /// <summary>
    /// Switches off every animation shown by the previous call, then activates and plays each
    /// registered animation inside a width-by-height window around (tX, tY). With the defaults and
    /// tX = 10, tY = 5: wh = 9 and hh = 5, so x runs 1..19 and y runs 0..10.
    /// </summary>
    public void CheckMapAnimShow(int tX, int tY, int width = 19, int height = 11)
    {
        // Odd sizes give a centred window: width 19 gives wh = 9, covering tX - 9 to tX + 9. An
        // even width such as 20 covers tX - 10 to tX + 9, so the extra tile falls on the low side.
        int wh = width / 2;
        int hh = height / 2;

        MapAnimCS anim;
        for (int i = 0, imax = mapAnims.Count; i < imax; i++)
        {
            anim = mapAnims[i];
            // Unity's null comparison also catches animation objects destroyed since they were
            // listed, so they are skipped instead of touched.
            if (anim == null)
                continue;
            anim.gameObject.SetActive(false);
            anim.Stop();
        }
        mapAnims.Clear();

        int minx = tX - wh;
        int miny = tY - hh;
        int maxx = minx + width;
        int maxy = miny + height;
        for (int x = minx; x < maxx; x++)
        {
            // Only negative indices are skipped here; the high side relies on the window staying
            // inside the 256-by-256 grid.
            if (x < 0)
                continue;
            for (int y = miny; y < maxy; y++)
            {
                if (y < 0)
                    continue;
                anim = mapAnimMap[x, y];
                if (anim == null)
                    continue;
                mapAnims.Add(anim);
                anim.gameObject.SetActive(true);
                anim.Play();
            }
        }
    }

    /// <summary>
    /// areaRestrict is not assigned in this class, so it must be set through its public setter
    /// before UseRestrict or ResetRestrictArea runs.
    /// </summary>
    public void UseRestrict(bool bUse)
    {
        areaRestrict.bRestrict = bUse;
    }

    public void ResetRestrictArea(List<GameAreaType> areas)
    {
        areaRestrict.allowAreas = areas;
    }

    public bool AllowChangeArea(GameAreaType gArea)
    {
        return true;
    }

    /// <summary>
    /// Locks input and walks the player step tiles opposite to their facing, then shows a
    /// confirmation box whose callback restores input. CheckNodeTransfer passes step 0 and
    /// PassCheck passes 1.
    /// </summary>
    private void ControlLevel(int step)
    {
        PlayerControl pc = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();
        MoveCtrlNode moveNode = new MoveCtrlNode();
        moveNode.moveDatas.Add(new MoveCtrlData(RoleBase.DirectionReverse(pc.roleDir), step, 0.1f));
        pc.StartMove(moveNode, new Action(() =>
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k112000"), new Action(() =>
            {
                GameUIControl.Instance.AllowControl();
            }));
        }));
    }

    #region 可变物品
    /// <summary>
    /// 检测人物面对的方向是否有可对话的可交互物体
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public bool AskMutualObject(int x, int y)
    {
        // Takes the first loaded control that answers CheckAsk for (x, y), in load order. The
        // method returns true whenever such a control exists, even for object types with no branch
        // below, so the caller treats the tile as handled.
        MutableObjControl mc = null;
        foreach (MutableObjControl moc in mutObjList)
        {
            if (moc.CheckAsk(x, y))
            {
                mc = moc;
                break;
            }
        }
        if (mc == null)
        {
            return false;
        }
        MutableObjBase mo = mc.fixedData;
        // Input stays locked from here until the reward box is confirmed or, when there is no
        // reward, until the chest effect finishes. Every path inside the effect callback ends with
        // AllowControl.
        if (mo.mType == MutObjType.Treasure)
        {
            uiControl.NotAllowControl();
            mc.mSprite.SetSprite("Collect_open");
            ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.OpenTreasure);
            this.GetTreasureChestEF().Play(mc.transform.position, new Action(() =>
           {
               Reward rew = null;
               // An itemID above zero is looked up in the mission award table. With no entry
               // there, a message is shown and rew stays null, so the chest is still removed, but
               // without an award. An itemID of zero or less takes its reward from treasureReward.
               if (mo.itemID > 0)
               {
                   //如果任务表中存在该ID则为任务表中奖励
                   MissionAward ma = MissionManager.Instance.GetAward(mo.itemID);
                   if (ma != null)
                   {
                       rew = new Reward();
                       rew.rewardName = Localization.Get(ma.titleKey);
                       rew.rewardId = mo.itemID;
                       rew.amount = mo.amount;
                   }
                   else
                   {
                       UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5157"));
                   }
               }
               else
               {
                   rew = treasureReward.GetReward();
               }
               if (rew != null)
               {
                   string des;
                   // The reward id bands only choose which localized format string wraps the name
                   // and amount. Ids outside all three bands use the default format.
                   if (rew.rewardId >= 4001 && rew.rewardId <= 4003)
                   {
                       des = string.Format(Localization.Get("k111007"), rew.rewardName, rew.amount);
                   }
                   else if (rew.rewardId >= 4008 && rew.rewardId <= 4014)
                   {   //削警告使用
                       des = string.Format(Localization.Get("k111009"), rew.rewardName, rew.amount);
                   }
                   else if (rew.rewardId >= 4022 && rew.rewardId <= 4031)
                   {  //加警告使用
                       des = string.Format(Localization.Get("k111008"), rew.rewardName, rew.amount);
                   }
                   else
                   {
                       des = string.Format(Localization.Get("k111000"), rew.rewardName, rew.amount);
                   }
                   // Applying the award, disabling and destroying the chest, the achievement check
                   // and releasing input all wait for the player's confirmation.
                   UISingleton<UIConfirmationBox>.Instance.Show(des, new Action(() =>
                  {
                      MissionManager.Instance.ApplyAwards(rew.rewardId, rew.amount);
                      mc.Disable();
                      DestroyMutObj(mo);
                      MonoSingleton<AchievementTool>.Instance.GetBox(); //开箱检测
                      uiControl.AllowControl();
                  }));
               }
               else
               {
                   mc.Disable();
                   DestroyMutObj(mo);
                   MonoSingleton<AchievementTool>.Instance.GetBox(); //开箱检测
                   uiControl.AllowControl();
               }
           }));
        }
        else if (mo.mType == MutObjType.Task)
        {
            // Task objects report their taskID to the mission system and are removed immediately,
            // without locking input.
            MissionManager.Instance.SendParam(new MissionParam() { hashId = mo.taskID });
            mc.Disable(); //任务物体拾取判断
            DestroyMutObj(mo);
        }
        else if (mo.mType == MutObjType.Smash)
        {
            // Input is locked before asking. With the item, the confirm path restores input after
            // the UI animation and the object's own animation, and the cancel path restores it
            // directly. Without the item, only a message is shown, and closing it restores input.
            uiControl.NotAllowControl();
            if (DataManager.I.currData.HasItem(3046))
            {
                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k111001"), new Action(() =>
                {
                    uiControl.PlayMutAnim(MutAnimType.Smash, new Action(() =>
                    {
                        ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.SpecialGravel);
                        mc.PlayAnim(new Action(() =>
                        {
                            mc.Disable();
                            DestroyMutObj(mo);
                            uiControl.AllowControl();
                        }));
                    }));
                }), new Action(() =>
                {
                    uiControl.AllowControl();
                }));
            }
            else
            {
                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k111010"), new Action(() =>
                {
                    uiControl.AllowControl();
                }));
            }

        }
        else if (mo.mType == MutObjType.EventNode)
        {
            // Event objects handle the ask themselves; no input locking happens here.
            mc.AskEvent();
        }
        return true;
    }
    /// <summary>
    /// 对物体进行推动检测
    /// </summary>
    /// <param name="mc"></param>
    private void HandlePushStone(MutableObjControl mc)
    {
        // The stone moves away from the player, chosen by comparing tile coordinates, with y
        // tested before x. Only the first matching side whose target passes CheckStonePass moves.
        // Example: player at (3, 4) and stone at (3, 5) gives mc.tY > player.tY, so the target is
        // (3, 6) and the stone moves by (0, 1).
        PlayerControl player = PlayerControl.Instance;
        if (mc.tY > player.tY && CheckStonePass(mc.tX, mc.tY + 1))
        {
            // bPushing stays true until the stone's move callback clears it at the end of the
            // slide.
            player.bPushing = true;
            mc.Move(0, 1, new Action(() =>
            {
                player.bPushing = false;
            }));
        }
        else if (mc.tY < player.tY && CheckStonePass(mc.tX, mc.tY - 1))
        {
            player.bPushing = true;
            mc.Move(0, -1, new Action(() =>
            {
                player.bPushing = false;
            }));
        }
        else if (mc.tX < player.tX && CheckStonePass(mc.tX - 1, mc.tY))
        {
            player.bPushing = true;
            mc.Move(-1, 0, new Action(() =>
            {
                player.bPushing = false;
            }));
        }
        else if (mc.tX > player.tX && CheckStonePass(mc.tX + 1, mc.tY))
        {
            player.bPushing = true;
            mc.Move(1, 0, new Action(() =>
            {
                player.bPushing = false;
            }));
        }
    }
    /// <summary>
    /// 检测推动后目标位置是否有阻挡
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    private bool CheckStonePass(int x, int y)
    {
        //第11层代表地形点
        int eventID = GetNodeEvent(x, y, 11);
        // Any non-zero terrain code blocks the stone, including -1 when no event map is loaded, so
        // stones only slide onto tiles with no layer-11 event.
        if (eventID != 0)
            return false;

        //检查角色是否在目标点
        if (roleMar.CheckRoleCollision(x, y))
            return false;

        //检查有没有其他可变物在目标点
        if (CheckMutObjCollision(x, y, false))
            return false;

        //检查目标地点是否为砖块
        if (eventID == 24)
            return false;

        //第7层代表建筑层
        eventID = GetNodeEvent(x, y, 7);
        //断桥
        if (eventID == 26)
            return false;
        // Reached only when the target has no terrain code, no role, no other mutable object, and
        // a layer-7 code other than 26.
        return true;
    }

    /// <summary>
    /// Flattens every object definition of every map and game area into a new list. It reads fixed
    /// data only, so objects whose save state is DoNotLoad are included too.
    /// </summary>
    public List<MutableObjBase> GetAllMutualObject()
    {
        List<MutableObjBase> mol = new List<MutableObjBase>();
        foreach (MutableObjData modata in mutObjDatas)
        {
            foreach (MutableObjArea moa in modata.areaDatas)
            {
                mol.AddRange(moa.mutObjList);
            }
        }
        return mol;
    }
    /// <summary>
    /// 获取所有可变物品区域的数据
    /// </summary>
    /// <returns></returns>
    public List<MutableObjArea> GetAllMutObjArea()
    {
        // Collects every game-area block from every map area into a new list; the returned areas
        // are the same instances held in mutObjDatas.
        List<MutableObjArea> moal = new List<MutableObjArea>();
        foreach (MutableObjData modata in mutObjDatas)
        {
            moal.AddRange(modata.areaDatas);
        }
        return moal;
    }
    /// <summary>
    /// 开启指定区域拾取任务ID物体激活
    /// </summary>
    /// <param name="mapArea"></param>
    /// <param name="gameArea"></param>
    /// <param name="taskID"></param>
    public void ActiveTaskMutObj(MapAreaType mapArea, GameAreaType gameArea, int taskID)
    {
        // Marks each Task object with the given taskID in the matching map and game area as
        // LoadAndActive in the save data. The change shows at once only when that game area is
        // current; otherwise it applies the next time the area loads.
        GameData gd = DataManager.I.currData;
        foreach (MutableObjData modata in mutObjDatas)
        {
            foreach (MutableObjArea area in modata.areaDatas)
            {
                if (area.mapArea == mapArea && area.gameArea == gameArea)
                {
                    foreach (MutableObjBase mo in area.mutObjList)
                    {
                        if (mo.mType != MutObjType.Task)
                            continue;
                        if (mo.taskID != taskID)
                            continue;
                        ItemLoadData ld = gd.GetItemLoadData(mo.idInArea, mapArea, gameArea);
                        ld.loadState = LoadState.LoadAndActive;
                    }
                }
            }
        }
        // Only the game area is compared here. The unload is started first: its coroutine sets
        // bDeleteMObj before its first yield, and HandleMutObjLoad waits while that flag is set,
        // so the reload always runs after the old instances are gone.
        if (tranMar.currGameArea == gameArea)
        {
            DestroyAreaMutObj();
            LoadAreaMutObj(mapArea, gameArea, null);
        }
    }
    /// <summary>
    /// 检测坐标有没有可变物在
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns>遇见可交互物体返回true</returns>
    public bool CheckMutObjCollision(int x, int y, bool bPush)
    {
        // Returns true on the first control covering (x, y). When bPush is set and that object is
        // a Push type, a push is attempted as a side effect, but the tile still counts as occupied
        // for this step.
        foreach (MutableObjControl moc in mutObjList)
        {
            if (moc.CheckCollision(x, y))
            {
                if (bPush && moc.fixedData.mType == MutObjType.Push)
                {
                    HandlePushStone(moc);
                }
                return true;
            }
        }
        return false;
    }

    public void SaveMutObj()
    {
        foreach (MutableObjControl moc in mutObjList)
        {
            // Lets every loaded control write its own state back; nothing is saved for objects
            // that are not currently loaded.
            moc.SaveData();
        }
    }
    /// <summary>
    /// 检测是否被可变物体触发
    /// </summary>
    public void CheckMutObjTrigger(int x, int y)
    {
        // The step event fires on every call with the tile coordinates, whether or not an
        // EventNode object matches the tile.
        EventManager.TriggerEvent("MOE_EVERY_STEP", null, x, y);
        foreach (MutableObjControl moc in mutObjList)
        {
            if (moc.fixedData.mType != MutObjType.EventNode)
                continue;
            if (moc.CheckTrigger(x, y))
            {
                moc.TriggerEvent();
            }
        }
    }
    /// <summary>
    /// 消除加盐足迹
    /// </summary>
    public void AbolishTriggerObj()
    {
        // Disables each loaded control whose IsDisappear reports true; others are left untouched.
        foreach (MutableObjControl moc in mutObjList)
        {
            if (moc.IsDisappear())
            {
                moc.Disable();
            }
        }
    }
    /// <summary>
    /// 检查压力点重量 如果满足则触发对应物体事件
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool CheckPressure(MutableObjControl obj)
    {
        // True when the player, or any other loaded object, stands on obj's trigger. The player is
        // tested first, and obj itself is skipped so it never presses its own plate.
        PlayerControl player = PlayerControl.Instance;
        if (obj.CheckTrigger(player.tX, player.tY))
        {
            return true;
        }
        foreach (MutableObjControl item in mutObjList)
        {
            if (obj != item)
            {
                if (obj.CheckTrigger(item.tX, item.tY))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 检测指定位置是否有可变物体存在
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public MutableObjControl GetMutObjCtrlInPoint(int x, int y)
    {
        // Returns the first control in load order that covers the tile, or null when the tile is
        // free.
        foreach (MutableObjControl moc in mutObjList)
        {
            if (moc.CheckCollision(x, y))
            {
                return moc;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search that returns the first block whose mapArea matches, or null.
    /// </summary>
    private MutableObjData GetMutObjAreaData(MapAreaType mArea)
    {
        for (int i = 0; i < mutObjDatas.Count; i++)
        {
            if (mutObjDatas[i].mapArea == mArea)
            {
                return mutObjDatas[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null when either the map area or the game area has no data. The load and unload
    /// entry points treat null as having nothing to do.
    /// </summary>
    private MutableObjArea GetMutObjArea(MapAreaType mArea, GameAreaType gArea)
    {
        MutableObjData modata = GetMutObjAreaData(mArea);
        if (modata == null)
            return null;
        foreach (MutableObjArea area in modata.areaDatas)
        {
            if (area.gameArea == gArea)
            {
                return area;
            }
        }
        return null;
    }
    /// <summary>
    /// 添加可变物品
    /// </summary>
    /// <param name="moc"></param>
    public void AddMutObj(MutableObjControl moc)
    {
        // Adds only when absent, so repeated calls do not duplicate entries, and marks the object
        // to survive scene loads.
        if (!mutObjList.Contains(moc))
        {
            mutObjList.Add(moc);
            DontDestroyOnLoad(moc.gameObject);
        }
    }
    /// <summary>
    /// 移除可变物
    /// </summary>
    /// <param name="moc"></param>
    public void RemoveMutObj(MutableObjControl moc)
    {
        mutObjList.Remove(moc);
    }
    /// <summary>
    /// 卸载当前区域内可变物品
    /// </summary>
    public void DestroyAreaMutObj()
    {
        // Reads the current areas from the transfer manager. FastTravelFinish and
        // CheckNodeTransferX call it before SetArea changes those areas.
        DestroyAreaMutObj(tranMar.currMapArea, tranMar.currGameArea);
    }

    /// <summary>
    /// Returns without doing anything when the area has no object data; otherwise it starts the
    /// unload coroutine.
    /// </summary>
    public void DestroyAreaMutObj(MapAreaType mArea, GameAreaType gArea)
    {
        MutableObjArea moa = GetMutObjArea(mArea, gArea);
        if (moa == null)
            return;
        StartCoroutine(DestroyAreaMutObjIn(moa, mArea, gArea));
    }

    /// <summary>
    /// Destroys every instance tracked in rcCurrMutObjs, whichever area it came from; the area
    /// arguments are not read here. It raises bDeleteMObj first, so a running HandleMutObjLoad
    /// breaks after its current object, and then waits for that load to clear bLoadingMObj before
    /// destroying anything.
    /// </summary>
    public IEnumerator DestroyAreaMutObjIn(MutableObjArea area, MapAreaType mArea, GameAreaType gArea)
    {
        bDeleteMObj = true;
        while (bLoadingMObj)
            yield return null;
        foreach (MutableObjControl item in rcCurrMutObjs.Values)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
        rcCurrMutObjs.Clear();

        // Runs after the instances are destroyed, so assets referenced only by them can be
        // released.
        Resources.UnloadUnusedAssets();

        bDeleteMObj = false;
    }

    public void DestroyMutObj(MutableObjBase mo)
    {
        // mo must already be a key in rcCurrMutObjs, which HandleMutObjLoad ensures for every
        // object it instantiated. The key is kept with a null value, so a second call finds null
        // and does nothing.
        if (rcCurrMutObjs[mo] != null)
        {
            Destroy(rcCurrMutObjs[mo].gameObject);
            rcCurrMutObjs[mo] = null;
        }
    }

    /// <summary>
    /// Maps each fixed object definition to its live instance. DestroyMutObj nulls single entries,
    /// and DestroyAreaMutObjIn clears the whole map.
    /// </summary>
    Dictionary<MutableObjBase, MutableObjControl> rcCurrMutObjs;

    /// <summary>
    /// fl runs when loading ends, or immediately when the area has no object data. In that case
    /// mutLoadSave is also reset, matching the reset at the end of HandleMutObjLoad.
    /// </summary>
    public void LoadAreaMutObj(MapAreaType mArea, GameAreaType gArea, System.Action fl)
    {
        MutableObjArea moa = GetMutObjArea(mArea, gArea);
        if (moa != null)
        {
            StartCoroutine(HandleMutObjLoad(moa, fl));
        }
        else
        {
            mutLoadSave = false;
            if (fl != null)
                fl();
        }
    }

    private IEnumerator HandleMutObjLoad(MutableObjArea area, System.Action fl)
    {
        // Waits for any running unload or load to finish. The flag is set before the next yield,
        // so two loads never interleave, and a load never runs while instances are being
        // destroyed.
        while (bDeleteMObj || bLoadingMObj)
            yield return null;
        bLoadingMObj = true;

        // Per-call prefab cache keyed by asset name. The first object with a given name loads the
        // prefab, and later objects with that name reuse it.
        Dictionary<string, GameObject> pres = new Dictionary<string, GameObject>();
        GameObject p;
        foreach (MutableObjBase mo in area.mutObjList)
        {
            ItemLoadData ld = DataManager.I.currData.GetItemLoadData(mo.idInArea, area.mapArea, area.gameArea);
            // Objects with no save load data, or marked DoNotLoad, are skipped without creating
            // anything.
            if (ld == null || ld.loadState == LoadState.DoNotLoad )
            {
                continue;
            }

            p = null;
            string moname;
            // An empty assetType falls back to the object type's enum name, so a Treasure object
            // with no assetType loads the asset named Treasure.
            if (string.IsNullOrEmpty(mo.assetType))
            {
                moname = mo.mType.ToString();
            }
            else
            {
                moname = mo.assetType;
            }
            bool load = false;
            // The callback may run during the LoadMutObj call or on a later frame. The while
            // (load) loop below covers both cases, because load is set true before the call and
            // cleared inside the callback.
            if (!pres.ContainsKey(moname))
            {
                load = true;
                LoadResourceManager.Instance.LoadMutObj(moname, new System.Action<GameObject>((go) =>
                    {
                        p = go;
                        // A null prefab is not cached, so the next object with the same name tries
                        // the load again and gets its own warning.
                        if (p != null)
                        {
                            p.transform.parent = moContainer;
                            pres.Add(moname, p);
                        }
                        load = false;
                    }));
            }
            else
               p = pres[moname];
            while (load)
                yield return null;
            if (p != null)
            {
                // The instance is a clone with a newly added MutableObjControl. fixedData and
                // loadData are set before Init, which receives mutLoadSave to choose how the
                // object restores its state.
                MutableObjControl mc = ((GameObject)GameObject.Instantiate(p)).AddComponent<MutableObjControl>();
                mc.transform.parent = moContainer;
                // An existing key is overwritten, so reloading the same area replaces the old
                // reference instead of throwing on Add.
                if (rcCurrMutObjs.ContainsKey(mo))
                {
                    rcCurrMutObjs[mo] = mc;
                }
                else
                {
                    rcCurrMutObjs.Add(mo, mc);
                }
                mc.fixedData = mo;
                mc.loadData = ld;
                mc.Init(mutLoadSave);
                mutObjList.Add(mc);
            }
            else
            {
                UnityEngine.Debug.LogWarning("物体" + moname + "加载失败！");
            }
            // A pending unload (bDeleteMObj set by DestroyAreaMutObjIn) stops the load after the
            // current object and falls through to the cleanup below, leaving the flag for the
            // unload to clear, so the waiting unload can run as soon as bLoadingMObj drops.
            if (bDeleteMObj)
            {
                break;
            }
        }
        // The cached prefabs are destroyed once the pass ends; the instances cloned from them stay
        // under moContainer.
        foreach (GameObject g in pres.Values)
        {
            if (g != null)
            {
                GameObject.Destroy(g);
            }
        }
        // Clearing bLoadingMObj lets a waiting DestroyAreaMutObjIn or HandleMutObjLoad continue.
        // fl runs last, after both flags are reset.
        bLoadingMObj = false;
        mutLoadSave = false;
        if (fl != null)
            fl();
    }
    #endregion
    /// <summary>
    /// 获取草丛特效对象
    /// </summary>
    /// <returns></returns>
    public GrassEFControl GetGrassEffect()
    {
        // Instantiates a new copy of the prefab on every call; nothing here keeps or destroys it.
        // The two getters below work the same way.
        return Instantiate(grassEffectPre) as GrassEFControl;
    }
    /// <summary>
    /// 获取惊叹特效对象
    /// </summary>
    /// <returns></returns>
    public ExcalmatoryMark GetExcalmatoryMark()
    {
        return Instantiate(excalmatoryMarkPre) as ExcalmatoryMark;
    }
    /// <summary>
    /// 获取开宝箱特效对象
    /// </summary>
    /// <returns></returns>
    public TreasureChestEF GetTreasureChestEF()
    {
        return Instantiate(treasureChestEFPre) as TreasureChestEF;
    }
    /// <summary>
    /// 获取任务标志对象
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public Transform GetTaskSign(TaskSignType type)
    {
        // TaskSignType.None returns null without instantiating anything. The M and S variants
        // share a sprite, and any type not listed keeps the prefab's own sprite.
        if (type == TaskSignType.None)
            return null;
        tk2dSprite ss = (Instantiate(taskSign) as Transform).GetComponent<tk2dSprite>();
        switch (type)
        {
            case TaskSignType.AcceptM:
            case TaskSignType.AcceptS:
                ss.SetSprite("tanhao0");
                break;
            case TaskSignType.ContinueM:
            case TaskSignType.ContinueS:
                ss.SetSprite("wenhao0");
                break;
            case TaskSignType.FinishM:
            case TaskSignType.FinishS:
                ss.SetSprite("wenhao1");
                break;
        }
        return ss.transform;
    }
    /// <summary>
    /// 获得指定坐标的eventID(2D版没有高度坐标)
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="layer">层ID</param>
    /// <returns></returns>
    public int GetNodeEvent(int x, int y, int layer)
    {
        // Three outcomes: -1 when no event map is loaded; 0 when the tile is empty, has no tile
        // info, or its intVal is zero or negative; otherwise the tile's intVal. CheckNodePass
        // treats -1 as blocked, while CheckStonePass blocks on any non-zero value.
        if (currMap.eventMap == null)
            return -1;
        // The tile coordinates are converted to a tile position, then the tile id is read on the
        // requested layer; a negative id means there is no tile there.
        int id = currMap.eventMap.GetTileIdAtPosition(currMap.eventMap.GetTilePosition(x, y), layer);
        if (id < 0)
            return 0;
        TileInfo tileInfo = currMap.eventMap.GetTileInfoForTileId(id);
        if (tileInfo == null || tileInfo.intVal <= 0)
            return 0;
        return tileInfo.intVal;
    }

    /// <summary>
    /// 根据点的通过情况获得是否可行走，参看通过属性表
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public bool CheckNodePass(int x, int y)
    {
        // Blocks on -1 (no map loaded) and on the IMPASSIBILITY and CLIMB_AN_ANGLE codes of layer
        // 11. Every other code, including 0, counts as walkable.
        int eventID = GetNodeEvent(x, y, 11);
        if (eventID < 0)
        {
            return false;
        }
        else if (eventID == MapManager.IMPASSIBILITY || eventID == MapManager.CLIMB_AN_ANGLE)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 是不是无障碍点，外部传入的一般是通过CheckNodePass 返回false 了之后
    /// </summary>
    /// <param name="eventID"></param>
    /// <returns></returns>
    public bool CheckNodePass(int eventID)
    {
        // Same code test without the lookup. Here -1 is not treated as blocked, so it passes.
        if (eventID == MapManager.IMPASSIBILITY || eventID == MapManager.CLIMB_AN_ANGLE)
        {
            return false;
        }
        return true;
    }

    public bool CheckInGrass(int x, int y)
    {
        // Grass is read from layer 11, the same terrain layer CheckNodePass uses.
        int eventID = GetNodeEvent(x, y, 11);
        return eventID == MapManager.GRASS;
    }
    /// <summary>
    /// Only GRASS has an effect; any other code is ignored.
    /// </summary>
    public void PlayFCEffect(int eventID, RoleBase role)
    {
        if (eventID == MapManager.GRASS)
            this.GetGrassEffect().PlayEF(role);
    }

    /// <summary>
    /// 判断遇敌
    /// </summary>
    /// <param name="eventID"></param>
    /// <param name="fcType"></param>
    /// <returns></returns>
    public bool CheckFight(int eventID, ref int fcType)
    {
        // Maps GRASS, POND and HOT_SPRING to fcType 1, 2 and 3 and reports an encounter tile.
        // Every other code sets fcType to 0 and returns false.
        if (eventID == MapManager.GRASS)
        {
            fcType = 1;
            return true;
        }
        else if (eventID == MapManager.POND)
        {
            fcType = 2;
            return true;
        }
        else if (eventID == MapManager.HOT_SPRING)
        {
            fcType = 3;
            return true;
        }
        else
        {
            fcType = 0;
            return false;
        }
    }

    public Vector3 GetMapNodeWorldPos(int x, int y, int layer)
    {
        // Returns Vector3.zero when no event map is loaded.
        if (currMap.eventMap == null)
        {
            return Vector3.zero;
        }
        return currMap.eventMap.GetTilePosition(x, y, layer);
    }

    public void ShowAreaName(GameAreaType currentType)
    {
        // The name is shown only for a known area that is not AreaItemManager's AlreadyShow area,
        // and only when it differs from the static DoorPlateManager.currAreaStr. currAreaStr is
        // updated before display, so a repeated call with the same name returns early.
        if (MonoSingleton<AreaItemManager>.Instance.IsExistArea(currentType)
                          && currentType != MonoSingleton<AreaItemManager>.Instance.AlreadyShow)
        {
            string areaStr = MonoSingleton<AreaItemManager>.Instance.GetAreaName(currentType);

            if (areaStr != DoorPlateManager.currAreaStr)
            {
                DoorPlateManager.currAreaStr = areaStr;
            }
            else
            {
                return;
            }

            DoorPlateManager.Instance.Setlab(areaStr);
            if (Panel_Information.Instance != null)
            {
                Panel_Information.Instance.SetAreaName(areaStr);
            }
        }
    }

    public void DoorplateInForWard(int eventID)
    {
        int EventID = eventID;

        // Only codes 150 through 170 inclusive name door plates; any other code returns without a
        // lookup.
        if (EventID < 150 || EventID > 170)
            return;

        DoorplateDialogShow(this.tranMar.currGameArea, eventID);
    }

    private void DoorplateDialogShow(GameAreaType type, int eventId)
    {
        DoorPlateItem doorPlateItem = DoorPlateManager.Instance.GetDoorPlateByAreaAndEventId(type, eventId);

        if (doorPlateItem != null)
        {
            // Skips when the label already shows this plate's name, so standing on the tile does
            // not set it again each step.
            if (DoorPlateManager.Instance.ShowLab != string.Empty && DoorPlateManager.Instance.ShowLab == doorPlateItem.GetName())
            {
                return;
            }

            DoorPlateManager.Instance.Setlab(doorPlateItem.GetName());
        }
    }

    /// <summary>
    /// Acts only on OPEN_LEVEL, and only in the three map areas below; each case first checks that
    /// area's pass state in the game data.
    /// </summary>
    public void OpenLevel(int eventID)
    {
        if (eventID != MapManager.OPEN_LEVEL)
            return;
        GameData data = DataManager.I.currData;
        PlayerControl player = PlayerControl.Instance;
        MoveCtrlNode node = new MoveCtrlNode();
        switch (tranMar.currMapArea)
        {
            case MapAreaType.TM_Water: //水都没钥匙面具
                if (data.GetPassState(MapAreaType.TM_Water))
                    break;
                uiControl.NotAllowControl();
                // The checkpoint object appears at the player's tile, with the position taken on
                // layer 9 and its z set to -74.
                Vector3 pos = currMap.eventMap.GetTilePosition(player.tX, player.tY, 9);
                pos.z = -74;
                GameObject checkPoint = Instantiate(MonoSingleton<GetAwardsManager>.Instance.CheckPoint, pos, Quaternion.identity) as GameObject;
                //定轮流程 棋牌分离预制
                GameUIControl.Instance.LoadUINP(GameUIType.Panel_RemovStar,
                    new Action<GameObject>((gu) =>
                    {
                        UIRemoveGame uiRemove = gu.GetComponent<UIRemoveGame>();
                        // When the panel is left, the pass state is read again. If it is still not
                        // passed, the player steps back one tile, opposite to their facing; if it
                        // is passed, they step forward one tile. Then the checkpoint is destroyed
                        // and input restored.
                        uiRemove.cbExit = new Action(() =>
                        {
                            if (!data.GetPassState(MapAreaType.TM_Water))
                            {
                                node.moveDatas.Add(new MoveCtrlData(RoleBase.DirectionReverse(player.roleDir), 1, 0.1f));
                            }
                            else
                            {
                                node.moveDatas.Add(new MoveCtrlData(player.roleDir, 1, 0.1f));
                            }
                            player.StartMove(node, new Action(() =>
                            {
                                Destroy(checkPoint);
                                uiControl.AllowControl();
                            }));
                        });
                    }));
                break;
            case MapAreaType.TM_Wind://风都没钥匙
                if (!data.GetPassState(MapAreaType.TM_Wind))
                {

                    // The floor for the current game area is stored as the wind city floor before
                    // the panel opens. lastfloor is read from that stored value, and zero or less
                    // counts as floor 1.
                    int floor = MonoSingleton<UsePointManager>.Instance.GetFloor(tranMar.currGameArea);
                    data.currentFloor_windCity = floor;

                    int lastfloor = data.currentFloor_windCity;
                    if (lastfloor <= 0)
                    {
                        lastfloor = 1;
                    }

                    TransferManager tMgr = TransferManager.Instance;
                    uiControl.NotAllowControl();
                    //定轮流程 首先加载机关界面
                    uiControl.LoadUINP(GameUIType.Panel_WindCity,
                        new Action<GameObject>((GameObject go) =>
                         {

                             Panel_WindCityPlay windCity = go.GetComponent<Panel_WindCityPlay>();
                             windCity.Show(new Action(() =>
                              {
                                  // newfloor is read after the panel closes. If it differs from
                                  // lastfloor, the player is moved to that floor's use point under
                                  // a fade; otherwise they step down one tile and input is
                                  // restored.
                                  int newfloor = data.currentFloor_windCity;

                                  if (lastfloor != newfloor)
                                  {
                                      player.bTransfer = true;
                                      AreaTransition at = AreaTransition.Instance;
                                      UsePoint tp = MonoSingleton<UsePointManager>.Instance.GetPoint(newfloor);
                                      at.ShowPanel(true);
                                      at.Play(TranTexType.Accsee, true, new Action(() =>
                                      {
                                          // Behind the cover: the player is placed facing up, the
                                          // destination's objects and NPCs are removed and loaded
                                          // afresh, and the fade-out waits only for the NPC load.
                                          // SetArea runs at the end of that fade-out.
                                          player.SetRolePoint(tp.x, tp.y);
                                          player.SetDirection(RoleDir.up);
                                          DestroyAreaMutObj(tp.map, tp.area);
                                          roleMar.DestroyAreaNPC(tp.map, tp.area);
                                          if (player.henchman != null)
                                          {
                                              player.henchman.ApproachRole(player);
                                          }
                                          LoadAreaMutObj(tp.map, tp.area, new Action(() =>
                                          {
                                          }));
                                          roleMar.LoadAreaNPC(tp.map, tp.area, new Action(() =>
                                          {
                                              at.Play(TranTexType.Accsee, false, new Action(() =>
                                              {
                                                  player.bTransfer = false;
                                                  areaTran.ShowPanel(false);
                                                  tMgr.SetArea(tp.map, tp.area);
                                                  uiControl.AllowControl();
                                              }));
                                          }));
                                      }));
                                  }
                                  else
                                  {
                                      // Moving down one tile steps the player off the trigger
                                      // tile, so the panel does not reopen on the same spot.
                                      node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1, 0.1f));
                                      player.StartMove(node, new Action(() =>
                                      {
                                          uiControl.AllowControl();
                                      }));
                                  }
                              }));
                         }));
                }
                break;
            case MapAreaType.TM_Fire://火都没面具
                if (!data.GetPassState(MapAreaType.TM_Fire))
                {
                    uiControl.NotAllowControl();
                    uiControl.LoadUINP(GameUIType.Panel_BrainGame,
                        new Action<GameObject>((go) =>
                    {

                    }));
                }
                break;
        }

    }

    /// <summary>
    /// Codes 125 through 149 are task events. The answer comes from taskEventDataCB and is false
    /// when no callback is set.
    /// </summary>
    public bool CheckTaskEventData(int eventID)
    {
        if (eventID < 125 || eventID >= 150)
            return false;
        if (taskEventDataCB != null)
            return taskEventDataCB(tranMar.GetTaskEventData(eventID));
        return false;
    }

    /// <summary>
    /// Returns true (keep walking) for codes outside 100..124 and for codes with no pass-check
    /// node. A node joins two game areas of one map: facing data1.handleDir heads into
    /// data1.gameArea, and facing data2.handleDir heads into data2.gameArea. If the player is not
    /// already in the target area, the other area's NPCs and objects are swapped for the target's,
    /// and the area is set.
    /// </summary>
    public bool PassCheck(int eventID)
    {
        if (eventID < MapManager.PASS_CHECK_MIN || eventID >= MapManager.PASS_CHECK_MAX)
            return true;
        PlayerControl player = PlayerControl.Instance;
        PassCheckNode pcn = tranMar.GetPCNodeByID(eventID);
        if (pcn != null)
        {
            if (pcn.data1.handleDir == player.roleDir)
            {
                if (tranMar.currGameArea == pcn.data1.gameArea)
                {
                    return true;
                }
                //这里需要加载第二区域
                if (AllowChangeArea(pcn.data1.gameArea))
                {
                    // Unloads are started before loads. The load callbacks are empty, so SetArea
                    // and the return of true do not wait for loading to finish.
                    roleMar.DestroyAreaNPC(pcn.mapArea, pcn.data2.gameArea);
                    roleMar.LoadAreaNPC(pcn.mapArea, pcn.data1.gameArea, new Action(() => { }));
                    DestroyAreaMutObj(pcn.mapArea, pcn.data2.gameArea);
                    LoadAreaMutObj(pcn.mapArea, pcn.data1.gameArea, new Action(() => { }));
                    tranMar.SetArea(pcn.mapArea, pcn.data1.gameArea);
                }
                else
                {
                    ControlLevel(1);
                    return false;
                }
            }
            else if (pcn.data2.handleDir == player.roleDir)
            {
                if (tranMar.currGameArea == pcn.data2.gameArea)
                {
                    return true;
                }
                //这里需要加载第二区域
                if (AllowChangeArea(pcn.data2.gameArea))
                {
                    roleMar.DestroyAreaNPC(pcn.mapArea, pcn.data1.gameArea);
                    roleMar.LoadAreaNPC(pcn.mapArea, pcn.data2.gameArea, new Action(() => { }));
                    DestroyAreaMutObj(pcn.mapArea, pcn.data1.gameArea);
                    LoadAreaMutObj(pcn.mapArea, pcn.data2.gameArea, new Action(() => { }));
                    tranMar.SetArea(pcn.mapArea, pcn.data2.gameArea);
                }
                else
                {
                    ControlLevel(1);
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// 检测桥上方向和人物移动方向是否不符合
    /// </summary>
    /// <param name="eventID"></param>
    /// <returns></returns>
    public bool MoveAbleInBridge(int eventID)
    {
        // bUp means the player moves on layer 11, the raised level. Up there, codes 13 to 15 block
        // up and down, and codes 16 to 18 block left and right. Below, 14 blocks left, 15 right,
        // 17 up and 18 down, while 13 and 16 block nothing. Any other code returns true.
        bool bUp = (PlayerControl.Instance.inLayer == 11);
        RoleDir mDir = PlayerControl.Instance.roleDir;
        switch (eventID)
        {
            case 13://木桥横
                if (bUp)
                {
                    if (mDir == RoleDir.up || mDir == RoleDir.down)
                    {
                        return false;
                    }
                }
                break;
            case 14://木桥竖左
                if (bUp)
                {
                    if (mDir == RoleDir.up || mDir == RoleDir.down)
                    {
                        return false;
                    }
                }
                else
                {
                    if (mDir == RoleDir.left)
                    {
                        return false;
                    }
                }
                break;
            case 15://木桥竖右
                if (bUp)
                {
                    if (mDir == RoleDir.up || mDir == RoleDir.down)
                    {
                        return false;
                    }
                }
                else
                {
                    if (mDir == RoleDir.right)
                    {
                        return false;
                    }
                }
                break;
            case 16:  //侧过来的桥 横面
                if (bUp)
                {
                    if (mDir == RoleDir.left || mDir == RoleDir.right)
                    {

                        return false;
                    }
                }
                break;
            case 17://侧过来的桥 竖左
                if (bUp)
                {
                    if (mDir == RoleDir.left || mDir == RoleDir.right)
                    {
                        return false;
                    }
                }
                else
                {
                    if (mDir == RoleDir.up)
                    {
                        return false;
                    }
                }
                break;
            case 18://侧过来的桥 竖右
                if (bUp)
                {
                    if (mDir == RoleDir.left || mDir == RoleDir.right)
                    {
                        return false;
                    }
                }
                else
                {
                    if (mDir == RoleDir.down)
                    {
                        return false;
                    }
                }
                break;
        }
        return true;
    }
    /// <summary>
    /// 设置桥体所处层次
    /// </summary>
    /// <param name="eventID"></param>
    public void SetUpBridgeTilesLayer(int eventID)
    {
        // Codes 20 to 23 each have one facing that raises the player to layer 11; any other facing
        // on that tile puts them on layer 9. Example: on code 20, facing right gives layer 11 and
        // facing left gives layer 9. Codes outside 20..23 leave the layer unchanged.
        if (eventID >= 20 && eventID <= 23)
        {
            PlayerControl pc = PlayerControl.Instance;
            if (eventID == 20)
            {
                if (pc.roleDir == RoleDir.right)
                {
                    pc.ChangeMoveLayer(11);
                }
                else
                {
                    pc.ChangeMoveLayer(9);
                }

            }
            else if (eventID == 21)
            {
                if (pc.roleDir == RoleDir.left)
                {
                    pc.ChangeMoveLayer(11);
                }
                else
                {
                    pc.ChangeMoveLayer(9);
                }

            }
            else if (eventID == 22)
            {
                if (pc.roleDir == RoleDir.down)
                {
                    pc.ChangeMoveLayer(11);
                }
                else
                {
                    pc.ChangeMoveLayer(9);
                }

            }
            else if (eventID == 23)
            {
                if (pc.roleDir == RoleDir.up)
                {
                    pc.ChangeMoveLayer(11);
                }
                else
                {
                    pc.ChangeMoveLayer(9);
                }
            }
        }
    }
    /// <summary>
    /// 试图看是否是时空之门开关并开启
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public bool TryTriggerTimeSpaceGateEvent(int x, int y)
    {
        // Reads layer 8 and passes only x and the player's facing to the gate manager, whose
        // answer is returned.
        int eventID = GetNodeEvent(x, y, 8);
        if (eventID == MapManager.TIME_SPACE_GATE_SWITCH)
        {

            return MonoSingleton<TimeSpaceMgr>.Instance.TryTriggerClickEvent(x, PlayerControl.Instance.roleDir);
        }
        return false;
    }
    /// <summary>
    /// 试图看是否是时空之门机制oui界面并开启
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public bool TryOpenTSUIMenu(int x, int y)
    {
        int eventID = GetNodeEvent(x, y, 8);
        if (eventID == MapManager.TIME_SPACE_GATE_MENU)
        {
            MonoSingleton<TimeSpaceMgr>.Instance.OpenUIMenu();
            return true;
        }

        return false;
    }
    /// <summary>
    /// 试图看是否是治疗仪器 开启
    /// </summary>
    public void OpenZhiliaoyiqi(int x, int y)
    {
        // An open healing tutorial takes the tap first, and the tile is not examined at all.
        if (MonoSingleton<AddHPTutorial>.Instance != null && MonoSingleton<AddHPTutorial>.Instance.isOpen)
        {
            MonoSingleton<AddHPTutorial>.Instance.ClickOne();
            return;
        }
        int eventID = GetNodeEvent(x, y, 8);
        if (eventID == MapManager.MEDICAL_INSTRUMENTS)
        {
            Zhiliaoyiqi();
        }
    }

    IEnumerator RemoveZhiliaoyiqi(GameObject obj)
    {
        // Runs after HP and PP have been reset. The effect stays for one second and is destroyed,
        // then a message is shown whose close restores input.
        UnifiedChange.ResetShader(obj.transform);
        ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.CenterBolld);
        yield return new WaitForSeconds(1f);
        Destroy(obj);

        Action func2 = new Action(() =>
        {
            GameUIControl.Instance.AllowControl();
        });

        UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8012"), func2);
    }

    private void Zhiliaoyiqi()
    {
        // Input is locked before the prompt. Declining restores it at once. Accepting loads the
        // effect object and resets HP and PP, and input returns through RemoveZhiliaoyiqi's
        // message.
        GameUIControl.Instance.NotAllowControl();

        Action func1 = new Action(() =>
        {
            // The bundle name is the enum name plus ".unity3d", and the asset inside it is the
            // bare enum name.
            LoadResourceManager.Instance.LoadObject(GameUIType.zhiliaoyiqi + ".unity3d", GameUIType.zhiliaoyiqi.ToString(),
                new Action<GameObject>((gu) =>
                {
                    gu.transform.localPosition = Vector3.zero;
                    gu.transform.localScale = Vector3.one;
                    DataManager.I.currData.ResetAllHpAndPP();
                    StartCoroutine(RemoveZhiliaoyiqi(gu));
                }));
        });

        Action func2 = new Action(() =>
        {
            GameUIControl.Instance.AllowControl();
        });
        UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8296"), func1, func2);
    }
    #region NodeTransfer

    /// <summary>
    /// leaveActivate separates two call moments. reachActive points fire only when called with
    /// false. Other points fire only when called with true and the player faces mLeaveDir. Returns
    /// true whenever a transfer starts or an area change is refused, and false otherwise.
    /// </summary>
    public bool CheckNodeTransfer(int eventID, bool leaveActivate)
    {
        if (eventID != MapManager.MAP_TRANSFER)
        {
            return false;
        }
        else if (MonoSingleton<BattleMgr>.Instance.battling == true)
        {
            return false;
        }
        PlayerControl player = PlayerControl.Instance;
        TransferPoint tp = tranMar.GetTPByPoint(player.tX, player.tY);
        if (tp == null)
        {
            return false;
        }
        if (tp.reachActive && leaveActivate)
        {
            return false;
        }
        if (!tp.reachActive && !leaveActivate)
        {
            return false;
        }
        if (tp.reachActive || tp.mLeaveDir == player.roleDir)
        {
            if (!AllowChangeArea(tp.correlationPoint.gameArea))
            {
                ControlLevel(0);
                return true;
            }
            // x, y and door are shared by the closures below. door first holds the door in front
            // of the player at the source. HandleDoor closes that door and reuses the variable for
            // the door behind the player at the destination.
            int x = 0;
            int y = 0;
            DoorControl door = null;

            // Final step: hides the load mask, clears bTransfer, then checks the layer-10 code
            // under the player for a task event.
            Action TransferEnd = new Action(() =>
            {
                uiControl.ShowLoadMask(false);
                player.bTransfer = false;
                CheckTaskEventData( GetNodeEvent(player.tX, player.tY, 10));
            });

            Action TransferStart = new Action(() =>
            {
                ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.SwitchScene);
                uiControl.ShowLoadMask(true);
                areaTran.Play(TranTexType.Accsee, true, new Action(() =>
                {
                    // SetArea runs while the screen is covered. A quick-return destination also
                    // becomes the saved quick-return position, built from its first map position.
                    TransferPoint tpc = tp.correlationPoint;
                    tranMar.SetArea(tpc);
                    if (tpc.isQuickReturnPos)
                    {
                        FastTravelPoint ftp = CreateFastTravelPoint(tpc);
                        DataManager.I.currData.quickRetuenPos = ftp;
                    }
                    MapPoint mp = tpc.GetEnterPos();
                    player.SetRolePoint(mp.x, mp.y);
                    player.SetDirection(tpc.mEnterDir);

                    Action HandleDoor = new Action(() =>
                    {
                        if (door != null)
                            door.CloseDoor();
                        player.GetBackPoint(out x, out y);
                        door = DoorManager.Instance.GetDoorCtrlInPoint(x, y);
                        if (door != null)
                            door.OpenDoor();
                        areaTran.Play(TranTexType.Accsee, false, new Action(() =>
                        {
                            areaTran.ShowPanel(false);
                            if (door != null)
                            {
                                door.Play(false, false, new Action(() =>
                                {
                                    TransferEnd();
                                }));
                            }
                            else
                                TransferEnd();
                        }));
                    });
                    // Only non-reachActive points swap NPCs and objects; reachActive points keep
                    // the current area's loaded content. HandleDoor waits for the NPC load, not
                    // the object load.
                    if (!tp.reachActive)
                    {
                        DestroyAreaMutObj(tp.mapArea, tp.gameArea);
                        roleMar.DestroyAreaNPC(tp.mapArea, tp.gameArea);
                        if (player.henchman != null)
                        {
                            player.henchman.ApproachRole(player);
                        }
                        LoadAreaMutObj(tpc.mapArea, tpc.gameArea, new Action(() =>
                        {
                        }));
                        roleMar.LoadAreaNPC(tpc.mapArea, tpc.gameArea, new Action(() =>
                        {
                            HandleDoor(); 
                        }));
                    }
                    else
                    {
                        HandleDoor(); 
                    }
                }));
            });
            // The door in front, if any, plays its opening before the fade-in. bTransfer is set
            // here and cleared in TransferEnd.
            player.GetForwardPoint(out x, out y);
            door = DoorManager.Instance.GetDoorCtrlInPoint(x, y);
            areaTran.ShowPanel(true);
            player.bTransfer = true;
            if (door != null)
            {
                door.Play(true, true, new Action(() =>
                {
                    TransferStart();
                }));
            }
            else
            {
                TransferStart();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same activation rules as CheckNodeTransfer, but the destination lies in another map. The
    /// game is saved first, then old objects and NPCs are removed and the area set. The map loads
    /// with the bar at 0.33, objects and NPCs load at 0.66, and the player is placed at 1 before
    /// FinishLoadPlay.
    /// </summary>
    public bool CheckNodeTransferX(int eventID, bool leaveActivate)
    {
        if (eventID != MapManager.TRANSFER_X)
        {
            return false;
        }
        else if (MonoSingleton<BattleMgr>.Instance.battling == true)
        {
            return false;
        }
        PlayerControl player = PlayerControl.Instance;
        TransferPointX tp = tranMar.GetTPByPointX(player.tX, player.tY);
        if (tp == null)
        {
            return false;
        }
        if (tp.reachActive && leaveActivate)
        {
            return false;
        }
        if (!tp.reachActive && !leaveActivate)
        {
            return false;
        }
        if (tp.reachActive || tp.mLeaveDir == player.roleDir)
        {
            if (!AllowChangeArea(tp.correlationPointX.gameArea))
            {
                ControlLevel(0);
                return true;
            }
            // Input is locked here, unlike in CheckNodeTransfer; FinishLoadPlay restores it.
            player.bTransfer = true;
            uiControl.NotAllowControl();
            areaTran.ShowPanel(true);
            ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.SwitchScene);
            uiControl.ShowLoadMask(true);
            areaTran.Play(TranTexType.Accsee, true,
                new Action(() =>
                {
                    uiControl.ShowLoading(true);
                    areaTran.ShowPanel(false);
                    // Everything after the fade-in waits for TrySaveGameData's callback, so the
                    // save happens before the current area's objects are destroyed.
                    DataManager.I.TrySaveGameData(
                        new Action(() =>
                            {

                                DestroyAreaMutObj();
                                roleMar.DestroyCurrAreaNPC();
                                TransferPointX tpcClone = tp.correlationPointX;
                                tranMar.SetArea(tpcClone);
                                if (tpcClone.isQuickReturnPos)
                                {
                                    FastTravelPoint ftp = CreateFastTravelPoint(tpcClone);
                                    DataManager.I.currData.quickRetuenPos = ftp;
                                }

                                uiControl.PlayLoading(0.33f);
                                LoadResourceManager.Instance.LoadMapByAName(tpcClone.mapArea, new Action(() =>
                                      {
                                          uiControl.PlayLoading(0.66f);
                                          LoadAreaMutObj(tpcClone.mapArea, tpcClone.gameArea, new Action(() =>
                                              {
                                              }));

                                          roleMar.LoadAreaNPC(tpcClone.mapArea, tpcClone.gameArea, new Action(() =>
                                          {
                                              MapPoint mp = tpcClone.GetEnterPos();
                                              player.SetRolePoint(mp.x, mp.y);
                                              player.SetDirection(tpcClone.mEnterDir);

                                              uiControl.PlayLoading(1f);
                                              StartCoroutine(FinishLoadPlay());
                                          }));
                                      }));
                            }));
                }));
            return true;
        }
        return false;
    }
    //加载完成后播放过场动画
    private IEnumerator FinishLoadPlay()
    {
        // Waits until the loading bar animation ends, then a further 0.1 s, before restoring input
        // and fading out. The layer-10 task event check runs after the fade.
        while (uiControl.IsLdPlaying)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        PlayerControl player = PlayerControl.Instance;

        areaTran.ShowPanel(true);
        uiControl.ShowLoading(false);
        uiControl.AllowControl();
        areaTran.Play(TranTexType.Accsee, false, new Action(() =>
            {
                uiControl.ShowLoadMask(false);
                player.bTransfer = false;
                areaTran.ShowPanel(false);
                CheckTaskEventData(GetNodeEvent(player.tX, player.tY, 10));
            })
            );
    }

    /// <summary>
    /// Uses the first entry of mapPosList, so the point must have at least one position. The stored
    /// direction is always down.
    /// </summary>
    private FastTravelPoint CreateFastTravelPoint(TransferPoint tp)
    {
        FastTravelPoint ftp = new FastTravelPoint();
        ftp.mapArea = tp.mapArea;
        ftp.gameArea = tp.gameArea;
        ftp.roleDir = RoleDir.down;
        MapPoint mp = tp.mapPosList[0];
        ftp.x = mp.x;
        ftp.y = mp.y;
        return ftp;
    }

    /// <summary>
    /// handle runs while the fly transition covers the screen. The map is loaded only when the
    /// destination map area differs from the current one.
    /// </summary>
    public void FastTravel(FastTravelPoint ftp, System.Action handle, System.Action fl = null)
    {

        Panel_Main.Instance.HideMenuQuick(false);

        uiControl.NotAllowControl();
        areaTran.ShowPanel(true);
        areaTran.Play(TranTexType.Fly, true, new Action(() =>
        {
            if (handle != null)
                handle();
            if (ftp.mapArea == tranMar.currMapArea)
            {
                FastTravelFinish(ftp, fl);
            }
            else
            {
                LoadResourceManager.Instance.LoadMapByAName(
                    ftp.mapArea,
                    new Action(() => { FastTravelFinish(ftp, fl); }));
            }
        }));
    }

    /// <summary>
    /// Resets the player to ground state (layer 9, idle, not swimming) before placing them. Within
    /// the same game area only SetArea runs. Otherwise old objects and NPCs are removed, the area
    /// set and new content loaded, with the fade-out waiting for the NPC load. fl runs after the
    /// fade-out and input release.
    /// </summary>
    private void FastTravelFinish(FastTravelPoint ftp, System.Action fl)
    {
        PlayerControl player = PlayerControl.Instance;
        player.ChangeMoveLayer(9);
        player.SetRolePoint(ftp.x, ftp.y);
        player.SetDirection(ftp.roleDir);
        player.ChangePlayState(PlayState.idle);
        player.bSwim = false;
        Panel_Control.Instance.ResetRunBtn(false);
        System.Action hdfl = new Action(() =>
        {
            areaTran.Play(TranTexType.Fly, false, new Action(() =>
            {
                areaTran.ShowPanel(false);
                uiControl.AllowControl();
                if (fl != null)
                    fl();
            }));
        });
        if (ftp.gameArea == tranMar.currGameArea)
        {
            tranMar.SetArea(ftp.mapArea, ftp.gameArea);
            hdfl();
        }
        else
        {
            DestroyAreaMutObj();
            RoleManager.Instance.DestroyCurrAreaNPC();
            tranMar.SetArea(ftp.mapArea, ftp.gameArea);
            LoadAreaMutObj(ftp.mapArea, ftp.gameArea, new Action(() => { }));
            RoleManager.Instance.LoadAreaNPC(ftp.mapArea, ftp.gameArea, new Action(() =>
            {
                hdfl();
            }));

        }
    }
    #endregion
    #region JumpNode
    /// <summary>
    /// Returns 2 when the code is not a jump code. Returns 1 when the player faces the jump
    /// direction, moving x or y one tile that way. Returns 0 on a jump tile facing another way.
    /// Example: JUMP_NORTH at (4, 7) facing up gives y = 8 and returns 1; facing left returns 0 and
    /// leaves x and y unchanged.
    /// </summary>
    public int CheckJumpInPoint(RoleDir roleDir, int eventID, ref int x, ref int y)
    {
        if (eventID < MapManager.JUMP_NORTH || eventID > MapManager.JUMP_EAST)
            return 2;
        switch (eventID)
        {
            case MapManager.JUMP_NORTH:
                if (roleDir == RoleDir.up)
                {
                    y += 1;
                    return 1;
                }
                return 0;
            case MapManager.JUMP_SOUTH:
                if (roleDir == RoleDir.down)
                {
                    y -= 1;
                    return 1;
                }
                return 0;
            case MapManager.JUMP_WEST:
                if (roleDir == RoleDir.left)
                {
                    x -= 1;
                    return 1;
                }
                return 0;
            case MapManager.JUMP_EAST:
                if (roleDir == RoleDir.right)
                {
                    x += 1;
                    return 1;
                }
                return 0;
        }
        return 2;
    }

    /// <summary>
    /// Reads layer 8 at the given tile and shifts the coordinate by one tile for an offset code;
    /// other codes leave x and y unchanged. Only one shift is applied, and the new tile is not
    /// checked again.
    /// </summary>
    public void CheckOffset(ref int x, ref int y)
    {
        int eventID = GetNodeEvent(x, y, 8);
        switch (eventID)
        {
            case MapManager.OFFSET_UP:
                y += 1;
                break;
            case MapManager.OFFSET_DOWN:
                y -= 1;
                break;
            case MapManager.OFFSET_LEFT:
                x -= 1;
                break;
            case MapManager.OFFSET_RIGHT:
                x += 1;
                break;
        }
    }
    #endregion
    #region SwitchMove
    /// <summary>
    /// 切入切出冲浪状态
    /// </summary>
    /// <param name="eventID"></param>
    /// <returns></returns>
    public int SwitchMoveCheck(int eventID)
    {
        // Returns 2 when there is nothing to do, 1 when the swim state changed, and 0 when entry
        // is refused. SWITCHMOVE_OUT ends swimming if it is active. SWITCHMOVE_IN starts it only
        // when bAllowSwim was granted by AskWaterToSwim or WalkToSwim, and consumes that grant;
        // without it, the tile returns 0.
        if (eventID < MapManager.SWITCHMOVE_OUT || eventID > MapManager.SWITCHMOVE_IN)
            return 2;

        PlayerControl player = PlayerControl.Instance;
        if (eventID == MapManager.SWITCHMOVE_OUT)
        {
            if (player.bSwim)
            {
                player.bSwim = false;
                player.ChangePlayState(PlayState.idle);
                return 1;
            }
            return 2;
        }
        if (eventID == MapManager.SWITCHMOVE_IN)
        {
            if (player.bSwim)
                return 2;
            if (bAllowSwim)
            {
                bAllowSwim = false;
                player.bSwim = true;
                return 1;
            }
            return 0;
        }
        return 2;
    }
    /// <summary>
    /// 判断当前位置和方向是否可以开始钓鱼动作
    /// </summary>
    /// <returns></returns>
    public bool AllowFishingAction()
    {
        PlayerControl player = PlayerControl.Instance;

        // Fishing needs the player on land at a shore: standing on a layer-7 SWITCHMOVE_OUT tile,
        // or a layer-11 code equal to IMPASSIBILITY's value, and facing a tile whose layer-7 code
        // is SWITCHMOVE_IN. Example: at (5, 5) facing up, the tile (5, 6) is tested.
        if (!player.bSwim)
        {
            int x = player.tX;
            int y = player.tY;
            bool bCheck = false;
            if (this.GetNodeEvent(x, y, 7) == SWITCHMOVE_OUT)
            {
                bCheck = true;
            }
            if (!bCheck)
            {
                if (this.GetNodeEvent(x, y, 11) == 3)
                {
                    bCheck = true;
                }
            }
            if (bCheck)
            {
                RoleDir dir = player.roleDir;
                switch (dir)
                {
                    case RoleDir.nullDir:
                        return false;
                    case RoleDir.left:
                        x--;
                        break;
                    case RoleDir.right:
                        x++;
                        break;
                    case RoleDir.up:
                        y++;
                        break;
                    case RoleDir.down:
                        y--;
                        break;
                }
                return this.GetNodeEvent(x, y, 7) == SWITCHMOVE_IN;
            }
        }
        return false;
    }

    /// <summary>
    /// One-shot grant. AskWaterToSwim sets it after the surf animation, WalkToSwim sets it on
    /// contact, and SwitchMoveCheck clears it when swimming starts.
    /// </summary>
    private bool bAllowSwim = false;
    /// <summary>
    /// Acts only when the tile in front is water and the player is not already swimming. With the
    /// item, confirming plays the surf animation, grants bAllowSwim and walks one tile forward,
    /// switching to the swim state when the step ends. Without the item, only a message is shown.
    /// </summary>
    public void AskWaterToSwim(int x, int y)
    {
        int eventID = this.GetNodeEvent(x, y, 7);
        if (eventID == SWITCHMOVE_IN)
        {
            PlayerControl player = PlayerControl.Instance;
            if (!player.bSwim)
            {
                if (DataManager.I.currData.HasItem(3048))
                {
                    UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k111003"),
                        new Action(() =>
                        {
                            ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.SpecialDiving);
                            GameUIControl.Instance.PlayMutAnim(MutAnimType.Surf, new Action(() =>
                                {
                                    bAllowSwim = true;
                                    MoveCtrlNode moveNode = new MoveCtrlNode();
                                    moveNode.moveDatas.Add(new MoveCtrlData(player.roleDir, 1, 0.1f));
                                    GameUIControl.Instance.NotAllowControl();
                                    player.StartMove(moveNode, new System.Action(() =>
                                    {
                                        player.ChangePlayState(PlayState.swim);
                                        GameUIControl.Instance.AllowControl();
                                    }));
                                }));
                        }), new Action(() =>
                    {
                    }));
                }
                else
                {
                    UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k111013"),
                       new Action(() =>
                       {
                       }));
                }
            }
        }
    }
    /// <summary>
    /// 自身碰撞进入水面时触发
    /// </summary>
    /// <param name="eventID"></param>
    public bool WalkToSwim(int eventID)
    {
        // Returns true only when the item is missing and the message was shown. With the item, it
        // grants bAllowSwim and sets a one-time moveFinish that switches to the swim state and
        // clears itself, then returns false.
        if (eventID == SWITCHMOVE_IN)
        {
            PlayerControl player = PlayerControl.Instance;
            if (!player.bSwim)
            {
                if (DataManager.I.currData.HasItem(3048))
                {
                    bAllowSwim = true;
                    player.moveFinish = new System.Action(() =>
                    {
                        player.ChangePlayState(PlayState.swim);
                        player.moveFinish = null;
                    });
                }
                else
                {
                    UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k111013"),
                       new Action(() =>
                       {
                       }));
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// 战胜水神后主角送回离主角最近的出生点
    /// </summary>
    public void ForceToBornPoint(System.Action callback = null)
    {
        // The callbacks are declared in reverse order of use. The chain is: fade in, remove
        // current NPCs and objects, load the map if it differs, set the area and load NPCs, then
        // objects, then place the player and fade out. callback runs at the end, before the HP/PP
        // reset and input release. Without a born point, only input is restored.
        BornPoint bp = MonoSingleton<BornPointMgr>.Instance.GetNearest();

        GameUIControl.Instance.NotAllowControl();
        if (bp != null)
        {
            // Stays true for the whole chain; fadeOutEnd clears it.
            goingToBornPoint = true;
            AreaTransition at = AreaTransition.Instance;
            TransferManager tMgr = TransferManager.Instance;
            RoleManager rMgr = RoleManager.Instance;
            // The current areas are captured now, before SetArea changes them, so fadeInEnd
            // removes the NPCs of the area being left.
            MapAreaType curMap = tMgr.currMapArea;
            GameAreaType curArea = tMgr.currGameArea;

            MapAreaType toMap = bp.map;
            GameAreaType toArea = bp.area;
            PlayerControl player = PlayerControl.Instance;

            Action fadeOutEnd = new Action(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                    DataManager.I.currData.ResetAllHpAndPP();
                    GameUIControl.Instance.AllowControl();
                    if (Panel_Main.Instance != null)
                    {
                        Panel_MainExtends.TryFolding(Panel_Main.Instance, true);
                    }
                    at.ShowPanel(false);
                    if (Panel_Control.Instance != null)
                    {
                        Panel_Control.Instance.ResetRunBtn(false);
                    }
                    MapManager.goingToBornPoint = false;
                });

            Action setPlayerPos = new Action(() =>
                {
                    player.SetDirection(RoleDir.down);
                    player.ChangeMoveLayer(9);
                    player.SetRolePoint(bp.x, bp.y);
                    player.ChangePlayState(PlayState.idle);
                    if (player.henchman != null)
                    {
                        player.henchman.ApproachRole(player);
                    }
                    at.Play(TranTexType.Accsee, false, fadeOutEnd);
                });

            Action loadNPCEnd = new Action(() =>
                {
                    LoadAreaMutObj(toMap, toArea, setPlayerPos);
                });

            Action loadMapEnd = new Action(() =>
                {
                    tMgr.SetArea(toMap, toArea);
                    rMgr.LoadAreaNPC(toMap, toArea, loadNPCEnd);
                });

            Action fadeInEnd = new Action(() =>
                {
                    rMgr.DestroyAreaNPC(curMap, curArea);
                    DestroyAreaMutObj(curMap, curArea);
                    if (curMap == toMap)
                    {
                        loadMapEnd();
                    }
                    else
                    {
                        LoadResourceManager.Instance.LoadMapByAName(toMap, loadMapEnd);
                    }
                });

            at.ShowPanel(true);
            at.Play(TranTexType.Accsee, true, fadeInEnd);
        }
        else
        {
            Debug.LogWarning("[Error] find nearest born point failed...");
            GameUIControl.Instance.AllowControl();
        }
    }

    public void CheckAreaBattle(int fcType, FightSceneType st)
    {
        GameAreaType gat = TransferManager.Instance.currGameArea;
        DaldedorMgr pMgr = DaldedorMgr.Instance;
        // A battle starts with a chance of about odds, since Random.value lies in 0..1. For
        // example, odds of 0.25 starts one on roughly every fourth call, and odds of zero or less
        // never start one. The chosen id must also have AI settings, or nothing happens.
        float odds = pMgr.GetOddsInArea(gat);
        if (odds > 0 && UnityEngine.Random.value <= odds)
        {
            int pokeId = pMgr.GetDaldedorAIInArea(gat, fcType);
            if (pMgr.GetDaldedorAISettings(pokeId) != null)
            {
                BattleMgr battleMgr = MonoSingleton<BattleMgr>.Instance;
                battleMgr.AddPlayer(BattlePlayer.GenerateSelfPlayer());
                battleMgr.AddPlayer(BattlePlayer.GenerateAIPlayer(new List<int>() { pokeId }, false));
                battleMgr.StartBattle(BattleMode.FieldMonster, st);
            }
        }

    }


    public void LanSysOpen(int x, int y)
    {
        // After confirmation, a tip is shown and the game is saved. Only in the save callback is
        // the tip hidden and the LanSys scene loaded.
        int eventID = this.GetNodeEvent(x, y, 8);
        if (eventID == (int)MapManager.LANSYS)
        {

            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5015"), new Action(() =>
                {
                    GameUIControl guc = GameUIControl.Instance;
                    guc.ShowTips(true, Localization.Get("k5032"));
                    Action func = new Action(() => {
                        guc.ShowTips(false, string.Empty);

                        LoadSceneManager.Instance.LoadSceneByName("LanSys");
                    });
                    DataManager.I.TrySaveGameData(func);
                }));
        }
    }

    //GameCenter
    public void GameCenterPlay(int x, int y)
    {
        int eventID = GetNodeEvent(x, y, 8);

        if (eventID == MapManager.GAME_CENTER_SlotMachin)
        {
            //老虎机
            OpenGame(GameUIType.Panel_SlotMachine);
        }
        else if (eventID == MapManager.GAME_CENTER_FiveColorBead)
        {
            //五彩珠
            OpenGame(GameUIType.Panel_FiveColorBead);
        }
        else if (eventID == MapManager.GAME_CENTER_DigTheChest)
        {
            //挖宝藏
            OpenGame(GameUIType.Panel_DigTheChest);
        }
    }
    /// <summary>
    /// 打开游戏
    /// </summary>
    /// <param name="type"></param>
    private void OpenGame(GameUIType type)
    {
        // Once the game panel loads, the money panel is shown alongside it.
        GameUIControl.Instance.LoadUINP(type, new Action<GameObject>((gu) =>
        {
            UISingleton<Panel_Money>.Instance.Show(true);
        }));
    }

    /// <summary>
    /// 打开便利店
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void OpenPokeStore(int x, int y)
    {
        int eventID = GetNodeEvent(x, y, 8);
        if (eventID == MapManager.POKE_STORE)
        {
            // The store opens only when UIDialogMenu.openFunctionUI has been assigned; otherwise
            // the tile does nothing.
            if (UIDialogMenu.openFunctionUI != null)
                UIDialogMenu.openFunctionUI(FunctionUIs.PokeStore);

        }
    }

    #region 天神挑战
    public void CelestialMonsterChallange(int x,int y)
    {
        // Each layer-8 code opens the challenge panel under the name passed below. Three codes
        // first require a flag in the game data and show a message otherwise. Tree and Machine
        // open without a check, and Thunder needs CanChallange, falling back to a dialog.
        int eventID = GetNodeEvent(x, y, 8);
        GameData gameData = DataManager.I.currData;
        if (eventID == (int)MapManager.CELESTIAL_MONSTERS_XFire)
        {
            if (gameData.isChallangeWindCelestialMonster)
                LoadCelestialMonsterChallangeUI("Fire");
            else
            {
                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k6076"));
                return;
            }
        } else if (eventID == (int)MapManager.CELESTIAL_MONSTERS_Wood)
        {
            if (gameData.isChallangeWoodCelestialMonster)
                LoadCelestialMonsterChallangeUI("Water");
            else
            {
                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k6077"));
                return;
            }
        } else if (eventID == (int)MapManager.CELESTIAL_MONSTERS_Tree)
        {
            LoadCelestialMonsterChallangeUI("Wood");
        } else if (eventID == (int)MapManager.CELESTIAL_MONSTERS_Water)
        {
            if (gameData.isChallangeWaterCelestialMonster)
                LoadCelestialMonsterChallangeUI("Wind");
            else
            {
                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k6078"));
                return;
            }
        }else if(eventID == (int)MapManager.CELESTIAL_MONSTERS_Machine)
        {
            LoadCelestialMonsterChallangeUI("Machine");
        }else if(eventID == (int)MapManager.CELESTIAL_MONSTERS_Thunder)
        {
            if (CanChallange())
                LoadCelestialMonsterChallangeUI("Thunder");
            else
                MonoSingleton<UIDialogMenu>.Instance.Open(40345);
        }
    }

    private bool CanChallange()
    {
        // Counts how many of the listed ids appear among the owned entries' hashId. The inner
        // break counts each listed id once even if it is owned twice, so the result is true only
        // when all five are owned. Example: owning four of them gives countSum 4 and false.
        int countSum = 0;
        List<DaldedorData> daldedorDatas = DataManager.I.currData.GetDaldedors();
        List<int> pokeIDs = new List<int>() { 10070, 10071, 10072, 10073, 10089 };
        for (int i = 0, icount = pokeIDs.Count; i < icount; i++)
        {
            for (int j = 0, jcount = daldedorDatas.Count; j < jcount; j++)
            {
                if (pokeIDs[i] == daldedorDatas[j].hashId)
                {
                    countSum++;
                    break;
                }
            }
        }
        return countSum == pokeIDs.Count ? true : false;
    }
    private void LoadCelestialMonsterChallangeUI(string name)
    {
        // The name string is passed to InitChallangePanel once the panel has loaded.
        GameUIControl.Instance.LoadUINP(GameUIType.Panel_CelestialMonstersChallange, (GameObject go) =>
        {
            go.GetComponent<Panel_CelestialMonstersChallange>().InitChallangePanel(name);
        });
    }
    #endregion

    /// <summary>
    /// 混沌之源的挑战
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void OpenDaldedorChoasBattle(int x, int y)
    {
        // Reads layer 8 and opens the start panel only for DALDEDORCHOASBATTLE_FIGHT; any other
        // code does nothing.
        int eventID = GetNodeEvent(x, y, 8);
        if (eventID == (int)MapManager.DALDEDORCHOASBATTLE_FIGHT)
        {
            GameUIControl.Instance.LoadUINP(GameUIType.Panel_DaldedorChoasBattleStart, (GameObject go) =>
            {
                go.GetComponent<Panel_DaldedorChoasBattleStart>().Show(true);
            });
        }
    }

}
