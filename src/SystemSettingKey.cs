/*
 * PlayerPrefs key strings; System_StartSetting reads the volume, play-switch and language keys.
 */
using UnityEngine;

public class SystemSettingKey
{
    public const string BackGround_M_Switch = "BackGround_Music_Switch";
    public const string BackGround_S_Switch = "BackGround_Sound_Switch";
    public const string BackGround_Music = "BackGround_Music";
    public const string BackGround_Sound = "BackGround_Sound";
    public const string oldOperation = "oldOperation";
	public const string LanguageKey="Language_Key";
}
