using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The player on the map. Places itself from the loaded game data when the Play scene comes up
/// (map, area, tile, facing, layer, state, follower, area restriction), then steps one tile per
/// D-pad press (Panel_Control) and runs MapManager's checks before and after each step.
/// </summary>
public class PlayerControl : RoleBase
{
    public static PlayerControl Instance { get; private set; }

    /// <summary>Input is ignored while true (GameUIControl.NotAllowControl).</summary>
    public bool bAutomation;
    public bool bFishing;
    /// <summary>Called once when the fishing_finish state ends.</summary>
    public Action fishingfinish;
    public bool bPushing;
    public bool bRun;
    public bool bSwim;
    /// <summary>A transfer is running; input is ignored.</summary>
    public bool bTransfer;
    public NPCBase henchman;

    /// <summary>True once the map, area, objects and NPCs of the save are loaded.</summary>
    bool bReady;

    private bool bInputStep;

    protected override void Awake()
    {
        Instance = this;
        base.Awake();
    }

    new void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
        base.OnDestroy();
    }

    protected override void Register()
    {
    }

    protected override void Start()
    {
        StartCoroutine(SetupFromData());
    }

    /// <summary>Loads the saved map and area and puts the player where the save says.</summary>
    private IEnumerator SetupFromData()
    {
        // one frame, so the managers' Start (data tables) has run
        yield return null;
        GameData data = DataManager.I.currData;
        mapMar = MapManager.Instance;
        mapMar.areaRestrict = data.areaRestrict != null ? data.areaRestrict : new AreaRestrict();
        GameUIControl uiControl = GameUIControl.Instance;
        if (uiControl != null)
            uiControl.NotAllowControl();

        bool loading = true;
        LoadResourceManager.Instance.LoadMapByAName(data.mapType, () => { loading = false; });
        while (loading)
            yield return null;

        inLayer = data.inLayer > 0 ? data.inLayer : 9;
        bSwim = data.isInWater;
        bRun = data.isInRun;
        SetRolePoint(data.x, data.y);
        SetDirection(data.direction == RoleDir.nullDir || data.direction == RoleDir.None ? RoleDir.down : data.direction);
        PlayState ps = data.playState;
        if (bSwim)
            ps = PlayState.swim;
        else if (ps == PlayState.fishing || ps == PlayState.fishing_finish || ps == PlayState.walk)
            ps = PlayState.idle;
        ChangePlayState(ps);

        TransferManager.Instance.SetArea(data.mapType, data.areaType);

        // NPCs and objects live on across scene loads: those of an earlier Play go first
        RoleManager roleMar = RoleManager.Instance;
        roleMar.DestroyCurrAreaNPC();
        roleMar.DestroyAreaNPC(data.mapType, data.areaType);
        mapMar.DestroyAreaMutObj();
        mapMar.DestroyAreaMutObj(data.mapType, data.areaType);

        mapMar.mutLoadSave = true;
        loading = true;
        mapMar.LoadAreaMutObj(data.mapType, data.areaType, () => { loading = false; });
        while (loading)
            yield return null;

        loading = true;
        roleMar.LoadAreaNPC(data.mapType, data.areaType, () => { loading = false; });
        while (loading)
            yield return null;
        if (data.npcAreaPoints != null)
            roleMar.SetAreaNPCPoints();

        HenchmanLoadData hd = data.henchmanData;
        if (hd != null && !string.IsNullOrEmpty(hd.key))
        {
            loading = true;
            roleMar.GetNpcInArea(hd.key, hd.mapArea, hd.gameArea, (npc) =>
            {
                henchman = npc;
                if (npc != null)
                {
                    npc.gameObject.SetActive(true);
                    npc.InitRoleBase(hd.x, hd.y, hd.dir, 0, RoleFunType.Normal);
                }
                loading = false;
            });
            while (loading)
                yield return null;
        }

        TransferManager.Instance.CheckPlayerPermission();
        mapMar.CheckMapAnimShow(tX, tY);
        if (uiControl != null)
            uiControl.AllowControl();
        bReady = true;
        // a save made on a tower floor brings the floor back
        MonoSingleton<TimeSpaceMgr>.Instance.TryTriggerLoadEvent();
    }

    #region input
    /// <summary>Whether a D-pad step may start now.</summary>
    public bool CanControl()
    {
        return bReady && !bAutomation && !bTransfer && !bMove && !bFishing && !bPushing && !bMoveToPoint
            && (BattleMgr.Instance == null || !BattleMgr.Instance.battling);
    }

    /// <summary>
    /// One D-pad press: face dir and try one step. Leaving-transfers of the current tile, pushable
    /// objects, roles, water, bridges, ledges, passability and checkpoints can stop it.
    /// </summary>
    public bool MoveStep(RoleDir dir)
    {
        if (!CanControl())
            return false;
        SetDirection(dir);

        int here = mapMar.GetNodeEvent(tX, tY, 9);
        if (mapMar.CheckNodeTransfer(here, true))
            return false;
        if (mapMar.CheckNodeTransferX(here, true))
            return false;
        if (!mapMar.MoveAbleInBridge(here))
            return false;

        int offX = 0, offY = 0;
        GetOffset(dir, ref offX, ref offY);
        int x = tX + offX, y = tY + offY;

        if (mapMar.CheckMutObjCollision(x, y, true))
            return false;
        if (IsBlockedByRole(x, y))
            return false;

        int water = mapMar.GetNodeEvent(x, y, 7);
        if (mapMar.WalkToSwim(water))
            return false;
        if (mapMar.SwitchMoveCheck(water) == 0)
            return false;

        int next = mapMar.GetNodeEvent(x, y, 9);
        int jump = mapMar.CheckJumpInPoint(dir, next, ref offX, ref offY);
        if (jump == 0)
            return false;
        if (jump == 2)
        {
            if (!bSwim && !mapMar.CheckNodePass(x, y))
                return false;
            if (!mapMar.MoveAbleInBridge(next))
                return false;
        }
        if (!mapMar.PassCheck(next))
            return false;

        bInputStep = true;
        if (jump == 1)
            RoleJump(offX, offY);
        else
            MoveRole(offX, offY);
        return true;
    }

    /// <summary>
    /// The A button: the object, NPC, water or map function on the tile ahead (a counter tile
    /// passes the ask on to the tile behind it).
    /// </summary>
    public void Interact()
    {
        if (!CanControl())
            return;
        int x, y;
        GetForwardPoint(out x, out y);
        if (mapMar.AskMutualObject(x, y))
            return;
        int ax = x, ay = y;
        mapMar.CheckOffset(ref ax, ref ay);
        RoleBase role = RoleManager.Instance.GetRoleInPoint(ax, ay);
        NPCBase npc = role as NPCBase;
        if (npc != null && npc.fixedData != null)
        {
            TalkTo(npc);
            return;
        }
        TransferManager tm = TransferManager.Instance;
        if (MonoSingleton<TileMapTipsMgr>.Instance != null
            && MonoSingleton<TileMapTipsMgr>.Instance.CheckTips(x, y, tm.currGameArea, tm.currMapArea))
            return;
        if (mapMar.TryTriggerTimeSpaceGateEvent(x, y))
            return;
        if (mapMar.TryOpenTSUIMenu(x, y))
            return;
        mapMar.OpenZhiliaoyiqi(x, y);
        mapMar.OpenPokeStore(x, y);
        mapMar.GameCenterPlay(x, y);
        mapMar.LanSysOpen(x, y);
        mapMar.CelestialMonsterChallange(x, y);
        mapMar.OpenDaldedorChoasBattle(x, y);
        mapMar.AskWaterToSwim(x, y);
    }

    private void TalkTo(NPCBase npc)
    {
        GameUIControl ui = GameUIControl.Instance;
        npc.IsStopMove = true;
        npc.TowardToRole(this);
        TowardToRole(npc);
        ui.NotAllowControl();
        MonoSingleton<UIDialogMenu>.Instance.Open(npc, (b) =>
        {
            if (npc != null)
                npc.IsStopMove = false;
            ui.AllowControl();
        });
    }

    /// <summary>The B button: run on or off.</summary>
    public void SetRun(bool run)
    {
        bRun = run;
        if (run && (playState == PlayState.bicycle || playState == PlayState.bicycle_idle))
            ChangePlayState(PlayState.idle);
        PlayAnimation();
    }

    /// <summary>The Y button: on or off the bicycle, where the area allows it.</summary>
    public void SetBicycle(bool ride)
    {
        if (ride)
        {
            if (bSwim || !TransferManager.Instance.IsAllowBicycle())
                return;
            bRun = false;
            ChangePlayState(PlayState.bicycle_idle);
        }
        else
        {
            CancelBicycle();
        }
    }

    public void CancelBicycle()
    {
        if (playState == PlayState.bicycle || playState == PlayState.bicycle_idle)
            ChangePlayState(PlayState.idle);
    }
    #endregion

    #region state
    public void ChangePlayState(PlayState state)
    {
        playState = state;
        if (state == PlayState.swim)
            bSwim = true;
        tk2dSpriteAnimator anim = PlayAnimation();
        if (state == PlayState.fishing_finish)
        {
            if (anim != null)
            {
                anim.AnimationCompleted = (a, c) =>
                {
                    a.AnimationCompleted = null;
                    CallFishingFinish();
                };
            }
            else
            {
                LogicHelper.WaitFor(CallFishingFinish);
            }
        }
    }

    private void CallFishingFinish()
    {
        Action fl = fishingfinish;
        fishingfinish = null;
        if (fl != null)
            fl();
    }

    public void ChangeMoveLayer(int layer)
    {
        inLayer = layer;
    }

    protected override float GetStepTime()
    {
        if (playState == PlayState.bicycle || playState == PlayState.bicycle_idle)
            return PlayTweenTime.bicycle;
        if (bRun && !bSwim)
            return PlayTweenTime.run;
        return PlayTweenTime.walk;
    }

    protected override string GetAnimObjName()
    {
        if (bRun && bMove && !bSwim && playState == PlayState.idle)
            return "run";
        return base.GetAnimObjName();
    }

    /// <summary>Scripted steps (StartMove) go where told, only switching the swim state on a shore.</summary>
    protected override bool MoveRoleUseDR(RoleDir dir)
    {
        int offX = 0, offY = 0;
        GetOffset(dir, ref offX, ref offY);
        if (IsBlockedByRole(tX + offX, tY + offY))
        {
            SetDirection(dir);
            return false;
        }
        if (mapMar != null)
            mapMar.SwitchMoveCheck(mapMar.GetNodeEvent(tX + offX, tY + offY, 7));
        SetDirection(dir);
        bInputStep = false;
        MoveRole(offX, offY);
        return true;
    }

    /// <summary>After a D-pad step: ramps, triggers, door plates, gates, arrival transfers, task events, encounters.</summary>
    protected override void OnFinishMove()
    {
        bool input = bInputStep;
        bInputStep = false;
        if (mapMar != null)
            mapMar.CheckMapAnimShow(tX, tY);
        if (henchman != null && henchman.gameObject.activeInHierarchy)
            henchman.FollowRole(this);
        if (input && mapMar != null)
        {
            int stepEvent = mapMar.GetNodeEvent(tX, tY, 9);
            mapMar.SetUpBridgeTilesLayer(stepEvent);
            mapMar.AbolishTriggerObj();
            mapMar.CheckMutObjTrigger(tX, tY);
            mapMar.DoorplateInForWard(stepEvent);
            if (mapMar.grassEffectPre != null)
            {
                mapMar.PlayFCEffect(currFightIdE, this);
                RoleManager.Instance.CheckRolesEvent();
            }
            base.OnFinishMove();
            if (mapMar.CheckNodeTransfer(stepEvent, false))
                return;
            if (mapMar.CheckNodeTransferX(stepEvent, false))
                return;
            if (MonoSingleton<TimeSpaceMgr>.Instance.TryTriggerMoveEvent(stepEvent, tX, tY, roleDir))
                return;
            mapMar.CheckTaskEventData(mapMar.GetNodeEvent(tX, tY, 10));
            mapMar.OpenLevel(stepEvent);
            int fcType = 0;
            if (!bAutomation && mapMar.CheckFight(currFightIdE, ref fcType))
                mapMar.CheckAreaBattle(fcType, FightSceneType.Default);
            return;
        }
        base.OnFinishMove();
    }
    #endregion
}
