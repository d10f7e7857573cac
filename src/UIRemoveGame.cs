/*
 * Controls the board's side panel: the step counter, exit, reset and the paid quick pass. Each
 * finished move calls AddStep, and using up all four steps offers a reset. Quick pass spends 10
 * diamonds, resets the board and turns on tip mode. In tip mode QuickPassAI shows an arrow for the
 * next scripted move, and RemoveGame uses JudgeMatch to refuse any other move.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIRemoveGame:MonoSingleton<UIRemoveGame>
{
	[SerializeField] UILabel stepLabel;
	[SerializeField] GameObject exitBtn;
	[SerializeField] GameObject resetBtn;
	[SerializeField] GameObject quickPassBtn;

	[SerializeField] GameObject TipLeft;
	[SerializeField] GameObject TipRight;


	int stepNum = 4;

	[HideInInspector]
	public System.Action cbExit;

	/// <summary>
	/// Index into the current hint script. Each hint uses two entries, and ResetGame sets it back
	/// to 0.
	/// </summary>
	int curTipStep = 0;

	List<int> tipFrom;
	List<int> tipTo;

	[HideInInspector]
	public bool tipMode = false;

	void Start()
	{
		UIEventListener.Get(exitBtn).onClick = ClickExit;
		UIEventListener.Get(resetBtn).onClick = ClickReset;
		UIEventListener.Get(quickPassBtn).onClick = ClickQuickPass;
		stepLabel.text = stepNum.ToString();
		var _li = RemoveGameData.GetCurList();
	}


	public void AddStep()
	{
		stepNum--;
		stepLabel.text = stepNum.ToString();
		if(stepNum <= 0)
		{
			NotStep();
		}
	}

	public void ClickExit(GameObject go = null)
	{
		// Destroy takes effect at the end of the frame, so cbExit still runs while this object
		// exists.
		Destroy(gameObject);
		if(cbExit != null)
		{
			cbExit();
		}
	}

	void NotStep()
	{
		UIConfirmationBox.Instance.Show(Localization.Get("k5213"), Localization.Get("k5214"), ResetGame);
	}

	public void ClickReset(GameObject go)
	{
		UIConfirmationBox.Instance.Show(Localization.Get("k5215"), Localization.Get("k5214"), Localization.Get("k5216"), ResetGame);
		// Dragging is blocked while the reset box is open; ResetGame allows it again.
		RemoveGame._instance.canDrag = false;
	}

	void ClickQuickPass(GameObject go)
	{
		if(tipMode) return;

		UIConfirmationBox.Instance.Show(Localization.Get("k5217"), QuickPass);
	}

	void ResetGame()
	{
		RemoveGame.Instance.DestroyAllBlock();
		RemoveGame.Instance.InitGame();
		stepNum = 4;
		stepLabel.text = stepNum.ToString();
		RemoveGame._instance.canDrag = true;
		curTipStep = 0;
		if(tipMode) QuickPassAI();
	}

	void QuickPass()
	{
		// With fewer than 10 diamonds, the pay prompt is shown after a 0.1 second wait rather than
		// inside this confirmation callback.
		if(DataManager.I.currData.GetDiamond() >= 10)
		{
			DataManager.I.currData.ChangeDiamond(-10);
			print("go to quick pass");
			ResetGame();
			QuickPassAI();
		}
		else
		{
			StartCoroutine(delayShow());
		}
		
	}

	IEnumerator delayShow()
	{
		yield return new WaitForSeconds(0.1f);
		UIConfirmationBox.Instance.Show(Localization.Get("k5218"), Localization.Get("k5219"), Localization.Get("k5216"), GoPay);
	}

	void GoPay()
	{
		GameUIControl.Instance.LoadUINP(GameUIType.panel_Mall, delegate(GameObject go)
			{ Panel_Money.Instance.Show(true, 0f); });
	}

	public void QuickPassAI()
	{
		// No hint is shown once the steps are used up.
		if(stepNum <= 0)
		{
			return;
		}
		tipMode = true;
		tipFrom = RemoveGameData.GetQuick(curTipStep);
		curTipStep ++;
		tipTo = RemoveGameData.GetQuick(curTipStep);
		curTipStep ++;
		// The arrow is chosen by comparing the two columns and placed at the source cell. For
		// example, {2,1} to {2,2} shows TipLeft at 1*offx, 2*offy.
		if(tipFrom[1] < tipTo[1])
		{
			TipLeft.gameObject.SetActive(true);
			TipRight.gameObject.SetActive(false);
			TipLeft.transform.localPosition = new Vector3(tipFrom[1] * RemoveBlock.offx, tipFrom[0] * RemoveBlock.offy, 0);
		}
		else
		{
			TipLeft.gameObject.SetActive(false);
			TipRight.gameObject.SetActive(true);
			TipRight.transform.localPosition = new Vector3(tipFrom[1] * RemoveBlock.offx, tipFrom[0] * RemoveBlock.offy, 0);
		}
		
	}

	public void HideTip()
	{
		TipLeft.gameObject.SetActive(false);
		TipRight.gameObject.SetActive(false);
	}

	public void ResetForTip()
	{
		RemoveGame._instance.canDrag = false;
		UIConfirmationBox.Instance.Show(Localization.Get("k5220"), ResetGame);
	}

	public bool JudgeMatch(int row1, int column1, int row2, int column2)
	{
		// Both cells must match the current hint exactly, with source and target in that order.
		bool fromMatches = (tipFrom[0] == row1 && tipFrom[1] == column1);
		bool toMatches = (tipTo[0] == row2 && tipTo[1] == column2);
		return fromMatches && toMatches;
	}
}
