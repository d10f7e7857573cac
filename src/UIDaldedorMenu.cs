/*
 * Shows the bag's creature list as slots and lets the player reorder it by dragging one slot onto
 * another. The static start and end slots track the drag until OnDragEnd swaps the two bag indices
 * and redraws. A slot's position in items is used directly as the bag index for every data lookup.
 * Other buttons open the details, handbook, auto top-up, store or mall panels. Each path that
 * leaves the menu calls Release, which clears drag state and unloads the icon texture group,
 * before deleting this panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UIDaldedorMenu : UISingleton<UIDaldedorMenu>
{
	public const int IconGroupId = 111;

	public static UIDaldedorSlot start;

	public static UIDaldedorSlot end;

	[SerializeField] private GameObject btnBack;

	[SerializeField] private GameObject btnHandBook;

	[SerializeField] private GameObject btnReset;

	[SerializeField] private GameObject btnStore;
	
	[SerializeField]
	private List<UIDaldedorSlot> items = new List<UIDaldedorSlot>();

	private GameObject dragIcon;

	private System.Action callback;

	private System.Action tutorialEvent;

	public UIWidget GetFirstPkmBtn()
	{
		return items[0].GetComponent<UIWidget>();
	}

	public void SetTutorialEvent(System.Action callback)
	{
		tutorialEvent = callback;
	}

	public void OnClick(UIDaldedorSlot ui)
	{
		int ind = items.IndexOf(ui);

		if (DataManager.I.currData.GetDaldedor(ind) != null)
		{
			Panel_Details.currPage=ind;
			// Release and DeletePanel run inside the load callback, after the details panel
			// exists; the tutorial callback fires at most once because it is cleared right after
			// it runs.
			GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_Details, (go) => {
				if(tutorialEvent != null)
				{
					tutorialEvent();
					tutorialEvent = null;
				}
				Release();
				GameUIControl.Instance.DeletePanel(this.gameObject);
			});
		}
	}
	
	public void OnDragStart(UIDaldedorSlot ui)
	{
		// Dragging needs a filled slot and at least two entries, since a single entry has nothing
		// to swap with.
		if (DataManager.I.currData.GetDaldedor(items.IndexOf(ui)) != null && DataManager.I.currData.GetDaldedorSize()>1)
		{
			start = ui;
			// A copy of the slot icon is added under root at the next free depth so it draws above
			// the slots, and FollowFinger moves it with the pointer.
			dragIcon = NGUITools.AddChild(root, ui.spIcon.gameObject);
			dragIcon.GetComponent<UIWidget>().depth = NGUITools.CalculateNextDepth(root);
			dragIcon.AddComponent<FollowFinger>();
			start.GetComponent<UIWidget>().alpha = 0.8f;
		}
	}
	
	public void OnDragOut(UIDaldedorSlot ui)
	{
		if (ui != start && start != null)
		{
			ui.GetComponent<UIWidget>().alpha = 1f;
		}
	}
	
	public void OnDragOver(UIDaldedorSlot ui)
	{
		if (ui != start && start != null)
		{
			ui.GetComponent<UIWidget>().alpha = 0.8f;
		}

		// end is set even when hovering over the start slot, so releasing there leaves start ==
		// end and no swap happens.
		end = ui;
		
	}
	
	public void OnDragEnd()
	{
		if (dragIcon != null)
		{
			GameObject.Destroy(dragIcon);
			dragIcon = null;
		}
		
		if (start != null)
		{
			start.GetComponent<UIWidget>().alpha = 1f;
		}

		if (start != end && end != null)
		{
			end.GetComponent<UIWidget>().alpha=1.0f;

			// The list is redrawn only when the data layer reports that the swap succeeded.
			if(DataManager.I.currData.SwapDaldedorsInBag(items.IndexOf(start), items.IndexOf(end)))
				UpdatePanel();
		}
		
		// Both are static, so they are cleared here and in Release so the next drag starts with no
		// selection.
		start = null;
		end = null;
	}
	
	private	void UpdatePanel()
	{
		List<DaldedorData> ps = DataManager.I.currData.GetDaldedors();
		
		int j =0, l = items.Count, k = ps.Count;
		
		for (; j < l; j++)
		{
			// Slots past the end of the data list get null and are reset; e.g. 6 slots and 4
			// entries leave slots 4 and 5 empty.
			items[j].UpdatePanel(j < k ? ps[j] : null);
		}
	}
	
	private void ClickBtnBack(GameObject go)
	{
		Release();
		GameUIControl.Instance.DeletePanel(this.gameObject);

		if (UISingleton<Panel_Money>.Instance != null)
			UISingleton<Panel_Money>.Instance.Show(false);

		// The return callback runs once and is then dropped.
		if (callback != null)
			callback();

		callback = null;
	}

	private void ClickBtnHandBook(GameObject go)
	{
		GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_Handbook, (gu) => {
			gu.GetComponent<Panel_Handbook>().Init();
			Release();
			GameUIControl.Instance.DeletePanel(this.gameObject);
		});
	}

	private void ClickBtnReset(GameObject go)
	{
		GameUIControl.Instance.LoadUIToPoolNP(GameUIType.pnl_autohppp, (go2) => {
			UISingleton<UiDaldedorAutoHPPP>.Instance.RefreshTween();
		});
	}

	private void ClickBtnAccpetUnlockResetBtn()
	{
		if (DataManager.I.currData.UnlockResetBtnInDaldedorMenu())
		{
			this.UpdateResetBtnColor();
		}
		else
		{
			//钻石不足
			StartCoroutine(ShowBuyDiamondTip());
		}
	}

	IEnumerator ShowBuyDiamondTip()
	{
		// Waits one frame so the diamond prompt opens after the current confirmation callback
		// returns, not inside it.
		yield return 1;
		UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8009"), Localization.Get("k8010"), Localization.Get("k8007"), ClickBtnToBuyDiamond);
	}

	private void ClickBtnAccpetUnlockStoreBtn()
	{
		if (DataManager.I.currData.UnlockStoreBtnInDaldedorMenu())
		{
			this.UpdateStoreBtnColor();
		}
		else{
			StartCoroutine(ShowBuyDiamondTip());
		}
	}

	private void ClickBtnStore(GameObject go)
	{
		GameData data = DataManager.I.currData;
		UIConfirmationBox box = UISingleton<UIConfirmationBox>.Instance;
		// Opening the store is refused outright while IsInTS is true.
		if (MonoSingleton<TimeSpaceMgr>.Instance.IsInTS())
		{
			box.Show(Localization.Get("k5039"));
			return;
		}
		if (data.IsAllowToOpenStoreInBagInDaldedorMenu())
		{
			//判断数量
			if (data.GetStoreSize() <= 0)
			{
				box.Show(Localization.Get("k8244"));
				ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.UnClick);
				return;
			}
			GameUIControl.Instance.LoadUIToPoolNP(GameUIType.pnl_store, (gu) => {
				UISingleton<UIStoreMenu>.Instance.UpdatePanel();

				// When the challenge panel exists, the store's return button reactivates it and
				// replays its effect.
				if(Panel_CelestialMonstersChallange.Instance != null)
				{
					gu.GetComponent<UIStoreMenu>().SetReturnBtnCallBack (()=>{
						Panel_CelestialMonstersChallange.Instance.gameObject.SetActive(true);
						Panel_CelestialMonstersChallange.Instance.PlayEffect();
					});
				}

				Release();
				GameUIControl.Instance.DeletePanel(this.gameObject);
			});
			ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
		}
		else
		{
			// When the store is locked, confirming this box tries to unlock it and falls back to
			// the diamond purchase prompt if that fails.
			box.Show(Localization.Get("k8006"), ClickBtnAccpetUnlockStoreBtn);
			ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.UnClick);
		}
	}

	private void ClickBtnToBuyDiamond()
	{
		GameUIControl.Instance.LoadUIToPoolNP(GameUIType.panel_Mall, (gu) => {

			if (UISingleton<Panel_Money>.Instance != null)
				UISingleton<Panel_Money>.Instance.Show(true);
			
			gu.GetComponent<Panel_Mall>().Show(Mall.GroupDType.DiamondRecharge, Panel_Mall.SelectType.DiamondRecharge, false);
			Release();
			GameUIControl.Instance.DeletePanel(this.gameObject);
		});
	}
	
	private void Awake()
	{
		UIEventListener.Get(btnBack).onClick = ClickBtnBack;
		UIEventListener.Get(btnHandBook).onClick = ClickBtnHandBook;
		UIEventListener.Get(btnReset).onClick = ClickBtnReset;
		UIEventListener.Get(btnStore).onClick = ClickBtnStore;
		//1.更新重置按钮颜色
		UpdateResetBtnColor();
		//2.更新仓库按钮颜色
		UpdateStoreBtnColor();
	}

	public void OpenMenu()
	{
		UpdatePanel();
	}

	private void UpdateResetBtnColor()
	{
	}

	private void UpdateStoreBtnColor()
	{
		UISprite spriteStoreBtn = btnStore.GetComponent<UISprite>();
		if (spriteStoreBtn != null)
		{
			if (!DataManager.I.currData.IsAllowToOpenStoreInBagInDaldedorMenu())
			{
				// Cyan marks a locked store button; white marks an unlocked one.
				spriteStoreBtn.color = new Color(0, 1, 1, 1);
			}
			else
			{
				spriteStoreBtn.color = Color.white;
			}
		}
	}

	private void Release()
	{
		start = null;
		end = null;
		tutorialEvent = null;
		
		if (dragIcon != null)
		{
			GameObject.Destroy(dragIcon);
			dragIcon = null;
		}

		// Unloads the textures held under IconGroupId; this is skipped when the texture manager is
		// already gone.
		if(ResourceMgr<UnityEngine.Texture,TextureMgr>.Instance != null)
		     ResourceMgr<UnityEngine.Texture,TextureMgr>.Instance.UnLoad(IconGroupId);
	}

	/// <summary>
	/// Clears the singleton reference and root so the static instance stops pointing at this
	/// destroyed panel, then runs the same cleanup as leaving the menu.
	/// </summary>
	private new void OnDestroy()
	{
		UISingleton<UIDaldedorMenu>._instance = null;
		root = null;
		items.Clear();
		Release();
	}

	public void SetReturnBtnCallBack(System.Action callback)
	{
		this.callback = callback;
	}
}
