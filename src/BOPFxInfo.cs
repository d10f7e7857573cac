/*
 * Serializable record of one effect's team side, bag slot, damage amount and damage type, with the
 * NetworkPlayer kept behind a getter and setter.
 */
using UnityEngine;

[System.Serializable]
public class BOPFxInfo
{
    public bool teamLeft;

    public int inBagIndex;

    public int damage;

    public DmgType dmgType;

    private NetworkPlayer playerId2;

    public NetworkPlayer GetPlayerId2()
    {
        return playerId2;
    }

    public void SetPlayerId2(NetworkPlayer id)
    {
        playerId2 = id;
    }
}
