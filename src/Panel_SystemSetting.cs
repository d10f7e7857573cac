/*
 * Runs the settings panel for music, sound and control mode. Start reads PlayerPrefs into the
 * sliders and flags, applies the control mode to Panel_Control, then sets up the check-mark
 * tweens. Each toggle flips its flag, replays a short pop-in scale and pushes the change at once;
 * slider handlers set volume live. Values are written back to PlayerPrefs only when Return is
 * pressed.
 */
using UnityEngine;

public class Panel_SystemSetting : MonoBehaviour {

	[SerializeField]
	GameObject btn_Music;

	[SerializeField]
	GameObject btn_Sound;

	[SerializeField]
	GameObject btn_Operate;

	[SerializeField]
	GameObject sp_Operate;
	[SerializeField]
	GameObject sp_Confirm_M;
	[SerializeField]
	GameObject sp_Confirm_S;

	[SerializeField]
	GameObject btn_Return;

	[SerializeField]
	UISlider slider_Music;

	[SerializeField]
	UISlider slider_Sound;


	TweenScale scale_M;

	TweenScale scale_S;

	TweenScale scale_Operate;

	AudioManager am;

	/// <summary>
	/// Start and end scales for the check-mark tweens: each pops in from zero to full size.
	/// </summary>
	Vector3 originV = new Vector3(0f,0f,0f);
	
	Vector3 lastV = new Vector3(1f,1f,1f);

	public static Panel_SystemSetting Instance { get; private set; }

	/// <summary>
	/// Default to on; InitializationSetting overwrites them only when the matching PlayerPrefs key
	/// exists.
	/// </summary>
	bool isConfirmMusic = true;
	bool isConfirmSound = true;

	bool isOperation = true;

	void Awake ()
	{
		var ass = GameObject.FindObjectsOfType<AudioSource>();
		if (ass.Length >= 2)
		{
		}

		Instance = this;
	}

	void OnDestroy ()
	{
		Instance = null;
	}

	void Start ()
	{
		// Runs before am is assigned, so it must not play sounds; it calls Panel_Control.Instance,
		// which must already exist.
		InitializationSetting ();
		am = ResourceMgr<AudioClip, AudioManager>.Instance;
		
		UIEventListener.Get (btn_Music).onClick = ClickBtn_Music;
		UIEventListener.Get (btn_Sound).onClick = ClickBtn_Sound;
		UIEventListener.Get (btn_Return).onClick = ClickBtn_Return;
		UIEventListener.Get (btn_Operate).onClick = ClickBtn_Operate;

		#region UITweener
		// Begin creates the tween and starts it, so it is disabled right away and only played by
		// the click handlers.
		scale_M = UITweener.Begin<TweenScale>(sp_Confirm_M,0.05f);
		scale_M.from = originV ;
		scale_M.to = lastV;
		scale_M.enabled = false;

		scale_S = UITweener.Begin<TweenScale>(sp_Confirm_S,0.05f);
		scale_S.from = originV ;
		scale_S.to = lastV;
		scale_S.enabled = false;

		scale_Operate = UITweener.Begin<TweenScale>(sp_Operate, 0.05f);
		scale_Operate.from = originV;
		scale_Operate.to = lastV;
		scale_Operate.enabled = false;
		#endregion

		sp_Confirm_M.SetActive (isConfirmMusic);
		sp_Confirm_S.SetActive (isConfirmSound);

		sp_Operate.SetActive (isOperation);
	}

	/// <summary>
	/// Sets volume on every slider change; the value is saved only in ClickBtn_Return.
	/// </summary>
	public void OnSliderChangeForMusic ()
	{
		ResourceMgr<AudioClip,AudioManager>.Instance.SetMusicVolume(slider_Music.value);
	}
	
	public void OnSliderChangForSound ()
	{
		ResourceMgr<AudioClip,AudioManager>.Instance.SetSoundVolume(slider_Sound.value);
	}
	
