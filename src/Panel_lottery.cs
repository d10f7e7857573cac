/*
 * Runs a paid prize-draw screen. Show loads four priced boxes from LotteryManager, and each button
 * starts a coroutine that checks and deducts gold or diamonds, then picks awards by weighted
 * random choice from the box's award lists. A single draw fills one slot in pan1, and a ten-draw
 * fills ten slots in pan2 by drawing one award per frame. Every result goes through SetAwards,
 * which grants the item or creature and loads its icon into texture group groupid. currentbox and
 * currpaytype remember the last draw so the again buttons can repeat it, and balanceWeight carries
 * extra odds for special awards from one diamond ten-draw to the next.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Panel_lottery : MonoBehaviour
{
    /// <summary>
    /// Texture group id for every icon loaded here; the whole group is unloaded when the panel is
    /// destroyed and before each repeated ten-draw.
    /// </summary>
    public const int groupid = 10086;

    #region 界面相关
    [SerializeField]
    private GameObject root;
    [SerializeField]
    private GameObject root2;
    [SerializeField]
    private GameObject btn_gold_one;
    [SerializeField]
    private GameObject btn_gold_ten;
    [SerializeField]
    private GameObject btn_diamond_one;
    [SerializeField]
    private GameObject btn_diamond_ten;
    [SerializeField]
    private GameObject btn_return;
    [SerializeField]
    private GameObject pan1;
    [SerializeField]
    private GameObject pan2;
    [SerializeField]
    private LotteryItem litem_pan1;
    [SerializeField]
    private List<LotteryItem> litem_list_pan2;
    [SerializeField]
    private GameObject btn_pan1_again;
    [SerializeField]
    private GameObject btn_pan2_again;
    [SerializeField]
    private GameObject btn_back;
    [SerializeField]
    private UILabel lab_gold_one;
    [SerializeField]
    private UILabel lab_gold_ten;
    [SerializeField]
    private UILabel lab_diamond_one;
    [SerializeField]
    private UILabel lab_diamond_ten;

    [SerializeField]
    private ParticleSystem ps1;
    [SerializeField]
    private ParticleSystem ps2;
    [SerializeField]
    private ParticleSystem ps3;
    [SerializeField]
    private ParticleSystem ps4;
    [SerializeField]
    private List<ParticleSystem> psList;

    [SerializeField]
    private List<ParticleSystem> psList2;

    [SerializeField]
    private UISprite sp_PayIcon2;
    [SerializeField]
    private UILabel lab_Num2;

    [SerializeField]
    private UISprite sp_PayIcon1;
    [SerializeField]
    private UILabel lab_Num1;


    [SerializeField]
    private UISprite Mask;

    /// <summary>
    /// Null until Show runs; the draw coroutines use it to expand a box's award ids into
    /// LotteryAward entries.
    /// </summary>
    LotteryManager lotterymgr;
    /// <summary>
    /// currpaytype and currentbox describe the most recent draw attempt. They are set even when the
    /// player cannot afford it, and ShowGoldOrDiamond and both again buttons read them.
    /// </summary>
    LotteryPayType currpaytype;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null once the panel is gone.
    /// </summary>
    public static Panel_lottery Instance
    {
        get; private set;
    }
    LotteryAward currentAward;

    GameData currentData;
    DataManager dataMgr;
    /// <summary>
    /// Extra weight added to every award with boxAwardId 4 during a ten-draw. It grows by 150 after
    /// each diamond ten-draw without such an award. It drops to 0 when one is drawn, on a gold
    /// ten-draw, and on any affordable single draw.
    /// </summary>
    int balanceWeight;

    Lottery_box currentbox;

    /// <summary>
    /// Boxes 1 to 4 from Show, bound in that order to the gold-one, gold-ten, diamond-one and
    /// diamond-ten buttons.
    /// </summary>
    Lottery_box box1;
    Lottery_box box2;
    Lottery_box box3;
    Lottery_box box4;

    AudioManager audioMgr;
    #endregion
    #region 英汉
    /// <summary>
    /// The five hashIds that replace any drawn award with boxAwardId 4; one of them is chosen with
    /// equal chance.
    /// </summary>
    int prizeId1 = 10070;
    int prizeId2 = 10071;
    int prizeId3 = 10072;
    int prizeId4 = 10073;
    int prizeId5 = 10089;
    #endregion
     private void Awake()
    {
        Mask.gameObject.SetActive(false);
        Instance = this;
    }
    
     /// <summary>
     /// Wires the eight buttons and sets effects and slots to idle. Every particle object in psList
     /// and psList2 is hidden, and each ten-draw slot is cleared with a null texture and an empty
     /// name.
     /// </summary>
     private void Start()
    {
        audioMgr =ResourceMgr<AudioClip,AudioManager>.Instance;
        UnifiedChange.ResetShader(ps1.transform);
        UnifiedChange.ResetShader(ps2.transform);
        UnifiedChange.ResetShader(ps3.transform);

        dataMgr = DataManager.I;
        currentData = dataMgr.currData;
        UIEventListener.Get(btn_gold_one).onClick = OnClick_btn_gold_one;
        UIEventListener.Get(btn_gold_ten).onClick = OnClick_btn_gold_ten;
        UIEventListener.Get(btn_diamond_one).onClick = OnClick_btn_diamond_one;
        UIEventListener.Get(btn_diamond_ten).onClick = OnClick_btn_diamond_ten;
        UIEventListener.Get(btn_return).onClick = OnClick_btn_return;
        UIEventListener.Get(btn_back).onClick = Onclick_btn_back;
        UIEventListener.Get(btn_pan1_again).onClick = OnClick_btn_pan1_again;
        UIEventListener.Get(btn_pan2_again).onClick = OnClick_btn_pan2_again;

        UnifiedChange.ResetShader(ps4.transform);
        for (int i = 0; i < psList.Count; i++)
        {
            UnifiedChange.ResetShader(psList[i].transform);
            psList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < litem_list_pan2.Count; i++)
        {
            litem_list_pan2[i].SetInfo(null, string.Empty, 0, false, true);
        }
        for (int i = 0; i < psList2.Count; i++)
        {
            UnifiedChange.ResetShader(psList2[i].transform);
            psList2[i].gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Hides every effect in both lists; the ten-draw calls it first so markers from the previous
    /// result do not stay on.
    /// </summary>
    void ClosePs()
    {
        for (int i = 0; i < psList2.Count; i++)
        {
            psList2[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < psList.Count; i++)
        {
            psList[i].gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// StartCoroutine runs setTime0 up to its first yield before returning, and setTime0 only
    /// yields at its end. So the price is already deducted when this label is refreshed: with 500
    /// gold and a price of 100, setTime0 writes 500/100 and the call below then writes 400/100.
    /// </summary>
    void OnClick_btn_gold_one(GameObject go)
    {
        audioMgr.ClickPlay(SoundType.Click);
        LotteryOnce(box1, LotteryPayType.Gold);
        ShowGoldOrDiamond(sp_PayIcon1, lab_Num1);
    }

    /// <summary>
    /// This reset runs after the coroutine has reached its first yield, so the total weight is
    /// already summed; for gold the coroutine has reset balanceWeight to 0 before that anyway.
    /// </summary>
    void OnClick_btn_gold_ten(GameObject go)
    {
        LotteryTen(box2, LotteryPayType.Gold);
        balanceWeight = 0;
        audioMgr.ClickPlay(SoundType.Click);
        ShowGoldOrDiamond(sp_PayIcon2, lab_Num2);
    }

    void OnClick_btn_diamond_one(GameObject go)
    {
        LotteryOnce(box3, LotteryPayType.Diamond);
        audioMgr.ClickPlay(SoundType.Click);
        ShowGoldOrDiamond(sp_PayIcon1, lab_Num1);
    }

    /// <summary>
    /// Unlike the gold ten button, this keeps balanceWeight, so the bonus built up by earlier
    /// diamond ten-draws applies to this draw.
    /// </summary>
    void OnClick_btn_diamond_ten(GameObject go)
    {
        LotteryTen(box4, LotteryPayType.Diamond);
        audioMgr.ClickPlay(SoundType.Click);
        ShowGoldOrDiamond(sp_PayIcon2, lab_Num2);
    }

    /// <summary>
    /// Closes the whole panel and hides the currency bar that Show turned on.
    /// </summary>
    void OnClick_btn_return(GameObject go)
    {
        GameUIControl.Instance.DeletePanel(this.gameObject);
        audioMgr.ClickPlay(SoundType.Click);
        UISingleton<Panel_Money>.Instance.Show(false);
    }

    /// <summary>
    /// Repeats the last single draw with the box and currency it used.
    /// </summary>
    void OnClick_btn_pan1_again(GameObject go)
    {
        audioMgr.ClickPlay(SoundType.Click);
        LotteryOnce(currentbox, currpaytype);
        ShowGoldOrDiamond(sp_PayIcon1, lab_Num1);
    }

    /// <summary>
    /// Unloads the icons of the previous ten results before the next ones are loaded into the same
    /// group.
    /// </summary>
    void OnClick_btn_pan2_again(GameObject go)
    {
        ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(groupid);
        audioMgr.ClickPlay(SoundType.Click);
        LotteryTen(currentbox, currpaytype);
        ShowGoldOrDiamond(sp_PayIcon2, lab_Num2);
    }

    /// <summary>
    /// Returns from the result view to the box selection view without drawing.
    /// </summary>
    void Onclick_btn_back(GameObject go)
    {
        audioMgr.ClickPlay(SoundType.Click);
        root.SetActive(true);
        root2.SetActive(false);
    }

    void LotteryOnce(Lottery_box box, LotteryPayType type)
    {
        StartCoroutine(setTime0(box, type));
    }

    void LotteryTen(Lottery_box box, LotteryPayType type)
    {
        StartCoroutine(setTime1(box, type));

    }

    /// <summary>
    /// Single draw: checks the balance, deducts the price, sums the weights of all awards behind
    /// the box's award ids, picks one and shows it in litem_pan1. Apart from the last line the body
    /// has no yield, so all of it runs inside StartCoroutine.
    /// </summary>
    IEnumerator setTime0(Lottery_box box, LotteryPayType type)
    {
        if (box != null)
        {
            currentbox = box;
            currpaytype = type;
            int currentAmount = 0;
            if (currpaytype == LotteryPayType.Gold)
            {
                currentAmount = DataManager.I.currData.GetGold();
            }
            else if (currpaytype == LotteryPayType.Diamond)
            {
                currentAmount = DataManager.I.currData.GetDiamond();
            }
            // The balance must be strictly greater than the price: with exactly 100 gold and a
            // price of 100, the draw is refused with a tip.
            if (currentAmount > box.amount)
            {
                // An affordable single draw clears the bonus built up by diamond ten-draws.
                balanceWeight = 0;
                ShowGoldOrDiamond(sp_PayIcon1, lab_Num1);
                root.SetActive(false);
                root2.SetActive(true);
                pan1.SetActive(true);
                pan2.SetActive(false);
                if (currpaytype == LotteryPayType.Gold)
                {
                    DataManager.I.currData.ChangeGold(-box.amount);
                }
                else if (currpaytype == LotteryPayType.Diamond)
                {
                    DataManager.I.currData.ChangeDiamond(-box.amount);
                }

                int totalweight = 0;
                List<int> awardids = box.boxAwardIds;
                List<LotteryAward> awardList = new List<LotteryAward>();
                int len = awardids.Count;
                for (int i = 0; i < len; i++)
                {
                    // One award id can expand into several LotteryAward entries, and all of them
                    // join one list.
                    awardList.AddRange(lotterymgr.GetLotteryAward(awardids[i]));
                }

                int len2 = awardList.Count;
                for (int i = 0; i < len2; i++)
                {
                    totalweight += awardList[i].weight;
                }


                // Random.Range with ints excludes the upper bound, so ranNum lies in
                // 1..totalweight. The walk below picks the first entry whose running sum reaches
                // ranNum: weights 5, 3, 2 give a total of 10, and ranNum 7 passes 5, stops at 8
                // and picks the second entry.
                int ranNum = UnityEngine.Random.Range(1, totalweight + 1);
                int countWeight = 0;
                for (int i = 0; i < len2; i++)
                {
                    countWeight += awardList[i].weight;
                    if (ranNum <= countWeight)
                    {
                        currentAward = awardList[i];
                        break;
                    }
                }

                if (currentAward == null)
                {
                    Debug.LogError("currentAward为空");
                }

                // An award with boxAwardId 4 stands for a group: Range(1, 6) yields 1..5, and each
                // value maps to one of prizeId1 to prizeId5 with amount 1.
                if (currentAward.boxAwardId == 4)
                {
                    int ran = UnityEngine.Random.Range(1, 6);
                    if (ran == 1)
                    {
                        currentAward = new LotteryAward()
                        {
                            hashId = prizeId1,
                            amount = 1,
                            boxAwardId = 4
                        };
                    }
                    else if (ran == 2)
                    {
                        currentAward = new LotteryAward()
                        {
                            hashId = prizeId2,
                            amount = 1,
                            boxAwardId = 4
                        };
                    }
                    else if (ran == 3)
                    {
                        currentAward = new LotteryAward()
                        {
                            hashId = prizeId3,
                            amount = 1,
                            boxAwardId = 4
                        };
                    }
                    else if (ran == 4)
                    {
                        currentAward = new LotteryAward()
                        {
                            hashId = prizeId4,
                            amount = 1,
                            boxAwardId = 4
                        };
                    }
                    else
                    {
                        currentAward = new LotteryAward()
                        {
                            hashId = prizeId5,
                            amount = 1,
                            boxAwardId = 4
                        };
                    }
                }
                // Passing index 1 makes SetAwards save the game data once the icon has loaded.
                SetAwards(litem_pan1, currentAward.hashId, currentAward.amount, false, 1);

            }
            else
            {
                // Not enough currency: nothing is deducted and the view stays on the box list;
                // only a localized tip for that currency is shown.
                if ((currpaytype == LotteryPayType.Gold))
                {
                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k8230"));
                }
                else
                {
                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k8229"));
                }
                
                
            }
        }
        else
        {
            Debug.LogError("获取宝箱失败");
        }
        // The trailing wait only delays the end of the coroutine; nothing runs after it.
        yield return new WaitForSeconds(0.1f);
    }


    /// <summary>
    /// Ten-draw: the balance check and deduction run at once. The ten awards are then drawn one per
    /// frame, using the same weighted walk as setTime0 but with balanceWeight added to every
    /// boxAwardId 4 entry. The results fill litem_list_pan2 in order.
    /// </summary>
    IEnumerator setTime1(Lottery_box box, LotteryPayType type)
    {
        if (box != null)
        {
            currpaytype = type;
            currentbox = box;
            int currentAmount = 0;
            if ((currpaytype == LotteryPayType.Gold))
            {
                currentAmount = DataManager.I.currData.GetGold();
                // Gold ten-draws never use the bonus; it is cleared before the total below is
                // summed.
                balanceWeight = 0;
            }
            else if (currpaytype == LotteryPayType.Diamond)
            {
                currentAmount = DataManager.I.currData.GetDiamond();
            }
            if (currentAmount > box.amount)
            {
                ClosePs();
                root.SetActive(false);
                root2.SetActive(true);
                pan1.SetActive(false);
                pan2.SetActive(true);
                ShowGoldOrDiamond(sp_PayIcon2, lab_Num2);
                if (currpaytype == LotteryPayType.Gold)
                {
                    DataManager.I.currData.ChangeGold(-box.amount);
                }
                else if (currpaytype == LotteryPayType.Diamond)
                {
                    DataManager.I.currData.ChangeDiamond(-box.amount);
                }
                // Slots are cleared before drawing so old results do not show while the ten draws
                // run over several frames.
                for (int i = 0; i < litem_list_pan2.Count; i++)
                {
                    litem_list_pan2[i].SetInfo(null, string.Empty, 0, false, true);
                }
                int totalweight = 0;
                List<int> awardids = box.boxAwardIds;
                List<LotteryAward> awardList = new List<LotteryAward>();
                int len = awardids.Count;
                for (int i = 0; i < len; i++)
                {
                    awardList.AddRange(lotterymgr.GetLotteryAward(awardids[i]));
                }

                int len2 = awardList.Count;
                for (int i = 0; i < len2; i++)
                {
                    // Each boxAwardId 4 entry gets the bonus on top of its own weight. For
                    // example, a normal entry of weight 10 followed by a special of weight 2, with
                    // balanceWeight 150, gives a total of 162, and ranNum 11..162 hits the
                    // special.
                    if (awardList[i].boxAwardId == 4)
                    {
                        totalweight += awardList[i].weight + balanceWeight;
                    }
                    else
                    {
                        totalweight += awardList[i].weight;
                    }

                }

                int countWeight = 0;
                // Each ten-draw fills a list of its own, so a second draw started before this one
                // ends neither adds to it nor takes from it.
                List<LotteryAward> currentList = new List<LotteryAward>();
                bool isImpor = false;
                // t is never incremented, so the loop stops only through the break once ten awards
                // are collected. A frame whose ranNum is above every running sum adds nothing and
                // simply draws again. That happens when balanceWeight drops to 0 after a special
                // hit while totalweight still holds the old bonus.
                for (int t = 0; t < 10;)
                {//循环到抽满10个
                    System.DateTime dt = System.DateTime.Now;
                    UnityEngine.Random.seed = (int)(dt.ToFileTime() % 100000L); //添加随机数种子，解决抽出的随机数相同问题
                    // One frame passes before each draw, so a ten-draw spans at least ten frames,
                    // and the button handler that started it continues after this first yield.
                    yield return 1;//延迟1帧

                    countWeight = 0;
                    int ranNum = UnityEngine.Random.Range(1, totalweight + 1);
                    for (int i = 0; i < len2; i++)
                    {
                        countWeight += awardList[i].weight;
                        if (awardList[i].boxAwardId == 4)
                        {
                            countWeight += balanceWeight;
                        }
                        if (ranNum <= countWeight)
                        {
                            if (awardList[i].boxAwardId == 4)
                            {
                                // A special hit clears the bonus for the remaining draws and marks
                                // the batch, so no bonus is added at its end.
                                balanceWeight = 0;
                                isImpor = true;
                                int ran = UnityEngine.Random.Range(1, 6);
                                if (ran == 1)
                                {
                                    currentList.Add(new LotteryAward()
                                    {
                                        hashId = prizeId1,
                                        amount = 1,
                                        boxAwardId = 4
                                    });
                                }
                                else if (ran == 2)
                                {
                                    currentList.Add(new LotteryAward()
                                    {
                                        hashId = prizeId2,
                                        amount = 1,
                                        boxAwardId = 4
                                    });
                                }
                                else if (ran == 3)
                                {
                                    currentList.Add(new LotteryAward()
                                    {
                                        hashId = prizeId3,
                                        amount = 1,
                                        boxAwardId = 4
                                    });
                                }
                                else if (ran == 4)
                                {
                                    currentList.Add(new LotteryAward()
                                    {
                                        hashId = prizeId4,
                                        amount = 1,
                                        boxAwardId = 4
                                    });
                                }
                                else
                                {
                                    currentList.Add(new LotteryAward()
                                    {
                                        hashId = prizeId5,
                                        amount = 1,
                                        boxAwardId = 4
                                    });
                                }
                            }
                            else
                            {
                                currentList.Add(awardList[i]);
                            }

                            break;
                        }
                    }

                    if (currentList.Count == 10)
                    {
                        break;
                    }
                }
                // Only a diamond ten-draw without any special award raises the bonus, by 150 each
                // time: three such draws in a row give 450.
                if ((currpaytype == LotteryPayType.Diamond) && !isImpor)
                {
                    balanceWeight += 150;
                }

                if (currentList.Count != 10)
                {
                    Debug.LogError("循环出错");
                }

                // Slot i shows result i, so litem_list_pan2 and psList2 need at least ten entries;
                // a special award also starts the effect at the same index.
                int len3 = currentList.Count;
                for (int i = 0; i < len3; i++)
                {
                    if (currentList[i].boxAwardId == 4)
                    {
                        psList2[i].gameObject.SetActive(true);
                        psList2[i].Play();
                    }
                    // Only the last slot passes index 1, so saving is triggered from that slot's
                    // icon callback alone.
                    if (i == len3 - 1)
                    {
                        SetAwards(litem_list_pan2[i], currentList[i].hashId, currentList[i].amount, true, 1);
                    }
                    else
                    {
                        SetAwards(litem_list_pan2[i], currentList[i].hashId, currentList[i].amount, true);
                    }

                }
            }
            else
            {
                if ((currpaytype == LotteryPayType.Gold))
                {
                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k8230"));
                }
                else
                {
                    MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k8229"));
                }

                
            }
        }
        else
        {
            Debug.LogError("获取宝箱失败");
        }
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Grants one prize by hashId: an item if ItemMgr knows the id, otherwise a creature from the
    /// Daldedor data. The icon loads asynchronously into the texture group that is unloaded when
    /// the panel is destroyed.
    /// </summary>
    void SetAwards(LotteryItem lotteyItem, int hashId, int amount, bool isMuch, int index = 0)
    {
        // The item lookup comes first; only a hashId that ItemMgr does not know is tried as a
        // Daldedor id.
        Item item = MonoSingleton<ItemMgr>.Instance.GetItem(hashId);

        if (item != null)
        {
            // The slot is filled inside the load callback, which may run later;
            // ApplyUsingInLottery below is called without waiting for it.
            ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(item.database.icon, groupid,
                (tex) =>
                {
                    if (tex != null)
                    {
                        // isMuch picks the SetInfo overload used by the ten result slots; the
                        // single-result slot uses the other one.
                        if (isMuch)
                        {
                            lotteyItem.SetInfo(tex, item.GetName(), 120);
                        }
                        else
                        {
                            lotteyItem.SetInfo(tex, 120, item.GetName());
                        }
                        if (index != 0)
                        {
                            dataMgr.TrySaveGameData();
                        }
                    }
                    else
                    {
                        Debug.LogError("图片加载失败");
                    }
                }
            );
            item.ApplyUsingInLottery(amount);
        }
        else
        {
            DaldedorDataInDB pd = DaldedorMgr.Instance.GetDaldedorDataInDB(hashId);
            if (pd != null)
            {
                // A new creature is generated from the database entry and tries to learn a skill
                // before capture; its icon is loaded only if the capture succeeds.
                DaldedorData msg = pd.RandomDaldedor(1);
                msg.TryLearnNewSkill();
                if (currentData.CaptureDaldedor(msg))
                {
                    ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(pd.image, groupid,
            (tex) =>
            {
                if (tex != null)
                {
                    if (isMuch)
                    {
                        lotteyItem.SetInfo(tex, (pd.GetName()), 200, true, false);
                    }
                    else
                    {
                        lotteyItem.SetInfo(tex, 200, pd.GetName());
                    }
                    if (index != 0)
                    {
                        dataMgr.TrySaveGameData();
                    }
                }
                else
                {
                    Debug.LogError("加载失败");
                }
            }
         );

                }
                else
                {
                    // If capture fails, the view returns to the box list and the slot stays empty.
                    root.SetActive(true);
                    root2.SetActive(false);
                    Debug.LogError("获得精灵失败");
                }

            }
            else
            {
                Debug.LogError("奖励获取失败:hashId:" + hashId);
            }
        }
    }
    #region public method
    /// <summary>
    /// Must run before any draw. It caches LotteryManager and boxes 1 to 4, writes their prices on
    /// the four buttons, turns on the currency bar and opens on the box selection view.
    /// </summary>
    public void Show()
    {
        lotterymgr = LotteryManager.Instance;
        UISingleton<Panel_Money>.Instance.Show(true);
        box1 = lotterymgr.GetBox(1);
        box2 = lotterymgr.GetBox(2);
        box3 = lotterymgr.GetBox(3);
        box4 = lotterymgr.GetBox(4);

        lab_gold_one.text = box1.amount.ToString();
        lab_gold_ten.text = box2.amount.ToString();
        lab_diamond_one.text = box3.amount.ToString();
        lab_diamond_ten.text = box4.amount.ToString();
        ps1.Play();
        ps2.Play();
        ps3.Play();
        root.SetActive(true);
        root2.SetActive(false);
    }

    /// <summary>
    /// Shows the paying currency's icon and "balance/price" for currentbox, such as 400/100; any
    /// pay type other than gold is shown as diamonds.
    /// </summary>
    private void ShowGoldOrDiamond(UISprite sp_PayIcon, UILabel lab_Num)
    {
        if (currpaytype == LotteryPayType.Gold)
        {
            sp_PayIcon.spriteName = "lottery (13)";
            int gold = DataManager.I.currData.GetGold();
            lab_Num.text = gold + "/" + currentbox.amount;
        }
        else
        {
            sp_PayIcon.spriteName = "lottery (2)";
            int diamond = DataManager.I.currData.GetDiamond();
            lab_Num.text = diamond + "/" + currentbox.amount;
        }
    }
    #endregion

    /// <summary>
    /// Frees every icon this panel loaded into groupid.
    /// </summary>
    void OnDestroy()
    {
        Instance = null;
        ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(groupid);
    }
    ~Panel_lottery()
    {
        System.GC.Collect();
    }
    /// <summary>
    /// Returns a shuffled copy and leaves inputList unchanged. Each round moves a randomly chosen
    /// element from the working copy to the result, so the result has the same count and elements.
    /// Remove drops the first equal element, which with duplicates may not sit at the picked index
    /// but leaves the same elements. The System.Random seed is the current millisecond, 0 to 999.
    /// </summary>
    public static List<T> GetRandomList<T>(List<T> inputList)
    {
        T[] sortArray = new T[inputList.Count];
        inputList.CopyTo(sortArray);
        List<T> sortList = new List<T>();
        sortList.AddRange(sortArray);

        List<T> randList = new List<T>();
        System.Random ra = new System.Random(DateTime.Now.Millisecond);

        while (sortList.Count > 0)
        {
            int index = ra.Next(0, sortList.Count);
            T temp = sortList[index];
            sortList.Remove(temp);
            randList.Add(temp);
        }
        return randList;
    }
}
