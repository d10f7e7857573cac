/*
 * Applies saved audio and language settings from PlayerPrefs when the scene starts, and exposes
 * the component through Instance so that StartLoad can be called again. StartLoad treats the first
 * two AudioSources found in the scene as music and sound. It sets their volumes from saved values,
 * or defaults of 0.25 and 0.5, and picks the Localization language from the saved key. It then
 * plays or pauses each source according to its saved switch.
 */
using UnityEngine;

public class System_StartSetting : MonoBehaviour
{
    public static System_StartSetting Instance;

    private AudioSource backGround_Music;
    private AudioSource backGround_Sound;
    void Awake()
    {
		Instance = this;
    }

    void Start()
    {
        StartLoad();
    }

    void OnDestroy()
    {
        // Cleared on destroy so that Instance does not refer to a destroyed component.
        Instance = null;
    }

    public void StartLoad()
    {
        AudioSource[] allSources = GameObject.FindObjectsOfType<AudioSource>();

        // With fewer than two sources, both fields keep their previous values, which are null on
        // the first call. Every volume and switch step below skips a null source.
        if ( allSources.Length >= 2 )
        {
            backGround_Music = allSources[0];
            backGround_Sound = allSources[1];
        }
        //read 默认值没有的处理
        //游戏背景音乐
        if ( PlayerPrefs.HasKey(SystemSettingKey.BackGround_Music) )
        {
            if ( backGround_Music != null )
                backGround_Music.volume = PlayerPrefs.GetFloat(SystemSettingKey.BackGround_Music);
        }
        else
        {
            if ( backGround_Music != null )
                backGround_Music.volume = 0.25f;
        }

        //游戏音效
        if ( PlayerPrefs.HasKey(SystemSettingKey.BackGround_Sound) )
        {
            if ( backGround_Sound != null )
                backGround_Sound.volume = PlayerPrefs.GetFloat(SystemSettingKey.BackGround_Sound);
        }
        else
        {
            if ( backGround_Sound != null )
                backGround_Sound.volume = 0.5f;
        }

		if ( PlayerPrefs.HasKey(SystemSettingKey.LanguageKey) )
		{
			string keyString=PlayerPrefs.GetString(SystemSettingKey.LanguageKey);
			// Two saved keys select Chinese and one selects English. An unrecognised saved key
			// leaves Localization.language unchanged, while a missing key sets Chinese.
			if(keyString=="k8251")
			{
				Localization.language="Chinese";
			}
			else if (keyString=="k8252")
			{
				Localization.language="Chinese";
			}
			else if (keyString=="k8253")
			{
				Localization.language="English";
			}
		}
		else
		{
			Localization.language = "Chinese";
		}

        //游戏音效开关state
        if ( PlayerPrefs.HasKey(SystemSettingKey.BackGround_S_Switch) )
        {
            // 1 is on and plays; any other value pauses. A missing key leaves playback untouched.
            if ( PlayerPrefs.GetInt(SystemSettingKey.BackGround_S_Switch) == 1 ? true : false )
            {
                if ( backGround_Sound != null )
                    if ( !backGround_Sound.isPlaying )
                    {
                        backGround_Sound.Play();
                    }
            }
            else
            {
                if ( backGround_Sound != null )
                    backGround_Sound.Pause();
            }
        }
        //游戏音乐开关state

        if ( PlayerPrefs.HasKey(SystemSettingKey.BackGround_M_Switch) )
        {
            // Same rule as the sound switch.
            if ( PlayerPrefs.GetInt(SystemSettingKey.BackGround_M_Switch) == 1 ? true : false )
            {
                if ( backGround_Music != null )
                {
                    if ( backGround_Music.isPlaying == false )
                    {
                        backGround_Music.Play();
                    }
                }
            }
            else
            {
                if ( backGround_Music != null )
                    backGround_Music.Pause();
            }
        }
    }
}
