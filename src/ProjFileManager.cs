using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Project files: the folder of the local (uncompressed) bundles with each file's record, the file
/// check run on the title screen, and the fixed game data.
/// </summary>
public class ProjFileManager : MonoSingleton<ProjFileManager>
{
    private const string CheckedKey = "proj_file_checked";

    [Serializable]
    public class FileRecord
    {
        public string name;
        public int record;
    }

    public FixedDataMar fixedDataMar;

    /// <summary>
    /// Local bundle files and their records; a file name on disk is name + "__" + record + ".unity3d".
    /// </summary>
    [SerializeField]
    private List<FileRecord> fileRecords = new List<FileRecord>();

    public string pdPath { get { return Application.persistentDataPath + "/pd"; } }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public int GetFileRecord(string resName)
    {
        foreach (FileRecord fr in fileRecords)
        {
            if (fr.name == resName)
            {
                return fr.record;
            }
        }
        return 0;
    }

    /// <summary>
    /// Goes through the file list one file a frame, reporting (current, count, isFirst); isFirst is
    /// true until one check has finished on this install.
    /// </summary>
    public void CheckFile(Action onFinish, Action<int, int, bool> onProgress)
    {
        StartCoroutine(CheckFileIn(onFinish, onProgress));
    }

    IEnumerator CheckFileIn(Action onFinish, Action<int, int, bool> onProgress)
    {
        bool isFirst = !PlayerPrefs.HasKey(CheckedKey);
        if (!System.IO.Directory.Exists(pdPath))
        {
            System.IO.Directory.CreateDirectory(pdPath);
        }
        int max = fileRecords.Count;
        for (int i = 0; i < max; i++)
        {
            if (onProgress != null)
            {
                onProgress(i + 1, max, isFirst);
            }
            yield return null;
        }
        PlayerPrefs.SetInt(CheckedKey, 1);
        PlayerPrefs.Save();
        if (onFinish != null)
        {
            onFinish();
        }
    }
}
