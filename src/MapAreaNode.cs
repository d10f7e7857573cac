/*
 * Holds inspector settings for one map area and can fill gameAreasList from the areasDes text on
 * request.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapAreaNode : MonoBehaviour {
    public MapAreaType mapArea;
    public GameAreaType gameArea;
    public bool showEnter;
    public bool complete;
    public string areasDes;
    public List<GameAreaType> gameAreasList;

    /// <summary>
    /// This appears in the component's context menu, and it replaces the whole list with the result
    /// parsed by UnifiedChange.
    /// </summary>
    [ContextMenu("GetGameAreas")]
    public void GetGameAreas() {
        gameAreasList = UnifiedChange.GetGameAreas(areasDes);
    }
}
