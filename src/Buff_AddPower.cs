/*
 * Buff that logs which side gains power and sets a damage scale of power for currentProp on the
 * target's side. Affect is the local path; LAffect is the networked one, which decides the side by
 * comparing teamLeft with RoomMgr.left and sends its message through RPCInBattle.
 */
using UnityEngine;
using System.Collections.Generic;

// 增加攻击力
public class Buff_AddPower : BattleBuff {
    [SerializeField] BattleProp currentProp;
    [SerializeField] float power;

    static Dictionary<int, string> parDic = null;

    private void Awake() {
        // parDic is static and filled only by the first Awake, so the localized names are read
        // once. A HashId other than 1048 or 1089 makes the lookup in Affect and LAffect throw.
        if (parDic == null) {
            parDic = new Dictionary<int, string> {
                {1048, Shui}, {1089, Huo}
            };
        }
    }

    static string TipsFormat { get { return Localization.Get("k5043"); } }
    static string WoFang { get { return Localization.Get("k5044"); } }
    static string DiFang { get { return Localization.Get("k5045"); } }
    static string Shui { get { return Localization.Get("k5046"); } }
    static string Huo { get { return Localization.Get("k5156"); } }

    public override void Affect() {
        var target = Target();
        if (target != null) {
            BattleMsg.Log(string.Format(TipsFormat, target.left ? WoFang:DiFang, parDic[HashId()]), null);
            DmgScale.Set((int)currentProp, power, target.left);
        }
    }

    public override void LAffect() {
        var target = LTarget();
        if (target != null) {
            MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(string.Format(TipsFormat, target.teamLeft==RoomMgr.left ? WoFang : DiFang, parDic[HashId()]));
            DmgScale.Set((int)currentProp, power, target.teamLeft);
        }
    }
}
