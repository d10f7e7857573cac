/*
 * Keeps a single persistent root for the game's UI panels, loading them on request and tracking
 * them by name so later requests reuse the same object. Every Load method first looks for a panel
 * with that name in the pooled list and then in the normal list. Only when none is found does it
 * ask LoadResourceManager, then rename the result, parent it under panels and record it. Two
 * counters act as reference counts, one for the loading mask and one for blocking player control,
 * so overlapping callers must pair each show or block with a matching hide or release. Deletion
 * either hides a pooled panel for reuse or destroys it and unloads unused assets.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameUIControl : MonoBehaviour {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before this component wakes and after
    /// it is destroyed.
    /// </summary>
    public static GameUIControl Instance { get; private set; }
    public Transform panels;
    public Camera mCamera;
    public GameObject loadMask;
    public Panel_Loading ldPanel;
    public List<Font> fonts;
    /// <summary>
    /// When true, DeletePanel only deactivates panels held in the pooled list instead of destroying
    /// them.
    /// </summary>
    public bool isUseObjPool;

    [SerializeField]
    private GameObject pnlTips;
    [SerializeField]
    private UILabel labTips;
    
    /// <summary>
    /// Reports whether the loading panel's progress bar is still animating toward a value given to
    /// PlayLoading.
    /// </summary>
    public bool IsLdPlaying
    {
        get { return ldPanel.isPlaying; }
    }

    /// <summary>
    /// The text is assigned before the tip is shown; when hiding, it is blanked afterwards so no
    /// old message is kept.
    /// </summary>
    public void ShowTips(bool state, string s = "")
    {
        labTips.text = s;
        pnlTips.SetActive(state);
        if (!state)
        {
            labTips.text = string.Empty;
        }
    }

    public List<FunctionUISettings> functionUISettings;//功能id对应的界面

    /// <summary>
    /// Panels added with toPool false; DeletePanel destroys these rather than hiding them.
    /// </summary>
    private List<GameObject> normalPanel;
    /// <summary>
    /// Panels added with toPool true; searched by name before normalPanel and kept alive on delete
    /// while isUseObjPool is set.
    /// </summary>
    private List<GameObject> poolPanel;
    /// <summary>
    /// Number of outstanding ShowLoadMask(true) calls; the mask is visible while it is 1 or more.
    /// </summary>
    private int maskCount;
    /// <summary>
    /// Number of outstanding NotAllowControl calls; control is restored only when it drops below 1.
    /// </summary>
    private int ctrlHideCount;

    void Awake()
    {
        Instance = this;
        normalPanel = new List<GameObject>();
        poolPanel = new List<GameObject>();
    }

    void OnDestroy()
    {
        Instance = null;
    }

    // Use this for initialization
    void Start () {
        Localization.language = "Chinese";

        // The root survives scene loads, so panels parented under it and both tracking lists
        // persist across scenes.
        DontDestroyOnLoad(gameObject);
        loadMask.SetActive(false);
    }

    /// <summary>
    /// Blocks player control for the whole animation; the matching AllowControl happens in
    /// PlayMutAnimIn once the particle system stops, before fl runs.
    /// </summary>
    public void PlayMutAnim(MutAnimType type, Action fl)
    {
        NotAllowControl();
        LoadResourceManager.Instance.LoadMutAnim(type, (GameObject go) =>
        {
            UnifiedChange.ResetShader(go.transform);
            // Placed under the panel root at unit scale so it displays like a panel, but it is not
            // added to either tracking list.
            go.transform.parent = panels;
            go.transform.localScale = Vector3.one;
            StartCoroutine(PlayMutAnimIn(go.GetComponent<ParticleSystem>(), fl));
        });
    }

    IEnumerator PlayMutAnimIn(ParticleSystem ps, Action fl)
    {
        ps.Play();
        // Polls once per frame; the object is destroyed only after the particle system reports it
        // has stopped.
        while (ps.isPlaying)
        {
            yield return null;
        }
        Destroy(ps.gameObject);
        Resources.UnloadUnusedAssets();
        AllowControl();
        if (fl != null)
        {
            fl();
        }
    }

    /// <summary>
    /// Linear search by hashId; returns the first match, or null when nothing matches or the list
    /// is empty.
    /// </summary>
    public FunctionUISettings GetFunctionUISettings(int id)
    {
        FunctionUISettings fs = null;
        for (int i = 0, max = functionUISettings.Count; i < max; i++)
        {
            fs = functionUISettings[i];
            if (fs.hashId == id)
            {
                return fs;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads from an asset bundle named after the enum value plus ".unity3d", with the loading mask
    /// shown during the load, and records the result as a normal panel.
    /// </summary>
    public void LoadUI(GameUIType type, Action<GameObject> fl)
    {
        string uiName = type.ToString();
        if (CheckHavePanel(uiName, fl))
        {
            return;
        }
        ShowLoadMask(true);
        LoadResourceManager.Instance.LoadObject(uiName + ".unity3d", uiName, (go) => {
            ShowLoadMask(false);
            // The name must equal type.ToString() so that FindPanelByName finds this object on
            // later loads and deletes.
            go.name = uiName;
            AddPanel(go, false);
            if (fl != null)
            {
                fl(go);
            }
        });
    }

    /// <summary>
    /// Same flow as LoadUI, but the object comes from LoadGameUIType instead of an explicit bundle
    /// name.
    /// </summary>
    public void LoadUINP(GameUIType type, Action<GameObject> fl)
    {
        string uiName = type.ToString();
        if (CheckHavePanel(uiName, fl))
        {
            return;
        }
        ShowLoadMask(true);
        LoadResourceManager.Instance.LoadGameUIType(type, (go) => {
            ShowLoadMask(false);
            go.name = uiName;
            AddPanel(go, false);
            if (fl != null)
            {
                fl(go);
            }
        });
    }
    
    /// <summary>
    /// Like LoadUINP, but the panel goes into the pooled list, so with isUseObjPool set a later
    /// DeletePanel only hides it and the next load reactivates it.
    /// </summary>
    public void LoadUIToPoolNP(GameUIType type, Action<GameObject> fl)
    {
        string uiName = type.ToString();
        if (CheckHavePanel(uiName, fl))
        {
            return;
        }
        ShowLoadMask(true);
        LoadResourceManager.Instance.LoadGameUIType(type, (go) => {
            ShowLoadMask(false);
            go.name = uiName;
            AddPanel(go, true);
            if (fl != null)
            {
                fl(go);
            }
        });
    }

    /// <summary>
    /// Like LoadUINP without the loading mask.
    /// </summary>
    public void LoadUINoMaskNP(GameUIType type, Action<GameObject> fl)
    {
        string uiName = type.ToString();
        if (CheckHavePanel(uiName, fl))
        {
            return;
        }
        LoadResourceManager.Instance.LoadGameUIType(type, (go) => {
            AddPanel(go, false);
            go.name = uiName;
            if (fl != null)
            {
                fl(go);
            }
        });
    }

    /// <summary>
    /// When a panel is found, it is reactivated, fl runs at once and the caller skips loading.
    /// Returns false when no tracked panel has that name.
    /// </summary>
    private bool CheckHavePanel(string oName, Action<GameObject> fl)
    {
        GameObject go = FindPanelByName(oName);
        if (go != null)
        {
            go.SetActive(true);
            if (fl != null)
            {
                fl(go);
            }
            return true;
        }
        return false;
    }

    private GameObject FindPanelByNameP(string name)
    {
        foreach (GameObject p in poolPanel)
        {
            if(p != null)
            {
                if (p.name == name)
                {
                    return p;
                }
            }
            else
            {
                Debug.LogWarning("UI对象池出现空引用，跳过检测，请使用GameUIControl的DeletePanel删除UI！");
            }
        }
        return null;
    }

    /// <summary>
    /// Pooled panels win when a name appears in both lists; destroyed entries compare equal to null
    /// through Unity's overloaded operator and are skipped.
    /// </summary>
    private GameObject FindPanelByName(string name)
    {
        foreach (GameObject p in poolPanel)
        {
            if(p != null)
            {
                if (p.name == name)
                {
                    return p;
                }
            }
        }
        foreach (GameObject p in normalPanel)
        {
            if (p != null)
            {
                if (p.name == name)
                {
                    return p;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// For two overlapping loads the count goes 0 to 1 (mask shown), 1 to 2, then back to 1 (still
    /// shown) and 0 (hidden), so the mask stays up until the last load finishes.
    /// </summary>
    public void ShowLoadMask(bool bShow)
    {
        if (bShow)
        {
            if (maskCount < 1)
            {
                loadMask.SetActive(true);
            }
            maskCount++;
        }
        else
        {
            maskCount--;
            if (maskCount < 1)
            {
                loadMask.SetActive(false);
            }
        }
    }
    
    public void SetLoadingValue(float v)
    {
        ldPanel.SetValue(v);
    }
    public void PlayLoading(float v)
    {
        ldPanel.PlayLoading(v);
    }

    public void ShowPanels(bool bShow)
    {
        panels.gameObject.SetActive(bShow);
    }

    public void ShowLoading(bool bShow)
    {
        ldPanel.Show(bShow);
    }

	/// <summary>
	/// A null panel is ignored; otherwise it is placed under the panel root at unit scale and
	/// appended to the list chosen by toPool.
	/// </summary>
	public void AddPanel(GameObject panel, bool toPool)
    {
        if (panel == null)
        {
            return;
        }
		panel.transform.parent = panels;
        panel.transform.localScale = Vector3.one;
		if (toPool)
        {
			poolPanel.Add(panel);
		}
        else
        {
			normalPanel.Add(panel);
		}
	}

    private void ResetRenderQueue()
    {
        List<RenderQCtrl> rqs = new List<RenderQCtrl>();
        int childCount = panels.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            RenderQCtrl rq = panels.GetChild(i).GetComponent<RenderQCtrl>();
            if (rq != null && !rq.ignore)
            {
                rqs.Add(rq);
            }
        }
        rqs.Sort(DepthCompare);
        int queue = 3000;
        foreach (RenderQCtrl rq in rqs)
        {
            rq.Arrange(ref queue);
        }
    }

    int DepthCompare(RenderQCtrl rq1, RenderQCtrl rq2)
    {
        if (rq1.depth > rq2.depth)
        {
            return 1;
        }
        else if (rq1.depth < rq2.depth)
        {
            return -1;
        }
        return 0;
    }

    public void DeletePanel(GameUIType type)
    {
        GameObject go = FindPanelByName(type.ToString());
        if (go != null)
        {
            DeletePanel(go);
        }
    }

	/// <summary>
	/// With pooling on, a pooled panel is only deactivated and stays in poolPanel for
	/// CheckHavePanel to reactivate. Any other panel, including pooled ones when pooling is off, is
	/// removed from both lists and destroyed, then unused assets are unloaded.
	/// </summary>
	public void DeletePanel(GameObject panel)
    {
		if (isUseObjPool && poolPanel.Contains(panel))
        {
            panel.SetActive(false);
		}
        else
        {
			poolPanel.Remove(panel);
			normalPanel.Remove(panel);
			Destroy(panel);
            Resources.UnloadUnusedAssets();
		}
	}

    /// <summary>
    /// Destroys every pooled panel regardless of isUseObjPool and empties the list; normal panels
    /// are untouched.
    /// </summary>
    public void ClearPanelPool()
    {
        foreach (GameObject p in poolPanel)
        {
            Destroy(p);
        }
        poolPanel.Clear();

        Resources.UnloadUnusedAssets();
    }

    public void DeleteAll()
    {
        foreach(GameObject p in normalPanel)
        {
            Destroy(p);
        }
        normalPanel.Clear();

        foreach (GameObject p in poolPanel)
        {
            Destroy(p);
        }
        poolPanel.Clear();

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Only the first of nested calls hides the main and control panels and switches the player to
    /// automation; later calls just raise the count. Each target whose instance is null is skipped.
    /// </summary>
    public void NotAllowControl()
    {
        if (ctrlHideCount < 1)
        {
            if (Panel_Main.Instance != null)
            {
                Panel_Main.Instance.ShowUI(false);
            }

            if (Panel_Control.Instance != null)
            {
                Panel_Control.Instance.ShowUI(false);
            }

            if (PlayerControl.Instance != null)
            {
                PlayerControl.Instance.bAutomation = true;
            }
        }
        ctrlHideCount++;
    }

    /// <summary>
    /// 如使用了NotAllowControl，请一定要在UI销毁前调用，不然会造成游戏无法操控
    /// </summary>
    public void AllowControl()
    {
        // With two nested NotAllowControl calls the count goes 2 to 1 with no change, then 1 to 0,
        // when the panels reappear and automation is turned off.
        ctrlHideCount--;
        if (ctrlHideCount < 1)
        {
            if (Panel_Main.Instance != null)
            {
                Panel_Main.Instance.ShowUI(true);
            }

            if (Panel_Control.Instance != null)
            {
                Panel_Control.Instance.ShowUI(true);
            }

            if (PlayerControl.Instance != null)
            {
                PlayerControl.Instance.bAutomation = false;
            }
        }
    }

    /// <summary>
    /// The enum value is used directly as the list index, so the order of fonts must follow
    /// FontType.
    /// </summary>
    public Font GetFont(FontType type)
    {
        return fonts[(int)type];
    }
}
