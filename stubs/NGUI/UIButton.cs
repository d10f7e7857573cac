// Stand-in for NGUI's UIButton: a button that can be turned off; a turned-off button takes no clicks.
using UnityEngine;

public class UIButton : UIButtonColor
{
	[SerializeField] bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return mIsEnabled; }
		set { mIsEnabled = value; }
	}
}
