// Stand-in for tk2d's tk2dSpriteAnimation: a library of clips, kept as a ScriptableObject (assets/data) here.
using UnityEngine;

public class tk2dSpriteAnimation : ScriptableObject
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		foreach (tk2dSpriteAnimationClip c in clips)
		{
			if (c != null && c.name == name) return c;
		}
		return null;
	}
}
