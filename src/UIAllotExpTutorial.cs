/*
 * Walks the player through assigning experience in steps 0 to 7, started by PlayIt. Each ShowTips
 * call hides everything and shows tips[steps]. It then either arms the full-screen container so
 * any tap moves on, or points the filter and finger at a real button and registers the next step
 * as that panel's tutorial event. Steps 3, 6 and 7 raise the load mask and place the highlight
 * inside a LogicHelper.WaitFor callback, which also lowers the mask. Step 7 hands tutorialEnd to
 * Panel_Details as its tutorial event.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class UIAllotExpTutorial : UISingleton<UIAllotExpTutorial>
{
    [SerializeField]
    private GameObject filterPrefab;

    [SerializeField]
    private GameObject container;

    [SerializeField]
    private Transform finger;

    [SerializeField]
    private GameObject[] tips;

    /// <summary>
    /// Runs on any click on the container; steps 0 and 1 replace it so the tutorial moves on.
    /// </summary>
    private Action clickContainer;
    /// <summary>
    /// Callback passed to PlayIt and handed on at step 7.
    /// </summary>
    private Action tutorialEnd;

    UIFilter filter;

    void SetContainerEvent(Action onClick)
    {
        clickContainer = onClick;
    }

    public void PlayIt(Action callback)
    {
        tutorialEnd = callback;
        ShowTips(0);
    }

    /// <summary>
    /// Toggles the container only when its state actually differs.
    /// </summary>
    void ActiveContainer(bool state)
    {
        if (container.activeSelf != state)
        {
            container.SetActive(state);
        }
    }

    void ShowTips(int steps)
    {
        if (filter == null)
        {
            // Created once, as a child of root, and reused by every later step.
            filter = NGUITools.AddChild(root, filterPrefab).GetComponent<UIFilter>();
        }
        HideTips();
        // tips needs an entry for every step used, that is, indices 0 to 7.
        tips[steps].SetActive(true);

        switch (steps)
        {
            // for main panel
            case 0:
                // Shows the main panel and applies its folding before the first tip; this is
                // skipped when no main panel exists.
                if (Panel_Main.Instance != null)
                {
                    Panel_Main.Instance.ShowUI(true);
                    Panel_MainExtends.TryFolding(Panel_Main.Instance, true);
                }
                clickContainer = () =>
                {
                    ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
                    ShowTips(1);
                };
                // The container covers input, so the first tap anywhere advances to step 1.
                ActiveContainer(true);
                break;
            // for main message
            case 1:
                // The container stays active from step 0; only the click action changes.
                clickContainer = () =>
                {
                    ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
                    ShowTips(2);
                };
                break;
            // for the first btn
            case 2:
                // From here on the player must press the highlighted button itself, so the
                // container is hidden.
                ActiveContainer(false);
                UIWidget mainBtnWidget = GetMainBtn();
                filter.gameObject.SetActive(true);
                filter.UpdatePanel(mainBtnWidget);
                finger.gameObject.SetActive(true);
                finger.position = mainBtnWidget.transform.position;

                //抬起手指
                finger.localScale = new Vector3(1, -1, 1);

                // Panel_Main fires this event to advance to step 3.
                Panel_Main.Instance.SetTutorialEvent(()=>{
                    ShowTips(3);
                });
                break;
            // for pkmdb
            case 3:
                // The mask stays up until the deferred callback has placed the highlight and
                // turned the mask off.
                GameUIControl.Instance.ShowLoadMask(true);

                LogicHelper.WaitFor(() => {
                    UIWidget s = GetPkmBtn();
                    filter.gameObject.SetActive(true);
                    filter.UpdatePanel(s);
                    finger.gameObject.SetActive(true);
                    finger.position = s.transform.position;

                    //抬起手指
                    finger.localScale = new Vector3(1, -1, 1);

                    Panel_Main.Instance.SetTutorialEvent(() => {
                        ShowTips(4);
                    });

                    GameUIControl.Instance.ShowLoadMask(false);
                },0.2f);
                    
                break;
            // for first pkm
            case 4:
                UIWidget pkmBtnWidget = GetFirstPkmBtn();
                filter.gameObject.SetActive(true);
                filter.UpdatePanel(pkmBtnWidget);
                finger.gameObject.SetActive(true);
                finger.position = pkmBtnWidget.transform.position;

                //抬起手指
                finger.localScale = new Vector3(1, -1, 1);

                UISingleton<UIDaldedorMenu>.Instance.SetTutorialEvent(() => {
                    ShowTips(5);
                });
                break;
            //for btn allotexp
            case 5:
                UIWidget allotExpWidget = GetAllotExpBtn();
                filter.gameObject.SetActive(true);
                filter.UpdatePanel(allotExpWidget);
                finger.gameObject.SetActive(true);
                finger.position = allotExpWidget.transform.position;

                //抬起手指
                finger.localScale = new Vector3(1, -1, 1);

                FindObjectOfType<Panel_Details>().SetTutorialEvent(() => {
                    ShowTips(6);
                });
                break;
            //for max
            case 6:


                GameUIControl.Instance.ShowLoadMask(true);

                LogicHelper.WaitFor(() =>
                {
                    UIWidget allotMaxExpWidget = GetAlotMaxExpBtn();
                    filter.gameObject.SetActive(true);
                    filter.UpdatePanel(allotMaxExpWidget);
                    finger.gameObject.SetActive(true);
                    finger.position = allotMaxExpWidget.transform.position;

                    // Steps 6 and 7 restore the normal finger scale after the flipped pose used in
                    // steps 2 to 5.
                    finger.localScale = new Vector3(1, 1, 1);

                    FindObjectOfType<Panel_Details>().SetTutorialEvent(() => {
                        ShowTips(7);
                    });

                    GameUIControl.Instance.ShowLoadMask(false);
                },1);
                
                break;
            case 7:

                GameUIControl.Instance.ShowLoadMask(true);

                LogicHelper.WaitFor(() =>
                {
                    UIWidget acceptBtnWidget = GetAcceptAllotBtn();
                    filter.gameObject.SetActive(true);
                    filter.UpdatePanel(acceptBtnWidget);
                    finger.gameObject.SetActive(true);
                    finger.position = acceptBtnWidget.transform.position;

                    finger.localScale = new Vector3(1, 1, 1);

                    // No step follows this one; tutorialEnd is the last event the tutorial
                    // registers.
                    FindObjectOfType<Panel_Details>().SetTutorialEvent(tutorialEnd);

                    GameUIControl.Instance.ShowLoadMask(false);
                },1);
               
                break;
            default:
                Debug.LogWarning("233");
                break;
        }
    }

    /// <summary>
    /// Runs at the start of every step, so only the current tip, filter and finger stay visible.
    /// </summary>
    void HideTips()
    {
        for (int i = 0, max = tips.Length; i < max; i++)
        {
            tips[i].SetActive(false);
        }
        if(filter != null)
        { 
             filter.gameObject.SetActive(false);
        }
        finger.gameObject.SetActive(false);
    }

    UIWidget GetMainBtn()
    {
        return Panel_Main.Instance.btnShow.GetComponent<UIWidget>();
    }

    UIWidget GetPkmBtn()
    {
        return Panel_Main.Instance.horList[1].GetComponent<UIWidget>();
    }

    UIWidget GetFirstPkmBtn()
    {
        return UISingleton<UIDaldedorMenu>.Instance.GetFirstPkmBtn();
    }

    UIWidget GetAllotExpBtn()
    {
        return FindObjectOfType<Panel_Details>().GetAllotExpBtn();
    }

    UIWidget GetAlotMaxExpBtn()
    {
        return FindObjectOfType<Panel_Details>().GetAllotMaxExpBtn();
    }

    UIWidget GetAcceptAllotBtn()
    {
        return FindObjectOfType<Panel_Details>().GetAcceptAllotExpBtn();
    }

    void Awake()
    {
        // Container clicks go through ClickContainer, so steps can swap clickContainer without
        // registering the listener again.
        UIEventListener.Get(container).onClick = ClickContainer;
    }

    void ClickContainer(GameObject go)
    {
        if (clickContainer != null)
        {
            clickContainer();
        }
    }

    /// <summary>
    /// Clears the singleton reference and both callbacks so that nothing keeps this destroyed
    /// object alive.
    /// </summary>
    void OnDestroy()
    {
        root = null;
        _instance = null;
        filter = null;
        clickContainer = null;
        tutorialEnd = null;
    }
}
