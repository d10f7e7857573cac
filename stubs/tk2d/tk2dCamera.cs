// Stand-in for tk2d's tk2dCamera: the 2D camera, found as Instance.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	static tk2dCamera inst;

	/// <summary>The tk2dCamera of the scene (the first active one).</summary>
	public static tk2dCamera Instance
	{
		get
		{
			if (inst == null) inst = FindObjectOfType<tk2dCamera>();
			return inst;
		}
	}

}
