/*
 * Holds one battle layer's opponents and stat values and starts its fight. The chosen opponent
 * moves to the front of the AI list, both players are added to BattleMgr, each creature from
 * BattlePkm.GetAll(false) gets this layer's scaling, and the battle starts in SpaceTimeGate mode
 * with the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TimeSpaceBattleData
{
    public int layer;
    public int[] aiId;
    public int lv;
    public float hp;
    public float atk;
    public float def;
    public float satk;
    public float sdef;
    public float spe;
    public float exp;

    public void StartBattle(int index, System.Action<BattleResult> callback)
    {
        // Example: aiId {7, 8, 9} with index 2 yields {9, 7, 8}, and the rest keep their order.
        var other = new List<int>();
        other.AddRange(aiId);
        var first = aiId[index];
        other.RemoveAt(index);
        other.Insert(0, first);

        MonoSingleton<BattleMgr>.Instance.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        MonoSingleton<BattleMgr>.Instance.AddPlayer(BattlePlayer.GenerateAIPlayer(other, false));

        var allPkm = BattlePkm.GetAll(false);
        for (int i = 0, len = allPkm.Count; i < len; ++i)
        {
            allPkm[i].ApplyTSBattleScale(this);
        }

        MonoSingleton<BattleMgr>.Instance.NotAllResetHPAndPPWhenBattleEnd();

        MonoSingleton<BattleMgr>.Instance.StartBattle(BattleMode.SpaceTimeGate, FightSceneType.Default, callback);
    }
}
