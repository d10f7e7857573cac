/*
 * Runs a dig-for-treasure minigame on a 6 by 11 grid of clickable blocks. Each dig costs 20 gold.
 * InitData hides three chests in random distinct cells and fills DigChestData with each other
 * cell's distance to the nearest chest, which a missed dig reveals as a coloured number. A hit
 * opens a chest sprite and pays out a random ticket amount, and the third chest resets the board
 * for a new round. The CanDig flag blocks further digs and the return button until a dig's effect
 * callbacks finish; digchestcount and DigChestData are static, so every instance shares them and
 * only InitData resets them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DigTheChest : UISingleton<DigTheChest>
{
    /// <summary>
    /// Clickable cells in row-major order: list position i is row i / 11, column i % 11, so the
    /// list must hold the 6 by 11 grid row by row.
    /// </summary>
    [SerializeField]
    List<GameObject> block;
    /// <summary>
    /// Chests found in the current round, from 0 to 3; it also selects which TheChest sprite the
    /// next find uses.
    /// </summary>
    private static int digchestcount = 0;
    /// <summary>
    /// Per-cell value indexed [row, column]: 0 on a chest cell, otherwise the distance to the
    /// nearest chest.
    /// </summary>
    private static int[,] DigChestData = new int[6, 11];
    /// <summary>
    /// False from a paid dig until its effect finishes; while false, block clicks and the return
    /// button do nothing.
    /// </summary>
    bool CanDig = true;

    [SerializeField]
    UILabel digChestCountlab;

    [SerializeField]
    GameObject returnbtn;

    [SerializeField]
    TreasureChestEF treasureChestEFPre;

    [SerializeField]
    GameObject[] TheChest;

    [SerializeField]
    GameCenterParticleEF DigTheChestEF;

    [SerializeField]
    GameCenterParticleEF NotDigTheChestEF;

    /// <summary>
    /// Block indices dug this round; DigedChest rejects repeats from this list and ResetClickData
    /// restores exactly these blocks.
    /// </summary>
    List<int> logClickIndex = new List<int>();

    /// <summary>
    /// Rows and columns of the three chests, kept in matching order; InitData clears them before
    /// RandomChestThreePos appends.
    /// </summary>
    List<int> RowData = new List<int>();
    List<int> ColumnData = new List<int>();

    /// <summary>
    /// Cumulative thresholds on a roll of 1 to 100 for RandomGameVolume: 60, 85 and 95 give odds of
    /// 60%, 25%, 10% and 5% for 5, 10, 15 and 20 tickets.
    /// </summary>
    const int P1 = 60;
    const int P2 = 85;
    const int P3 = 95;    

    const int RowLen = 6;
    const int ColumnLen = 11;

    AudioManager audioMgr;

    void Start()
    {
        audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;

        CanDig = true;
        // Every block shares BlockClick, which finds the clicked cell by its position in the block
        // list.
        for (int i = 0, max = block.Count; i < max; i++)
        {
            UIEventListener.Get(block[i]).onClick = BlockClick;
        }
        UIEventListener.Get(returnbtn).onClick = ReturnBtnClick;
        InitData();
    }

    void BlockClick(GameObject go)
    {
        int index = block.IndexOf(go);

        // Clicks during an ongoing dig or on an already dug cell are ignored, and no gold is
        // charged.
        if (!CanDig || DigedChest(index))
        {
            return;
        }

        this.audioMgr.PlaySound(SoundType.Click);

        if (DataManager.I.currData.GetGold() >= 20)
        {
            DataManager.I.currData.ChangeGold(-20);   // change  == -20 
            // The flag and the shop lock stay set until the miss effect callback or CheckResult
            // clears them.
            CanDig = false;
            Panel_Money.Instance.SetCanGoToShop(false);
            JudgeAndAssign(go);
        }
        else
        {
            // Without 20 gold, the player is offered the mall; confirming deletes this panel and
            // shows the gift package page once the mall panel has loaded.
            CanDig = true;

            Panel_Money.Instance.SetCanGoToShop(true);

            UIConfirmationBox.Instance.Show(
                Localization.Get("k8184"),
                Localization.Get("k8062"),
                Localization.Get("k8007"),
                delegate()
                {
                    Panel_Money.Instance.Show(true, 0);
                    GameUIControl.Instance.LoadUIToPoolNP(GameUIType.panel_Mall, delegate(GameObject gu)
                        {
                            GameUIControl.Instance.DeletePanel(this.gameObject);
                            Panel_Mall.Instance.Show(Mall.GroupDType.GiftPackage, Panel_Mall.SelectType.GiftPackage, true);
                        }
                    );
                    GameUIControl.Instance.AllowControl();
                }, null
            );
        }
    }

    void ReturnBtnClick(GameObject go)
    {
        this.audioMgr.PlaySound(SoundType.Click);

        // Leaving is refused while a dig is still resolving; the click sound still plays.
        if (!CanDig)
        {
            return;
        }

        Panel_Money.Instance.Show(false);
        this.Release();
        GameUIControl.Instance.AllowControl();
    }

    /// <summary>
    /// 根据格子的index计算行号（index/ColumnLen）
    /// </summary>
    int GetRowNum(int index)
    {
        int row = index / ColumnLen;
        return row;
    }

    /// <summary>
    /// 根据格子的index计算列号（index%ColumnLen）
    /// </summary>
    int GetColumnNum(int index)
    {
        // Example: index 25 is in row 25 / 11 = 2 and column 25 - 2 * 11 = 3.
        int columu = index - (GetRowNum(index)) * ColumnLen;
        return columu;
    }

    void ResetClickData()
    {
        // Restores the surface sprite and clears the hint number on every block dug this round,
        // then forgets those blocks.
        for (int i = 0, max = logClickIndex.Count; i < max; i++)
        {
            block[logClickIndex[i]].GetComponent<UISprite>().spriteName = "DSurface";
            block[logClickIndex[i]].GetComponentInChildren<UILabel>().text = null;
        }
        logClickIndex.Clear();
    }

    void JudgeAndAssign(GameObject go)
    {
        int clickindex = block.IndexOf(go);
        // Recorded before the outcome is known, so hits and misses alike are blocked from being
        // dug again.
        logClickIndex.Add(clickindex);
        int clickRow = GetRowNum(clickindex);
        int clickColumn = GetColumnNum(clickindex);
        int distance = DigChestData[clickRow, clickColumn];
        // Zero marks a chest cell; every other cell holds at least 1 because the three chest cells
        // are distinct.
        if (distance == 0)
        {
            this.audioMgr.PlaySound(SoundType.GameRewarded);
            go.GetComponent<UISprite>().spriteName = "4x4A";

            // The chest uses the current count as its index, and the count rises only in the
            // effect callback, after PlayEffect has used the same index to open that chest sprite.
            SetTheChestPos(go, delegate()
            {
                digchestcount++;
                digChestCountlab.text = string.Format(":{0}/3", digchestcount.ToString());
                // RewardTicket grants the tickets and then calls CheckResult, which ends the dig.
                StartCoroutine(RewardTicket(CheckResult));
            });
        }
        else
        {
            // A miss unlocks digging only when the miss effect reports back.
            NotDigTheChestEF.Play(go.transform.localPosition, delegate()
                {
                    CanDig = true;
                    Panel_Money.Instance.SetCanGoToShop(true);
                }
            );

            // The hint shows the distance in red for 1, yellow for 2 and green for 3 or more.
            if (distance == 1)
            {
                var label = go.GetComponentInChildren<UILabel>();
                label.color = Color.red;
                label.text = distance.ToString();
            }
            else if (distance == 2)
            {

                var label = go.GetComponentInChildren<UILabel>();
                label.color = Color.yellow;
                label.text = distance.ToString();
            }
            else if (distance > 2)
            {
                var label = go.GetComponentInChildren<UILabel>();
                label.color = Color.green;
                label.text = distance.ToString();
            }
        }
    }

    void CheckResult()
    {
        // After the third chest, the board is rebuilt one frame later with new chest cells, hidden
        // chests and restored blocks.
        if (digchestcount == 3)
        {
            StartCoroutine(FinishEffect(delegate()
                {
                    InitData();
                    ResetClickData();
                    CanDig = true;
                    Panel_Money.Instance.SetCanGoToShop(true);
                }
            ));
        }
        // Runs on every call, so digging is unlocked at once, even while the reset is still
        // pending.
        CanDig = true;
        Panel_Money.Instance.SetCanGoToShop(true);
    }

    void InitData()  ///锁定宝箱在三个位置
    {
        // Cleared first because RandomChestThreePos appends and CalDistance reads only the first
        // three entries.
        this.RowData.Clear();
        this.ColumnData.Clear();

        digchestcount = 0;
        digChestCountlab.text = string.Format("{0}/3", digchestcount.ToString());
        RandomChestThreePos();
        // Fills all 66 cells. With chests at (0,0), (5,10) and (2,3), cell (1,5) gets min(5, 5, 2)
        // = 2.
        for (int i = 0; i < RowLen; i++)
        {
            for (int j = 0; j < ColumnLen; j++)
            {
                if (i == RowData[0] && j == ColumnData[0])
                {
                    DigChestData[i, j] = 0;
                    continue;
                }
                else if (i == RowData[1] && j == ColumnData[1])
                {

                    DigChestData[i, j] = 0;
                    continue;
                }
                else if (i == RowData[2] && j == ColumnData[2])
                {
                    DigChestData[i, j] = 0;
                    continue;
                }
                DigChestData[i, j] = CalDistance(i, j);
            }
        }

        // Hides every chest sprite, resets it to the closed frame and puts it back on sorting
        // order 1 for the new round.
        for (int i = 0, max = this.TheChest.Length; i < max; ++i)
        {
            this.TheChest[i].SetActive(false);
            this.TheChest[i].GetComponent<tk2dSprite>().SetSprite("Collect");
            this.TheChest[i].GetComponent<tk2dSprite>().SortingOrder = 1;
        }
    }

    /// <summary>
    /// 随机游戏点卷数量（数量很低）
    /// </summary>
    int RandomGameVolume()
    {
        int number = 0;

        // Range with int arguments excludes the upper bound, so the roll is 1 to 100; a roll of 90
        // falls in (85, 95] and gives 15.
        int random = UnityEngine.Random.Range(1, 101);
        if (random <= P1)
        {
            number = 5;
        }
        else if (random > P1 && random <= P2)
        {
            number = 10;
        }
        else if (random > P2 && random <= P3)
        {
            number = 15;
        }
        else if (random > P3)
        {
            number = 20;
        }
        return number;
    }

    /// <summary>
    /// 计算每个点位到三个宝箱的最短距离
    /// </summary>
    int CalDistance(int x, int y)
    {
        int distance = 0;
        int localdistance = 0;
        int localdistance1 = 0;
        distance = JudgeDistance(x, y, RowData[0], ColumnData[0]);
        localdistance = JudgeDistance(x, y, RowData[1], ColumnData[1]);
        localdistance1 = JudgeDistance(x, y, RowData[2], ColumnData[2]);
        // Keeps the smallest of the three distances.
        if (distance > localdistance)
        {
            distance = localdistance;
        }
        if (distance > localdistance1)
        {
            distance = localdistance1;
        }
        return distance;
    }

    int JudgeDistance(int x, int y, int _x, int _y)
    {
        int distance = 0;
        // Every branch returns max(|dx|, |dy|), so a diagonal step counts as 1; (1,5) to (2,3)
        // gives max(1, 2) = 2. The last two checks cover every remaining case, so the final return
        // is not reached.
        if (x == _x)
        {
            return distance = Mathf.Abs(y - _y);
        }
        if (y == _y)
        {
            return distance = Mathf.Abs(x - _x);
        }
        if (Mathf.Abs(x - _x) == Mathf.Abs(y - _y))
        {
            return distance = Mathf.Abs(x - _x);
        }
        if (Mathf.Abs(x - _x) != Mathf.Abs(y - _y))
        {
            int max = Mathf.Abs(x - _x) > Mathf.Abs(y - _y) ? Mathf.Abs(x - _x) : Mathf.Abs(y - _y);
            distance = max;
            return max;
        }
        return distance;
    }

    /// <summary>
    /// 锁定其中宝箱的三个位置
    /// </summary>
    void RandomChestThreePos()
    {
        List<int> RandomIndex = new List<int>();
        for (int i = 0; i < RowLen * ColumnLen; i++)
        {
            RandomIndex.Add(i);
        }

        int row = 0;
        int column = 0;
        int Len = RandomIndex.Count;
        int temp = 0;
        // Draws three distinct cells without replacement. The chosen slot is overwritten by the
        // last live entry and the live length shrinks, so no index can be drawn twice; drawing
        // slot 7 of 66 copies index 65 into slot 7 and leaves 65 live slots.
        for (int i = 0; i < 3; i++)
        {
            temp = UnityEngine.Random.Range(0, Len);
            // Converts the flat index back to row and column using the same row-major layout as
            // the block list.
            row = RandomIndex[temp] / ColumnLen;
            column = RandomIndex[temp] - row * ColumnLen;
            RowData.Add(row);
            ColumnData.Add(column);

            RandomIndex[temp] = RandomIndex[Len - 1];
            Len--;
        }
    }

    /// <summary>
    /// 是否已经挖过的这个宝箱
    /// </summary>
    bool DigedChest(int index)
    {
        for (int i = 0, max = logClickIndex.Count; i < max; i++)
        {
            if (logClickIndex[i] == index)
            {
                return true;
            }
        }
        return false;
    }

    void SetTheChestPos(GameObject go, Action f1)
    {
        // TheChest needs at least three entries, one for each chest found in a round; the chest is
        // moved onto the dug block's position.
        TheChest[digchestcount].SetActive(true);
        Vector3 pos = go.transform.localPosition;
        TheChest[digchestcount].transform.localPosition = pos;
        StartCoroutine(PlayEffect(pos, f1));
    }

    void SetTheChestActive(bool f)
    {
        // Touches only the chests found so far. RewardTicket lowers them to sorting order 0 while
        // its reward box is up and raises them back to 1 when the box is confirmed.
        for (int i = 0; i < digchestcount; i++)
        {
            if (f)
            {
                TheChest[i].GetComponent<tk2dSprite>().SortingOrder = 1;
            }
            else
            {
                TheChest[i].GetComponent<tk2dSprite>().SortingOrder = 0;
            }
        }
    }

    IEnumerator PlayEffect(Vector3 pos, Action f1)
    {
        // The half-second wait comes before the chest sprite switches to its open frame and the
        // dig effect starts; f1 is handed to the effect's Play.
        yield return new WaitForSeconds(0.5f);

        this.TheChest[digchestcount].GetComponent<tk2dSprite>().SetSprite("Collect_open");
        DigTheChestEF.Play(pos, f1);
    }

    IEnumerator FinishEffect(Action f1)
    {
        // Defers f1 by one frame.
        yield return null;
        f1();
    }

    IEnumerator RewardTicket(Action f1)
    {
        SetTheChestActive(false);
        yield return new WaitForSeconds(0.1f);
        // The amount is drawn and credited before the box appears; f1 runs right after the box is
        // shown and does not wait for it to be confirmed.
        int ticket = RandomGameVolume();
        DataManager.I.currData.ChangeGCTicket(ticket);

        UIConfirmationBox.Instance.Show(string.Format(Localization.Get("k6032"), ticket.ToString()), delegate()
        {
            SetTheChestActive(true);
        });

        f1();
    }

    public void Release()
    {
        // Clears the singleton reference so a later panel can become the instance, then deletes
        // this panel's GameObject.
        _instance = null;
        this.audioMgr = null;
        GameUIControl.Instance.DeletePanel(this.gameObject);
        GC.Collect();
    }
}
