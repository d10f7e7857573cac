/*
 * Steps a tk2d sprite through spNames every stepTime seconds, once or in a loop. Play stops any
 * running sequence first, and PingPong only logs a warning.
 */
using UnityEngine;
using System.Collections;

public class MapAnim : MapAnimBase
{
	public string[] spNames;
	public float stepTime = 0.5f;
	public PlayStyle playStyle;

	public override void Play ()
	{
		StopAllCoroutines ();
		isPlaying = true;
		switch (playStyle) {
		case PlayStyle.Once:
			StartCoroutine (PlayOnce ());
			break;
		case PlayStyle.Loop:
			StartCoroutine (PlayLoop ());
			break;
		case PlayStyle.PingPong:
			Debug.LogWarning("不支持PingPong模式，可以使用12345432的Loop模式代替。");
			break;
		}
	}

	public override void Stop ()
	{
		StopAllCoroutines ();
		isPlaying = false;
	}

	IEnumerator PlayOnce ()
	{
		int len = spNames.Length;
		for (int i =0; i<len; i++) {
			sprite.SetSprite (spNames[i]);
			yield return new WaitForSeconds (stepTime);
		}
		isPlaying = false;
	}
	
	IEnumerator PlayLoop ()
	{
		int len = spNames.Length;
		int lastVal = 0;
		while (true) {
			// Frames follow the global clock, not the start time. With stepTime 0.5 at Time.time
			// 3.2, v1 is 6 and the frame is 6 % len, so loops sharing a stepTime stay in step.
			int v1 = (int)(Time.time / stepTime);
			if(lastVal != v1){
				int v2 = v1 % len;
				sprite.SetSprite (spNames[v2]);
				lastVal = v1;
			}
			yield return null;
		}
	}
}
