/*
 * Extension that sets a viewport's source camera and both corner transforms in one call.
 */
using UnityEngine;

public static class UIViewport_Extend
{
	public static void Init_Viewport(this UIViewport vp, Camera sourceCam, Transform topLeft, Transform bottomright)
	{
		vp.sourceCamera = sourceCam;
		vp.topLeft = topLeft;
		vp.bottomRight = bottomright;
	}
}
