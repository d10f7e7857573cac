/*
 * Registry of DoorControl objects for finding the door on a tile. The list is created in Awake, so
 * doors must register after that, and the lookup returns the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoorManager : MonoBehaviour
{
	public static DoorManager Instance 
	{
		get;
		private set;
	}
	
	private void Awake() {
		Instance = this;
		doorCtrlList = new List<DoorControl> ();
	}
	
	private void OnDestroy() {
		Instance = null;
	}

	public List<DoorControl> doorCtrlList;

	public void AddDoorControl(DoorControl door){
		doorCtrlList.Add (door);
	}

	public DoorControl GetDoorCtrlInPoint(int x, int y){
		foreach (DoorControl dc in doorCtrlList) {
			if(dc.tx == x && dc.ty == y){
				return dc;
			}
		}
		return null;
	}

	public void Clear(){
		doorCtrlList.Clear ();
	}
}