	void ClickBtn_Return (GameObject go)
	{
		am.ClickPlay(SoundType.Click);

		// Closing through Return is the only place these settings are persisted.
		PlayerPrefs.SetFloat ("BackGround_Music", slider_Music.value);
		PlayerPrefs.SetFloat ("BackGround_Sound", slider_Sound.value);

		PlayerPrefs.SetInt ("BackGround_Sound_Switch", isConfirmSound?1:0);
		PlayerPrefs.SetInt ("BackGround_Music_Switch", isConfirmMusic?1:0);

		PlayerPrefs.SetInt ("oldOperation", isOperation? 1:0);

		GameUIControl.Instance.DeletePanel(gameObject);
	}

	void ClickBtn_Operate (GameObject go)
	{
		am.ClickPlay(SoundType.Click);

		// The flag is applied to Panel_Control immediately, as well as being saved on Return.
		isOperation = isOperation?false:true ;

		scale_Operate.ResetToBeginning ();
		scale_Operate.PlayForward ();
		sp_Operate.SetActive (isOperation);

		Panel_Control.Instance.UseCrossKey (isOperation);
	}

	void ClickBtn_Music (GameObject go)
	{
		am.ClickPlay(SoundType.Click);

		isConfirmMusic = isConfirmMusic?false:true ;

		// ResetToBeginning before PlayForward makes every click replay the full pop-in rather than
		// continue a finished tween.
		scale_M.ResetToBeginning ();
		scale_M.PlayForward ();
		sp_Confirm_M.SetActive (isConfirmMusic);


		ResourceMgr<AudioClip, AudioManager>.Instance.SetMusicSwitch (isConfirmMusic);
	}

	void ClickBtn_Sound (GameObject go)
	{
		am.ClickPlay(SoundType.Click);

		isConfirmSound = isConfirmSound?false:true ;
		
		scale_S.ResetToBeginning ();
		scale_S.PlayForward ();
		sp_Confirm_S.SetActive (isConfirmSound);

		ResourceMgr<AudioClip, AudioManager>.Instance.SetSoundSwitch (isConfirmSound);
	}

	void InitializationSetting ()
	{
		// Without a saved value both sliders start at 0.5.
		if (PlayerPrefs.HasKey ("BackGround_Music")) 
		{
				slider_Music.value = PlayerPrefs.GetFloat("BackGround_Music");
		}
		else
		{
			slider_Music.value = 0.5f;
		}
				
		if(PlayerPrefs.HasKey ("BackGround_Sound"))
		{
			slider_Sound.value = PlayerPrefs.GetFloat("BackGround_Sound");
		}
		else
		{
			slider_Sound.value = 0.5f;
		}
		
		if(PlayerPrefs.HasKey ("BackGround_Sound_Switch"))
		{
			isConfirmSound = PlayerPrefs.GetInt("BackGround_Sound_Switch")==1?true:false;
		}
				
		if (PlayerPrefs.HasKey ("BackGround_Music_Switch")) 
		{
			isConfirmMusic = PlayerPrefs.GetInt ("BackGround_Music_Switch")==1?true:false;
		}

		// Control mode defaults to true and is pushed to Panel_Control on both paths.
		if (PlayerPrefs.HasKey ("oldOperation"))
		{
			isOperation = PlayerPrefs.GetInt ("oldOperation")==1?true:false;
			
			Panel_Control.Instance.UseCrossKey (isOperation);
		}
		else
		{
			isOperation = true;
			Panel_Control.Instance.UseCrossKey (isOperation);
		}
	}

	/// <summary>
	/// Reads the same key as the panel without opening it; a missing key gives true, matching the
	/// panel default.
	/// </summary>
	public static bool GetIsOldOperate ()
	{
		if (PlayerPrefs.HasKey ("oldOperation"))
			return PlayerPrefs.GetInt ("oldOperation")==1?true:false;
		else
			return true;
	}
}
