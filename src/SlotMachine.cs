/*
 * Runs a three-reel slot machine panel. A play button picks a cost tier of 50, 100 or 200 gold,
 * the gold is deducted, and the result is drawn up front from that tier's cumulative odds. Three
 * coroutines then spin the reels to the chosen symbols, and the third reel's coroutine calls
 * Result, which grants tickets for three matching symbols after an effect plays. isRolling blocks
 * new spins, opening the reward view and leaving while a spin or reward is pending, and the
 * Panel_Money shop button is disabled for the same period.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class SlotMachine : UISingleton<SlotMachine> {
	[SerializeField]
	private GameObject playgame,
	                   reward;
	[SerializeField]
	private List<GameObject> playbutton;
	[SerializeField]
	private GameObject returnbtn,
	                   closebtn,
	                   rewardbtn;

	[SerializeField]
	private List<Transform> tran1,
							tran2,
		                    tran3;
	[SerializeField]
	private UICenterOnChild centeronchild1,
							centeronchild2,
							centeronchild3;
	[SerializeField]
	private GameCenterParticleEF SlotMachineExplosionEF;
	[SerializeField]
	private List<GameObject> SpeedLineEF;
	[SerializeField]
	private List<ParticleSystem> pSL;

	/// <summary>
	/// Each row is one cost tier, chosen by the play button's index; values are cumulative
	/// percentage thresholds for a triple of symbols 1 to 7. In the 100 tier a roll of 28 is above
	/// 25 and at most 30, giving three 3s, and any roll above 40 gives no triple.
	/// </summary>
	private int[,] probability = new int[,] {
		{10, 16, 20, 23, 25, 0, 25},//50
		{15, 25, 30, 34, 37, 39, 40},//100
		{20, 35, 45, 53, 59, 63, 65}//200
	};
	/// <summary>
	/// Index of the clicked play button, which selects both the cost and the probability row.
	/// </summary>
	private static int index = -1;
	private static int num1,
						num2,
						num3;
	private bool isRolling;
	private AudioManager audioMgr;


	// Use this for initialization
	void Start () {
		audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;
		for (int i = 0, imax = playbutton.Count; i < imax; i++)
		{
			// All play buttons share one handler; the clicked object's position in playbutton
			// picks the tier.
			UIEventListener.Get(playbutton[i]).onClick = PlayButtonClick;
		}
		UIEventListener.Get(returnbtn).onClick = ReturnBtnClick;
		// The reward view cannot be opened mid-spin; the close handler has no such check.
		UIEventListener.Get(rewardbtn).onClick = delegate {
			if (isRolling) {
				return;
			}
			audioMgr.PlaySound(SoundType.Click);
			playgame.SetActive(false);
			reward.SetActive(true);
		};
		UIEventListener.Get(closebtn).onClick = delegate {
			audioMgr.PlaySound(SoundType.Click);
			reward.SetActive(false);
			playgame.SetActive(true);
		};
	}

	void PlayButtonClick(GameObject go) {
		if (isRolling)
		{
			return;
		}
		audioMgr.PlaySound(SoundType.Click);
		isRolling = true;
		Panel_Money.Instance.SetCanGoToShop(false);
		// The tier is stored before CheckCanPay, which reads it through GetCost.
		index = playbutton.IndexOf(go);
		CheckCanPay();
	}




	void CheckCanPay() {
		if (DataManager.I.currData.GetGold() >= GetCost())
		{
			// Gold is taken before RandomNum runs and the reels start.
			DataManager.I.currData.ChangeGold(-GetCost());
			PlayGame();
		}
		else
		{
			// Not enough gold: the spin is cancelled and a confirmation box offers the shop.
			// Accepting opens the mall as a pooled panel, removes this panel and releases one
			// control-lock count.
			isRolling = false;
			Panel_Money.Instance.SetCanGoToShop(true);
			UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8184"), Localization.Get("k8062"), Localization.Get("k8007"), ()=> {
				Panel_Money.Instance.Show(true);
				GameUIControl.Instance.LoadUIToPoolNP(GameUIType.panel_Mall, (GameObject go) => {
					GameUIControl.Instance.DeletePanel(this.gameObject);
					Panel_Mall.Instance.Show(Mall.GroupDType.GiftPackage, Panel_Mall.SelectType.GiftPackage, true);
				});
				GameUIControl.Instance.AllowControl();
			}, null);
		}
	}

	void ReturnBtnClick(GameObject go) {
		audioMgr.PlaySound(SoundType.Click);
		if (isRolling)
		{
			return;
		}
		Panel_Money.Instance.Show(false);
		Release();
		GameUIControl.Instance.AllowControl();
	}

	void PlayGame() {
		RandomNum();
		StartCoroutine(Rolling01(num1));
		StartCoroutine(Rolling02(num2));
		StartCoroutine(Rolling03(num3, Result));
	}

	void RandomNum() {
		// p runs from 1 to 100 and each branch tests the next cumulative band. In the 50 tier
		// column 5 is 0 and column 6 repeats 25, so no roll gives three 6s or 7s and every roll
		// above 25 goes to GenerateUnequalNum.
		int p = UnityEngine.Random.Range(1, 101);
		if (p <= probability[index, 0])
		{
			num1 = num2 = num3 = 1;
		}
		else if (p > probability[index, 0] && p <= probability[index, 1])
		{
			num1 = num2 = num3 = 2;
		}
		else if (p > probability[index, 1] && p <= probability[index, 2])
		{
			num1 = num2 = num3 = 3;
		}
		else if (p > probability[index, 2] && p <= probability[index, 3])
		{
			num1 = num2 = num3 = 4;
		}
		else if (p > probability[index, 3] && p <= probability[index, 4])
		{
			num1 = num2 = num3 = 5;
		} 
		else if (p > probability[index, 4] && p <= probability[index, 5])
		{
			num1 = num2 = num3 = 6;
		}
		else if (p > probability[index, 5] && p <= probability[index, 6])
		{
			if (probability[index, 5] == 0)
			{
				GenerateUnequalNum();
			}
			else
			{
				num1 = num2 = num3 = 7;
			}
		}
		else if (p > probability[index, 6])
		{
			GenerateUnequalNum();
		}
	}

	/// <summary>
	/// Draws each reel from 0 to 6 and redraws all three whenever they match, so the result never
	/// pays out.
	/// </summary>
	void GenerateUnequalNum() {
		num1 = UnityEngine.Random.Range(0, 7);
		num2 = UnityEngine.Random.Range(0, 7);
		num3 = UnityEngine.Random.Range(0, 7);
		if (num1 == num2 && num1 == num3)
		{
			GenerateUnequalNum();
		}
	}

	/// <summary>
	/// Tickets for a triple, from 5 for symbol 1 up to 50 for symbol 7; any other value gives 0.
	/// </summary>
	int CalGameVolume(int imgindex) {
		int volume = 0;
		switch (imgindex)
		{
			case 1:
			volume = 5;
			break;
			case 2:
			volume = 10;
			break;
			case 3:
			volume = 15;
			break;
			case 4:
			volume = 20;
			break;
			case 5:
			volume = 30;
			break;
			case 6:
			volume = 40;
			break;
			case 7:
			volume = 50;
			break;
		}
		return volume;
	}

	/// <summary>
	/// Gold cost per tier, in the same order as the probability rows.
	/// </summary>
	int GetCost() {
		int cost = 0;
		if (index == 0)
		{
			cost = 50;
		}
		else if (index == 1)
		{
			cost = 100;
		}
		else if (index == 2)
		{
			cost = 200;
		}
		return cost;
	}

	/// <summary>
	/// Only a triple pays; the explosion effect plays first and the tickets are granted when it
	/// finishes, while isRolling stays set until the reward box closes.
	/// </summary>
	void Result() {
		if (num1 == num2 && num1 == num3)
		{
			SlotMachineExplosionEF.Play(new Vector3(0, 99, 0), delegate {
				RewardTicket(num1);
			});
		}
		else
		{
			Debug.Log("no reward");
			isRolling = false;
			Panel_Money.Instance.SetCanGoToShop(true);
		}
	}

	void ResetGame() {
		centeronchild1.CenterOn(tran1[0]);
		centeronchild2.CenterOn(tran2[0]);
		centeronchild3.CenterOn(tran3[0]);
	}

	/// <summary>
	/// Waits 0.1 seconds, then centers all three reels on their first item.
	/// </summary>
	IEnumerator StartResetGame() {
		yield return new WaitForSeconds(0.1f);
		ResetGame();
	}


	/// <summary>
	/// Steps the reel back one item every 0.1 seconds, wrapping to 7 when it drops below minindex.
	/// After the second wrap minindex becomes the target, so the next wrap ends the loop and the
	/// reel is centered on index. Starting at 3 with target 5: 2,1,0, wrap, 6 down to 0, wrap
	/// (minindex 5), 6,5, then 4 falls below 5 and the reel settles on 5. A reel starting on item 0
	/// begins from 8, so its first step shows 7.
	/// </summary>
	IEnumerator Rolling01(int index) {
		SpeedLineEF[0].SetActive(true);
		UnifiedChange.ResetShader(pSL[0].transform);
		pSL[0].Play();
		bool scroll1 = true;
		int count1 = 0;
		int centerindex = tran1.IndexOf(centeronchild1.centeredObject.transform) == 0 ? 8 : tran1.IndexOf(centeronchild1.centeredObject.transform);
		int minindex = 0;
		while (scroll1) {
			centerindex--;
			yield return new WaitForSeconds(0.1f);
			if (centerindex < minindex)
			{
				centerindex = 7;
				count1++;
				if (count1 > 2)
				{
					scroll1 = false;
				}
				else if (count1 == 2)
				{
					minindex = index;
				}
			}
			centeronchild1.CenterOn(tran1[centerindex]);
		}
		centeronchild1.CenterOn(tran1[index]);
		pSL[0].Stop();
		SpeedLineEF[0].SetActive(false);
	}


	/// <summary>
	/// Same stepping as Rolling01, but the loop ends on the fifth wrap, so this reel spins two laps
	/// longer.
	/// </summary>
	IEnumerator Rolling02(int index) {
		SpeedLineEF[1].SetActive(true);
		UnifiedChange.ResetShader(pSL[1].transform);
		pSL[1].Play();
		bool scroll2 = true;
		int count2 = 0;
		int centerindex = tran2.IndexOf(centeronchild2.centeredObject.transform) == 0 ? 8 : tran2.IndexOf(centeronchild2.centeredObject.transform);
		int minindex = 0;
		while (scroll2) {
			centerindex--;
			yield return new WaitForSeconds(0.1f);
			if (centerindex < minindex)
			{
				centerindex = 7;
				count2++;
				if (count2 > 4)
				{
					scroll2 = false;
				}
				else if (count2 == 4)
				{
					minindex = index;
				}
			}
			centeronchild2.CenterOn(tran2[centerindex]);
		}
		centeronchild2.CenterOn(tran2[index]);
		pSL[1].Stop();
		SpeedLineEF[1].SetActive(false);
	}
	

	/// <summary>
	/// Ends on the seventh wrap, two laps after the second reel, then runs the callback; PlayGame
	/// passes Result, so the outcome is judged once this reel stops.
	/// </summary>
	IEnumerator Rolling03(int index, Action callback) {
		SpeedLineEF[2].SetActive(true);
		UnifiedChange.ResetShader(pSL[2].transform);
		pSL[2].Play();
		bool scroll3 = true;
		int count3 = 0;
		int centerindex = tran3.IndexOf(centeronchild3.centeredObject.transform) == 0 ? 8 : tran3.IndexOf(centeronchild3.centeredObject.transform);
		int minindex = 0;
		while (scroll3) {
			centerindex--;
			yield return new WaitForSeconds(0.1f);
			if (centerindex < minindex)
			{
				centerindex = 7;
				count3++;
				if (count3 > 6)
				{
					scroll3 = false;
				}
				else if (count3 == 6)
				{
					minindex = index;
				}
			}
			centeronchild3.CenterOn(tran3[centerindex]);
		}
		centeronchild3.CenterOn(tran3[index]);
		pSL[2].Stop();
		SpeedLineEF[2].SetActive(false);
		callback();
	}


	/// <summary>
	/// Tickets are added immediately; the spin lock and shop button are released only when the
	/// player closes the message, after which the reels are reset.
	/// </summary>
	void RewardTicket(int n) {
		audioMgr.PlaySound(SoundType.GameRewarded);
		int gettickets = CalGameVolume(n);
		DataManager.I.currData.ChangeGCTicket(gettickets);
		UISingleton<UIConfirmationBox>.Instance.Show(string.Format(Localization.Get("k6032"), gettickets.ToString()), delegate {
			isRolling = false;
			Panel_Money.Instance.SetCanGoToShop(true);
			StartCoroutine(StartResetGame());
		});
	}

	/// <summary>
	/// Clears the stored singleton instance and the audio reference, hands the panel to
	/// GameUIControl for deletion, then forces a garbage collection.
	/// </summary>
	public void Release() {
		_instance = null;
		audioMgr = null;
		GameUIControl.Instance.DeletePanel(gameObject);
		System.GC.Collect();
	}
}
