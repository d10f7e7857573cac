using UnityEngine;

/// <summary>
/// GameCenter award data, held by InstanceHolder (no member of it is read in the game code).
/// </summary>
public class GameCenterAwardDataMgr : ScriptableObject
{
}
