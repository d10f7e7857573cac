/*
 * Lets a fight-type NPC spot the player along the direction it faces and, if the tiles between are
 * passable, walk up and hand off to FightTalk.AfterFight. Start arms the search only when area
 * data marks the NPC as a fighter and save data still allows a rewarded battle and it has not
 * escaped. It then hooks Moved into moveFinish and runs Standing, so TrySearch is tried after each
 * NPC step and every 0.05 s. A successful TrySearch chains exclamation mark, approach walk and
 * battle start through callbacks.
 */
using System.Collections;
using UnityEngine;

public class FightSearch : MonoBehaviour 
{
    /// <summary>
    /// Static, so shared by every FightSearch; set when an intercept begins and cleared in
    /// startBattle, keeping all NPCs to one intercept at a time.
    /// </summary>
    public static bool waiting { get; private set; }

    public int horizon = 0;

    NPCBase target;
    System.Action<NPCBase> searchEnd = null;

    /// <summary>
    /// Unhooks Moved from the NPC so the destroyed component is no longer called after each step.
    /// </summary>
    private void OnDestroy()
    {
        if (target != null)
        {
            target.moveFinish = null;
            target = null;
        }
        searchEnd = null;
    }

    protected IEnumerator Start()
    {
        // wait, otherwise the target may not be initialized yet in some cases
        yield return 10;
        target = GetComponent<NPCBase>();
        if (target == null)
        {
            Debug.LogWarning("[Error]");
            yield break;
        }
        // A horizon of 0 or less leaves the NPC inert: no polling and no moveFinish hook.
        if (horizon <= 0)
        {
            yield break;
        }
        string key = target.nameKey;
        NPCCData npccd = RoleManager.Instance.GetNPCDataInCurrArea(target.nameKey);
        if (npccd == null || npccd.roleFunType != RoleFunType.Fight)
        {
            yield break;
        }
        NPCLoadData npcld = DataManager.I.currData.GetNPCLoadData(key);
        // Stops arming once FightTalk.EndFight has set battleState to DoNotBattle after a win or
        // isEscaped after a loss.
        if (npcld == null ||
            npcld.battleState != NPCBattleState.BattleAndGetAwards ||
            npcld.isEscaped)
        {
            yield break;
        }
        searchEnd = FightTalk.Instance.AfterFight;
        target.moveFinish = Moved;
        StartCoroutine(Standing());
    }

    void Moved()
    {
        TrySearch();
    }

    IEnumerator Standing()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.05f);
            if (TrySearch())
            {
                break;
            }
        }
    }

    /// <summary>
    /// Any failed guard returns false, so Standing keeps polling and a later step through Moved
    /// tries again.
    /// </summary>
    bool TrySearch()
    {
        if (Panel_Main.Instance != null && !Panel_Main.Instance.IsFolding())
        {
            return false;
        }
        if (GameUIControl.Instance != null && GameUIControl.Instance.loadMask.activeSelf)
        {
            return false;
        }
        if (Panel_ActMall.Instance != null)
        {
            return false;
        }
        if (!InterceptPlayer())
        {
            return false;
        }
        if (waiting)
        {
            return false;
        }
        if (BattleMgr.Instance != null && BattleMgr.Instance.battling)
        {
            return false;
        }
        if(MapManager.goingToBornPoint)
        {
            return false;
        }
        // Claimed before any callback runs, so other NPCs' TrySearch calls back off for the whole
        // sequence.
        waiting = true;
        PlayerControl player = PlayerControl.Instance;
        target.StopMove();
        System.Action startBattle = () =>
        {
            GameUIControl.Instance.AllowControl();
            if (null != searchEnd)
            {
                searchEnd(target);
            }
            // Reinstalls the step hook; when AfterFight destroyed this component, Object.Destroy
            // takes effect later in the frame and OnDestroy clears the hook again.
            target.moveFinish = Moved;
            waiting = false;
            // Ends Standing; if this component survives, later checks come only through Moved.
            StopAllCoroutines();
        };

        System.Action playExcalmatoryMarkEnd = () =>
        {
            int distance = player.DistanceTo(target);
            MoveCtrlNode node = new MoveCtrlNode();
            node.playStyle = PlayStyle.Once;
            target.TowardToRole(player);
            player.TowardToRole(target);
            MoveCtrlData data = new MoveCtrlData(target.roleDir, distance, 0.1f);
            node.moveDatas.Add(data);
            target.StartMove(node, startBattle);
        };

        System.Action fightCallback = () =>
            {
                MapManager.Instance.GetExcalmatoryMark().Play(target, playExcalmatoryMarkEnd);
                player.moveFinish = null;
            };

        GameUIControl.Instance.NotAllowControl();
        // If the player is mid-step, the sequence waits for that step through the player's
        // moveFinish, which fightCallback then clears.
        if (player.bMove)
        {
            player.moveFinish = fightCallback;
        }
        else
        {
            fightCallback();
        }
        return true;
    }

    /// <summary>
    /// Looks along the NPC's current roleDir and requires each tile strictly between the two to
    /// pass CheckNodePass. E.g. facing right at (2,4), player at (6,4), horizon 5: distance 4, and
    /// tiles (3,4), (4,4) and (5,4) are checked; an adjacent player (distance 1) checks none.
    /// </summary>
    bool InterceptPlayer()
    {
        MapManager mapMar = MapManager.Instance;
        PlayerControl player = PlayerControl.Instance;
        if (player == null)
            return false;

        switch (target.roleDir)
        {
            case RoleDir.up:
                if (player.tX == target.tX)
                {
                    int distance = player.tY - target.tY;
                    if (distance > 0 && distance <= horizon)
                    {
                        for (int i = 1; i < distance; ++i )
                        {
                            if (!mapMar.CheckNodePass(target.tX, target.tY + i))
                                return false;
                        }
                        return true;
                    }
                }
                break;
            case RoleDir.down:
                if (player.tX == target.tX)
                {
                    int distance = target.tY - player.tY;
                    if (distance > 0 && distance <= horizon)
                    {
                        for (int i = 1; i < distance; ++i)
                        {
                            if (!mapMar.CheckNodePass(target.tX, target.tY - i))
                                return false;
                        }
                        return true;
                    }
                }
                break;
            case RoleDir.left:
                if (player.tY == target.tY)
                {
                    int distance = target.tX - player.tX;
                    if (distance > 0 && distance <= horizon)
                    {
                        for (int i = 1; i < distance; ++i)
                        {
                            if (!mapMar.CheckNodePass(target.tX - i, target.tY))
                                return false;
                        }
                        return true;
                    }
                }
                break;
            case RoleDir.right:
                if (player.tY == target.tY)
                {
                    int distance = player.tX - target.tX;
                    if (distance > 0 && distance <= horizon)
                    {
                        for (int i = 1; i < distance; ++i)
                        {
                            if (!mapMar.CheckNodePass(target.tX + i, target.tY))
                                return false;
                        }
                        return true;
                    }
                }
                break;
        }

        return false;
    }
}
