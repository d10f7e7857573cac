// Stand-in for NGUI's UICamera: the UI camera and where the last touch was.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>World position of the last clicked object.</summary>
	public static Vector3 lastWorldPosition;

	/// <summary>The first active UICamera.</summary>
	public static UICamera first { get { return FindObjectOfType<UICamera>(); } }

}
