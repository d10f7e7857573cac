using UnityEngine;
using System.Collections;

/// <summary>
/// Script that changes its renderQueue to match that of the parent.
/// It is assumed that the parent is using a Texture inside a Material
/// </summary>
[RequireComponent(typeof(UITexture))]
public class UIRQModifer<T> : MonoBehaviour where T : Renderer{

	Material mMat;
	UITexture widget;

	[SerializeField] bool onUpdate = true;

	/// <summary>
	/// Whether the param is valid
	/// </summary>
	/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
	bool isValid
	{
		get
		{
			// The widget's drawCall may not exist yet, so this stays false until the draw call is
			// created.
			return widget != null && mMat != null && widget.drawCall != null &&
				(widget.material != null || widget.mainTexture != null);
		}
	}

	#region Mono

	void Update()
	{
		if(onUpdate && isValid)
		{
			// Copied every frame because the draw call's queue can change after it was first read.
			mMat.renderQueue = widget.drawCall.finalRenderQueue;
		}
	}

	void OnDestroy()
	{
		widget = null;
		mMat = null;
	}

	void OnEnable()
	{
		if(widget == null)
		{
			widget = FindWidget();
		}

		if(mMat == null)
		{
			mMat = FindMaterial();
		}

		if(Application.isPlaying)
		{
			// Sets the queue once as soon as it is valid, even when onUpdate is false.
			StartCoroutine(FindDrawCall ());
		}
	}

	#endregion

	IEnumerator FindDrawCall()
	{
		while(!isValid)
		{
			// Returning 1 resumes after one frame.
			yield return 1;
		}
		mMat.renderQueue = widget.drawCall.finalRenderQueue;
	}

	UITexture FindWidget()
	{
		return GetComponent<UITexture>();
	}

	protected virtual Material FindMaterial()
	{
		T renderer = GetComponent<T>();
		if(renderer != null)
		{
			// Renderer.material gives this renderer its own material instance, so the queue change
			// does not touch the shared material.
			return renderer.material;
		}
		return null;
	}
}
