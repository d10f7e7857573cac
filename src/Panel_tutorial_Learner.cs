/*
 * Drives a four-step guided tutorial overlay. Each step places a UIFilter highlight over one real
 * button, shows the teacher head, a localized tip and a finger, and arms a full-screen ClickPanel.
 * A click on that panel forwards the click to the highlighted button, hides the overlay and starts
 * the next step 0.3 seconds later. The steps go from the main panel's show button to the first
 * verList entry, then to a mall button and a mall item. Close removes the panel and runs the
 * caller's callback.
 */
using UnityEngine;
using System.Collections;
using System;

public class Panel_tutorial_Learner : MonoBehaviour
{

    public static Panel_tutorial_Learner Instance { get; private set; }


    [SerializeField]
    private GameObject root;
    [SerializeField]
    private GameObject ui_filter; // 新手引导遮罩
    [SerializeField]
    private GameObject ClickPanel; // 全屏点击
    [SerializeField]
    private GameObject sp_finger;//手指图标
    [SerializeField]
    private GameObject bg;//中间空出来的地方
    [SerializeField]
    private GameObject sp_teachers_head;//老师的头像
    [SerializeField]
    private UILabel labTips;//提示的话
    [SerializeField]
    private GameObject sp_tipsBG;

    [SerializeField]
    private Action CallBack; //回调
    UIFilter uifileter;

    /// <summary>
    /// The panel starts hidden and becomes visible only through PlayTutorial.
    /// </summary>
    private void Awake()
    {
        gameObject.SetActive(false);
        bg.SetActive(false);
        Instance = this;
    }

