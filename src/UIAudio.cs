/*
 * Plays ClickType, cast by number to SoundType, through AudioManager.ClickPlay on OnClick.
 */
using UnityEngine;

public class UIAudio : MonoBehaviour 
{
		public BtnClickType ClickType = BtnClickType.NONE;
		void Start ()
		{
	
		}
	
		void OnClick ()
		{
				AudioManager.Instance.ClickPlay ((SoundType)ClickType);
		}
}
