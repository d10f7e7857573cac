using UnityEngine;

/// <summary>
/// Overlay of the first battle tutorial: a tip pointing at the skill list, and a blocker that
/// stops input while the tutorial animates.
/// </summary>
public class UIBattleTutorial : UISingleton<UIBattleTutorial>
{
    [SerializeField] GameObject tips;
    [SerializeField] GameObject blocker;

    void Awake()
    {
        _instance = this;
    }

    new void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void ShowTips(bool show)
    {
        tips.SetActive(show);
    }

    public void EnableInput(bool enable)
    {
        blocker.SetActive(!enable);
    }
}
