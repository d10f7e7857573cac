/*
 * Sells auto-refill stock for gold. ClickAddBtn picks HP, PP or BUFF, sets curType and curPrice,
 * and enables Yes only when gold covers the price. ClickYes takes the gold, adds that type's fixed
 * amount from AutoHPPPPrice to the saved counter, and calls RefreshHPPPCount. RefreshHPPPCount
 * updates the labels, sliders and the chosen tween, then runs AddHPPP to apply the stock and
 * redraw the menu and details panels when they are open. Start selects HP by default and grants a
 * one-time diamond compensation.
 */
using UnityEngine;
using System.Collections;

public class UiDaldedorAutoHPPP : UISingleton<UiDaldedorAutoHPPP>
{
	#region 数据
	/// <summary>
	/// Fixed purchase quantities and gold prices for each type; as static fields they are shared by
	/// all instances.
	/// </summary>
	public class AutoHPPPPrice
	{
		public static int autoHPCount = 10000;
		public static int autoPPCount = 500;
		public static int autoHPPrice = 5000;
		public static int autoPPPrice = 5000;
		public static int autoBUFFCount = 5;
		public static int autoBUFFPrice = 1500;
	}

	private enum AutoType
	{
		HP = 0,
		PP = 1,
		BUFF = 2,
	}
	#endregion

	#region 组件
	[SerializeField] private GameObject addHP;
	[SerializeField] private GameObject addPP;
	[SerializeField] private GameObject addBUFF;

	[SerializeField] private UILabel autoHPCount;
	[SerializeField] private UILabel autoPPCount;
	[SerializeField] private UILabel autoBUFFCount;

	[SerializeField] private UILabel hpContent;
	[SerializeField] private UILabel ppContent;
	[SerializeField] private UILabel buffContent;

	[SerializeField] private UISprite buySprite;
	[SerializeField] private UILabel buyContent;
	[SerializeField] private UIButton yesBtn;
	[SerializeField] private GameObject noBtn;

	[SerializeField] private UILabel price;

	[SerializeField] private TweenPosition tweenPosMain;
	[SerializeField] private TweenPosition tweenPosPay;

	[SerializeField] private GameObject closeBtn;

	[SerializeField] private UISlider hpSlider;
	[SerializeField] private UISlider ppSlider;
	[SerializeField] private UISlider buffSlider;

	[SerializeField] private TweenScale hpTweenScale;
	[SerializeField] private TweenScale ppTweenScale;
	[SerializeField] private TweenScale buffTweenScale;
	
	[SerializeField] private GameObject compenSate;
	[SerializeField] private GameObject closeCompenSate;
	#endregion

	#region 局部变量
	private int curPrice;
	private AutoType curType;
	private GameData curData;
	#endregion

	#region Unity框架函数
	private void Start()
	{
		//1.数据初始化
		curData = DataManager.I.currData;
		UIEventListener.Get(addHP.gameObject).onClick = ClickAddBtn;
		UIEventListener.Get(addPP.gameObject).onClick = ClickAddBtn;
		UIEventListener.Get(addBUFF.gameObject).onClick = ClickAddBtn;
		UIEventListener.Get(yesBtn.gameObject).onClick = ClickYes;
		UIEventListener.Get(noBtn.gameObject).onClick = ClickNo;
		UIEventListener.Get(closeBtn.gameObject).onClick = ClickClose;

		RefreshHPPPCount();
		// Passing null selects HP without playing the slide-in tweens.
		ClickAddBtn(null);
		//1.补偿重置
		if (curData.allowResetAllHpAndPP)
		{
			// The flag is cleared before the 100 diamonds are added, so the grant happens only
			// once each time the flag is set.
			curData.allowResetAllHpAndPP = false;
			curData.ChangeDiamond(100);
			UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k900016"));
		}
	}

	private void ClickCloseCompenSate(GameObject go)
	{
		compenSate.gameObject.SetActive(false);
	}
#endregion

	#region 按钮点击事件
	private void ClickClose(GameObject go)
	{
		ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
		GameUIControl.Instance.DeletePanel(this.gameObject);
	}
	#endregion

	#region 刷新面板

	public void RefreshTween(){
	}

