/*
 * Places a grass effect 0.05 in front of a role, survives scene loads and records the role's tile.
 * Every 0.1 s it checks and destroys itself once its MapAnim has stopped and no role stands on
 * that tile.
 */
using UnityEngine;
using System.Collections;

public class GrassEFControl : MonoBehaviour
{
	private MapPoint point;
	private MapAnim anim;
	void Awake()
	{
		DontDestroyOnLoad (this.gameObject);
	}

	public void PlayEF(RoleBase role){

		Vector3 pos = role.transform.position;
		pos.z -= 0.05f;
		this.transform.position = pos;

		point.x = role.tX;
		point.y = role.tY;
		anim = this.GetComponent<MapAnim> ();

		StartCoroutine (CheckDestroy ());
	}

	IEnumerator CheckDestroy(){

		while (true) {
			yield return new WaitForSeconds(0.1f);

			if(!anim.isPlaying && !RoleManager.Instance.CheckRoleInPoint(point.x, point.y)){
				Destroy(this.gameObject);
			}
		}
	}
	
}
