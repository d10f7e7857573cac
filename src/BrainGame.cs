/*
 * Runs a seven-slot sliding puzzle that starts with three Right blocks, one empty slot and three
 * Left blocks. It is solved when slots 0-2 are all Left and 4-6 all Right. The block GameObjects
 * stay where they are; only their direction values move, and Swap writes them both to
 * braingamedata and to each BrainBlock. A paid quick pass leads the player through a fixed click
 * sequence. Destroying the panel moves the player character forward on success, or back otherwise.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class BrainGame : MonoBehaviour
{
    [SerializeField]
    private GameObject RuleIntroduction_btn;
    [SerializeField]
    private GameObject RestarGame_btn;
    [SerializeField]
    private GameObject QuickPass_btn;
    [SerializeField]
    private GameObject Return_btn;


    [SerializeField]
    private GameObject RuleIntroductionTip;
    [SerializeField]
    private GameObject RuleIntroductionConfirm_btn;



    [SerializeField]
    private List<GameObject> DirectionBlock = new List<GameObject>();
    List<BrainGameData> braingamedata = new List<BrainGameData>();


    //QuickPass Data
    private static int TipsStep = 0;
    /// <summary>
    /// Block indices to click in order during a quick pass, one per move. TipsStep is the position
    /// in this array; it is static, so every instance shares it, and only ResetData sets it back to
    /// 0.
    /// </summary>
    private static int[] TipsArray = { 4, 2, 1, 3, 5, 6, 4, 2, 0, 1, 3, 5, 4, 2, 3 }; //Tips Index Array
    private bool quickpass;
    [SerializeField]
    private GameObject Tips;

    private AudioManager audioMgr;
    /// <summary>
    /// Called after every click. On a solved board it marks the city as passed, gives control back
    /// and removes the panel, which leads to OnDestroy.
    /// </summary>
    private Action JudgeSucess;

    public Action OnFinished;



    void Start()
    {
        audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;
        JudgeSucess = () =>
        {
            if (Pass())
            {
                DataManager.I.currData.isPassFireCity = true;
                GameUIControl.Instance.AllowControl();
                GameUIControl.Instance.DeletePanel(this.gameObject);
            }
        };

        // Input to the rest of the game is blocked while the puzzle is open; Return, a solve and
        // OnDestroy give it back.
        GameUIControl.Instance.NotAllowControl();

        // This is the same list object that the save data holds, not a copy, so ResetData and Swap
        // edit the saved state directly.
        braingamedata = DataManager.I.currData.brainGameData;

        // An empty saved list gets the start layout built before it is drawn.
        if(braingamedata.Count == 0)
        {
            ResetData();
            InitData();
        }
        else
        {
            InitData();
        }




        UIEventListener.Get(RuleIntroduction_btn).onClick = (go) =>
            {
                audioMgr.PlaySound(SoundType.Click);
                RuleIntroductionTip.SetActive(true);
            };

        UIEventListener.Get(RuleIntroductionConfirm_btn).onClick = (go) =>
            {
                audioMgr.PlaySound(SoundType.Click);
                RuleIntroductionTip.SetActive(false);
            };

        UIEventListener.Get(RestarGame_btn).onClick = (go) =>
            {
                audioMgr.PlaySound(SoundType.Click);
                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k6079"), Localization.Get("k8008"), Localization.Get("k8007"), () =>
                {
                    ResetData();
                    InitData();
                }, null);
            };

        UIEventListener.Get(QuickPass_btn).onClick = (go) =>
            {
                audioMgr.PlaySound(SoundType.Click);
                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k6080"), Localization.Get("k8008"), Localization.Get("k8007"), () =>
                {
                    // Costs 10 diamonds. The board is reset so the tips start from the first move;
                    // without enough diamonds a shop prompt opens instead.
                    if (DataManager.I.currData.GetDiamond() >= 10)
                    {
                        DataManager.I.currData.ChangeDiamond(-10);
                        ResetData();
                        InitData();
                        quickpass = true;
                        ShowTip();
                    }
                    else
                    {
                        StartCoroutine(OpenShop());
                    }
                }, null);
            };

        UIEventListener.Get(Return_btn).onClick = (go) =>
            {
                audioMgr.PlaySound(SoundType.Click);
                SaveGameState();
                GameUIControl.Instance.DeletePanel(this.gameObject);
                GameUIControl.Instance.AllowControl();
            };

        // Every block uses the same handler, which finds the clicked slot from its position in
        // DirectionBlock.
        for (int i = 0, j = DirectionBlock.Count; i < j; i++)
        {
            UIEventListener.Get(DirectionBlock[i]).onClick = ClickDirectionBlock;
        }
    }

    private void ClickDirectionBlock(GameObject block)
    {
        audioMgr.PlaySound(SoundType.Click);
        DirType Dir = block.GetComponent<BrainBlock>().dirtype;
        int index = DirectionBlock.IndexOf(block);

        // A Left block moves into the empty slot one or two places to its left. Slot 0 cannot move
        // and slot 1 only checks slot 0. Example: a Left block at slot 5, with slot 4 filled and
        // slot 3 empty, swaps with slot 3.
        if (Dir == DirType.Left)
        {
            if (index > 1)
            {
                if (DirectionBlock[index - 1].GetComponent<BrainBlock>().dirtype == DirType.None)
                {
                    Swap(DirectionBlock[index - 1], block);
                }
                else if (DirectionBlock[index - 2].GetComponent<BrainBlock>().dirtype == DirType.None)
                {
                    Swap(DirectionBlock[index - 2], block);
                }
            }
            else if (index == 1)
            {
                if (DirectionBlock[index - 1].GetComponent<BrainBlock>().dirtype == DirType.None)
                {
                    Swap(DirectionBlock[index - 1], block);
                }
            }
            else
            {
                return;
            }
        }

        // The same rule mirrored toward higher slots: slot 6 cannot move and slot 5 only checks
        // slot 6. A click on the empty block matches neither branch.
        if (Dir == DirType.Right)
        {
            if (index < 5)
            {
                if (DirectionBlock[index + 1].GetComponent<BrainBlock>().dirtype == DirType.None)
                {
                    Swap(DirectionBlock[index + 1], block);
                }
                else if (DirectionBlock[index + 2].GetComponent<BrainBlock>().dirtype == DirType.None)
                {
                    Swap(DirectionBlock[index + 2], block);
                }
            }
            else if (index == 5)
            {
                if (DirectionBlock[index + 1].GetComponent<BrainBlock>().dirtype == DirType.None)
                {
                    Swap(DirectionBlock[index + 1], block);
                }
            }
            else
            {
                return;
            }
        }

        // Runs even when the click made no move.
        JudgeSucess();


        // index is the slot that was clicked, checked against the expected tip. A wrong click
        // offers a restart from the first tip.
        if (quickpass)
        {
            if (WhetherClickRight(index))
            {
                ++TipsStep;
                // After the last move in the array no new tip is placed, which also keeps ShowTip
                // from reading past its end.
                if (TipsStep == TipsArray.Length)
                {
                    return;
                }
                ShowTip();
            }
            else
            {
                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k6081"),RestartGame);
            }
        }


    }

    /// <summary>
    /// Exchanges the two slots' directions. The list is written first and the blocks are then read
    /// back from it, so the board and the data agree.
    /// </summary>
    private void Swap(GameObject a, GameObject b)
    {
        BrainBlock aBlock = a.GetComponent<BrainBlock>();
        BrainBlock bBlock = b.GetComponent<BrainBlock>();

        int aIndex = DirectionBlock.IndexOf(a);
        int bIndex = DirectionBlock.IndexOf(b);

        braingamedata[aIndex].dirtype = bBlock.dirtype;
        braingamedata[bIndex].dirtype = aBlock.dirtype;

        aBlock.dirtype = braingamedata[aIndex].dirtype;
        bBlock.dirtype = braingamedata[bIndex].dirtype;

        aBlock.UpdateBlockTexture();
        bBlock.UpdateBlockTexture();
    }

    /// <summary>
    /// Copies each data entry onto the block in the same slot. DirectionBlock must have at least as
    /// many entries as braingamedata.
    /// </summary>
    private void InitData()
    {
        for (int i = 0, j = braingamedata.Count; i < j; i++)
        {
            BrainBlock block = DirectionBlock[i].GetComponent<BrainBlock>();
            block.dirtype = braingamedata[i].dirtype;
            block.UpdateBlockTexture();
        }
    }

    /// <summary>
    /// Builds the start layout (slots 0-2 Right, slot 3 empty, slots 4-6 Left) and clears the tip
    /// state.
    /// </summary>
    private void ResetData()
    {
        braingamedata.Clear();
        for (int i = 0; i < 7; i++)
        {
            BrainGameData temp = new BrainGameData();
            if (i < 3)
            {
                temp.dirtype = DirType.Right;
                braingamedata.Add(temp);
            }

            if (i == 3)
            {
                temp.dirtype = DirType.None;
                braingamedata.Add(temp);
            }

            if (i > 3)
            {
                temp.dirtype = DirType.Left;
                braingamedata.Add(temp);
            }
        }
        TipsStep = 0;
        Tips.SetActive(false);
    }

    /// <summary>
    /// Slot 3 is ignored. count reaches 6 only when slots 0-2 are all Left and slots 4-6 all Right.
    /// </summary>
    private bool Pass()
    {
        int count = 0;
        for (int i = 0; i < 7; i++)
        {
            DirType Dir = DirectionBlock[i].GetComponent<BrainBlock>().dirtype;
            if (i < 3 && Dir == DirType.Left)
            {
                ++count;
            }

            if (i > 3 && Dir == DirType.Right)
            {
                ++count;
            }
        }

        return count == 6 ? true : false;
    }

    private void ShowTip()
    {
        Tips.SetActive(true);
        // Moves the hint marker onto the block named by the current step.
        Tips.transform.localPosition = DirectionBlock[TipsArray[TipsStep]].transform.localPosition;
    }

    private bool WhetherClickRight(int btnIndex)
    {
        return btnIndex == TipsArray[TipsStep] ? true : false;
    }

    private void RestartGame()
    {
        ResetData();
        InitData();
        ShowTip();
    }
    private void SaveGameState()
    {
        DataManager dataMgr = DataManager.I;
        for (int i = 0, j = braingamedata.Count; i < j; i++)
        {
            dataMgr.currData.brainGameData[i] = braingamedata[i];
        }
    }


    /// <summary>
    /// Waits 0.1 seconds, then offers the shop. On confirm it shows the money panel and loads the
    /// mall into the pool; once that load finishes, it removes this panel and opens the diamond
    /// recharge page.
    /// </summary>
    private IEnumerator OpenShop()
    {
        yield return new WaitForSeconds(0.1f);
        UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8009"),
        Localization.Get("k8010"),
        Localization.Get("k8007"),
        () =>
        {
            UISingleton<Panel_Money>.Instance.Show(true, 0);
            GameUIControl.Instance.LoadUIToPoolNP(GameUIType.panel_Mall, gu =>
            {
                GameUIControl.Instance.DeletePanel(this.gameObject);
                Panel_Mall.Instance.Show(Mall.GroupDType.DiamondRecharge, Panel_Mall.SelectType.DiamondRecharge, true);
            });
        }, null);
    }


    /// <summary>
    /// Whenever the panel goes away, the player gets one move entry. If the city is passed, it goes
    /// in the facing direction and the stone closes; otherwise it goes in the reversed direction.
    /// Control returns when the move ends, or at once if there is no player controller.
    /// </summary>
    void OnDestroy()
    {
        audioMgr = null;

        MoveCtrlNode node = new MoveCtrlNode();
        GameUIControl uiControl = GameUIControl.Instance;


        PlayerControl playerCtrl = PlayerControl.Instance;

        if (DataManager.I.currData.isPassFireCity)
        {
            node.moveDatas.Add(new MoveCtrlData(playerCtrl.roleDir, 1, 0.1f));
            if (StoneAnim.Instance != null)
            {
                StoneAnim.Instance.CloseStone();
            }
        }
        else
        {
            node.moveDatas.Add(new MoveCtrlData(RoleBase.DirectionReverse(playerCtrl.roleDir), 1, 0.1f));
        }


        if (playerCtrl != null)
        {
            playerCtrl.StartMove(node, () => uiControl.AllowControl());
        }
        else
        {
            uiControl.AllowControl();
        }
    }


}

[Serializable]
public class BrainGameData
{
    public DirType dirtype;
    /// <summary>
    /// Returns a new entry with the same direction.
    /// </summary>
    public BrainGameData Clone()
    {
        return new BrainGameData
        {
            dirtype = this.dirtype
        };
    }
}
