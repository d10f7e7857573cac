/*
 * Drives the start menu. Awake hooks up the start, continue and about buttons, picks the start
 * sprite from whether any save exists, and sets the about panel to its first tab. Start hides the
 * button panel, and a coroutine waits for scene loading to end before the project file check runs.
 * During the check ShowHDMsg reports progress; when it ends, FinishCheckFile opens the update
 * notice, and accepting it shows the buttons again. In the about panel, currBtnA, currPageA and
 * currPanelA are kept at the same tab index. GetTabBtns is an editor menu action that rebuilds the
 * tab buttons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("UI Menu/UIPanels/Panel_Start")]
public class Panel_Start : UISingleton<Panel_Start>
{

	#region const

	#endregion

	#region members

	#region SerializeField
	[SerializeField]
	private GameObject btnStart;	
	[SerializeField]
	private GameObject btnContinue;
	[SerializeField]
	private GameObject btnAbout;
	[SerializeField]
	private UISprite spStart;

	[SerializeField]
	private GameObject btnPanel;
	[SerializeField]
	private UILabel showText;
	[SerializeField]
	private UITable tabBtnTable;
	[SerializeField]
	private GameObject aboutPanel;
	[SerializeField]
	private GameObject btnCloseA;
	//关于界面
	[SerializeField]
	private List<GameObject> tabBtns;
	[SerializeField]
	private List<GameObject> panels;
	[SerializeField]
	private Color norColor;
	[SerializeField]
	private Color pasColor;
	[SerializeField]
	private UILabel labVers;
		
	#endregion

	#region public members

	public Panel_SaveOrLoad dataPanel { get; set; }

	#endregion

	#region private members

	/// <summary>
	/// These hold the highlighted tab button, its index and its visible panel. OnBtnTabClick
	/// changes all three together.
	/// </summary>
	private GameObject currBtnA;
	private int currPageA;
	private GameObject currPanelA;
	
	#endregion

	#endregion
	#region methods
	void OnDestroy()
	{
		dataPanel = null;
        _instance = null;
	}
	
	void Awake()
	{
		UIEventListener.Get (btnStart).onClick = StartBtnCB;
		UIEventListener.Get (btnContinue).onClick = ContinueBtnCB;
		UIEventListener.Get(btnAbout).onClick = ClickBtnAbout;
		//有无存档
		spStart.spriteName = DataManager.I.Size() > 0 ? "login_ui_8" : "login_ui_3";
		//关于界面初始化
		aboutPanel.SetActive(false);
		labVers.text = string.Format(Localization.Get("k5040"), "2.2.7");
		UIEventListener.Get(btnCloseA).onClick = (GameObject go) =>
		{
			aboutPanel.SetActive(false);
		};
		foreach(GameObject tabBtn in tabBtns)
		{
			UIEventListener.Get(tabBtn).onClick = OnBtnTabClick;
		}
		// The first tab starts selected with the selected sprite and label colour. Every panel is
		// hidden before panel 0 is shown.
		currBtnA = tabBtns[0];
		currPageA = 0;
		currBtnA.GetComponent<UISprite>().spriteName = "about6";
		currBtnA.transform.GetChild(0).GetComponent<UILabel>().color = pasColor;
		foreach(GameObject o in panels)
		{
			o.SetActive(false);
		}
		currPanelA = panels[0];
		currPanelA.SetActive(true);
	}

	void Start()
	{
		// The buttons stay hidden until the update notice is accepted in FinishCheckFile.
		btnPanel.SetActive(false);
		StartCoroutine(WaitCheckFile());
	}

	IEnumerator WaitCheckFile()
	{
		// Checks once per frame until HandleLoadScene.bLoading clears, so the file check does not
		// start during a scene load.
		while(HandleLoadScene.bLoading)
		{
			yield return null;
		}
		ProjFileManager.Instance.CheckFile(FinishCheckFile, ShowHDMsg);
	}

	void OnBtnTabClick(GameObject go)
	{
		AudioManager.Instance.ClickPlay(SoundType.Click);
		// The tab index comes from the button's GameObject name, which GetTabBtns sets to "0" to
		// "3". A non-numeric name makes Convert.ToInt32 throw.
		int pageIndex0 = Convert.ToInt32(go.name);
		// Clicking the current tab only plays the click sound.
		if(currPageA == pageIndex0)
		{
			return;
		}
		// Restores the old tab's normal look, then moves the highlight and the visible panel to
		// the new index.
		currBtnA.GetComponent<UISprite>().spriteName = "about2";
		currBtnA.transform.GetChild(0).GetComponent<UILabel>().color = norColor;
		currPageA = pageIndex0;
		currBtnA = tabBtns[currPageA];
		currBtnA.GetComponent<UISprite>().spriteName = "about6";
		currBtnA.transform.GetChild(0).GetComponent<UILabel>().color = pasColor;
		currPanelA.SetActive(false);
		currPanelA = panels[currPageA];
		currPanelA.SetActive(true);
	}

	void FinishCheckFile()
	{
		showText.text = string.Empty;
		
        // Accepting the notice shows the start buttons and removes the notice panel. The notice
        // receives this action only after its panel has loaded.
        System.Action clickAccept = () =>
        {
			btnPanel.SetActive(true);
			GameUIControl.Instance.DeletePanel(GameUIType.pnl_update_notice);
        };
		
		System.Action<GameObject> callback = go =>
		{
			UIUpdateNotice ui = go.GetComponent<UIUpdateNotice>();
			ui.Open(clickAccept);
		};
		GameUIControl.Instance.LoadUINP(GameUIType.pnl_update_notice, callback);
		AudioManager.Instance.BGMAudioPlay(GameAreaType.WO_T2_H3_L1);
	}

	public void Init(Panel_SaveOrLoad dataUI)
	{
		this.dataPanel = dataUI;
	}
	
	void StartBtnCB(GameObject go)
	{
		btnPanel.SetActive(false);
		LogicHelper.WaitFor(()=>LoadSceneManager.Instance.LoadSceneByName("CreateRole"), 1);
	}

	void ContinueBtnCB(GameObject go)
	{
		// With no save/load panel yet, the confirmation panel is loaded first and the save/load
		// panel is loaded inside its callback. UpdatePanel runs only after both have loaded.
		if(UISingleton<Panel_SaveOrLoad>.Instance == null)
		{
			GameUIControl.Instance.LoadUINP(GameUIType.pnl_confirmation, h => 
			{
				GameUIControl.Instance.LoadUINP(GameUIType.Panel_SaveOrLoad, gu => { UISingleton<Panel_SaveOrLoad>.Instance.UpdatePanel();});
			});
		}
		else
		{
			UISingleton<Panel_SaveOrLoad>.Instance.UpdatePanel();
		}
	}
	
	void ClickBtnAbout(GameObject go)
	{
		aboutPanel.SetActive(true);
	}
	
	/// <summary>
	/// isFirst only picks which localized prefix is used. Both cases append the count in full-width
	/// brackets, so curr 3 and max 10 give "…（3/10）".
	/// </summary>
	void ShowHDMsg(int curr, int max, bool isFirst)
	{
		if(isFirst)
		{
			showText.text = Localization.Get("k113000") + "（"+curr+"/"+max+"）";
		}
		else
		{
			showText.text = Localization.Get("k113001") + "（"+curr+"/"+max+"）";
		}
	}

    [ContextMenu("GetTabBtns")]
    public void GetTabBtns()
    {
        int num = tabBtnTable.transform.childCount;
        // An empty table returns early and leaves tabBtns unchanged.
        if(num <= 0)
        {
            return;
        }
        tabBtns = new List<GameObject>();
        // All children after the first are gathered before any is destroyed, so removal does not
        // shift the indices being read. DestroyImmediate is used because this runs from the editor
        // context menu.
        List<GameObject> goList = new List<GameObject>();
        for(int i = 1; i < num; i++)
        {
            goList.Add(tabBtnTable.transform.GetChild(i).gameObject);
        }
        foreach(GameObject go in goList)
        {
            DestroyImmediate(go);
        }
        // Child 0 is kept as the template, named "0" with key k140000. Three copies get names "1"
        // to "3" and keys k140001 to k140003, giving four tabs in order.
        Transform tr = tabBtnTable.transform.GetChild(0);
        tr.name = "0";
        int ind = 140000;
        tr.GetChild(0).GetComponent<UILocalize>().key = "k" + ind;
        tabBtns.Add(tr.gameObject);
        for(int i = 1; i < 4; i++)
        {
            Transform siW = Instantiate(tr) as Transform;
            siW.parent = tabBtnTable.transform;
            siW.localScale = Vector3.one;
            siW.name = i + "";
            siW.GetChild(0).GetComponent<UILocalize>().key = "k" + (ind + i);
            tabBtns.Add(siW.gameObject);
        }
        tabBtnTable.Reposition();
    }
	#endregion
}
