/*
 * Watches one straight line from this NPC. When the player stands within horizon tiles along
 * blockadeDir, it takes control away and shows the exclamation mark. HandleIntercept then walks
 * the NPC up to the player, plays its default dialog, moves the player one step and walks the NPC
 * back. Then polling resumes and control returns. The line follows blockadeDir, not the NPC's
 * facing, and tiles between the two are not checked.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 如果你不需要拦截主角，你可以直接删除本类
/// </summary>
public class BlockTheWay : MonoBehaviour 
{

    //拦截距离
    //例如：horizon为10，NPC前方1到10格内的主角会被拦截
    public int horizon = 0;
    /// <summary>
    /// Guarded direction as InterceptPlayer reads it: up is larger tY, down smaller tY, left
    /// smaller tX, right larger tX.
    /// </summary>
    public RoleDir blockadeDir;

    NPCBase target;
    public void SetFightSearch(FightSearch fs) { }
    GameUIControl uiControl;

    /// <summary>
    /// Gap in tiles written by InterceptPlayer; HandleIntercept relies on it still holding the
    /// value from the successful check.
    /// </summary>
    int distance;

    private void Start()
    {
        uiControl = GameUIControl.Instance;
        target = GetComponent<NPCBase>();
        StartCoroutine(PlayerSearch());
    }

    IEnumerator PlayerSearch()
    {
        while(true)
        {
            // Polls every 0.05 s; the loop breaks on a catch and only HandleIntercept's end action
            // restarts it, so one block runs at a time.
            yield return new WaitForSeconds(0.05f);
            if (InterceptPlayer())
            {
                uiControl.NotAllowControl();
                MapManager.Instance.GetExcalmatoryMark().Play(
                    target, HandleIntercept);
                break;
            }
        }
    }

    //拦截到主角后，NPC移动到主角的位置
    void HandleIntercept()
    {
        PlayerControl player = PlayerControl.Instance;

        target.TowardToRole(player);
        MoveCtrlNode node = new MoveCtrlNode();
        // Walks distance - 1 tiles so the NPC stops beside the player; e.g. NPC at (5,2), player
        // at (5,6), blockadeDir up: distance 4, NPC walks 3 tiles to (5,5).
        MoveCtrlData data = new MoveCtrlData(target.roleDir, distance - 1, 0.1f);
        node.moveDatas.Add(data);
        target.StartMove(node, 
            ()=>
            {
                // Keeps the player's facing from before the turn, so the one-step move below uses
                // that earlier direction.
                RoleDir dir = player.roleDir;
                player.TowardToRole(target);
                target.fixedData.PlayDialog(NPCDialogType.Default, 
                    ()=>
                    {
                        MoveCtrlNode pNode = new MoveCtrlNode();
                        pNode.moveDatas.Add(new MoveCtrlData(dir, -1, 0.1f));
                        player.StartMove(pNode, 
                            ()=>
                            {
                                // dir is reused to hold the NPC's facing after its approach,
                                // restored once it has walked back.
                                dir = target.roleDir;
                                System.Action end = () =>
                                    {
                                        target.SetDirection(dir);
                                        StartCoroutine(PlayerSearch());
                                        uiControl.AllowControl();
                                    };
                                // With distance 1 the approach walked 0 tiles, so the reversed
                                // path is only walked when the NPC actually moved.
                                if (distance > 1)
                                {
                                    node.Reverse();
                                    target.StartMove(node,()=>
                                        {
                                            end();
                                        });
                                }else
                                    end();
                            });
                    });
            });
    }

    bool InterceptPlayer()
    {
        PlayerControl player = PlayerControl.Instance;
        if (player == null)
            return false;

        switch(blockadeDir)
        {
            case RoleDir.up:
                if(player.tX == target.tX)
                {
                    distance = player.tY - target.tY;
                    if (distance > 0 && distance <= horizon)
                        return true;
                }
                break;
            case RoleDir.down:
                if(player.tX == target.tX)
                {
                    distance = target.tY - player.tY;
                    if (distance > 0 && distance <= horizon)
                        return true;
                }
                break;
            case RoleDir.left:
                if(player.tY == target.tY)
                {
                    distance = target.tX - player.tX;
                    if (distance > 0 && distance <= horizon)
                        return true;
                }
                break;
            case RoleDir.right:
                if(player.tY == target.tY)
                {
                    distance = player.tX - target.tX;
                    if (distance > 0 && distance <= horizon)
                        return true;
                }
                break;
        }

        return false;
    }
}
