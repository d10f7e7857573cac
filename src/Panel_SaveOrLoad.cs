/*
 * Runs the save/load screen: saving new or overwriting games, loading and deleting slots, and
 * rebuilding the slot list. ClickSave picks a path: overwrite after confirmation when currIndex is
 * set, refuse when MaxSize slots are used, or open the name prompt, whose confirm button stores
 * the name and runs the pending SaveCallback. Save, load and delete each show a tip, defer the
 * DataManager call through LogicHelper.WaitFor, then defer once more before hiding the tip and
 * closing or refreshing. Loading also sets HandleLoadScene.bLoadSave and invokes loadOk before the
 * Play scene is requested.
 */
using System;
using UnityEngine;
public class Panel_SaveOrLoad : UISingleton<Panel_SaveOrLoad>
{
	[SerializeField]
	GameObject btn_Save;		//储存按钮
	[SerializeField]
	GameObject btn_Back;		//退出按钮
	[SerializeField]
	GameObject pnlInput;		//输入文本的面板
	[SerializeField]
	GameObject btn_InptuConfirm;	//确认按钮
	[SerializeField]
	UILabel lab_Input;		//输入的名字
	[SerializeField]
	LoadSItem load_Item;		//每一个存档面板
	[SerializeField]
	UITable load_table;		//挂载存档的地方
	[SerializeField]
	UILabel lab_count;		//存档数量统计
	[SerializeField]
	UIScrollView sv;		//滚动条

	/// <summary>
	/// Caps new saves in ClickSave and is the second value shown by the slot counter.
	/// </summary>
	private const int MaxSize = 3;//最多存档数量

	/// <summary>
	/// Holds the save to run after the name prompt; Click_BtnInput calls it once and clears it, so
	/// a repeated confirm does nothing.
	/// </summary>
	private Action SaveCallback;

	private static string CounterTipsFormat { get { return Localization.Get ("k5029"); } }

	void Awake ()
	{
		UIEventListener.Get (btn_InptuConfirm).onClick = Click_BtnInput;
		UIEventListener.Get (btn_Save).onClick = ClickSave;
		UIEventListener.Get (btn_Back).onClick = ClickClose;
	}
	
	void OnDestory()
	{
		UISingleton<Panel_SaveOrLoad>._instance = null;
		SaveCallback = null;
		loadOk = null;
	}

	private string str_Input;

	public System.Action loadOk;
	
