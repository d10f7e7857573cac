/*
 * Holds scratch player ids and player lists that a skill's execution fills and reads.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能执行过程中使用到的临时变量
/// </summary>
public class LBattleActionTemp {
    
    public NetworkPlayer tmp0;
	public NetworkPlayer tmp1;
	public List<NetworkPlayer> tmps0 = new List<NetworkPlayer>();
	public List<NetworkPlayer> tmps1 = new List<NetworkPlayer>();
	public List<NetworkPlayer> tmps2 = new List<NetworkPlayer>();

    /// <summary>
    /// Resets the ids to the default NetworkPlayer and clears the lists in place, so the same list
    /// instances are reused.
    /// </summary>
    public void Clean(){

        this.tmp0 = default(NetworkPlayer);
        this.tmp1 = default(NetworkPlayer);

        this.tmps0.Clear();
        this.tmps1.Clear();
        this.tmps2.Clear();
    }
}
