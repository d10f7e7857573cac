/*
 * Sets up and starts a story battle from serialized lists. Opponent keys name story characters,
 * and the AI lists decide which extra players join. When rightKeys is empty, the opponents are
 * generic AI players. Both start methods report false if a battle cannot start; otherwise they
 * pass the battle's leftWinner flag to the callback. NotAllResetHPAndPPWhenBattleEnd is applied
 * before each start.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StoryBattle
{
    public int hashId;
    public List<string> leftKeys;
    public List<string> rightKeys;
    public List<int> leftAI0;
    public List<int> leftAI1;
    public List<int> rightAI0;
    public List<int> rightAI1;
    public List<int> rightAI2;
    /// <summary>
    /// ＊允許單挑
    /// </summary>
    public bool solo;

    /// <summary>
    /// Precondition: rightKeys and every AI list must be non-null, and a key must exist for each
    /// filled slot that uses keys.
    /// </summary>
    public void StartBattle(Action<bool> callback)
    {
        // Checked before any player is added, so a refused battle leaves BattleMgr's players
        // unchanged.
        if (!BattleMgr.CanStartBattle())
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        BattleMgr mgr = BattleMgr.Instance;
        mgr.AddPlayer(BattlePlayer.GenerateSelfPlayer());

        bool isAIPlayer = rightKeys.Count == 0;
        if (isAIPlayer)
        {
            mgr.AddPlayer(BattlePlayer.GenerateAIPlayer(rightAI0));
        }
        else
        {
            mgr.AddPlayer(BattlePlayer.GenerateStoryPlayer(rightKeys[0], rightAI0));
        }



        // Each extra slot joins only when its AI list is non-empty, and then reads the key at the
        // same index; for example, a filled leftAI1 needs leftKeys[1]. Players are added in this
        // order: self, first opponent, leftAI0 slot, rightAI1 slot, leftAI1 slot, rightAI2 slot.
        if (leftAI0.Count != 0)
        {
            mgr.AddPlayer(BattlePlayer.GenerateStoryPlayer(leftKeys[0], leftAI0, true));
        }

        if (rightAI1.Count != 0)
        {
            if (isAIPlayer)
            {
                mgr.AddPlayer(BattlePlayer.GenerateAIPlayer(rightAI1));
            }
            else
            {
                mgr.AddPlayer(BattlePlayer.GenerateStoryPlayer(rightKeys[1], rightAI1));
            }
        }

        if (leftAI1.Count != 0)
        {
            mgr.AddPlayer(BattlePlayer.GenerateStoryPlayer(leftKeys[1], leftAI1, true));
        }

        if (rightAI2.Count != 0)
        {
            if (isAIPlayer)
            {
                mgr.AddPlayer(BattlePlayer.GenerateAIPlayer(rightAI2));
            }
            else
            {
                mgr.AddPlayer(BattlePlayer.GenerateStoryPlayer(rightKeys[2], rightAI2));
            }
        }

        // leftWinner is passed as is, so the callback gets false both for a battle that never
        // started and for one where leftWinner is false.
        mgr.NotAllResetHPAndPPWhenBattleEnd().
            StartBattle(BattleMode.Story, FightSceneType.Default, (BattleResult result)=>
        {
            if (callback != null)
            {
                callback(result.leftWinner);
            }
        });
    }

    public void StartSoloBattle(string key, Action<bool> callback)
    {
        if (!BattleMgr.CanStartBattle())
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        BattleMgr mgr = BattleMgr.Instance;

        // Only the opponent whose key equals key is added; with one key, key is not compared and
        // that opponent fights. Four or more keys report false with no battle.
        int n = rightKeys.Count;
        bool isAIPlayer = n == 0;
        if (isAIPlayer)
        {
            mgr.AddPlayer(BattlePlayer.GenerateSelfPlayer());
            mgr.AddPlayer(BattlePlayer.GenerateAIPlayer(rightAI0));
        }
        else if (n < 4)
        {
            mgr.AddPlayer(BattlePlayer.GenerateSelfPlayer());
            if (n == 1)
            {
                mgr.AddPlayer(BattlePlayer.GenerateStoryPlayer(rightKeys[0], rightAI0));
            }
            else if (n == 2)
            {
                if (key == rightKeys[0])
                {
                    mgr.AddPlayer(BattlePlayer.GenerateStoryPlayer(rightKeys[0], rightAI0));
                }
                else if (key == rightKeys[1])
                {
                    mgr.AddPlayer(BattlePlayer.GenerateStoryPlayer(rightKeys[1], rightAI1));
                }
            }
            else
            {
                if (key == rightKeys[0])
                {
                    mgr.AddPlayer(BattlePlayer.GenerateStoryPlayer(rightKeys[0], rightAI0));
                }
                else if (key == rightKeys[1])
                {
                    mgr.AddPlayer(BattlePlayer.GenerateStoryPlayer(rightKeys[1], rightAI1));
                }
                else if (key == rightKeys[2])
                {
                    mgr.AddPlayer(BattlePlayer.GenerateStoryPlayer(rightKeys[2], rightAI2));
                }
            }
        }
        else
        {
            // Returns before adding anyone, so BattleMgr gets no players.
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        mgr.NotAllResetHPAndPPWhenBattleEnd().
            StartBattle(BattleMode.Story, FightSceneType.Default, (BattleResult result) =>
        {
            if (callback != null)
            {
                callback(result.leftWinner);
            }
        });
    }
}
