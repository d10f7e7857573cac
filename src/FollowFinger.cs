/*
 * Keeps this object at UICamera's last input world position every frame while follow is true.
 */
using UnityEngine;

public class FollowFinger : MonoBehaviour
{
    private Transform trans;
    public bool follow = true;

    void Awake()
    {
        trans = transform;
    }
	
	void Update () {
        if (follow && trans != null)
        {
            trans.position = UICamera.lastWorldPosition;
        }
	}

    void OnDestroy()
    {
        trans = null;
    }
}
