using System;
using UnityEngine;

/// <summary>
/// Update notice shown on the title screen (view pnl_update_notice); the accept button runs the
/// action given to Open.
/// </summary>
public class UIUpdateNotice : MonoBehaviour
{
    [SerializeField]
    private GameObject btnAccept;

    private Action onAccept;

    void Awake()
    {
        UIEventListener.Get(btnAccept).onClick = ClickAccept;
    }

    public virtual void Open(Action onAccept)
    {
        this.onAccept = onAccept;
        gameObject.SetActive(true);
    }

    void ClickAccept(GameObject go)
    {
        Action a = onAccept;
        onAccept = null;
        if (a != null)
        {
            a();
        }
    }
}
