using UnityEngine;

public class UITips_panel : MonoBehaviour {

	public UILabel lab_content;
	public TweenAlpha ta;
	public TweenPosition tp;

	/// <summary>
	/// The position tween ending destroys the popup, so the tip lasts as long as that tween.
	/// </summary>
	void Start () {
		ta.ResetToBeginning();
		tp.ResetToBeginning();
	
		tp.AddOnFinished(new EventDelegate(delegate(){
			Destroy(this.gameObject);
		}));
	}

	public void SetContent(string text, EventDelegate ed){
		lab_content.text = text;
		ta.PlayForward();
		tp.PlayForward();
		// The caller's delegate is kept alongside the destroy handler and runs when the tween ends.
		tp.AddOnFinished(ed);
	}
}
