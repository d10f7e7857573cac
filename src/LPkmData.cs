/*
 * Serializable battle snapshot of one pkm. Init takes the hash id, level and ability from a
 * DaldedorData, stores the given bag index and builds a new skill list from clones of the equipped
 * skills. Init sets neither sceneIndex nor the player id.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LPkmData {

    //hashId与level会在战斗中由于hp=0逃跑而重新赋值
	public int hashId;
	public int level;
	public int bagIndex;
	public int sceneIndex;
	public DaldedorAbility ability;
	public List<SkillData> skills = null;

    //是服务器下发的.net玩家数据才有
    private NetworkPlayer playerId;

    public NetworkPlayer GetPlayerId(){
        return this.playerId;
    }

    public void SetPlayerId(NetworkPlayer id){
        this.playerId = id;
    }

	public void Init(DaldedorData pkm, int bIndex){

        // With null input it only logs a warning and returns, so skills stays as it was, which may
        // be null.
        if(pkm == null){

            Debug.LogWarning("[Error], bIndex = " + bIndex);
            return;
        }

        this.hashId = pkm.hashId;
        this.level = pkm.level;
        this.bagIndex = bIndex;
        this.ability = pkm.GetAbility();
        // A new list on each call, so calling Init again drops any earlier skills.
        this.skills = new List<SkillData>();
        for(int i = 0, count = pkm.skillEquiped.Count; i< count; i++){
            this.skills.Add(pkm.skillEquiped[i].Clone());
        }
	}
}
