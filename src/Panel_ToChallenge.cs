/*
 * Moves the player to a fixed point in the TM_Fire area when its button is pressed, hiding itself
 * first, then re-enabling control and deleting itself once the travel callback fires.
 */
using UnityEngine;
using DG.Tweening;


public class Panel_ToChallenge : MonoBehaviour
{
	public GameObject btnGoto;

	void Awake ()
	{
		UIEventListener.Get(btnGoto).onClick = HandleBtnGoto;
	}
	
	void HandleBtnGoto (GameObject go)
	{
		FastTravelPoint ftPoint = new FastTravelPoint();
		ftPoint.mapArea = MapAreaType.TM_Fire;
		ftPoint.gameArea = GameAreaType.FI_T1;
		ftPoint.roleDir = RoleDir.down;
		ftPoint.x = 135;
		ftPoint.y = 56;

		gameObject.SetActive(false);
		
		MapManager.Instance.FastTravel(ftPoint,()=>{
			GameUIControl.Instance.AllowControl();
			GameUIControl.Instance.DeletePanel(gameObject);
		}, null);
	}
}
