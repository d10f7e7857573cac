/*
 * Defines task-marker kinds and the map NPC built on RoleBase, which holds the NPC's keys and
 * data. It places or removes a task marker above its tile and walks MoveCtrlNode paths.
 * HandleMoveToPoint counts steps in mpCount so StartMoveSL can resume a segment partway. While
 * bStopMove is set, the NPC turns once to face the player, and bTowardPlayer keeps that to a
 * single turn.
 */
using UnityEngine;
using System.Collections;

public enum TaskSignType
{
	Interact,
	Accept,
	Finish,
	None,
	none = None,
	AcceptM,
	AcceptS,
	ContinueM,
	ContinueS,
	FinishM,
	FinishS
}

public class NPCBase : RoleBase 
{
    /// <summary>
    /// True once the NPC has turned toward the player during the current stop; IsStopMove resets
    /// it.
    /// </summary>
    bool bTowardPlayer;

    public string nameKey
    {
        get;
        set;
    }

	public MoveCtrlNode defMoveNode
	{
		get;
		set;
	}

    public int mpCount
    {
        get;
        private set;
    }

    public NPCCData fixedData
    { 
        get; 
        set; 
    }

    public NPCLoadData loadData
    {
        get;
        set;
    }

	public Transform taskSign
	{
		get;
		set;
	}

    void OnDestroy()
    {
        fixedData = null;
        loadData = null;
        base.OnDestroy();
    }

	public void AddTaskSign(TaskSignType type)
	{
		Transform ts = mapMar.GetTaskSign(type);
		SetTaskSign(ts, type);
	}

	public void SetTaskSign(Transform ts, TaskSignType type)
	{
		if(ts != null)
		{
			taskSign = ts;
			// Fetches the task save record by nameKey when none was assigned yet.
			if (loadData == null)
			{
				loadData = DataManager.I.currData.GetTaskNPCLoadData(nameKey);
			}
			loadData.taskSignType = type;
			taskSign.position = tk2dTileMapExtend.GetTilePosition(mapMar.currMap.eventMap, tX, tY, 11);
			// Raises the marker by the role's height so it sits above the NPC, then parents it so
			// it follows the NPC.
			taskSign.position = new Vector3(taskSign.position.x,
				taskSign.position.y + GetRoleHeight(),
				taskSign.position.z);
			taskSign.parent = transform;
		}
	}

	public void RemoveTaskSign()
	{
		if (loadData == null)
		{
			loadData = DataManager.I.currData.GetTaskNPCLoadData(nameKey);
		}
		loadData.taskSignType = TaskSignType.None;
		if (taskSign != null)
		{
			GameObject.Destroy(taskSign.gameObject);
		}
	}

	public bool IsStopMove
	{
		set
		{ 
			bStopMove = value;
			// Stopping clears the flag so the stopped NPC turns to the player once; resuming sets
			// it so no turn happens.
			bTowardPlayer = !value;
		}
	}

    public void FollowRole(RoleBase role)
    {
        RoleDir dir = TowardToRole(role);
        int offsetX = 0;
        int offsetY = 0;
        GetOffset(dir, ref offsetX, ref offsetY);
        GetStartID(offsetX, offsetY);
        // On a result of 1 the NPC jumps using the offsets CheckJumpInPoint passed back by ref;
        // any other value makes a plain move.
        int checkValue = mapMar.CheckJumpInPoint(roleDir, nextEventIdS, ref offsetX, ref offsetY);

        if (checkValue == 1)
        {
            RoleJump(offsetX, offsetY);
        }
        else
        {
            MoveRole(offsetX, offsetY);
        }
    }

    public void ApproachRole(RoleBase role)
    {
        // Tries tX-1, tX+1, tY-1, tY+1 in that order and falls back to the role's own tile when
        // none passes.
        if (mapMar.CheckNodePass(role.tX - 1, role.tY))
        {
            SetRolePoint(role.tX - 1, role.tY);
        }
        else if (mapMar.CheckNodePass(role.tX + 1, role.tY))
        {
            SetRolePoint(role.tX + 1, role.tY);
        }
        else if (mapMar.CheckNodePass(role.tX, role.tY - 1))
        {
            SetRolePoint(role.tX, role.tY - 1);
        }
        else if (mapMar.CheckNodePass(role.tX, role.tY + 1))
        {
            SetRolePoint(role.tX, role.tY + 1);
        }
        else
        {
            SetRolePoint(role.tX, role.tY);
        }
    }

	public void StartMove()
	{
		if (defMoveNode != null)
		{
			StartMove(defMoveNode, null);
		}
	}

    public override void StartMove(MoveCtrlNode node, System.Action finishPath = null)
    {
        mpCount = 0;
        base.StartMove(node, finishPath);
    }

    public void StartMoveSL(MoveCtrlNode node, int count)
    {
        if (node == null)
        {
            return;
        }
        StopAllCoroutines();
        currMNode = node;
        // Seeds the step counter; e.g. a 5-step segment resumed with count 2 makes 3 more moves.
        mpCount = count;
        // Moves the index one place against the play direction (+1 when bReverse, -1 otherwise)
        // before HandleMove restarts.
        currMNode.index += currMNode.bReverse? 1 : -1;
        StartCoroutine(HandleMove(null));
    }

	protected override void OnFinishMove()
	{
		mapMar.PlayFCEffect(currFightIdE, this);
		base.OnFinishMove();
	}

    protected override System.Collections.IEnumerator HandleMoveToPoint(RoleDir dir, int step, float sdTime)
    {
        if (dir == RoleDir.None)
        {
            dir = RoleDir.up;
        }
        if (step < 0)
        {
            // A negative count walks that many steps the other way, e.g. -1 becomes one step in
            // the reversed direction.
            step = Mathf.Abs(step);
            dir = DirectionReverse(dir);
        }
        if (step == 0)
        {
            while (bStopMove)
            {
                if (!bTowardPlayer)
                {
                    TowardPlayer();
                }
                yield return null;
            }
            if (roleDir != dir)
            {
                SetDirection(dir);
            }
            yield return new WaitForSeconds(sdTime);
            bMoveToPoint = false;
        }else
        {
            while (true)
            {
                if (bStopMove)
                {
                    if (!bMove && !bTowardPlayer)
                    {
                        TowardPlayer();
                    }
                }else if (!bMove)
                {
                    // Counts before moving: a fresh 5-step segment moves at mpCount 1 through 5
                    // and ends when it reaches 6.
                    ++mpCount;
                    if (mpCount > step)
                    {
                        bMoveToPoint = false;
                        break;
                    }
                    if (!MoveRoleUseDR(dir))
                    {
                        // A failed move gives the step back, so the NPC retries the same step next
                        // frame instead of skipping it.
                        --mpCount;
                    }
                }
                yield return null;
            }
        }
        mpCount = 0;
    }

    void TowardPlayer()
    {
        bTowardPlayer = true;
        // Faces opposite the player's facing, which looks at the player when the player faces the
        // NPC.
        SetDirection(DirectionReverse(PlayerControl.Instance.roleDir));
    }
}
