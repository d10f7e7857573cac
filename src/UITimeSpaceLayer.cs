/*
 * Shows the current layer tip, and hides root when the layer is zero or less.
 */
using UnityEngine;

public class UITimeSpaceLayer : UISingleton<UITimeSpaceLayer>
{
	
	[SerializeField]
	private UILabel labTips;
	
	public void UpdatePanel(int layer)
	{
		root.SetActive(layer > 0);
		labTips.text = string.Format(Localization.Get("k5042"), layer);
	}

	public void SetActive(bool state)
	{
		root.SetActive(state);
	}
}
