/*
 * Drives a door sprite standing on a map tile. Start registers the door with DoorManager, stores
 * its tile coordinates for later matching and snaps it to that tile, shifted 0.5 in z. Play runs
 * the open or close clip and calls back when the clip completes. CloseDoor and OpenDoor jump to an
 * end frame chosen by the clip last played.
 */
using UnityEngine;
using System.Collections;

public class DoorControl : MonoBehaviour
{
	public int tx, ty;
	public string openName;
	public string closeName;
	tk2dSpriteAnimator animator;
	// Use this for initialization
	void Start ()
	{
		DoorManager.Instance.AddDoorControl (this);
		tk2dTileMap map = MapManager.Instance.currMap.showMap;
		MapManager.Instance.currMap.showMap.GetTileAtPosition (transform.position, out tx, out ty);
		animator = GetComponent<tk2dSpriteAnimator> ();
		Vector3 pos = map.GetTilePosition (tx, ty, 9);
		pos.z += 0.5f;
		transform.position = pos;
	}
	
	bool bOpen;

	public void Play (bool isOpen, bool isWait, System.Action fl)
	{
		bOpen = isOpen;
		animator.Play (isOpen ? openName : closeName);
		// Assigning replaces any earlier handler, so only the latest Play's callback fires.
		animator.AnimationCompleted = delegate(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip) {
			if(isWait){
				StartCoroutine(HandleWaitFinish(fl));
			}else{
				fl();
			}
		};
	}

	public IEnumerator HandleWaitFinish(System.Action fl){
		yield return new WaitForSeconds(0.5f);
		fl();
	}
	/// <summary>
	/// 设置门为关闭状态
	/// </summary>
	public void CloseDoor(){
		// After the open clip, closed means frame 0; after the close clip, it means the last
		// frame.
		if (bOpen) {
			animator.SetFrame (0);
		} else {
			int len = animator.CurrentClip.frames.Length -1;
			animator.SetFrame (len);
		}
	}

	/// <summary>
	/// 设置门为开启状态
	/// </summary>
	public void OpenDoor(){
		if (bOpen) {
			int len = animator.CurrentClip.frames.Length -1;
			animator.SetFrame (len);
		} else {
			animator.SetFrame (0);
		}
	}
}
