using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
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
    /// Goes through the file list, bringing each file into pdPath and reporting (current, count,
    /// isFirst), then finishes on the next frame; isFirst is true until one check has finished on
    /// this install.
    /// </summary>
    public void CheckFile(Action onFinish, Action<int, int, bool> onProgress)
    {
        StartCoroutine(CheckFileIn(onFinish, onProgress));
    }

    IEnumerator CheckFileIn(Action onFinish, Action<int, int, bool> onProgress)
    {
        bool isFirst = !PlayerPrefs.HasKey(CheckedKey);
        if (!Directory.Exists(pdPath))
        {
            Directory.CreateDirectory(pdPath);
        }
        int max = fileRecords.Count;
        for (int i = 0; i < max; i++)
        {
            BringIn(fileRecords[i]);
            if (onProgress != null)
            {
                onProgress(i + 1, max, isFirst);
            }
        }
        yield return null;
        PlayerPrefs.SetInt(CheckedKey, 1);
        PlayerPrefs.Save();
        if (onFinish != null)
        {
            onFinish();
        }
    }

    /// <summary>
    /// Where pdPath lacks the file of this record, the files of other records are removed and the
    /// streaming path's name.unity3d is copied in, or a blank file where the streaming path has none.
    /// </summary>
    void BringIn(FileRecord fr)
    {
        string file = string.Format("{0}/{1}__{2}.unity3d", pdPath, fr.name, fr.record);
        if (File.Exists(file))
        {
            return;
        }
        foreach (string old in Directory.GetFiles(pdPath, fr.name + "__*.unity3d"))
        {
            File.Delete(old);
        }
        string source = Paths.loadPath + fr.name + ".unity3d";
        if (File.Exists(source))
        {
            File.Copy(source, file);
        }
        else
        {
            File.WriteAllBytes(file, new byte[0]);
        }
    }
}
