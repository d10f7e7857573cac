/*
 * Reports through a callback whether a newer released build exists and what its release notes are.
 * Check calls its callback with false and empty notes on both of its paths, while CompareVersion
 * is a coroutine that downloads JSON from AppConst.versionCheckUrl and compares its version with
 * AppConst.gameVersion.
 */
using System.Collections;
using LitJson;

using UnityEngine;
using System;




public class VersionUpdate : MonoSingleton<VersionUpdate>
{
    public void Check(Action<bool, string> callback)
    {
        if (string.IsNullOrEmpty(AppConst.versionCheckUrl))
        {
            if (callback != null)
            {
                callback(false, string.Empty);
            }
            return;
        }

        if (callback != null)
        {
            callback(false, string.Empty);
        }
    }

    /// <summary>
    /// A download error or a resultCount of zero leaves the callback with false and empty notes;
    /// only the first entry of results is read.
    /// </summary>
    IEnumerator CompareVersion(Action<bool, string> callback)
    {
        WWW www = new WWW(AppConst.versionCheckUrl);

        yield return www;

        bool hasNewVer = false;
        string releaseNotes = string.Empty;

        if (String.IsNullOrEmpty(www.error))
        {
            string result = www.text;
            JsonData jd = JsonMapper.ToObject(result);

            if (jd["resultCount"] != null)
            {
                int resultCount = (int)jd["resultCount"];

                if (resultCount > 0)
                {
                    JsonData jdItems = jd["results"];
                    string version = (string)jdItems[0]["version"];

                    Debug.Log("application version = " + AppConst.gameVersion + ", release version = " + version);

                    if (AppConst.gameVersion != version)
                    {
                        // Turns each dotted version into one number: each part is added and the
                        // total multiplied by 10, padding the shorter string with zeros. For
                        // example app "1.2" gives 1200 and release "1.2.1" gives 1210 over three
                        // rounds, so 1200 < 1210 reports an update with that entry's releaseNotes.
                        string[] nowArr = version.Split('.');
                        string[] appArr = AppConst.gameVersion.Split('.');
                        int a0 = nowArr.Length;
                        int a1 = appArr.Length;
                        int v0 = 0;
                        int v1 = 0;
                        int temp = Mathf.Max(a0, a1);
                        for (int i = 0; i < temp; i++)
                        {
                            if (i < a0)
                            {
                                v0 += Convert.ToInt32(nowArr[i]);
                            }
                            if (i < a1)
                            {
                                v1 += Convert.ToInt32(appArr[i]);
                            }
                            v0 *= 10;
                            v1 *= 10;
                            
                        }
                        if (v1 < v0)
                        {
                            releaseNotes = (string)jdItems[0]["releaseNotes"];
                            hasNewVer = true;
                            Debug.Log("releaseNotes = " + releaseNotes);
                        }
                    }
                }
            }

        }
        else
        {
            Debug.LogWarning("[Error] www.error = " + www.error);
        }

        if (callback != null)
        {
            callback(hasNewVer, releaseNotes);
        }

        yield break;
    }
}
