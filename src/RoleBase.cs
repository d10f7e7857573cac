using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A role that walks tile by tile on the map (base of NPCBase and PlayerControl). The tile is tX, tY;
/// a step moves the transform from one tile to the next over a few frames (Update), so stopping the
/// path coroutines never leaves a role between tiles. Up is +y, right is +x.
/// </summary>
public class RoleBase : MonoBehaviour
{
    public int tX;
    public int tY;
    public RoleDir roleDir = RoleDir.down;
    /// <summary>Move layer: 9 on the ground, 11 on a bridge.</summary>
    public int inLayer = 9;
    public PlayState playState = PlayState.idle;
    /// <summary>Animator root with the children idle, walk, run, bicycle_idle, bicycle, fishing, fishing_finish, swim.</summary>
    public Transform allAnimation;
    /// <summary>Called at the end of every step while set.</summary>
    public Action moveFinish;
    /// <summary>The route being walked.</summary>
    public MoveCtrlNode currMNode;

    public bool bMove { get; protected set; }

    protected MapManager mapMar;
    protected bool bStopMove;
    protected bool bMoveToPoint;
    /// <summary>Move event (layer 9) of the tile ahead, set by GetStartID.</summary>
    protected int nextEventIdS;
    /// <summary>Terrain event (layer 11) of the tile reached by the last step.</summary>
    protected int currFightIdE;

    private int fromX, fromY;
    private Vector3 moveFrom, moveTo;
    private float moveTime, moveT;
    private bool bRegistered;
    private RoleReflection reflection;

    protected MapManager MapMar
    {
        get
        {
            if (mapMar == null)
                mapMar = MapManager.Instance;
            return mapMar;
        }
    }

    protected virtual void Awake()
    {
        mapMar = MapManager.Instance;
    }

    protected virtual void Start()
    {
        Register();
    }

    protected virtual void Update()
    {
        if (!bMove)
            return;
        moveT += Time.deltaTime;
        float t = moveTime > 0 ? Mathf.Clamp01(moveT / moveTime) : 1f;
        transform.position = Vector3.Lerp(moveFrom, moveTo, t);
        if (t >= 1f)
        {
            bMove = false;
            PlayAnimation();
            if (reflection != null)
                reflection.SetPos();
            OnFinishMove();
        }
    }

    protected void OnDestroy()
    {
        if (bRegistered && RoleManager.Instance != null)
            RoleManager.Instance.RemoveRole(this);
        bRegistered = false;
        moveFinish = null;
        RemoveRoleReflection();
    }

    /// <summary>NPCs join RoleManager's collision list (the player is checked on its own).</summary>
    protected virtual void Register()
    {
        if (!bRegistered && RoleManager.Instance != null)
        {
            RoleManager.Instance.AddRole(this);
            bRegistered = true;
        }
    }

    #region position and direction
    public static RoleDir DirectionReverse(RoleDir dir)
    {
        switch (dir)
        {
            case RoleDir.up: return RoleDir.down;
            case RoleDir.down: return RoleDir.up;
            case RoleDir.left: return RoleDir.right;
            case RoleDir.right: return RoleDir.left;
        }
        return dir;
    }

    protected void GetOffset(RoleDir dir, ref int x, ref int y)
    {
        switch (dir)
        {
            case RoleDir.up: y += 1; break;
            case RoleDir.down: y -= 1; break;
            case RoleDir.left: x -= 1; break;
            case RoleDir.right: x += 1; break;
        }
    }

    public void GetForwardPoint(out int x, out int y)
    {
        x = tX;
        y = tY;
        GetOffset(roleDir, ref x, ref y);
    }

    public void GetBackPoint(out int x, out int y)
    {
        x = tX;
        y = tY;
        GetOffset(DirectionReverse(roleDir), ref x, ref y);
    }

    protected Vector3 GetTileWorldPos(int x, int y)
    {
        MapManager mm = MapMar;
        if (mm == null || mm.currMap == null || mm.currMap.eventMap == null)
            return transform.position;
        return mm.currMap.eventMap.GetTilePosition(x, y, inLayer);
    }

    public void SetRolePoint(int x, int y)
    {
        bMove = false;
        tX = x;
        tY = y;
        fromX = x;
        fromY = y;
        transform.position = GetTileWorldPos(x, y);
        if (reflection != null)
            reflection.SetPos();
    }

    public void SetDirection(RoleDir dir)
    {
        if (dir == RoleDir.nullDir || dir == RoleDir.None)
            return;
        roleDir = dir;
        PlayAnimation();
        if (reflection != null)
            reflection.SetDirection(dir);
    }

