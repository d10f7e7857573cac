/*
 * Base for map animations: caches the tk2dSprite in Awake and exposes isPlaying, which only
 * subclasses set.
 */
using UnityEngine;

public class MapAnimBase : MonoBehaviour
{
	protected tk2dSprite sprite;
	public bool isPlaying
	{
		get;
		protected set;
	}

	protected void Awake()
	{
		sprite= GetComponent<tk2dSprite>();
	}

	public virtual void Play()
	{
	}

	public virtual void Stop()
	{
	}
}
