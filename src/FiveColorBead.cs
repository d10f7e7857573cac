using UnityEngine;

/// <summary>
/// Five-colour bead game panel (game centre). Release drops what it holds when the money bar leaves for another panel.
/// </summary>
public class FiveColorBead : UISingleton<FiveColorBead>
{
    [SerializeField] private GameObject btnClose;

    public void Release()
    {
        root.SetActive(false);
        GameUIControl.Instance.DeletePanel(gameObject);
    }

    void Awake()
    {
        UIEventListener.Get(btnClose).onClick = go =>
        {
            Release();
            UISingleton<Panel_Money>.Instance.Show(false);
        };
    }

    void OnDestroy()
    {
        _instance = null;
    }
}
