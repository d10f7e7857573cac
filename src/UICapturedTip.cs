using UnityEngine;
using System;

/// <summary>
/// Tip for a creature that joined the player (captured, given, or a celestial monster): title,
/// name and level. Closing it removes the panel and
/// calls back.
/// </summary>
public class UICapturedTip : UISingleton<UICapturedTip>
{
    [SerializeField] UILabel labTitle;
    [SerializeField] UILabel labName;
    [SerializeField] UILabel labLevel;
    [SerializeField] GameObject btnOk;

    Action onClose;

    void Awake()
    {
        _instance = this;
        UIEventListener.Get(btnOk).onClick = (go) => Close();
    }

    new void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void Open(CapturedTitle title, DaldedorData data, Action onClose = null, bool flag = false)
    {
        this.onClose = onClose;
        Show(true);
        labTitle.text = Localization.Get(title.ToString());
        labName.text = data.GetDatabase().GetName();
        labLevel.text = string.Format(Localization.Get("k5258"), data.level);
    }

    void Close()
    {
        Show(false);
        Action cb = onClose;
        onClose = null;
        if (_instance == this)
        {
            _instance = null;
        }
        if (GameUIControl.Instance != null)
        {
            GameUIControl.Instance.DeletePanel(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        if (cb != null)
        {
            cb();
        }
    }
}