    /// <summary>Turns to face the other role and returns the new direction.</summary>
    public RoleDir TowardToRole(RoleBase other)
    {
        if (other == null)
            return roleDir;
        int dx = other.tX - tX;
        int dy = other.tY - tY;
        RoleDir dir = roleDir;
        if (dx == 0 && dy == 0)
            return dir;
        if (Mathf.Abs(dx) >= Mathf.Abs(dy))
            dir = dx > 0 ? RoleDir.right : RoleDir.left;
        else
            dir = dy > 0 ? RoleDir.up : RoleDir.down;
        SetDirection(dir);
        return dir;
    }

    public bool IsInPoint(int x, int y)
    {
        return tX == x && tY == y;
    }

    /// <summary>True when this role (active, not the mover) stands on or is leaving the tile.</summary>
    public bool CheckCollision(RoleBase mover, int x, int y)
    {
        if (mover == this)
            return false;
        return CheckCollision(x, y);
    }

    public bool CheckCollision(int x, int y)
    {
        if (!gameObject.activeInHierarchy)
            return false;
        if (tX == x && tY == y)
            return true;
        return bMove && fromX == x && fromY == y;
    }

    public float GetRoleHeight()
    {
        if (playState == PlayState.bicycle || playState == PlayState.bicycle_idle)
            return RoleHeight.bicycle;
        return RoleHeight.normal;
    }

    public Vector3 GetHeadPos()
    {
        Vector3 p = transform.position;
        p.y += GetRoleHeight();
        return p;
    }
    #endregion

    #region NPC set-up (RoleManager)
    public void InitRoleBase(int tX, int tY, RoleDir dir, int defAction, RoleFunType fun)
    {
        mapMar = MapManager.Instance;
        SetRolePoint(tX, tY);
        SetDirection(dir == RoleDir.nullDir || dir == RoleDir.None ? RoleDir.down : dir);
        // a hidden NPC joins the collision list on its first Start, so one destroyed unseen never stays in it
        if (gameObject.activeInHierarchy)
            Register();
    }

    /// <summary>The sight distance of a trainer goes to its FightSearch; it keeps its facing.</summary>
    public void SetFaceDirByHorizon(int horizon)
    {
        FightSearch fs = GetComponent<FightSearch>();
        if (fs != null && horizon > 0)
            fs.horizon = horizon;
    }

    /// <summary>
    /// Binds the NPC to its data and its saved state: saved position, shown or hidden
    /// (LoadAndActive shows it; task NPCs only in the area their state names), a blocker's
    /// direction and distance, and the task sign.
    /// </summary>
    public void SetRoleLoadData(NPCCData data)
    {
        NPCBase npc = this as NPCBase;
        GameData gd = DataManager.I.currData;
        bool task = data.roleFunType == RoleFunType.Task;
        NPCLoadData ld = task ? gd.GetTaskNPCLoadData(data.nameKey) : gd.GetNPCLoadData(data.nameKey, data.gameArea);
        if (npc != null)
        {
            npc.fixedData = data;
            npc.loadData = ld;
        }
        bool active = ld == null ? !task : ld.loadState == LoadState.LoadAndActive;
        if (task && ld != null && ld.areaType != data.gameArea)
            active = false;
        if (ld != null && ld.usePositionSettings)
        {
            SetRolePoint(ld.x, ld.y);
            SetDirection(ld.dir);
        }
        if (data.roleFunType == RoleFunType.Blockade)
        {
            BlockTheWay btw = GetComponent<BlockTheWay>();
            if (btw != null)
            {
                btw.blockadeDir = data.blockadeDir;
                btw.horizon = data.horizon;
            }
        }
        gameObject.SetActive(active);
        if (active && npc != null && ld != null && task && ld.taskSignType != TaskSignType.None
            && MapMar != null && MapMar.taskSign != null)
        {
            npc.AddTaskSign(ld.taskSignType);
        }
    }
    #endregion

    #region moving
    public virtual void StartMove(MoveCtrlNode node, Action finishPath = null)
    {
        StopAllCoroutines();
        bMoveToPoint = false;
        currMNode = node;
        if (node == null)
        {
            if (finishPath != null)
                finishPath();
            return;
        }
        node.Reset();
        StartCoroutine(HandleMove(finishPath));
    }

    public void StopMove()
    {
        StopAllCoroutines();
        bMoveToPoint = false;
    }

    /// <summary>Walks the route of currMNode step by step, then calls finishPath.</summary>
    protected IEnumerator HandleMove(Action finishPath)
    {
        while (currMNode != null)
        {
            MoveCtrlData data = currMNode.Next();
            if (data == null)
                break;
            bMoveToPoint = true;
            yield return HandleMoveToPoint(data.roleDir, data.step, data.standTime);
        }
        while (bMove)
            yield return null;
        if (finishPath != null)
            finishPath();
    }

