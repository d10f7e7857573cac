/*
 * Lets the player move points between six ability values of UIAbilityMenu.current.struggling. Show
 * clones that object into pa and afterpa. A click on a curObjs button lowers the stat in both by
 * one and adds one spendable point and one unit of cost; a click on an afterObjs button raises the
 * stat in afterpa and spends a point. The change button needs every point spent, then deducts
 * payNumerial units of item 3104 and hands afterpa to the menu through FinishBuy. With too few
 * units it opens buytipsPan, priced from the mall entry for 3104, where confirming pays the rest
 * in diamonds.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAbilityChange : UISingleton<UIAbilityChange>
{
	#region 点击面板上的＋，可以消耗已有的点数，转换6中能力值
    /// <summary>
    /// 消耗已有的点数，转换6中能力值
    /// </summary>
    [SerializeField]
    private UILabel[] CurNumerial_list = new UILabel[6];
    [SerializeField]
    private List<GameObject> curObjs = new List<GameObject>();	
    /// <summary>
    /// 可使用的剩余点数
    /// </summary>
    [SerializeField]
    private UILabel lab_CanUseNumerial;
    /// <summary>
    /// Points freed by curObjs clicks and not yet given back through afterObjs; the change button
    /// refuses unless it is 0.
    /// </summary>
    int canUseNumerial = 0;
    #endregion
    #region 点击面板上的-，可以消耗文字券，增加6中能力值
    /// <summary>
    /// 消耗文字券，增加6中能力值
    /// </summary>
    [SerializeField]
    private UILabel[] AfterNumerial_list = new UILabel[6];
    [SerializeField]
    private List<GameObject> afterObjs = new List<GameObject>();	
    /// <summary>
    /// 消耗的文字券
    /// </summary>
    [SerializeField]
    private UILabel lab_PayNumerial;//消耗文字券
    /// <summary>
    /// Counts every curObjs click and never goes down, so it is the total moved. Example: taking 3
    /// from attack and giving 3 to speed ends with canUseNumerial 0 and payNumerial 3, costing 3 of
    /// item 3104.
    /// </summary>
    int payNumerial = 0;
    #endregion

    [SerializeField]
    private GameObject btn_change;		///转换按钮,当用光所有可使用对点数时，点击会显示店家面<see cref="buytipsPan"/>
    [SerializeField]
    private GameObject btn_return;		///返回按钮
    [SerializeField]
    private GameObject btn_show;		//<see cref="buytipsPan"/>上的赎买按钮
    [SerializeField]
    private GameObject buytipsPan;

    [SerializeField]
    private UILabel lab_butips;			//buytipsPan内的文字	
    [SerializeField]
    private UILabel lab_needBuyNum;		//buytipsPan内的需要购买的文字券数量
    [SerializeField]
    private UILabel lab_pay;			//需要支付的宝石数量

    [SerializeField]
    private GameObject btn_Confirm_tips;
    [SerializeField]
    private GameObject btn_cancel;

    /// <summary>
    /// Both are separate clones made in Show, so the menu's object is untouched until FinishBuy
    /// assigns afterpa to it.
    /// </summary>
    private DaldedorAbility pa;	//当前实际上还没被修改的能力值对象
    private DaldedorAbility afterpa; //修改后的能力值属性对象
	
	private AudioManager am;
	/// <summary>
	/// Set when the purchase prompt opens and read by the confirm button, so confirming uses the
	/// price from the last change click.
	/// </summary>
	private int _payAmount; //actually the diamond that spend for changing
	/// <summary>
	/// Holds every unit of item 3104 owned when change was pressed; the purchase confirm removes
	/// this many, with diamonds covering the rest.
	/// </summary>
	private int item_count; //切换当前能力值所消耗的点数

	void Awake(){
		am = ResourceMgr<AudioClip, AudioManager>.Instance;
	}
    
	void Start()
    {
        //绑定面板按钮
        UIEventListener.Get(btn_return).onClick = OnClick_btn_return;
        UIEventListener.Get(btn_change).onClick = OnClick_btn_change;
        UIEventListener.Get(btn_show).onClick = OnClick_btn_show;
        
        UIEventListener.Get(btn_Confirm_tips).onClick = OnClick_btn_Confirm_tips;
        UIEventListener.Get(btn_cancel).onClick = OnClick_btn_cancel;
        //绑定面板上"+"和"-"按钮
        int end = CurNumerial_list.Length;       
        for (int i = 0; i < end; i++)
        {
           
            UIEventListener.Get(curObjs[i]).onClick = onClick_CurNumerial; 
            UIEventListener.Get(afterObjs[i]).onClick = onClick_AfterNumerial;     
        }

    }

    /// <summary>
    /// 确认购买文字券按钮，完成购买并且隐藏购买界面
    /// </summary>
    /// <param name="go"></param>
    void OnClick_btn_Confirm_tips(GameObject go)
    {
        // Example: payNumerial 5, 2 units held and a price of 10 per unit give _payAmount 30.
        // Confirming with at least 30 diamonds removes the 30 diamonds and the 2 held units, then
        // applies the change.
        bool enouge = DataManager.I.currData.GetDiamond() >= _payAmount ;
        if (enouge)
        {
            GetAwardsManager.Instance.SetMallTips(Localization.Get("k4056"));
            DataManager.I.currData.ChangeDiamond(-_payAmount);
            DataManager.I.currData.UpdateItemAmount(3104, -item_count);
            FinishBuy();
        }
        else
        {
            GetAwardsManager.Instance.SetMallTips(Localization.Get("k4006"));
        }
        
   }

    void OnClick_btn_cancel(GameObject go)
    {
		am.ClickPlay (SoundType.Click);
		buytipsPan.SetActive(false);
    }
    void OnClick_btn_change(GameObject go)
    {
		am.ClickPlay (SoundType.Click);
		if (canUseNumerial != 0)
        {
            GetAwardsManager.Instance.SetMallTips(Localization.Get("k4057"));
            return;
        }
        //剩余点数需要为0才能进行转换
        int item_totals = DataManager.I.currData.GetItemAmount(3104, false);
        item_count = item_totals;
        // dif is what would remain after paying; 0 or more completes the change at once, and below
        // 0 opens the prompt for the shortfall.
        int dif = item_totals - payNumerial;
        //如果剩余的点数大于0，点击转化后则代表完成转换
        if (dif >= 0)
        {
            GetAwardsManager.Instance.SetMallTips(Localization.Get("k4056"));
            DataManager.I.currData.UpdateItemAmount(3104, -payNumerial);//减去文字券
            FinishBuy();
        }
        //如果剩余的点数小于0，不能转换，出现购买文字券的界面
        else
        {
            buytipsPan.SetActive(true);
            lab_butips.text = string.Format(Localization.Get("k4058"),Mathf.Abs(dif));
            lab_needBuyNum.text = Mathf.Abs(dif).ToString();

            // dif is negative here, so the absolute value is the unit price times the shortfall,
            // e.g. 10 times -3 gives 30.
            int pay = Mathf.Abs( MallManager.Instance.GetMallItemByHashId(3104).payAmount *dif);
            lab_pay.text = "x" + pay;//需要总支付的宝石数

            _payAmount = pay;
        }
    }
    void OnClick_btn_return(GameObject go)
    {
        root.SetActive(false);
        UISingleton<UIAbilityMenu>.Instance.root.SetActive(true);
        // Values reset to 0 without ChangeColor, so a label keeps an existing color tag; Show
        // clears the text and re-clones before the next use.
        for (int i = 0; i < CurNumerial_list.Length; i++)
        {
			SetAfterNumerial(i,0,false);
			SetCurentNumerial(i,0,false);
        }
		am.ClickPlay (SoundType.Click);
    }
    void OnClick_btn_show(GameObject go)
    {
        // Opens this panel: hides the menu, shows root and rebuilds all state through Show.
        UISingleton<UIAbilityMenu>.Instance.root.SetActive(false);
        root.SetActive(true);
        Show();
		am.ClickPlay (SoundType.Click);
    }
    void onClick_CurNumerial(GameObject go){
		am.ClickPlay (SoundType.Click);
        // IndexOf maps the clicked button to its stat slot.
        int index = curObjs.IndexOf(go);//获取点击的是哪个按钮
        switch (index)
        {
            case 0:
                // A stat already at 0 returns before any counter changes, so values never go
                // negative from here; ShowCurObj also hides that button.
                if (pa.health == 0)
                    return;
                afterpa.health--;
                pa.health--;
                SetCurentNumerial(index, pa.health, true);
                SetAfterNumerial(index, afterpa.health);
                break;
            case 1:
                if (pa.attack == 0)
                    return;
                pa.attack--;
                afterpa.attack--;
                SetCurentNumerial(index, pa.attack, true);
                SetAfterNumerial(index, afterpa.attack);
                break;
            case 2:
                if (pa.defence == 0)
                    return;
                pa.defence--;
                afterpa.defence--;
                SetCurentNumerial(index, pa.defence, true);
                SetAfterNumerial(index, afterpa.defence);
                break;
            case 3:
                if (pa.specificAttack == 0)
                    return;
                pa.specificAttack--;
                afterpa.specificAttack--;
                SetCurentNumerial(index, pa.specificAttack, true);
                SetAfterNumerial(index, afterpa.specificAttack);
                break;
            case 4:
                if (pa.specificDefence == 0)
                    return;
                pa.specificDefence--;
                afterpa.specificDefence--;
                SetCurentNumerial(index, pa.specificDefence, true);
                SetAfterNumerial(index, afterpa.specificDefence);
                break;
            case 5:
                if (pa.speed == 0)
                    return;
                pa.speed--;
                afterpa.speed--;
                SetCurentNumerial(index, pa.speed, true);
                SetAfterNumerial(index, afterpa.speed);
                break;
            default:
                break;
        }
        // Each decrement grants one point to place and adds one to the cost.
        canUseNumerial++;
        lab_CanUseNumerial.text = "[b]" + canUseNumerial.ToString();
        payNumerial++;
        lab_PayNumerial.text = "[b]" + payNumerial.ToString();

        ShowAfterObj();
        ShowCurObj();
    }
    void onClick_AfterNumerial(GameObject go)
    {
		am.ClickPlay (SoundType.Click);
        int index = afterObjs.IndexOf(go);
        // With no points to place, clicks are ignored; ShowAfterObj separately hides buttons once
        // a stat reaches 255.
        if (canUseNumerial == 0)//可使用的点数为0的不进入
            return;
        switch (index)
        {
            case 0:
                afterpa.health++;
                SetAfterNumerial(index, afterpa.health, true);
                break;
            case 1:
                afterpa.attack++;
                SetAfterNumerial(index, afterpa.attack, true);
                break;
            case 2:
                afterpa.defence++;
                SetAfterNumerial(index, afterpa.defence, true);
                break;
            case 3:
                afterpa.specificAttack++;
                SetAfterNumerial(index, afterpa.specificAttack, true);
                break;
            case 4:
                afterpa.specificDefence++;
                SetAfterNumerial(index, afterpa.specificDefence, true);
                break;
            case 5:
                afterpa.speed++;
                SetAfterNumerial(index, afterpa.speed, true);
                break;
            default:
                break;
        }
        canUseNumerial--;
        lab_CanUseNumerial.text = "[b]" + canUseNumerial.ToString();
        ShowAfterObj();
        ShowCurObj();
    }
    /// <summary>
    /// 展示界面内容
    /// </summary>
    public void Show()
    {
        // Emptying the labels first removes old color tags, so the setters below draw plain
        // numbers.
        ClearAll();
        root.SetActive(true);//激活
        pa = UIAbilityMenu.current.struggling.Clone();
        afterpa = UIAbilityMenu.current.struggling.Clone();//克隆一份必须暂时修改的能力值

        SetCurentNumerial(0, pa.health);
        SetCurentNumerial(1, pa.attack);
        SetCurentNumerial(2, pa.defence);
        SetCurentNumerial(3, pa.specificAttack);
        SetCurentNumerial(4, pa.specificDefence);
        SetCurentNumerial(5, pa.speed);

        // The after labels start from pa because both clones are equal at this point.
        SetAfterNumerial(0, pa.health);
        SetAfterNumerial(1, pa.attack);
        SetAfterNumerial(2, pa.defence);
        SetAfterNumerial(3, pa.specificAttack);
        SetAfterNumerial(4, pa.specificDefence);
        SetAfterNumerial(5, pa.speed);
        lab_CanUseNumerial.text = "[b]" +0;
		lab_PayNumerial.text = "[b]" +0;
        // Init zeroes both counters, hides the purchase prompt and sets button visibility from the
        // new clones.
        Init();//为部分标志性的数字赋予初值

    }
    /// <summary>
    /// Redraws all twelve labels from pa and afterpa; existing color tags survive because
    /// ChangeColor is left false.
    /// </summary>
    void UpdatePan()
    {
        SetCurentNumerial(0, pa.health);
        SetCurentNumerial(1, pa.attack);
        SetCurentNumerial(2, pa.defence);
        SetCurentNumerial(3, pa.specificAttack);
        SetCurentNumerial(4, pa.specificDefence);
        SetCurentNumerial(5, pa.speed);

        SetAfterNumerial(0, afterpa.health);
        SetAfterNumerial(1, afterpa.attack);
        SetAfterNumerial(2, afterpa.defence);
        SetAfterNumerial(3, afterpa.specificAttack);
        SetAfterNumerial(4, afterpa.specificDefence);
        SetAfterNumerial(5, afterpa.speed);
    }

    void Init()
    {
        canUseNumerial = 0;
        payNumerial = 0;
        lab_CanUseNumerial.text = "[b]" + canUseNumerial.ToString();
        lab_PayNumerial.text = "[b]" + canUseNumerial.ToString();
        buytipsPan.SetActive(false);

        ShowAfterObj();
        ShowCurObj();
    }

    void ClearAll()
    {
        for (int i = 0; i < CurNumerial_list.Length; i++)
        {
            CurNumerial_list[i].text = string.Empty;
            AfterNumerial_list[i].text = string.Empty;
        }
    }
    void FinishBuy()
    {
        // afterpa itself, not a copy, becomes the menu's struggling object, and the menu redraws
        // from it.
        root.SetActive(false);
        UISingleton<UIAbilityMenu>.Instance.root.SetActive(true);
        UIAbilityMenu.current.struggling = afterpa;
        UISingleton<UIAbilityMenu>.Instance.UpdatePanel();
    }
    void ShowAfterObj()
    {
        // A stat at 255 hides its button, capping values at 255. Example: speed 254 plus one click
        // gives 255 and the button disappears.
        afterObjs[0].gameObject.SetActive(afterpa.health < 255);
        afterObjs[1].gameObject.SetActive(afterpa.attack < 255);
        afterObjs[2].gameObject.SetActive(afterpa.defence < 255);
        afterObjs[3].gameObject.SetActive(afterpa.specificAttack < 255);
        afterObjs[4].gameObject.SetActive(afterpa.specificDefence < 255);
        afterObjs[5].gameObject.SetActive(afterpa.speed < 255);
    }
    void ShowCurObj()
    {
        // A stat at 0 hides its button, matching the guard in onClick_CurNumerial.
        curObjs[0].gameObject.SetActive(pa.health > 0);
        curObjs[1].gameObject.SetActive(pa.attack > 0);
        curObjs[2].gameObject.SetActive(pa.defence > 0);
        curObjs[3].gameObject.SetActive(pa.specificAttack > 0);
        curObjs[4].gameObject.SetActive(pa.specificDefence > 0);
        curObjs[5].gameObject.SetActive(pa.speed > 0);
    }
    void SetCurentNumerial(int index, int num,bool ChangeColor = false)
    {
        if (!ChangeColor)
        {
            
            // The color tag also marks a label as edited: once set, redraws without ChangeColor
            // keep it until ClearAll empties the text.
            if (CurNumerial_list[index].text.Contains("[ff0202]"))
            {
                CurNumerial_list[index].text = "[ff0202]" + num.ToString();
            }
            else
            {
                CurNumerial_list[index].text = num.ToString();
            }
        }
        else
        {
            CurNumerial_list[index].text = "[ff0202]" + num.ToString();
        }
    }
    void SetAfterNumerial(int index, int num, bool ChangeColor = false)
    {
        // Same rule as SetCurentNumerial with the other color tag: ChangeColor adds it, an
        // existing tag is kept, otherwise the plain number is written.
        if (ChangeColor)
        {
            AfterNumerial_list[index].text ="[087d2f]" + num.ToString();
        }
        else if (AfterNumerial_list[index].text.Contains("[087d2f]"))
        {
            AfterNumerial_list[index].text ="[087d2f]" + num.ToString();
        }
        else
        {
            AfterNumerial_list[index].text = num.ToString();
        }
    }
}
