/*
 * List panel for temper items. Each open builds one row per held temper item and loads all icons
 * into group 503; when that load finishes, it records the valid item ids in row order and gives
 * each row its id. Accepting a row asks for confirmation, then uses one card on
 * UIAbilityMenu.current and removes the row once its stock runs out. On success it plays an
 * animation and a tip box that either reopens the list or offers the shop. Accept and selection
 * look up items and itemIds by the same index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UITemperBlock : MonoSingleton<UITemperBlock>
{
	/// <summary>
	/// Localization key of the tip format, filled with the target's name and its temper value.
	/// </summary>
	public const string TipKey = "k8044";
	public const int ItemIconGroup = 503;

	[SerializeField]
	private GameObject root;
	[SerializeField]
	private UIScrollView sv;
	[SerializeField]
	private UITable table;
	[SerializeField]
	private GameObject prefab;
	[SerializeField]
	private GameObject btnBack;

	/// <summary>
	/// Rows in table order. itemIds is filled only after the icons load, so until then it may be
	/// shorter than items. selected is a row index, or -1 when none.
	/// </summary>
	List<UITemperItem> items = new List<UITemperItem>();
	List<int> itemIds = new List<int>();
	int selected = -1;

	void Awake()
	{
        UIEventListener.Get(btnBack).onClick = ClickButtonBack;
	}

	/// <summary>
	/// Hides the panel, drops icon references and unloads the group, destroys all rows, then
	/// refreshes the ability menu.
	/// </summary>
	void ClickButtonBack(GameObject go)
	{
		root.SetActive(false);
		Release();
		DestroyTableChild();
        UISingleton<UIAbilityMenu>.Instance.UpdatePanel();
	}

	public void Open()
	{
		root.SetActive(true);
		UpdatePanel();
	}

	public void UpdatePanel()
	{
		// Only the list is cleared; rows already under the table are not destroyed here. ShowTips
		// destroys them before it calls Open.
		items.Clear();
		var titems = DataManager.I.currData.GetTemperItems();
		for (int i = 0, imax = titems.Count; i < imax; i++)
		{
			items.Add(NGUITools.AddChild(table.gameObject, prefab).GetComponent<UITemperItem>());
			var item = items[i].GetComponent<UITemperItem>();
			UIEventListener.Get(item.accept).onClick = ClickBtnAccept;
			item.num.text = System.Convert.ToString(titems[i].amount);
			item.temperName.text = titems[i].Get().GetName();
			item.temperDescript.text = titems[i].Get().GetDesc();
		}

		table.Reposition();
		sv.ResetPosition();

		itemIds.Clear();

		var iconPaths = new List<string>();
		for (int i = 0, imax = titems.Count; i < imax; i++)
		{
			iconPaths.Add(titems[i].Get().database.icon);
		}
		
        // The icons load as one batch. Rows get their ids only in this callback, so itemIds stays
        // empty and accepts do nothing until loading completes.
        ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(iconPaths, ItemIconGroup, () =>
		{
			int id;
			for (int i = 0, imax = titems.Count; i < imax; i++)
			{
				id = i < imax ? titems[i].hashId : -1;
				// Only positive hash ids are recorded, and an id of 0 logs a warning; the row
				// itself receives the id either way.
				if (id > 0)
				{
					itemIds.Add(titems[i].hashId);
				}
				else if (id == 0)
				{
					Debug.LogWarning("[Error] item id = 0");
				}
				items[i].UpdatePanel(id);
			}
		});
	}

	void ClickBtnAccept(GameObject go)
	{
		var parent = go.transform.parent.gameObject;
		var item = go.transform.parent.GetComponent<UITemperItem>();

		// The row is found from the button's parent, and the same index is then used in itemIds.
		int index = items.IndexOf(item);
		if (index < 0)
		{
			return;
		}

		System.Action act = () =>
		{
			// The index is checked again when the confirm box runs, because the lists may have
			// changed while the box was open.
			if (index >= itemIds.Count)
			{
				return;
			}
			int id = itemIds[index];
			// Needs a positive id and at least one in stock. The amount drops by one whenever the
			// item is a TemperCard, whether or not UseTemperCard returned true.
			if (id > 0 && DataManager.I.currData.GetItemAmount(id) > 0)
			{
				bool useTemper = false;
				Item itm = MonoSingleton<ItemMgr>.Instance.GetItem(id);
				if (itm != null)
				{
					TemperCard card = itm as TemperCard;
					if (card != null)
					{
						useTemper = card.UseTemperCard(UIAbilityMenu.current);
						DataManager.I.currData.UpdateItemAmount(id, -1);
					}
				}
				// The clicked row and its id are removed once its own item reaches zero.
				if (DataManager.I.currData.GetItemAmount(id) <= 0)
				{
					Destroy(parent);
					items.Remove(item);
					itemIds.Remove(id);
				}
				if (useTemper)
				{
					StartCoroutine(ShowTips());
				}
			}
		};
		UISingleton<UIConfirmationBox>.Instance.Show(
			Localization.Get("k6016"), Localization.Get("k8008"), Localization.Get("k8007"), act, null);
	}

	public bool SelectItem(UITemperItem ui)
	{
		int index = items.IndexOf(ui);
		// A row not in the list gives IndexOf -1, so selected stays -1. A row whose id hasn't been
		// recorded yet also gives -1.
		selected = index < itemIds.Count ? index : -1;
		return selected >= 0;
	}

	void OnDestroy()
	{
		// Clears the singleton reference before releasing textures.
		_instance = null;
		Release();
	}

	public void Release()
	{
		for (int i = 0, imax = items.Count; i < imax; i++)
		{
			items[i].Release();
		}
		// The resource manager may already be gone during teardown, so the unload is skipped when
		// it is null.
		if (ResourceMgr<Texture, TextureMgr>.Instance != null)
		{
			ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(ItemIconGroup);
		}
	}

	public void DestroyTableChild()
	{
		var trans = table.transform;
		for (int i = trans.childCount - 1; i >= 0; --i)
		{
			Destroy(trans.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// After 0.1 s, offers the mall's boutique page; this panel is deleted once the mall has
	/// loaded.
	/// </summary>
	IEnumerator OpenShop()
	{
		yield return new WaitForSeconds(0.1f);
        UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8061"),
			Localization.Get("k8062"), Localization.Get("k8007"),
			() =>
			{
				UISingleton<Panel_Money>.Instance.Show(true, 0);
                GameUIControl.Instance.LoadUINP(GameUIType.panel_Mall, (ui) =>
                {
                    Panel_Mall.Instance.Show(Mall.GroupDType.Boutique, Panel_Mall.SelectType.Boutique, true);
                    GameUIControl.Instance.DeletePanel(gameObject);
                });
			}, null);
	}

	/// <summary>
	/// After 0.1 s, hides and clears the list and plays the temper animation, then shows a tip with
	/// the target's name and temper. Confirm reopens the list if temper items remain, or else
	/// offers the shop. The other button refreshes the ability menu.
	/// </summary>
	IEnumerator ShowTips()
	{
		yield return new WaitForSeconds(0.1f);
		root.SetActive(false);
		DestroyTableChild();
		Release();
		MonoSingleton<UITemperAnim>.Instance.Play(() =>
		{
			UISingleton<UIConfirmationBox>.Instance.Show(string.Format(
				Localization.Get(TipKey), UIAbilityMenu.current.GetDatabase().GetName(),
				UIAbilityMenu.current.GetTemper()), Localization.Get("k8043"), Localization.Get("k8008"),
				() =>
				{
					if (DataManager.I.currData.HasTemperItems())
					{
						Open();
					}
					else
					{
						StartCoroutine(OpenShop());
					}
				}, UISingleton<UIAbilityMenu>.Instance.UpdatePanel);
		});
	}
}