	private void RefreshHPPPCount()
	{
		autoHPCount.text = curData.autoHPCount.ToString();
		autoPPCount.text = curData.autoPPCount.ToString();
		autoBUFFCount.text = curData.autoBUFFCount.ToString();

		//刷新数值直接在这里刷新
		float hpCount = curData.autoHPCount / 10000f;
		// Each slider shows its count divided by 10000; e.g. 5000 HP gives 0.5 and 500 PP gives
		// 0.05.
		hpSlider.value = hpCount;
		
		float ppCount = curData.autoPPCount / 10000f;
		ppSlider.value = ppCount;
		
		float buffCount = curData.autoBUFFCount / 10000f;
		buffSlider.value = buffCount;

		//刷新数值
		if (curType == AutoType.HP)
		{
			hpTweenScale.ResetToBeginning();
			hpTweenScale.PlayForward();
		}
		else if (curType == AutoType.BUFF)
		{
			buffTweenScale.ResetToBeginning();
			buffTweenScale.PlayForward();
		}
		else
		{
			ppTweenScale.ResetToBeginning ();
			ppTweenScale.PlayForward ();
		}
		// AddHPPP has no yield before its work, so the processing and redraws run during this
		// StartCoroutine call.
		StartCoroutine (AddHPPP ());
	}
	IEnumerator AddHPPP(){

		// Process runs before the labels are set again, so the labels show the counters as Process
		// leaves them.
		AutoHPPPTool.Instance.Process();
		autoHPCount.text = curData.autoHPCount.ToString();
		autoPPCount.text = curData.autoPPCount.ToString();
		autoBUFFCount.text = curData.autoBUFFCount.ToString();
		//刷新外部界面
		if (UISingleton<UIDaldedorMenu>.Instance != null)
		{
			UISingleton<UIDaldedorMenu>.Instance.OpenMenu();
		}

		if (Panel_Details.Instance != null)
		{
			Panel_Details.Instance.ChangeShow();
		}
		yield return 1;
	}
	#endregion

	#region 按钮点击函数
	private void ClickAddBtn(GameObject go)
	{
		ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
		// Only a real button press slides the main and pay views in; the reverse tweens in ClickNo
		// slide them back.
		if (go != null)
		{
			tweenPosMain.PlayForward();
			tweenPosPay.PlayForward();
		}

		string contentStr = string.Empty;

		if (go == null || go.name == "addhp")
		{
			// The NGUI color tag colors the description, and the amount shown is the fixed
			// quantity that Yes will add.
			contentStr = string.Format("[FF0000]{0}\nHP: {1}[-]", hpContent.text, AutoHPPPPrice.autoHPCount);
			this.curPrice = AutoHPPPPrice.autoPPPrice;
			buySprite.spriteName = "icon_goods_HP03";
			curType = AutoType.HP;
		}
		else if (go.name == "addpp")
		{
			contentStr = string.Format("[1E90FF]{0}\nPP: {1}[-]", ppContent.text, AutoHPPPPrice.autoPPCount);
			this.curPrice = AutoHPPPPrice.autoHPPrice;
			buySprite.spriteName = "icon_goods_PP02";
			curType = AutoType.PP;
		}
		else if (go.name == "addbuff")
		{
			contentStr = string.Format ("[FF00FF]{0}\nBUFF: {1}[-]", buffContent.text, AutoHPPPPrice.autoBUFFCount);
			this.curPrice = AutoHPPPPrice.autoBUFFPrice;
			buySprite.spriteName = "icon_Agent_all";
			curType = AutoType.BUFF;
		}
		price.text = string.Format ("X {0}", curPrice);
		buyContent.text = contentStr;
		// Yes is enabled only when gold covers the price; e.g. 4000 gold against a 5000 price
		// disables it.
		yesBtn.isEnabled = curData.GetGold() >= curPrice;
	}

	private void ClickYes(GameObject go)
	{
		ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
		// Gold is checked again here because it may have changed since the option was picked.
		if (curData.GetGold() >= curPrice)
		{
			curData.ChangeGold(-curPrice);
			// Re-evaluated after paying; e.g. 12000 gold buys one at 5000, leaving 7000, and Yes
			// stays on; a second buy leaves 2000 and turns it off.
			yesBtn.isEnabled = curData.GetGold() >= curPrice;

			switch (curType)
			{
			case AutoType.HP:
				curData.autoHPCount += AutoHPPPPrice.autoHPCount;
				break;
			case AutoType.PP:
				curData.autoPPCount += AutoHPPPPrice.autoPPCount;
				break;
			case AutoType.BUFF:
				curData.autoBUFFCount += AutoHPPPPrice.autoBUFFCount;
				break;
			default:
				break;
			}
			RefreshHPPPCount();
		}
	}

	private void ClickNo(GameObject go)
	{
		ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
		tweenPosMain.PlayReverse();
		tweenPosPay.PlayReverse();
	}

	#endregion
}
