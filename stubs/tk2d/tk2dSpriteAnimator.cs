// Stand-in for tk2d's tk2dSpriteAnimator: plays clips frame by frame; a Once clip completes after its last frame.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>Where clips are found by name; without one (or a clip of that name) Play makes a placeholder clip.</summary>
	[SerializeField] tk2dSpriteAnimation library;
	[SerializeField] int defaultClipId;
	[SerializeField] bool playAutomatically;

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip currentClip;
	int frame;
	float clipTime;
	bool playing;

	public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }

	void Awake()
	{
		if (library != null && defaultClipId >= 0 && defaultClipId < library.clips.Length)
		{
			currentClip = library.clips[defaultClipId];
			if (playAutomatically && currentClip != null) Play(currentClip.name);
		}
	}

	/// <summary>
	/// Starts the named clip from its first frame (a clip already playing goes on). A name the library lacks gets
	/// a placeholder clip of 8 frames at 12 fps played once.
	/// </summary>
	public void Play(string name)
	{
		if (playing && currentClip != null && currentClip.name == name) return;
		tk2dSpriteAnimationClip clip = library != null ? library.GetClipByName(name) : null;
		if (clip == null)
		{
			clip = new tk2dSpriteAnimationClip { name = name, fps = 12f, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once };
			clip.frames = new tk2dSpriteAnimationFrame[8];
			for (int i = 0; i < clip.frames.Length; i++) clip.frames[i] = new tk2dSpriteAnimationFrame();
		}
		currentClip = clip;
		frame = 0;
		clipTime = 0f;
		playing = true;
	}

	/// <summary>Shows the given frame of the current clip; playing goes on from there.</summary>
	public void SetFrame(int f)
	{
		if (currentClip == null || currentClip.frames.Length == 0) return;
		frame = Mathf.Clamp(f, 0, currentClip.frames.Length - 1);
		clipTime = currentClip.fps > 0f ? frame / currentClip.fps : 0f;
	}

	void Update()
	{
		if (!playing || currentClip == null) return;
		int count = currentClip.frames.Length;
		clipTime += Time.deltaTime;
		int f = currentClip.fps > 0f ? Mathf.FloorToInt(clipTime * currentClip.fps) : 0;
		if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
		{
			frame = count > 0 ? f % count : 0;
			return;
		}
		if (f < count)
		{
			frame = f;
			return;
		}
		frame = Mathf.Max(0, count - 1);
		playing = false;
		if (AnimationCompleted != null) AnimationCompleted(this, currentClip);
	}
}
