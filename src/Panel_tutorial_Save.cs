/*
 * Runs a three-step tap-through tutorial that highlights, in turn, btnShow on the main panel,
 * verList[4] on the main panel and the save widget of the save/load panel. Each step moves the
 * finger icon and tutor head, sets a localized tip and gives ClickPanel a one-shot handler. That
 * handler hides the overlay, forwards the tap to the highlighted control with TryOnClick and
 * starts a delayed call to the next step. The filter created in the first step is reused by the
 * later steps. Close clears Instance, asks GameUIControl to delete the panel and then runs the
 * callback stored by PlayTutorial.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 向玩家介绍如何保存游戏的引导面板
/// </summary>
public class Panel_tutorial_Save : MonoBehaviour
{

    [SerializeField]
    GameObject root;	//父物体节点

    [SerializeField]
    GameObject ui_filter;	//滤镜UI

    [SerializeField]
    GameObject ClickPanel;  //点击本面板关闭本面板的点击面板

    [SerializeField]
    GameObject sp_finger;	//指引的手型图标，7.4新方案

    [SerializeField]
    GameObject bg;			//闪烁图标

    [SerializeField]
    GameObject sp_teachers_head;//博士头像

    [SerializeField]
    UILabel labTips;			//文本

    [SerializeField]
    GameObject sp_tipsBG;

    [SerializeField]
    System.Action CallBack; //关闭本面板后的回调方法

    /// <summary>
    /// Created once by FirstStep under root; SecondStep and ThirdStep only re-aim and re-show it,
    /// so they need FirstStep to have run.
    /// </summary>
    UIFilter uifileter;     //滤镜脚本

    public static Panel_tutorial_Save Instance
    {
        get;
        private set;
    }

    void Awake()
    {
        Instance = this;
        bg.SetActive(false);
        gameObject.SetActive(false);

    }

    /// <summary>
    /// 播放，并将回调函数保存到本脚本中
    /// </summary>
    /// <param name="CallBack"></param>
    public void PlayTutorial(System.Action CallBack = null)
    {
        // Stored before any step so every path into Close, including the early exit in FirstStep,
        // can invoke it.
        this.CallBack = CallBack;
        gameObject.SetActive(true);
        FirstStep();
    }
    void FirstStep()
    {
        if (Panel_Main.Instance != null)
        {
            uifileter = NGUITools.AddChild(root, ui_filter).GetComponent<UIFilter>();
            uifileter.UpdatePanel(Panel_Main.Instance.btnShow.GetComponent<UIWidget>());
            sp_finger.SetActive(true);
            sp_finger.transform.localPosition = new Vector3(470, 198);
            ClickPanel.SetActive(true);
            var pos = sp_teachers_head.transform.localPosition;

            pos.y = 86;
            sp_teachers_head.transform.localPosition = pos;
            sp_teachers_head.SetActive(true);
            labTips.text = Localization.Get("k8365");

            UIEventListener.Get(ClickPanel).onClick = (go) =>
            {
                // Cleared first so a second tap during the delay cannot forward another click or
                // start a second coroutine.
                UIEventListener.Get(ClickPanel).onClick = null;

                uifileter.gameObject.SetActive(false);

                bg.SetActive(true);

                sp_teachers_head.SetActive(false);
                sp_finger.SetActive(false);
                // Passes the tap to the real button so its normal click response runs.
                UIEventListenerExtends.TryOnClick(UIEventListener.Get(Panel_Main.Instance.btnShow));

                StartCoroutine(SetMethodPause(0.7f, SecondStep));
            };
        }
        else
        {
            Debug.LogWarning("主界面UI并不存在");
            Close();
        }
    }
    void SecondStep()
    {
        sp_finger.SetActive(true);
        sp_finger.transform.localPosition = new Vector3(-139, 198);
        uifileter.UpdatePanel(Panel_Main.Instance.verList[4].GetComponent<UIWidget>());
        bg.SetActive(false);
        uifileter.gameObject.SetActive(true);
        sp_teachers_head.SetActive(true);
        labTips.text = Localization.Get("k8366");
        ClickPanel.SetActive(true);

        UIEventListener.Get(ClickPanel).onClick = (go) =>
        {
            UIEventListener.Get(ClickPanel).onClick = null;

            bg.SetActive(true);

            uifileter.gameObject.SetActive(false);

            sp_teachers_head.SetActive(false);

            sp_finger.SetActive(false);
            // Unlike the first step, ClickPanel is turned off during the 0.3 s wait; ThirdStep
            // turns it back on.
            ClickPanel.SetActive(false);
            UIEventListenerExtends.TryOnClick(UIEventListener.Get(Panel_Main.Instance.verList[4]));
            StartCoroutine(SetMethodPause(0.3f, ThirdStep));

        };

    }

    void ThirdStep()
    {
        sp_finger.SetActive(true);
        sp_finger.transform.localPosition = new Vector3(-227, 156);
        // If no save/load panel exists at this point, the tutorial ends through Close.
        if (Panel_SaveOrLoad.Instance == null)
        {
            Close();
            return;
        }
        uifileter.UpdatePanel(Panel_SaveOrLoad.Instance.GetSaveWidget());
        bg.SetActive(false);
        uifileter.gameObject.SetActive(true);
        var pos = sp_teachers_head.transform.localPosition;
        pos.y = -84;
        sp_teachers_head.transform.localPosition = pos;
        sp_teachers_head.SetActive(true);
        labTips.text = Localization.Get("k8367");
        ClickPanel.SetActive(true);
        UIEventListener.Get(ClickPanel).onClick = (go) =>
        {
            Close();
        };
    }

    /// <summary>
    /// Runs on this component, so if the panel is deactivated or destroyed before the delay ends,
    /// method is not called.
    /// </summary>
    IEnumerator SetMethodPause(float t, System.Action method)
    {
        yield return new WaitForSeconds(t);
        method();

    }

    /// <summary>
    /// 关闭本面板
    /// </summary>
    void Close()
    {
        Instance = null;
        GameUIControl.Instance.DeletePanel(gameObject);
        if (CallBack != null)
        {
            CallBack();
        }
    }
}
