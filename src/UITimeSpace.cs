/*
 * Shows the time-space level menu: the highest layer reached and one button per group of five
 * layers. The back and exchange buttons both close the panel and give control back.
 */
using UnityEngine;

public class UITimeSpace : UISingleton<UITimeSpace>
{
	[SerializeField]
	private GameObject btnBack;
	[SerializeField]
	private UILabel labHighest;
	[SerializeField]
	private GameObject btnExchange;

	void Awake()
	{
		UIEventListener.Get(btnBack).onClick = ClickBtnBack;
		UIEventListener.Get(btnExchange).onClick = ClickBtnExchange;

		int highest = DataManager.I.currData.tsLayerData.maxLayer;
		labHighest.text = string.Format(Localization.Get("k5041"), highest);
		//更新刷新buttons
		UITimeSpaceLvBtn[] lvs = GetComponentsInChildren<UITimeSpaceLvBtn>();
		for(int i = 0, length = lvs.Length; i < length; i ++)
		{
			// Button i starts at layer i*5+1 and is locked while the highest layer is below it.
			// With highest at 7, layers 1 and 6 are open and layer 11 is locked.
			int num = i * 5 + 1;
			lvs[i].UpdatePanel(num, highest < num);
		}
	}

	void ClickBtnBack(GameObject go)
	{
		GameUIControl.Instance.DeletePanel(GameUIType.pnl_timespace);
		GameUIControl.Instance.AllowControl();
	}

	void ClickBtnExchange(GameObject go)
	{
		GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_ST_Exchange, delegate(GameObject go1) 
		{ 
			Panel_Money.Instance.Show(true, 0f);
			go1.GetComponent<Panel_ST_Exchange>().Show(); });

		GameUIControl.Instance.DeletePanel(GameUIType.pnl_timespace);
		GameUIControl.Instance.AllowControl();
	}

	public void ClickLvBtn(UITimeSpaceLvBtn ui)
	{
		// The panel closes only when EnterLayer reports success.
		if(TimeSpaceMgr.Instance.EnterLayer(ui.num))
		{
			GameUIControl.Instance.DeletePanel(GameUIType.pnl_timespace);
		}
	}
}