    /// <summary>
    /// Checks BattleMgr once per fixed update and starts the tutorial as soon as no battle is
    /// running; the coroutine ends right after that.
    /// </summary>
    public IEnumerator PlayTutorial_Coroutine(Action Callback)
    {
        while (true)
        {
            if (!MonoSingleton<BattleMgr>.Instance.battling)
            {
                PlayTutorial(Callback);
                break;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Stores the callback for Close and folds the main panel before the first step.
    /// </summary>
    public void PlayTutorial(Action CallBack = null)
    {
        this.CallBack = CallBack;
        gameObject.SetActive(true);
        Panel_Main.Instance.TryFolding(true);
        FirstStep();
    }

    /// <summary>
    /// 告诉玩家按这儿：打开精灵窗口
    /// </summary>
    void FirstStep()
    {
        // The filter is cloned from ui_filter under root only here; the later steps reuse and move
        // this copy.
        uifileter = NGUITools.AddChild(root, ui_filter).GetComponent<UIFilter>();
        uifileter.gameObject.SetActive(true);
        Vector3 pos = sp_teachers_head.transform.localPosition;
        pos.y = 86f;
        sp_teachers_head.transform.localPosition = pos;
        ClickPanel.SetActive(true);
        if (Panel_Main.Instance != null)
        {
            uifileter.UpdatePanel(Panel_Main.Instance.btnShow.GetComponent<UIWidget>());
            sp_teachers_head.SetActive(true);
            labTips.text = Localization.Get("k8361");
            sp_finger.transform.localPosition = new Vector3(470, 198, 0);
            // The handler clears itself and hides ClickPanel before the pause, so later clicks
            // cannot forward the click again.
            UIEventListener.Get(ClickPanel).onClick = (go) =>
            {
                //隐藏引导
                UIEventListener.Get(Panel_Main.Instance.btnShow).TryOnClick();
                uifileter.gameObject.SetActive(false);
                sp_teachers_head.SetActive(false);
                bg.SetActive(true);
                UIEventListener.Get(ClickPanel).onClick = null;
                ClickPanel.SetActive(false);
                StartCoroutine(SetMethodPause(0.3f, SecondStep));
            };
        }
        else
        {
            Close();
            Debug.LogWarning("找不到主界面UI");
        }
    }

    /// <summary>
    /// Highlights the first verList entry of the main panel; without the filter made by FirstStep,
    /// it removes the panel instead.
    /// </summary>
    void SecondStep()
    {
        if (uifileter != null)
        {
            if (Panel_Main.Instance != null)
            {
                ClickPanel.SetActive(true);
                bg.SetActive(false);
                uifileter.gameObject.SetActive(true);
                sp_teachers_head.SetActive(true);
                labTips.text = Localization.Get("k8362");
                Vector3 pos = sp_finger.transform.localPosition;
                pos.x = 370;
                sp_finger.transform.localPosition = pos;
                uifileter.UpdatePanel(Panel_Main.Instance.verList[0].GetComponent<UIWidget>());
                UIEventListener.Get(ClickPanel).onClick = (go) =>
                {
                    UIEventListener.Get(ClickPanel).onClick = null;
                    uifileter.gameObject.SetActive(false);
                    sp_finger.SetActive(false);
                    bg.SetActive(true);
                    sp_teachers_head.SetActive(false);
                    ClickPanel.SetActive(false);
                    UIEventListener.Get(Panel_Main.Instance.verList[0]).TryOnClick();
                    StartCoroutine(SetMethodPause(0.3f, ThirdStep));
                };
            }
        }
        else
        {
            GameUIControl.Instance.DeletePanel(this.gameObject);
            Debug.LogWarning("找不到主界面UI");
        }
    }

    void ThirdStep()
    {
        // If the mall is not open, the tutorial ends here through Close.
        if (Panel_Mall.Instance != null)
        {
            sp_finger.SetActive(true);
            sp_finger.transform.localPosition = new Vector3(178, 81, 0);
            ClickPanel.SetActive(true);
            sp_teachers_head.SetActive(true);
            Vector3 pos = sp_teachers_head.transform.localPosition;
            pos.y = -205;
            sp_teachers_head.transform.localPosition = pos;
            labTips.text = Localization.Get("k8363");
            GameObject btnMall = Panel_Mall.Instance.btn_SelectedExquisiteGoods;
            uifileter.UpdatePanel(btnMall.GetComponent<UIWidget>());
            bg.SetActive(false);
            uifileter.gameObject.SetActive(true);
            UIEventListener.Get(ClickPanel).onClick = (go) =>
            {
                UIEventListener.Get(btnMall).TryOnClick();
                uifileter.gameObject.SetActive(false);
                sp_finger.SetActive(false);
                bg.SetActive(true);
                ClickPanel.SetActive(false);
                sp_teachers_head.SetActive(false);
                UIEventListener.Get(ClickPanel).onClick = null;
                StartCoroutine(SetMethodPause(0.3f, FourthStep));

            };
        }
        else
        {
            Close();
        }

    }

    /// <summary>
    /// Scrolls the mall list to a fixed offset and highlights the item fetched below; if that item
    /// is missing, the tutorial closes.
    /// </summary>
    void FourthStep()
    {
        uifileter.gameObject.SetActive(true);
        sp_finger.SetActive(true);
        bg.SetActive(false);
        sp_teachers_head.SetActive(true);
        labTips.text = Localization.Get("k8364");
        // The clip offset and the panel's y position are set to opposite values of the same size,
        // the pair that NGUI scroll views change together when scrolling.
        Panel_Mall.Instance.scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, -1924);
        Vector3 needPos = Panel_Mall.Instance.scrollView.gameObject.transform.localPosition;
        needPos.y = 1924;
        sp_finger.transform.localPosition = new Vector3(-405, -28, 0);
        Panel_Mall.Instance.scrollView.gameObject.transform.localPosition = needPos;
        UIMallItem mallItem = Panel_Mall.Instance.GetMallItem(3033, Panel_Mall.SelectType.Boutique);
        if (mallItem != null)
            Debug.Log(mallItem.GetItem().GetName());
        if (mallItem != null)
        {
            uifileter.UpdatePanel(mallItem.GetComponent<UIWidget>());
            Vector3 filPos = uifileter.transform.localPosition;
            uifileter.transform.localPosition = filPos;
            ClickPanel.SetActive(true);
            // Either a click on the overlay or a click on the tip background ends the tutorial,
            // and each handler clears itself first.
            UIEventListener.Get(ClickPanel).onClick = (go) =>
            {
                UIEventListener.Get(ClickPanel).onClick = null;
                Close();
            };
            UIEventListener.Get(sp_tipsBG).onClick = (go) =>
            {
                UIEventListener.Get(sp_tipsBG).onClick = null;
                Close();
            };
        }
        else
        {
            Debug.LogWarning("找不到正确的ITem");
            Close();
        }
    }

    /// <summary>
    /// Instance is cleared before the panel is deleted, and the callback from PlayTutorial runs
    /// after the delete request.
    /// </summary>
    void Close()
    {
        Instance = null;
        GameUIControl.Instance.DeletePanel(this.gameObject);
        if (CallBack != null)
        {
            CallBack();
        }
    }

    /// <summary>
    /// Waits t seconds of scaled time, then calls callBack on this component.
    /// </summary>
    IEnumerator SetMethodPause(float t, Action callBack)
    {
        yield return new WaitForSeconds(t);
        callBack();
    }
}
