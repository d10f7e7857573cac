using UnityEngine;

/// <summary>
/// Map event-node kinds, passed as event ids to MapManager's checks.
/// </summary>
public class EffectNode
{
    public static class NodeType
    {
        /// <summary>Door / map transfer node (MapManager.MAP_TRANSFER).</summary>
        public const int NT_Door = 6;
    }
}
