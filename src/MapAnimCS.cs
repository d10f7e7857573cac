/*
 * MapAnim that registers with MapManager under its tile coordinates at Start and removes that
 * entry when destroyed.
 */
using UnityEngine;

public class MapAnimCS : MapAnim
{
	int tX, tY;
	MapManager mapMar;
	void Start()
	{
		mapMar = MapManager.Instance;
		mapMar.currMap.showMap.GetTileAtPosition (this.transform.position, out tX, out tY);
		mapMar.AddAnimMap (this, tX, tY);
	}
	
	void OnDestroy()
	{
		if(mapMar!=null)
			mapMar.RemoveAnimMap(tX,tY);
	}
}
