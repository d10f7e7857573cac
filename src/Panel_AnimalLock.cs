/*
 * Runs a four-block combination lock. Each block cycles through four animal values, and the lock
 * opens when the blocks read Lion, Rabbit, Duck and Dog in that order. A shared canclick flag
 * blocks input while a block's sprite swap coroutine runs and after a correct answer. Confirming a
 * wrong code deletes the panel at once with End(false). A correct code plays the box effect, swaps
 * the closed box for the open one, waits a second, deletes the panel and calls End(true).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Panel_AnimalLock : MonoBehaviour
{
    [SerializeField]
    private GameObject ConfirmBtn;

    [SerializeField]
    List<GameObject> LockBlock;

    [SerializeField]
    List<GameObject> BlockSprite1;
	[SerializeField]
	List<GameObject> BlockSprite2;
	[SerializeField]
	List<GameObject> BlockSprite3;
	[SerializeField]
	List<GameObject> BlockSprite4;

    [SerializeField]
    GameObject boxClose,boxOpen;

	[SerializeField]
	ParticleSystem boxOpenEffect;

    const int Lion = 0;
    const int Rabbit = 1;
    const int Duck = 2;
    const int Dog = 3;
    /// <summary>
    /// Cleared on every block click and set again only when BeginChange finishes, which takes about
    /// 0.4 s.
    /// </summary>
    bool canclick = true;
    /// <summary>
    /// Holds the value a block showed before the latest click, so BeginChange knows which sprite to
    /// hide.
    /// </summary>
    int logindex;

    public Action<bool> End;

    /// <summary>
    /// Holds the current value, 0 to 3, of each of the four blocks, and InitData fills it.
    /// </summary>
    List<int> passwardData = new List<int>();

    // Use this for initialization
    void Start()
    {

        UIEventListener.Get(ConfirmBtn).onClick = ConfirmBtnClick;
        for (int i = 0, imax = LockBlock.Count; i < imax; i++)
        {
            UIEventListener.Get(LockBlock[i]).onClick = LockBlockClick;
        }
        InitData();
    }

    void ConfirmBtnClick(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        // Confirm is ignored while a block animates or after the lock has opened.
        if (!canclick)
        {
            return;
        }
        if (JudgeResult())
        {
            canclick = false;
			boxClose.SetActive (true);
			Play(()=>{
				boxClose.SetActive(false);
				boxOpen.SetActive (true);
			});
        }
        else
        {
            GameUIControl.Instance.DeletePanel(this.gameObject);
            if (End != null)
            {
                End(false);
            }
        }
    }


    void LockBlockClick(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        if (!canclick)
        {
            return;
        }
        canclick = false;
        int index = LockBlock.IndexOf(go);
        // Cycles the value and wraps to 0. For example, a block at 3 records logindex 3, goes to
        // 4, is reset to 0, and sprite 3 is swapped for sprite 0.
        logindex = passwardData[index];
        passwardData[index]++;
        if (passwardData[index] == 4)
        {
            passwardData[index] = 0;
        }
        SetBlockSprite(index, passwardData[index]);

    }

    void InitData()
    {
        // Every block starts on the same random value from 0 to 3, since Range with integer bounds
        // excludes 4.
        int num = UnityEngine.Random.Range(0, 4);
        for (int i = 0; i < 4; i++)
        {
            passwardData.Add(num);
        }
        BlockSprite1[num].SetActive(true);
		BlockSprite2[num].SetActive(true);
		BlockSprite3[num].SetActive(true);
		BlockSprite4[num].SetActive(true);
        logindex = num;
    }


    void SetBlockSprite(int blockindex, int num)
    {
        // Block index 0 to 3 selects the sprite list of that block.
        switch (blockindex)
        {
            case 0:
                StartCoroutine(BeginChange(logindex, num, BlockSprite1));
                break;
            case 1:
				StartCoroutine(BeginChange(logindex, num, BlockSprite2));
                break;
            case 2:
				StartCoroutine(BeginChange(logindex, num, BlockSprite3));
                break;
            case 3:
				StartCoroutine(BeginChange(logindex, num, BlockSprite4));
                break;
        }

    }

    bool JudgeResult()
    {
        // The solution is fixed at 0, 1, 2, 3 across blocks 0 to 3.
        if (passwardData[0] == Lion && passwardData[1] == Rabbit && passwardData[2] == Duck && passwardData[3] == Dog)
        {
            return true;
        }
        return false;
    }

    IEnumerator BeginChange(int firstblock, int nextblock, List<GameObject> blocksprite)
    {
        TweenAlpha.Begin(blocksprite[firstblock], 0.2f, 0);
        blocksprite[firstblock].SetActive(false);
        // Two 0.2 s waits make each swap last about 0.4 s before clicks are accepted again.
        yield return new WaitForSeconds(0.2f);
        blocksprite[nextblock].SetActive(true);
        TweenAlpha.Begin(blocksprite[nextblock], 0.2f, 1);
        yield return new WaitForSeconds(0.2f);

        canclick = true;
    }


    private void Play(Action fi)
    {
        if (boxOpenEffect == null || boxOpenEffect.isPlaying)
        {
            return;
        }
		UnifiedChange.ResetShader (boxOpenEffect.transform);
        boxOpenEffect.Play();
        StartCoroutine(Finish(fi));
    }

    IEnumerator Finish(Action fi)
    {
        // Polls once per frame until the particle system stops, and only then runs the callback
        // that swaps the box sprites.
        while (boxOpenEffect.isPlaying)
        {
            yield return null;
        }
        fi();
        StartCoroutine(DeletePanel());
    }

    IEnumerator DeletePanel()
    {
        // The one-second wait keeps the open box visible before the panel is deleted and End(true)
        // is raised.
        yield return new WaitForSeconds(1f);
        GameUIControl.Instance.DeletePanel(this.gameObject);
        if (End != null)
        {
            End(true);
        }
    }

}
