using UnityEngine;

/// <summary>
/// The on-screen pad of the Play scene: a click on BtnUp/BtnDown/BtnLeft/BtnRight steps the player
/// one tile, btnA asks or talks to what is ahead, btnB turns running on and off, btnY gets on and off
/// the bicycle. runOn/bicycleOn mark the toggled buttons. The settings swap the pad for a joystick.
/// </summary>
public class Panel_Control : UISingleton<Panel_Control>
{
    public GameObject btnA;
    public GameObject btnB;
    public GameObject btnY;
    public GameObject btnUp;
    public GameObject btnDown;
    public GameObject btnLeft;
    public GameObject btnRight;
    /// <summary>The D-pad root (cross-key scheme).</summary>
    public GameObject crossKey;
    /// <summary>The joystick (the other scheme): a drag steps the player along its longer axis.</summary>
    public GameObject joystick;
    public GameObject runOn;
    public GameObject bicycleOn;

    private bool bRunBtn;
    private bool bBicycleBtn;

    void Awake()
    {
        _instance = this;
    }

    new void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    void Start()
    {
        BindDir(btnUp, RoleDir.up);
        BindDir(btnDown, RoleDir.down);
        BindDir(btnLeft, RoleDir.left);
        BindDir(btnRight, RoleDir.right);
        UIEventListener.Get(joystick).onDrag = (go, delta) =>
        {
            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                PlayerControl.Instance.MoveStep(delta.x > 0 ? RoleDir.right : RoleDir.left);
            else
                PlayerControl.Instance.MoveStep(delta.y > 0 ? RoleDir.up : RoleDir.down);
        };
        UseCrossKey(Panel_SystemSetting.GetIsOldOperate());
        UIEventListener.Get(btnA).onClick = (go) =>
        {
            PlayerControl.Instance.Interact();
        };
        UIEventListener.Get(btnB).onClick = (go) =>
        {
            if (PlayerControl.Instance.CanControl())
                ResetRunBtn(!bRunBtn);
        };
        UIEventListener.Get(btnY).onClick = (go) =>
        {
            PlayerControl pc = PlayerControl.Instance;
            if (!pc.CanControl())
                return;
            if (!bBicycleBtn && (pc.bSwim || !TransferManager.Instance.IsAllowBicycle()))
                return;
            ResetBicycleBtn(!bBicycleBtn);
        };
        bRunBtn = PlayerControl.Instance.bRun;
        ShowToggles();
    }

    private void BindDir(GameObject btn, RoleDir dir)
    {
        UIEventListener.Get(btn).onClick = (go) =>
        {
            PlayerControl.Instance.MoveStep(dir);
        };
    }

    public void ShowUI(bool bShow)
    {
        gameObject.SetActive(bShow);
    }

    /// <summary>Shows the B and Y buttons only where they can be used (not swimming; Y where bicycles are allowed).</summary>
    public void CheckButtonAction()
    {
        bool swim = PlayerControl.Instance.bSwim;
        btnB.SetActive(!swim);
        btnY.SetActive(!swim && TransferManager.Instance.IsAllowBicycle());
        btnA.SetActive(true);
    }

    /// <summary>Cross-key scheme on or off.</summary>
    public void UseCrossKey(bool use)
    {
        crossKey.SetActive(use);
        joystick.SetActive(!use);
    }

    public void ResetRunBtn(bool run)
    {
        bRunBtn = run;
        if (run)
            bBicycleBtn = false;
        PlayerControl.Instance.SetRun(run);
        ShowToggles();
    }

    public void ResetBicycleBtn(bool ride)
    {
        bBicycleBtn = ride;
        if (ride)
            bRunBtn = false;
        if (ride)
            PlayerControl.Instance.SetBicycle(true);
        else
            PlayerControl.Instance.CancelBicycle();
        ShowToggles();
    }

    private void ShowToggles()
    {
        runOn.SetActive(bRunBtn);
        bicycleOn.SetActive(bBicycleBtn);
    }
}
