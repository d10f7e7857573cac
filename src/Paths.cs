/*
 * Keeps two fixed URL constants and two folder paths, each ending in a slash so a file name can be
 * appended directly.
 */
using UnityEngine;

/// <summary>
/// Paths.
/// </summary>
public class Paths
{
	public const string chkVerIosCn = "https://itunes.apple.com/cn/lookup?id=APP_STORE_ID";
	public const string comment = "https://play.google.com/store/apps/details?id=PLAY_STORE_APP_ID";

	public static string savePath { get { return Application.persistentDataPath + "/"; } }
	public static string loadPath { get { return Application.streamingAssetsPath+"/"; } }
}
