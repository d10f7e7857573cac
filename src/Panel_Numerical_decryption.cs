/*
 * Runs a number-entry panel. ShowUI stores the expected string and an optional callback and shows
 * the panel. Each number button writes its 1-based list position into the next empty label.
 * Confirm joins the labels, compares the result with the expected string, reports the outcome to
 * the callback and closes the panel. On success a particle effect plays and the panel deletes
 * itself once the effect stops; on failure it is deleted at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Panel_Numerical_decryption : MonoBehaviour
{
    #region MyRegion
    public ParticleSystem ps;
    public static Panel_Numerical_decryption Instance { get; private set; }
    public GameObject root2;
    [SerializeField]
    private GameObject root;
    [SerializeField]
    private Transform numsParent;
    [SerializeField]
    private List<GameObject> btns;
    [SerializeField]
    private List<UILabel> showLab;
    [SerializeField]
    private GameObject btn_confrim;
    [SerializeField]
    private GameObject mask;

    /// <summary>
    /// 下一个要显示数字的标签序号
    /// </summary>
    private int lab_Index;

    /// <summary>
    /// 选择的目标文字
    /// </summary>
    private string destination_Num;
    /// <summary>
    /// Optional, set by ShowUI. It receives whether the entered digits matched destination_Num.
    /// </summary>
    private System.Action<bool> callBack;

    private AudioManager am;
    #endregion

    #region UnityLife
    /// <summary>
    /// Hides the panel, clears and hides every label, and hooks the confirm and number buttons.
    /// </summary>
    void Awake()
    {
        root.SetActive(false);
        am = ResourceMgr<AudioClip, AudioManager>.Instance;
        Instance = this;
        lab_Index = 0;
        UIEventListener.Get(btn_confrim).onClick = new UIEventListener.VoidDelegate(Click_Confirm);
        for (int i = 0; i < showLab.Count; i++)
        {
            showLab[i].text = string.Empty;
            showLab[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < btns.Count; i++)
        {
            UIEventListener.Get(btns[i]).onClick = new UIEventListener.VoidDelegate(Click_Btns);
        }
        
        UnifiedChange.ResetShader(ps.transform);
    }

    void OnDestroy()
    {
        Instance = null;
    }
    #endregion

    #region Click
    /// <summary>
    /// Labels that were never filled add empty text. So if destination_Num is "123", three presses
    /// of 1, 2, 3 match even when more labels exist.
    /// </summary>
    private void Click_Confirm(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        string tempStr = string.Empty;
        for (int i = 0; i < showLab.Count; i++)
        {
            tempStr += showLab[i].text;
        }
        bool isTrue = (tempStr == destination_Num);

        if (callBack != null)
        {
            callBack(isTrue);
        }

        CloseUI(isTrue);
    }

    private void Click_Btns(GameObject go)
    {
        // A button at list position 0 enters 1, so one at position 9 would put "10" into a single
        // label.
        int num = (btns.IndexOf(go) + 1);
        ShowLabNum(num);
        am.ClickPlay(SoundType.Click);
    }
    #endregion

    #region ShowUI

    /// <summary>
    /// 显示UI
    /// </summary>
    public void ShowUI(string strNum, System.Action<bool> callBack = null)
    {
        destination_Num = strNum;
        this.callBack = callBack;
        root.SetActive(true);
        ps.Stop();
    }

    /// <summary>
    /// 在下一个标签上显示点击的数字
    /// </summary>
    private void ShowLabNum(int num)
    {
        // Presses after every label is filled are ignored.
        if (showLab.Count <= lab_Index)
            return;

        showLab[lab_Index].text = num.ToString();
        showLab[lab_Index].gameObject.SetActive(true);

        TweenScale tween = showLab[lab_Index].GetComponent<TweenScale>();
        tween.ResetToBeginning();
        tween.PlayForward();

        lab_Index++;
    }
    #endregion

    #region 关闭UI
    /// <summary>
    /// 关闭UI
    /// </summary>
    private void CloseUI(bool isFinish = false)
    {
        root2.SetActive(false);
        mask.SetActive(false);
        root = null;
        btns = null;
        showLab = null;
        numsParent = null;
        btn_confrim = null;
        am = null;

        if (isFinish)
        {
            ParticlePlay();
        }
        else
        {
            GameUIControl.Instance.DeletePanel(this.gameObject);
        }

    }

    private void ParticlePlay()
    {
        ps.Play();
        StartCoroutine(PsPlay());
    }

    /// <summary>
    /// Checks ps.isPlaying once per fixed update and deletes the panel when it turns false.
    /// </summary>
    IEnumerator PsPlay()
    {
        while (ps.isPlaying)
        {
            yield return new WaitForFixedUpdate();
        }
        GameUIControl.Instance.DeletePanel(this.gameObject);
    }
    #endregion

#region CrateNode
    [ContextMenu("CreateNode")]
    /// <summary>
    /// 创建节点
    /// </summary>
    public void CreateNodeNum()
    {
        int x = 0;
        int posOffSet = 81;
        int totalNum = 12;
        int childCount = numsParent.childCount;
        List<Transform> tfs = new List<Transform>();
        for (int i = 0; i < childCount; i++)
        {
            tfs.Add(numsParent.GetChild(i));
        }
        for (int i = 1; i < childCount; i++)
        {
            DestroyImmediate(tfs[i].gameObject);
        }

        // 第一个
        tfs[0].localPosition = new Vector3(-447f, 217f + 20f, 0);
        x = -447;
        showLab = new List<UILabel>();
        showLab.Add(tfs[0].GetComponentInChildren<UILabel>());
        for (int i = 0; i < (totalNum - 1); i++)
        {
            x += posOffSet;

            GameObject go = NGUITools.AddChild(numsParent.gameObject, tfs[0].gameObject);
            go.transform.localPosition = new Vector3(x, 217f + 20f, 0);
            go.name = tfs[0].name;

            showLab.Add(go.GetComponentInChildren<UILabel>());
        }

    }
    #endregion


}
