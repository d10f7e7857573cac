using UnityEngine;

/// <summary>
/// Ticket exchange reward panel; while it exists reward banners are paced (GetAwardsManager). Close deletes it.
/// </summary>
public class Panel_ExChangeReward : MonoSingleton<Panel_ExChangeReward>
{
    [SerializeField] private GameObject btnClose;

    void Awake()
    {
        UIEventListener.Get(btnClose).onClick = go =>
        {
            GameUIControl.Instance.AllowControl();
            GameUIControl.Instance.DeletePanel(gameObject);
        };
    }

    void OnDestroy()
    {
        _instance = null;
    }
}
