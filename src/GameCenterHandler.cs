using UnityEngine;


/// <summary>
/// No members of its own; only the singleton base provides behaviour.
/// </summary>
public class GameCenterHandler : MonoSingleton<GameCenterHandler>
{

}
