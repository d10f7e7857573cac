/*
 * Plays background music and sound effects through a fixed set of serialized AudioSources. A play
 * request turns an enum value or a GameAreaType into a clip name through AudioDataManager. It
 * stops early when the matching switch or volume is 0; otherwise it loads the clip by name under a
 * group id, and the callback assigns the clip, plays it and calls UnLoad for that group. Volumes
 * and switches are static and seeded from PlayerPrefs in Start, which also sets the load URLs, so
 * Start has to run before any play call. Battle music takes over from area music, and
 * BattleBGMStop hands it back.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(AudioListener))]
public class AudioManager : ResourceMgr<AudioClip, AudioManager> 
{
    /// <summary>
    /// Group ids passed to LoadUncompressed and UnLoad. Each play path loads under one of these ids
    /// and unloads the same id in its callback.
    /// </summary>
    const int skillXLGroup = 515;			//XL音效（凝聚）
    const int skillDDGroup = 516;			//DD音效（弹道）
    const int skillSJGroup = 517;			//SJ音效（伤害）
    const int skillEFGroup = 518;			//EF音效（附属）
    const int uiBgmAudioGroup = 510;	//主界面背景音效
    const int clickAudioGroup = 511;	//UI上按钮点击音效
    const int poupUIAudioGroup = 512;	//弹框的点击音效
    const int otherAudioGroup = 513;	//其他音效
    const int specialAudioGroup = 514;	//特殊音效
    const int battleBgmAudioGroup = 515;	//战斗中背景音效
    const int battleOtherAudioGroup = 516;	//战斗中点击音效
    /// <summary>
    /// PlayerPrefs key holding the last area BGM name. Start reads it into logBgmName, and
    /// SetMusicSwitch(false) writes it back.
    /// </summary>
    const string bgmName = "BGMName";

    
    //********************音效脚本
    [SerializeField]
    private AudioDataManager audiodatamgr = null;
    /// <summary>
    /// 非战斗背景音乐用的是BgmAudioSource
    /// </summary>
    [SerializeField]
    AudioSource BgmAudioSource = null;
    [SerializeField]
    AudioSource ClickAudioSource = null;
    [SerializeField]
    AudioSource PoupUIAudioSource = null;
    [SerializeField]
    AudioSource OtherAudioSource = null;
    [SerializeField]
    AudioSource SpecialAudioSource = null;
    //战斗语音功能
    [SerializeField]
    AudioSource SkillXL = null;
    [SerializeField]
    AudioSource SkillDD = null;
    [SerializeField]
    AudioSource SkillSJ = null;
    [SerializeField]
    AudioSource SkillEF = null;
    [SerializeField]
    AudioSource BattleBgmSource = null;
    [SerializeField]
    AudioSource BattleOtherSource = null;

    /// <summary>
    /// These statics are shared by all instances. A switch reads 1 after SetMusicSwitch or
    /// SetSoundSwitch(true), 0 after false, and -1 on a first run with no saved key. Play paths
    /// test only for 0, so -1 plays like 1. A volume of exactly 0 also blocks playback.
    /// </summary>
    static float MusicVolume = 0;                                                               //背景音乐音量，单位：1
    static float SoundVolume = 0;                                                               //音效音量大小，单位：1
    static int MusicMute = 0;                                                                   //背景音乐开关
    static int SoundMute = 0;                                                                   //音效开关

    //注：只有面板音乐（背景音乐和音效）需要保存使用，战斗语音不需要保存使用     
    //策划只要求保存一个班级的播放状态         

    //上一个播放的班级背景音乐
    static string currentBgmName = null;
    /// <summary>
    /// Holds the name last loaded into BgmAudioSource or restored from PlayerPrefs. currentBgmName
    /// is the area's resolved name even when music is off, and BGMAudioPlay skips loading when the
    /// two match and a clip is present.
    /// </summary>
    static string logBgmName = null;
    //上一个播放的点击音效
    static string logClickAduioName = null;
    //上一个播放的弹窗音效
    static string logPoupUIAudioName = null;
    //上一个播放的其他音效
    static string logOtherAudioName = null;
    //上一个播放的特殊音效
    static string logSpecialAudioName = null;
    //******语音播放所用的参数
    //上一个播放的奥义语音
    static string logSkillXLName = null;
    //上一个播放的导弹音效
    static string logSkillDDName = null;
    //上一个播放的损伤受攻音效
    static string logSkillSJName = null;
    //上一个播放的辅助effect音效
    static string logSkillEFName = null;
    //上一个播放的战斗中的背景音效
    static string logBattleBgmName = null;
    //上一个播放的战斗中点击的音效
    static string logBattleOtherName = null;

    /// <summary>
    /// 因打包路径必须统一，所以定义了以上路径。请勿修改！
    /// </summary>
    void Start()
    {
        // Sets the base URLs on the ResourceMgr base before any play method can request a clip.
        SetUncompressedURL(ProjFileManager.Instance.pdPath + "/");
        SetCompressedURL(Paths.loadPath);
        
        // Missing keys fall back to music 0.25, sound 0.5 and switches -1. For example, on a first
        // run MusicVolume is 0.25 and MusicMute is -1, so BGMAudioPlay plays at quarter volume.
        MusicVolume = PlayerPrefs.HasKey("BackGround_Music") ? PlayerPrefs.GetFloat("BackGround_Music") : 0.25f;				//当前音量
        SoundVolume = PlayerPrefs.HasKey("BackGround_Sound") ? PlayerPrefs.GetFloat("BackGround_Sound") : 0.5f;				//当前音量
        MusicMute = PlayerPrefs.HasKey("BackGround_Music_Switch") ? PlayerPrefs.GetInt("BackGround_Music_Switch") : -1;		//当前开关
        SoundMute = PlayerPrefs.HasKey("BackGround_Sound_Switch") ? PlayerPrefs.GetInt("BackGround_Sound_Switch") : -1;		//当前开关
        
        // Restores the last area BGM name.
        logBgmName = PlayerPrefs.HasKey(bgmName) ? PlayerPrefs.GetString(bgmName) : null;
        
        //设置初始音量
        BgmAudioSource.volume = MusicVolume;
        BattleBgmSource.volume = MusicVolume;
        
        ClickAudioSource.volume = SoundVolume;
        OtherAudioSource.volume = SoundVolume;
        SpecialAudioSource.volume = SoundVolume;
        SkillXL.volume = SoundVolume;
        SkillDD.volume = SoundVolume;
        SkillSJ.volume = SoundVolume;
        SkillEF.volume = SoundVolume;
        BattleOtherSource.volume = SoundVolume;
    }
    /// <summary>
    /// Skill X L play.设置战斗语音回调，播放技能语音-凝聚
    /// </summary>
    /// <param name="battlesound">Battlesound.</param>
    public void SkillXLPlay(BattleSound battlesound)
    {
        // Returns before the name lookup, so with sound off or at volume 0 no clip is loaded at
        // all. The other three skill methods and BattleOtherSoundPlay gate the same way.
        if (SoundMute == 0 || SoundVolume == 0)
        {
            return;
        }
        LoadSkillSoundAndPlay(logSkillXLName, SkillXL, battlesound, skillXLGroup);
    }
    /// <summary>
    /// Skill D D play.设置语音回调，播放技能语音-弹道
    /// </summary>
    /// <param name="battlesound">Battlesound.</param>
    public void SkillDDPlay(BattleSound battlesound)
    {
        if (SoundMute == 0 || SoundVolume == 0)
        {
            return;
        }
        LoadSkillSoundAndPlay(logSkillDDName, SkillDD, battlesound, skillDDGroup);
    }
    /// <summary>
    /// Skill S J play.设置语音回调，播放技能语音-伤害
    /// </summary>
    /// <param name="battlesound">Battlesound.</param>
    public void SkillSJPlay(BattleSound battlesound)
    {
        if (SoundMute == 0 || SoundVolume == 0)
        {
            return;
        }
        LoadSkillSoundAndPlay(logSkillSJName, SkillSJ, battlesound, skillSJGroup);
    }
    /// <summary>
    /// Skill E F play.设置语音回调，播放技能语音-附属
    /// </summary>
    /// <param name="battlesound">Battlesound.</param>
    public void SkillEFPlay(BattleSound battlesound)
    {
        if (SoundMute == 0 || SoundVolume == 0)
        {
            return;
        }
        LoadSkillSoundAndPlay(logSkillEFName, SkillEF, battlesound, skillEFGroup);
    }
    /// <summary>
    /// Battle B G M play.设置语音回调，播放战斗背景音效
    /// </summary>
    /// <param name="battlesound">Battlesound.</param>
    public void BattleBGMPlay(BattleSound battlesound)
    {
        // Battle music is gated by the music switch and volume, not by the sound ones.
        if (MusicMute == 0 || MusicVolume == 0)
        { 
            return;
        }
        int index = (int)battlesound;
        name = GetSoundName(index);
        
        if (name == null)
        {
            GetComponent<AudioSource>().clip = null;
            return;
        }
        
        //判断是否存在该Audio和名字是否重复，如果存在则要立刻更换内容，如果不存在则生成该Audio
            
        if (BattleBgmSource != null && name == logBattleBgmName)
        {
            BgmAudioSource.Stop();
            BattleBgmSource.Play();
        }
        else
        {
            // The name is recorded before the load is requested, so a second request for the same
            // track takes the replay branch instead of loading again.
            logBattleBgmName = name;
                
            LoadUncompressed(logBattleBgmName, battleBgmAudioGroup, (AudioClip clip) =>
            {
                // Area music is stopped only here, once the battle clip has arrived. The loop flag
                // keeps battle music repeating until BattleBGMStop.
                BattleBgmSource.clip = clip;
                BattleBgmSource.loop = true;
                    
                //这里停歇BGM
                BgmAudioSource.Stop();
                //这里播放战斗BGM
                BattleBgmSource.Play();

                UnLoad(battleBgmAudioGroup);
            });
        }
    }
    /// <summary>
    /// Battle B G M stop.停止战斗背景音效
    /// </summary>
    public void BattleBGMStop()
    {
        // Hands playback back to area music, which restarts from the beginning of its clip because
        // it was stopped. It then forgets every battle name record, so each sound is loaded again
        // next battle.
        BattleBgmSource.Stop();
        BgmAudioSource.Play();
        logSkillXLName = null;
        logSkillDDName = null;
        logSkillSJName = null;
        logSkillEFName = null;
        logBattleBgmName = null;
        logBattleOtherName = null;

        // Clips are dropped from all the battle sources along with the name records, and
        // GC.Collect then forces a managed collection.
        BattleBgmSource.clip = null;
        SkillXL.clip = null;
        SkillDD.clip = null;
        SkillSJ.clip = null;
        SkillEF.clip = null;
        BattleOtherSource.clip = null;
        GC.Collect();
    }
    /// <summary>
    /// Battles the other sound play.设置战斗特效音频
    /// </summary>
    /// <param name="battlesound">Battlesound.</param>
    public void BattleOtherSoundPlay(BattleSound battlesound)
    {
        if (SoundMute == 0 || SoundVolume == 0)
        {
            return;
        }
        LoadSkillSoundAndPlay(logBattleOtherName, BattleOtherSource, battlesound, battleOtherAudioGroup);
    }
    /// <summary>
    /// Plaies the sound.设置语音回调，播放其他声音
    /// </summary>
    /// <param name="soundtype">Soundtype.</param>
    public void PlaySound(SoundType soundtype)
    {
        // Achievement uses the popup source. SwitchScene, ArchiveComplete, GameRewarded and Sell
        // share SpecialAudioSource, and every other type goes to OtherAudioSource. Playing a new
        // clip on a shared source replaces the one it was playing.
        if (soundtype == SoundType.Achievement)
        {
            //声音——成就弹窗
            LoadSoundAndPlay(logPoupUIAudioName, PoupUIAudioSource, soundtype, poupUIAudioGroup);
        }
        else if (soundtype == SoundType.SwitchScene)
        {
            //切换场景
            LoadSoundAndPlay(logSpecialAudioName, SpecialAudioSource, soundtype, specialAudioGroup);
        }
        else if (soundtype == SoundType.ArchiveComplete)
        {
            //档案库完成
            LoadSoundAndPlay(logSpecialAudioName, SpecialAudioSource, soundtype, specialAudioGroup);
        }
        else if (soundtype == SoundType.GameRewarded)
        {
            //奖励
            LoadSoundAndPlay(logSpecialAudioName, SpecialAudioSource, soundtype, specialAudioGroup);
        }
        else if (soundtype == SoundType.Sell)
        {
            //出售
            LoadSoundAndPlay(logSpecialAudioName, SpecialAudioSource, soundtype, specialAudioGroup);
        }
        else
        {
            LoadSoundAndPlay(logOtherAudioName, OtherAudioSource, soundtype, otherAudioGroup);
        }
    }
    /// <summary>
    /// Clicks the play.每一个按钮的点击音效回调
    /// </summary>
    /// <param name="soundtype">Soundtype.</param>
    public void ClickPlay(SoundType soundtype)
    {
        LoadSoundAndPlay(logClickAduioName, ClickAudioSource, soundtype, clickAudioGroup);
    }

    /// <summary>
    /// Shares SpecialAudioSource with four PlaySound types, so the bell cuts off whichever of those
    /// is playing, and they cut off the bell.
    /// </summary>
    public void BicycleBellPlay(SoundType soundtype)
    {
        LoadSoundAndPlay(logSpecialAudioName, SpecialAudioSource, soundtype, specialAudioGroup);
    }
    // using for Skill play
    void LoadSkillSoundAndPlay(string name, AudioSource audio, BattleSound battlesound, int group)
    {
        // The name argument is replaced by the name looked up from the enum value. An enum value
        // of -1 yields null, which empties the source's clip below.
        int index = (int)battlesound;
        name = GetSoundName(index);
        
        if (name == null)
        {
            audio.clip = null;
            return;
        }
        
        //如果名字重复则不加载，如果名字不同则加载
        if (name == logSkillXLName)
        {				
            audio.Play();
        }
        else
        {
            // Loads the clip under the caller's group. The callback sets it on the given source,
            // plays it, then calls UnLoad for that group.
            LoadUncompressed(name, group, clip =>
            {
                audio.clip = clip;
                audio.Play();
                UnLoad(group);
            });
        }
    }
    // using for Click Sound
    void LoadSoundAndPlay(string name, AudioSource audio, SoundType soundtype, int group)
    {
        int index = (int)soundtype;
        name = GetSoundName(index);

        // The switch and volume gate sits here because ClickPlay, PlaySound and BicycleBellPlay
        // call straight in without checking.
        if (SoundMute == 0 || SoundVolume == 0)
        {
            return;
        }
        
        // if no name no play
        if (name == null)
        {
            audio.clip = null;
            return;
        }
        
        //如果名字重复则不加载，如果名字不同则加载
        if (name == logSkillXLName)
        {
            audio.Play();
        }
        else
        {
            LoadUncompressed(name, group, clip =>
            {
                audio.clip = clip;
                audio.Play();
                UnLoad(group);
            });
        }
    }
    string GetSoundName(int index)
    {
        // -1 is the no-sound marker: it returns null, and each caller then empties its source. Any
        // other index must fall within AudioDataManager's SoundName list, or the list indexer
        // throws ArgumentOutOfRangeException.
        if (index == -1)
        {
            return null;
        }
        return audiodatamgr.GetSoundName(index);
    }
    /// <summary>
    /// Ds the gameareatype audio play.设置音频播放回调
    /// </summary>
    /// <param name="gameareatype">Gameareatype.</param>
    public void BGMAudioPlay(GameAreaType gameareatype)
    {
        // Set before the gate so that SetMusicSwitch(true) can load this area's track even when
        // music was off when the area was entered.
        currentBgmName = GetBgmName(gameareatype);
        //角色第一次进入游戏的时候播放背景音频
        if (MusicMute == 0 || MusicVolume == 0)
        {
            return;
        }
        
        // An area missing from the table clears both the clip and the record, so the next area
        // with music loads afresh.
        if (currentBgmName == null)
        {
            BgmAudioSource.clip = null;
            logBgmName = null;
            return;
        }
        
        // 如果播放曲目跟上次一样则不播放
        if (logBgmName == currentBgmName && BgmAudioSource.clip != null)
        {
            return;
        }
        
        //如果播放曲目跟上次不一样则加载播放 logBgmName 是上次的BGM
        logBgmName = currentBgmName;

        // Reached for a new track or an empty source. For example, after Start restores name A and
        // the area also maps to A, the first call still loads because the clip is null. Later
        // entries into areas mapped to A return above.
        LoadUncompressed(logBgmName, uiBgmAudioGroup, clip =>
        {
            BgmAudioSource.clip = clip;
            BgmAudioSource.loop = true;
            BgmAudioSource.Play();

            UnLoad(uiBgmAudioGroup);
        });
    }

    string GetBgmName(GameAreaType areaType)
    {
        // IndexOf returns -1 for an area missing from BGMAreaData, and that becomes a null name.
        int index = audiodatamgr.GetIndexOfBgmAreaData(areaType);
        
        if (index == -1)
        {
            return null;
        }
        
        return audiodatamgr.GetBgmAreaName(index); ;
    }
    /// <summary>
    /// Ds the gmstop fade out.在avltree之间切换开始的时候进行背景音效淡出
    /// </summary>
    /// <param name="callback">Callback.</param>
    public void BGMFadeOut(System.Action callback)
    {
        //新增切换场景事件的时候先淡出背景音效之后再允许进行场景加载
        StartCoroutine(FadeOut(callback));
    }
    //正在播放的背景音效的音量大小
    public void SetMusicVolume(float vol)
    {
        // Sets both music sources. A call made during a fade is overwritten by the fade's next
        // step. FadeOut reads MusicVolume once when it starts, while FadeIn compares against it at
        // every step.
        MusicVolume = vol;
        BgmAudioSource.volume = vol;
        BattleBgmSource.volume = vol;
    }
    //音效音量大小
    public void SetSoundVolume(float vol)
    {
        // The stored SoundVolume is the value the play gates test.
        SoundVolume = vol;
        ClickAudioSource.volume = vol;
        OtherAudioSource.volume = vol;
        SpecialAudioSource.volume = vol;
        SkillXL.volume = vol;
        SkillDD.volume = vol;
        SkillSJ.volume = vol;
        SkillEF.volume = vol;
    }
    public void SetMusicSwitch(bool sw)
    {
        // Turning music on unmutes both music sources, and a clip already on BgmAudioSource is
        // heard again without reloading.
        if(sw)
        {
            MusicMute = 1;
            BgmAudioSource.mute = false;
            BattleBgmSource.mute = false;

            // Turning music on loads the current area BGM only when no clip is present.
            if (BgmAudioSource.clip == null)
            {
                // Loads only when no area clip exists, for example when music was off at area
                // entry: BGMAudioPlay returned early with currentBgmName set, so this loads that
                // name and records it in logBgmName.
                logBgmName = currentBgmName;
                LoadUncompressed(logBgmName, uiBgmAudioGroup, clip =>
                {
                    BgmAudioSource.clip = clip;
                    BgmAudioSource.loop = true;
                    BgmAudioSource.Play();

                    UnLoad(uiBgmAudioGroup);
                });
            }
        }
        else
        {
            // Turning music off saves the last track name and mutes both sources without stopping
            // or clearing them, so turning it back on is heard at once from the current position.
            PlayerPrefs.SetString(bgmName, logBgmName);
            MusicMute = 0;
            BattleBgmSource.mute = true;
            BgmAudioSource.mute = true;
        }
    }
    public void SetSoundSwitch(bool sw)
    {
        if(sw)
        {
            SoundMute = 1;

            ClickAudioSource.mute = false;
            PoupUIAudioSource.mute = false;
            OtherAudioSource.mute = false;
            SpecialAudioSource.mute = false;
            SkillXL.mute = false;
            SkillDD.mute = false;
            SkillSJ.mute = false;
            SkillEF.mute = false;
        }
        else
        {
            // Turning sound off mutes the effect sources and also drops their clips.
            SoundMute = 0;

            ClickAudioSource.mute = true;
            PoupUIAudioSource.mute = true;
            OtherAudioSource.mute = true;
            SpecialAudioSource.mute = true;
            SkillXL.mute = true;
            SkillDD.mute = true;
            SkillSJ.mute = true;
            SkillEF.mute = true;

            ClickAudioSource.clip = null;
            PoupUIAudioSource.clip = null;
            OtherAudioSource.clip = null;
            SpecialAudioSource.clip = null;
            SkillXL.clip = null;
            SkillDD.clip = null;
            SkillSJ.clip = null;
            SkillEF.clip = null;
        }
    }
    //音频Source进行淡入
    IEnumerator FadeIn()
    {
        bool fade = true;
        float val = 0;
        //渐变速度与之前音量有关 防止播放音量突变
        float fadeSpeed = MusicVolume / 20f;	
        while (fade)
        {
            // Climbs from 0 in steps of MusicVolume/20 every 0.1 s. For example, a volume of 0.5
            // gives steps of 0.025 and about 2 s to full volume. At MusicVolume 0 the loop stops
            // after one step.
            val += fadeSpeed;
            BgmAudioSource.volume = val;	
            yield return new WaitForSeconds(0.1f);
            if (val >= MusicVolume)
            {
                fade = false;
            }
        }
    }
    //音频Source进行淡出
    /// <summary>
    /// Fades the out.执行淡出动画，淡出结束执行回调，加载新场景        
    /// </summary>
    /// <returns>The out.</returns>
    /// <param name="callback">Callback.</param>
    IEnumerator FadeOut(System.Action callback)
    {
        // Fades only when an area clip is present. The coroutine runs on this component, so
        // deactivating its GameObject mid-fade stops it and the callback never runs.
        if (BgmAudioSource.clip != null)
        {
            bool fade = true;
            float val = MusicVolume;
            //渐变速度与之前音量有关，防止播放音量突然减小
            float fadeSpeed = MusicVolume / 20f;	
            while (fade)
            {
                // Uses the same step size as FadeIn: a volume of 0.25 drops by 0.0125 every 0.1 s
                // and reaches 0 after about 20 steps, roughly 2 s.
                val -= fadeSpeed;
                BgmAudioSource.volume = val;
                yield return new WaitForSeconds(0.1f);
                if (val <= 0)
                {
                    fade = false;
                }
            }

            // FadeIn starts and the callback then runs in the same frame, so the next scene begins
            // loading while the music climbs back to MusicVolume.
            StartCoroutine(FadeIn());
        }
        // With no clip the loop is skipped, so the callback runs at once, inside the
        // StartCoroutine call.
        callback();
    }
}
