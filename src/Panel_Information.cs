using UnityEngine;

/// <summary>
/// The HUD of the Play scene: the name plate of the current area.
/// </summary>
public class Panel_Information : UISingleton<Panel_Information>
{
    public UILabel labAreaName;

    void Awake()
    {
        _instance = this;
    }

    new void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    public void SetAreaName(string areaName)
    {
        labAreaName.text = areaName;
    }

    public void Close_RootAll()
    {
        root.SetActive(false);
    }

    public void Open_RootAll()
    {
        root.SetActive(true);
    }
}
