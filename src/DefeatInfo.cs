/*
 * Holds the winning and losing BattlePkm of one defeat.
 */
using UnityEngine;

public class DefeatInfo
{
    public BattlePkm winner;
    public BattlePkm loser;
}
