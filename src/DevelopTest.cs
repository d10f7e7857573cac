/*
 * Development helper that can show a frame-rate counter, copy every Unity log message into a text
 * file under the persistent data path, and map number and function keys to test animations and
 * panels while the Play scene is loaded. Awake publishes the component through the static
 * Instance. Start reads the two inspector flags once, so changing them later does not start or
 * stop the counter or the log capture. Log text reaches a queue through the registered callback
 * and is written to the file in Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class DevelopTest : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance; nothing in this class clears it on
    /// destroy.
    /// </summary>
    public static DevelopTest Instance{ get; private set; }

    public bool isShowFPS;
    public bool isUseAndroidLog;
    /// <summary>
    /// Frames per second over the last completed sample window, drawn by OnGUI with two decimals.
    /// </summary>
    private float fps;
    /// <summary>
    /// Sample window length in seconds; it is set to 0.5 only when the counter is enabled.
    /// </summary>
    private float refreshTime;

    /// <summary>
    /// Created only when isUseAndroidLog is set at Start, so Update checks that flag before reading
    /// the queue.
    /// </summary>
    private Queue<string> writeTexts;
    private string outPath;

    public bool bUseRestrict = true;//临时用于关闭限制

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (isShowFPS)
        {
            refreshTime = 0.5f;
            StartCoroutine(HandleFPSCount());
        }

        if ( isUseAndroidLog )
        {
            writeTexts = new Queue<string>();
            outPath = Application.persistentDataPath + "/OutLog.txt";
            if ( File.Exists(outPath) )
            {
                // The previous log file is deleted so each run starts with an empty file.
                File.Delete(outPath);
            }
            Application.RegisterLogCallback(HandleLog);
        }
        
    }

    IEnumerator HandleFPSCount()
    {
        float times = 0;
        float counts = 0;
        while (true)
        {
            times += Time.deltaTime;
            counts++;
            if (times >= refreshTime)
            {
                // Example: 31 frames whose deltaTime values sum to 0.51 s give 31 / 0.51 ≈ 60.78,
                // then both counters reset for the next window.
                fps = counts / times;
                counts = 0;
                times = 0;
            }
            yield return null;
        }
    }

    void OnGUI()
    {
        if (isShowFPS)
        {
            GUILayout.Label(fps.ToString("f2"));
        }
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Each log entry adds two queue lines, the message and then its stack trace; the log type
        // is ignored.
        writeTexts.Enqueue(logString);
        writeTexts.Enqueue(stackTrace);
    }

    void Update()
    {
        if ( isUseAndroidLog && writeTexts.Count > 0 )
        {
            // The file is opened in append mode once per frame that has pending text and is closed
            // by the using block, so lines written in earlier frames are kept.
            using ( StreamWriter writer = new StreamWriter(outPath,true,Encoding.UTF8) )
            {
                while ( writeTexts.Count > 0 )
                {
                    writer.WriteLine(writeTexts.Dequeue());
                }
            }
        }
        //test
        if ( Application.loadedLevelName == SceneName.Play )
        {
            // Keys 1 to 5 form one else-if chain, so at most one animation starts per frame, and
            // the earliest key in this order wins.
            if ( Input.GetKeyDown(KeyCode.Alpha1) )
            {
                GameUIControl.Instance.PlayMutAnim(MutAnimType.Cut,null);
            }
            else if ( Input.GetKeyDown(KeyCode.Alpha2) )
            {
                GameUIControl.Instance.PlayMutAnim(MutAnimType.Fly,null);
            }
            else if ( Input.GetKeyDown(KeyCode.Alpha3) )
            {
                GameUIControl.Instance.PlayMutAnim(MutAnimType.Outfire,null);
            }
            else if ( Input.GetKeyDown(KeyCode.Alpha4) )
            {
                GameUIControl.Instance.PlayMutAnim(MutAnimType.Smash,null);
            }
            else if ( Input.GetKeyDown(KeyCode.Alpha5) )
            {
                GameUIControl.Instance.PlayMutAnim(MutAnimType.Surf,null);
            }

            if ( Input.GetKeyDown(KeyCode.F1) )
            {
                // F1 to F5 each load the same challenge panel and pass a different string to
                // InitChallangePanel once it is loaded; these checks are independent, so several
                // keys pressed in one frame each start a load.
                GameUIControl.Instance.LoadUINP(GameUIType.Panel_CelestialMonstersChallange,
                    (go) => go.GetComponent<Panel_CelestialMonstersChallange>().InitChallangePanel("Fire")
                    );
            }
            if ( Input.GetKeyDown(KeyCode.F2) )
            {
                GameUIControl.Instance.LoadUINP(GameUIType.Panel_CelestialMonstersChallange,
                    (go) => go.GetComponent<Panel_CelestialMonstersChallange>().InitChallangePanel("Wood")
                    );
            }
            if ( Input.GetKeyDown(KeyCode.F3) )
            {
                GameUIControl.Instance.LoadUINP(GameUIType.Panel_CelestialMonstersChallange,
                    (go) => go.GetComponent<Panel_CelestialMonstersChallange>().InitChallangePanel("Water")
                    );
            }
            if ( Input.GetKeyDown(KeyCode.F4) )
            {
                GameUIControl.Instance.LoadUINP(GameUIType.Panel_CelestialMonstersChallange,
                    (go) => go.GetComponent<Panel_CelestialMonstersChallange>().InitChallangePanel("Wind")
                    );
            }
            if ( Input.GetKeyDown(KeyCode.F5) )
            {
                GameUIControl.Instance.LoadUINP(GameUIType.Panel_CelestialMonstersChallange,
                    (go) => go.GetComponent<Panel_CelestialMonstersChallange>().InitChallangePanel("Machine")
                    );
            }
            if ( Input.GetKeyDown(KeyCode.F6) )
            {
                // After the exchange reward panel loads, NotAllowControl is called.
                GameUIControl.Instance.LoadUINP(GameUIType.Panel_ExChangeReward,
                    (go) => GameUIControl.Instance.NotAllowControl()
                    );
            }
            if ( Input.GetKeyDown(KeyCode.F7) )
            {
                // The callback is empty, so nothing extra happens after this panel loads.
                GameUIControl.Instance.LoadUINP(GameUIType.Panel_DaldedorChoasBattleStart,
                    (go) =>
                    {
                    }
                    );
            }
        }
    }
}