	void ClickSave (GameObject go)
	{
		var uiCb = UISingleton<UIConfirmationBox>.Instance;
		var dMgr = DataManager.I;

		// Saving is refused in these three scenes; ClickClose checks the same scene names.
		if (Application.loadedLevelName == "Start" ||
		    Application.loadedLevelName == "Logo" ||
		    Application.loadedLevelName == "Loading")
		{
			uiCb.Show(Localization.Get("k8283"));
			return;
		}

		// A non-negative currIndex selects the overwrite path; otherwise a new save needs a free
		// slot and a name.
		bool replace = dMgr.currIndex >= 0;

		// The lambda captures the replace variable itself, so SaveCurrentData gets whatever value
		// replace holds when the confirmation fires, not when this line runs.
		Action doSave = () =>
		{
			SaveCurrentData(replace);
		};

		Action inputName = () =>
		{
			lab_Input.text = string.Empty;
			SaveCallback = doSave;
			replace = false;
			
			pnlInput.SetActive(true);
		};

		// The full-slots check only applies to new saves; an overwrite reuses an existing slot and
		// is allowed even at MaxSize.
		if (replace)
		{
			// 替换数据
			uiCb.Show(Localization.Get("k8280"), doSave);
		}
		else if (dMgr.Size() >= MaxSize)
		{
			// 数据已满
			uiCb.Show(Localization.Get("k8284"));
			return;
		}
		else
		{
			// 存入新数据
			uiCb.Show(Localization.Get("k8294"), inputName);
		}
	}
	/// <summary>
	/// 点击确认按钮
	/// </summary>
	void Click_BtnInput (GameObject go)
	{
		// The name is copied before the label is cleared because the deferred save in
		// SaveCurrentData reads str_Input later.
		str_Input = lab_Input.text;
		pnlInput.SetActive (false);
		lab_Input.text = String.Empty;
		
		if (SaveCallback!=null)
		{
			SaveCallback();
			SaveCallback = null;
		}
	}
	/// <summary>
	/// 删除指定存档
	/// </summary>
	public void ClickBtnDeleteData (LoadSItem ui)
	{
		UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8282"), ()=>{
			GameUIControl.Instance.ShowTips(true, Localization.Get("k5030"));
			// After deletion the list is rebuilt from DataManager, so the removed slot disappears
			// and the counter drops by one.
			Action upd = ()=>{
				GameUIControl.Instance.ShowTips(false, String.Empty);
				UpdatePanel();
			};
			Action l = ()=>{
				DataManager.I.DeleteData(ui.index);
				LogicHelper.WaitFor(upd,1);
			};
			LogicHelper.WaitFor(l,1);
		});
	}
	
	/// <summary>
	/// 读取存档
	/// </summary>
	/// <param name="ui">当前存档的ui</param>
	public void ClickBtnLoadData(LoadSItem ui)
	{
		UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8281"), () =>
		{
			// 做加载数据的前置工作。

			// 隐藏界面
			root.SetActive(false);
			// 显示提示
			GameUIControl.Instance.ShowTips(true, Localization.Get("k5031"));
			// 隐藏开始界面的root
			if (UISingleton<Panel_Start>.Instance != null)
				UISingleton<Panel_Start>.Instance.root.SetActive(false);

			// Runs after the data is loaded: marks the load, applies loadOk, starts the Play
			// scene, and closes with foldMain so the main panel is folded.
			Action hid = () =>
			{
				// 标记加载存档
				HandleLoadScene.bLoadSave = true;
				
				// 显示提示
				GameUIControl.Instance.ShowTips(false,String.Empty);
				// 应用加载数据
				if (loadOk != null)
					loadOk();
				
				// 载入游戏场景
				LoadSceneManager.Instance.LoadSceneByName("Play");
				Close(true);
			};

			Action l = ()=>{
				DataManager.I.LoadData(ui.index);
				LogicHelper.WaitFor(hid,1);
			};
			LogicHelper.WaitFor(l,1);
		});
	}

	public void UpdatePanel ()
	{
		root.SetActive (true);
		Transform tran_Load_table = load_table.transform;
		// Every existing slot entry is destroyed first, so repeated calls never duplicate rows.
		for (int i = tran_Load_table.childCount - 1 ; i >= 0  ; i --)
		{
			Destroy(tran_Load_table.GetChild (i).gameObject);
		}
		
		DataManager dMgr = DataManager.I;
		
		int num = dMgr.Size ();
		for (int i = 0 ; i < num ; i ++)
		{
			LoadSItem l_temp = NGUITools.AddChild (load_table.gameObject, load_Item.gameObject).GetComponent<LoadSItem>();
			if (l_temp != null)
			{
				// Each row gets its slot index, which ClickBtnLoadData and ClickBtnDeleteData
				// later pass to DataManager.
				l_temp.UpdatePanel (dMgr.GetDataTime(i), dMgr.GetDataAre(i), dMgr.GetSave_Name(i), i);
			}
		}
		load_table.Reposition ();

		LogicHelper.WaitFor (sv.ResetPosition, 1);
		
		// With two saves the format gets 2 and 3 as its arguments.
		lab_count.text = string.Format (CounterTipsFormat, num, MaxSize);
	}
	
	void ClickClose (GameObject go)	
	{ 
		// In these scenes the panel is only hidden, not deleted, so it can be shown again.
		if (Application.loadedLevelName == "Start" ||
		    Application.loadedLevelName == "Logo" ||
		    Application.loadedLevelName == "Loading")
		{
			root.SetActive(false);
		}
		else
		{
			Close(false); 
		}
	}

	void Close (bool foldMain)
	{
		root.SetActive (false);
		GameUIControl.Instance.DeletePanel(gameObject);
		
		if (foldMain && Panel_Main.Instance != null)
		{
			Panel_MainExtends.TryFolding(Panel_Main.Instance, true);
		}
	}

	void SaveCurrentData (bool replace)
	{
		var pc = PlayerControl.Instance;
		var tm = TransferManager.Instance;
		var dMgr = DataManager.I;
		var gd = dMgr.currData;
		
		// Without a PlayerControl or TransferManager nothing happens and the panel stays open.
		if (pc!=null && tm!=null)
		{
			GameUIControl.Instance.ShowTips(true, Localization.Get("k5032"));
			root.SetActive(false);
			
			Action hide = ()=>{
				GameUIControl.Instance.ShowTips(false, String.Empty);
				Close(true);

				ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.ArchiveComplete);
			};
			
			// Overwrite calls ReplaceData; a new save first stores the typed name on the current
			// data, then calls SaveData.
			Action save = ()=>{
				if (replace)
				{
					dMgr.ReplaceData();
				}
				else
				{
					gd.fileName = str_Input;
					dMgr.SaveData(string.Empty);
				}
				
				LogicHelper.WaitFor(hide,1);
			};
			
			LogicHelper.WaitFor(save,1);
		}
	}


	public UIWidget GetSaveWidget ()
	{
		return btn_Save.GetComponent<UIWidget>();
	}
}
