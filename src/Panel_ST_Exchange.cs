using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panel exchange.
/// 時空之門兌換面板
/// </summary>
public class Panel_ST_Exchange : MonoBehaviour
{
	/// <summary>
	/// The index of the st item.
	/// 時空之門ID
	/// </summary>
	public const int ST_Item = 3101;


	/// <summary>
	/// The panel root.
	/// 拖放的總界面
	/// </summary>
	[SerializeField]
	public GameObject root;
	
	/// <summary>
	/// The amount of label.
	/// 總量的lab
	/// </summary>
	[SerializeField]
	UILabel lab_Amount;
	
	/// <summary>
	/// The daldedor name.
	/// 精靈的名稱
	/// </summary>
	[SerializeField]
	UILabel lab_DaldedorName;
	
	/// <summary>
	/// The need amount.
	/// 需要的數量
	/// </summary>
	[SerializeField]
	UILabel lab_needAmount;
	
	/// <summary>
	/// The btn_ exchange.
	/// 精靈兌換按鈕
	/// </summary>
	[SerializeField]
	GameObject btn_Exchange;
	
	/// <summary>
	/// The btn_ return.
	/// 離開按鈕
	/// </summary>
	[SerializeField]
	GameObject btn_Return;
	
	/// <summary>
	/// Cost of the entry with id 2001, cached by Show so the exchange click handler can compare and
	/// deduct it.
	/// </summary>
	int needAmount;

	List<ST_Exchange_Element> list_Exchange = new List<ST_Exchange_Element>();

	[SerializeField]
	GameObject prefabs;

	[SerializeField]
	UITable table;

	/// <summary>
	/// Gets the instance.
	/// 單例
	/// </summary>
	/// <value>The instance.</value>
	public static Panel_ST_Exchange Instance { get; private set; }

	void Awake ()
	{
		Instance = this;
		UIEventListener.Get (btn_Return).onClick = delegate {
			Close ();
		};
	}

	public void Show ()
	{
		List<ST_Exchange> list = ST_ExchangeManager.Instance.GetExchangeList();

		lab_Amount.text = "[b]" + DataManager.I.currData.GetItemAmount (ST_Item);

		for (int i = 0 ; i < list.Count ; i ++)
		{
			// The entry with id 2001 fills the fixed creature slot at the top; every other entry
			// becomes a row in the table.
			if (list[i].id == 2001)
			{
				MissionAward temp = MissionManager.Instance.GetAward(list[i].exchangeId);

				lab_DaldedorName.text = "[b]" + Localization.Get(temp.titleKey);
				lab_needAmount.text = "[b]" + list[i].amount.ToString();
				needAmount = list[i].amount;

				// Assigning onClick replaces any earlier handler, so calling Show again does not
				// stack exchanges.
				UIEventListener.Get (btn_Exchange).onClick = delegate {

					int num = DataManager.I.currData.GetItemAmount (ST_Item);
					
					if (num >= needAmount)
					{
						DaldedorDataInDB pInDB = DaldedorMgr.Instance.GetDaldedorDataInDB(Convert.ToInt32(temp.data[0]));

						if (pInDB != null)
						{
							DaldedorData pd = pInDB.RandomDaldedor(1);
							// Tokens are deducted only when a creature was rolled and
							// CaptureDaldedor accepted it; a null roll or a refused capture costs
							// nothing.
							if (pd!= null && DataManager.I.currData.CaptureDaldedor(pd))
							{
								GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetCeleMonsterData, (GameObject go)=>{
									go.GetComponent<UICapturedTip>().Open(CapturedTitle.GetANewPkm, pd);
									// Deduction runs inside the panel-load callback, so it happens
									// only once the reward panel has loaded, not at the click.
									DataManager.I.currData.UpdateItemAmount(ST_Item, -needAmount);
									ChangeShowAmount();
								});
							}
						}
						else
						{
							Debug.LogWarning("時空之門兌換精靈失敗，查詢不到該精靈的信息");
						}
						
					}
					else
					{
						UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8371"));
					}
				};
			}
			else
			{
				// Rows are appended without clearing list_Exchange or the table, so each extra
				// Show call adds a duplicate set.
				ST_Exchange_Element el = NGUITools.AddChild (table.gameObject, prefabs).GetComponent<ST_Exchange_Element>();

				el.SetTexture(MissionManager.Instance.GetAward(list[i].exchangeId).icon);

				list_Exchange.Add(el);

				el.SetInfomation(list[i].exchangeId, list[i].amount);
			}
			
		}

		table.Reposition();
		// Run after the rows are built so each one is coloured against the current token count.
		ChangeShowAmount ();
	}

	public void ChangeShowAmount ()
	{
		int num = DataManager.I.currData.GetItemAmount (ST_Item);

		lab_Amount.text = "[b]" + num;

		for(int i = 0  , imax = list_Exchange.Count ; i < imax ; i ++)
		{
			// A row is coloured as affordable when its cost is at most the count, e.g. a cost of 5
			// with 5 tokens counts as affordable.
			if(list_Exchange[i].NeedAmount > num)
			{
				list_Exchange[i].SetColor (false);
			}
			else
			{
				list_Exchange[i].SetColor (true);
			}
		}
	}
	
	void Close () 
	{ 
		// Cleared before the panel is deleted so callers of Instance never reach a destroyed
		// panel.
		Instance = null;
		UISingleton<Panel_Money>.Instance.Show (false,0);
		GameUIControl.Instance.DeletePanel(gameObject);
	}

	void OnDestroy ()
	{
		GC.Collect ();
	}
}
