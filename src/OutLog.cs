/*
 * Copies every Unity log message into OutLog.txt under the persistent data path; any existing file
 * is deleted at Start. HandleLog queues only the message text and starts a HandleWrite coroutine
 * only when none is pending. The coroutine waits one frame so that messages logged in the same
 * frame are batched. It then appends them all and clears isHandling, so the next message starts a
 * new batch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class OutLog : MonoBehaviour
{
    private Queue<string> writeTexts;
    private string outPath;

    private bool isHandling;
    void Start()
    {
        writeTexts = new Queue<string>();
        outPath = Application.persistentDataPath + "/OutLog.txt";
        if ( File.Exists(outPath) )
        {
            File.Delete(outPath);
        }
        Application.RegisterLogCallback(HandleLog);
    }

    IEnumerator HandleWrite()
    {
        yield return null;

        if ( writeTexts.Count > 0 )
        {
            using ( StreamWriter writer = new StreamWriter(outPath,true,Encoding.UTF8) )
            {
                while ( writeTexts.Count > 0 )
                {
                    writer.WriteLine(writeTexts.Dequeue());
                }
            }
        }

        isHandling = false;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        writeTexts.Enqueue(logString);

        if ( !isHandling )
        {
            StartCoroutine(HandleWrite());
            isHandling = true;
        }
    }
}
