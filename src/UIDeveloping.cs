/*
 * Panel whose close button removes it through GameUIControl.
 */
using UnityEngine;

public class UIDeveloping : MonoBehaviour
{

    [SerializeField]
    private GameObject btnClose;

	// Use this for initialization
	void Awake ()
    {
        UIEventListener.Get(btnClose).onClick = (GameObject go) =>
        {
            GameUIControl.Instance.DeletePanel(this.gameObject);
        };
	}
}
