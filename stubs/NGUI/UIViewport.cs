// Stand-in for NGUI's UIViewport: the camera and corners of a sub-view (nothing is drawn).
using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
}
