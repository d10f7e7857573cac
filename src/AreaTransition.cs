/*
 * Plays a full-screen transition by driving the panel material's _Cutoff value along an
 * AnimationCurve. Init builds a curve falling from 1 to 0, eased or linear, and scales the panel
 * to the camera's aspect ratio. Play picks a texture and flips the curve only when the direction
 * changes, with bFlip recording which way it currently runs. HandleTween then animates the curve,
 * and isPlaying makes Play ignore calls while a tween runs.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;


public class AreaTransition : MonoBehaviour {
	public static AreaTransition Instance 
	{
		get;
		private set;
	}
	
	private void Awake() {
		Instance = this;
	}
	
	private void OnDestroy() {
		Instance = null;
	}

	public Camera mCamera;
	public Transform panel;
	public float duration = 1.0f;
	public bool bEaseInOut;
	public Texture2D[] textures;

	AnimationCurve curve;
	bool bFlip;
	
	private void Start() {

		// Don't ever get destroyed
		DontDestroyOnLoad(gameObject);


		Init();
		ShowPanel (false);
	}

	public void ShowPanel(bool bShow)
	{
		panel.gameObject.SetActive (bShow);
	}

	public void Play(TranTexType type, bool bFadeIn, System.Action ft) {

		if (isPlaying) {
			return;
		}
		//set Textures
		panel.renderer.material.mainTexture = textures[(int)type];
		//set effect
		if (bFadeIn) {
			if(bFlip)
				FlipCurve ();
			StartCoroutine(HandleTween (ft));
		}
		else {
			if(!bFlip)
				FlipCurve ();
			StartCoroutine(HandleTween (ft));
		}
	}

	public void ChangeTexture (int id) 
	{
		if (id < 0 || id >= textures.Length) {
			return;
		}
		panel.renderer.material.SetTexture ("_MainTex", textures[id]);
	}

	bool isPlaying = false;
	/// <summary>
	/// Samples the curve each frame at elapsed/duration, so the last sample can fall just past 1.
	/// ft runs once, after isPlaying is cleared.
	/// </summary>
	IEnumerator HandleTween(System.Action ft)
	{
		isPlaying = true;
		float t = Time.time;
		while (Time.time - t < duration) {
			yield return null;
			float val = curve.Evaluate((Time.time - t) / duration);
			panel.renderer.material.SetFloat ("_Cutoff", val);
		}
		isPlaying = false;
		ft ();
	}

	void FlipCurve()
	{
		AnimationCurve flipCurve = new AnimationCurve();
		for(int i =0;i<curve.length;i++)
		{
			Keyframe k = curve[i];
			k.time = 1-k.time;
			k.inTangent *= -1;
			k.outTangent *= -1;
			flipCurve.AddKey(k);
		}
		curve = flipCurve;
		bFlip = !bFlip;
	}

	public void Init()
	{
		if (bEaseInOut) {
			curve = AnimationCurve.EaseInOut(0, 1, 1, 0);
		} else {
			curve = AnimationCurve.Linear(0, 1, 1, 0);
		}

		// Uses the larger of width/height and 1. For example, 1920x1080 gives about 1.78 on x and
		// y, and a portrait screen gives 1.
		float rate = Mathf.Max (mCamera.pixelWidth / (float)mCamera.pixelHeight, 1.0f);
		panel.localScale = new Vector3 (rate, rate, 1);
	}
}
