/*
 * Reads and writes text files in UTF-8, creating the parent folder first. Read or write failures
 * become an empty string or false, with a logged warning.
 */
using System;
using System.IO;
using UnityEngine;

public static class FileUtils
{
    public static string ReadAllText(string url)
    {
        // Even a read creates the parent folder. A missing or unreadable file returns the empty
        // string, so callers cannot tell it apart from an empty file.
        CreateDirectory(url);
        string str = string.Empty;
        if (File.Exists(url))
        {
            try
            {
                str = File.ReadAllText(url, System.Text.Encoding.UTF8);
            }
            catch (Exception e)
            {
                str = string.Empty;
                Debug.LogWarning(e.Message);
            }
        }
        return str;
    }

    public static bool WriteAllText(string url, string s)
    {
        CreateDirectory(url);
        // The old file is removed before writing. An exception from that delete is not caught
        // here, while one from the write returns false.
        DeleteFile(url);
        try
        {
            File.WriteAllText(url, s, System.Text.Encoding.UTF8);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
            return false;
        }
        return true;
    }

    public static void CreateDirectory(string url)
    {
        string dir = Path.GetDirectoryName(url);
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
    }

    public static string[] GetFiles(string dir, string extend)
    {
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        // extend is a search pattern passed straight to Directory.GetFiles, such as "*.txt".
        return Directory.GetFiles(dir, extend);
    }

    public static void DeleteFile(string url)
    {
        if (File.Exists(url))
        {
            File.Delete(url);

        }
    }
}
