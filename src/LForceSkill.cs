/*
 * Records a forced skill tied to one player's bag slot; CleanBuff ends its buff on the pkm found
 * at that slot.
 */
using UnityEngine;

public class LForceSkill {

	public NetworkPlayer playerId;
	public int skillId;
	public int inBagIndex;

    /// <summary>
    /// 强制状态的持续时间
    /// </summary>
	public int lifeTime;

	/// <summary>
	/// >= 0则表示强制技能有buff
	/// </summary>
	public int buffId;

    public void CleanBuff(){
    
        var pkm = MonoSingleton<LBattleMgr>.Instance.GetPkmInBag(playerId, inBagIndex); 
        // Does nothing if the battle manager finds no pkm at that slot.
        if (pkm != null){
            //清除buff
            pkm.ForceEndBuff(buffId);
        }

    }
}
