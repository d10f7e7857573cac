/*
 * A single level button. UpdatePanel sets it locked or open, and only open buttons show the press
 * highlight and pass clicks to UITimeSpace.
 */
using UnityEngine;

public class UITimeSpaceLvBtn : MonoBehaviour 
{
	public int num { get; private set; }
	
	[SerializeField]
	private UISprite spIcon;
	[SerializeField]
	private UILabel labNum;
	
	private bool locked;
	
	public void UpdatePanel(int num, bool locked)
	{
		this.locked = locked;
		if(locked)
		{
			spIcon.spriteName = "timespace_3";
			labNum.text = string.Empty;
			// A locked button stores 0 instead of the given layer.
			this.num = 0;
		}
		else
		{
			spIcon.spriteName = "timespace_7";
			labNum.text = num.ToString();
			this.num = num;
		}
		
		spIcon.MakePixelPerfect();
	}
	
	void OnPress(bool flag)
	{
		if(locked) return;
		
		spIcon.spriteName = flag ? "timespace_9" : "timespace_7";
		spIcon.MakePixelPerfect();
	}
	
	void OnClick()
	{
		if(!locked) UITimeSpace.Instance.ClickLvBtn(this);
	}
}