    /// <summary>Faces dir and walks step tiles (a negative step walks back), waiting while blocked.</summary>
    protected virtual IEnumerator HandleMoveToPoint(RoleDir dir, int step, float sdTime)
    {
        if (step < 0)
        {
            step = -step;
            dir = DirectionReverse(dir);
        }
        if (step == 0)
        {
            SetDirection(dir);
            yield return new WaitForSeconds(sdTime);
            bMoveToPoint = false;
            yield break;
        }
        int count = 0;
        while (count < step)
        {
            if (!bMove && !bStopMove)
            {
                if (MoveRoleUseDR(dir))
                    count++;
            }
            yield return null;
        }
        while (bMove)
            yield return null;
        bMoveToPoint = false;
    }

    /// <summary>Turns to dir and starts one step (or a jump over a ledge); false when a role or object is in the way.</summary>
    protected virtual bool MoveRoleUseDR(RoleDir dir)
    {
        SetDirection(dir);
        int offX = 0, offY = 0;
        GetOffset(dir, ref offX, ref offY);
        int x = tX + offX, y = tY + offY;
        if (IsBlockedByRole(x, y))
            return false;
        if (MapMar != null && MapMar.CheckMutObjCollision(x, y, false))
            return false;
        GetStartID(offX, offY);
        if (MapMar != null && MapMar.CheckJumpInPoint(dir, nextEventIdS, ref offX, ref offY) == 1)
            RoleJump(offX, offY);
        else
            MoveRole(offX, offY);
        return true;
    }

    protected bool IsBlockedByRole(int x, int y)
    {
        if (RoleManager.Instance != null && RoleManager.Instance.CheckRoleCollision(this, x, y))
            return true;
        PlayerControl pc = PlayerControl.Instance;
        return pc != null && pc != this && pc.CheckCollision(x, y);
    }

    protected void GetStartID(int offX, int offY)
    {
        nextEventIdS = MapMar != null ? MapMar.GetNodeEvent(tX + offX, tY + offY, 9) : 0;
    }

    protected void MoveRole(int offX, int offY)
    {
        BeginStep(offX, offY, GetStepTime());
    }

    protected void RoleJump(int offX, int offY)
    {
        BeginStep(offX, offY, PlayTweenTime.Jump * 2);
    }

    private void BeginStep(int offX, int offY, float time)
    {
        fromX = tX;
        fromY = tY;
        moveFrom = transform.position;
        tX += offX;
        tY += offY;
        moveTo = GetTileWorldPos(tX, tY);
        currFightIdE = MapMar != null ? MapMar.GetNodeEvent(tX, tY, 11) : 0;
        moveTime = time;
        moveT = 0;
        bMove = true;
        PlayAnimation();
    }

    protected virtual float GetStepTime()
    {
        return PlayTweenTime.walk;
    }

    protected virtual void OnFinishMove()
    {
        fromX = tX;
        fromY = tY;
        if (moveFinish != null)
            moveFinish();
    }
    #endregion

    #region animation
    public void AddRoleReflection()
    {
        if (reflection != null || allAnimation == null)
            return;
        GameObject go = new GameObject(name + "_Reflection");
        reflection = go.AddComponent<RoleReflection>();
        reflection.Init(this);
    }

    public void RemoveRoleReflection()
    {
        if (reflection != null)
        {
            Destroy(reflection.gameObject);
            reflection = null;
        }
    }

    /// <summary>The animator child shown for the current state (walk/run/bicycle while stepping).</summary>
    protected virtual string GetAnimObjName()
    {
        switch (playState)
        {
            case PlayState.bicycle:
            case PlayState.bicycle_idle:
                return bMove ? "bicycle" : "bicycle_idle";
            case PlayState.swim:
            case PlayState.swim_idle:
                return "swim";
            case PlayState.fishing:
                return "fishing";
            case PlayState.fishing_finish:
                return "fishing_finish";
            case PlayState.run:
                return bMove ? "run" : "idle";
        }
        return bMove ? "walk" : "idle";
    }

    protected tk2dSpriteAnimator PlayAnimation()
    {
        if (allAnimation == null)
            return null;
        string objName = GetAnimObjName();
        tk2dSpriteAnimator shown = null;
        for (int i = 0; i < allAnimation.childCount; i++)
        {
            Transform child = allAnimation.GetChild(i);
            bool on = child.name == objName;
            child.gameObject.SetActive(on);
            if (on)
                shown = child.GetComponent<tk2dSpriteAnimator>();
        }
        allAnimation.localRotation = roleDir == RoleDir.left ? Quaternion.Euler(0, 180, 0) : Quaternion.identity;
        if (shown != null)
        {
            string suffix = roleDir == RoleDir.up ? "_forward" : roleDir == RoleDir.down ? "_back" : "_right";
            string clip = objName;
            if (objName == "swim" && !bMove)
                clip = "swim_idle";
            shown.Play(clip + suffix);
        }
        return shown;
    }
    #endregion
}
