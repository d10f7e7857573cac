using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: points the engine stand-in at assets/ and a save folder, loads the title scene, runs
/// frames and reads typed commands (click, type, drag, slide, key, frames, show, quit) from standard input.
/// </summary>
public static class Program
{
    /// <summary>Frames run after each click or type, so what the click set going shows.</summary>
    const int FramesPerInput = 10;

    public static int Main(string[] args)
    {
        string assets = FindAssets();
        if (assets == null)
        {
            Console.Error.WriteLine("assets/ folder not found");
            return 1;
        }
        string save = Environment.GetEnvironmentVariable("GAME_SAVE_PATH");
        if (string.IsNullOrEmpty(save))
        {
            save = Path.GetFullPath("save");
        }
        Directory.CreateDirectory(save);
        // the LAN room search stays on this machine unless a setting names another address
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_UDP_ADDRESS")))
        {
            Environment.SetEnvironmentVariable("GAME_UDP_ADDRESS", "127.0.0.1");
        }
        StandIn.Init(assets, save);
        Application.LoadLevel(SceneName.Start);
        StandIn.Frames(FramesPerInput);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            string cmd = line;
            string rest = string.Empty;
            int sp = line.IndexOf(' ');
            if (sp > 0)
            {
                cmd = line.Substring(0, sp);
                rest = line.Substring(sp + 1).Trim();
            }
            if (cmd == "quit")
            {
                break;
            }
            switch (cmd)
            {
                case "click":
                    Click(rest);
                    break;
                case "type":
                    Type(rest);
                    break;
                case "drag":
                    Drag(rest);
                    break;
                case "slide":
                    Slide(rest);
                    break;
                case "key":
                    Key(rest);
                    break;
                case "frames":
                    int n;
                    if (int.TryParse(rest, out n) && n >= 0)
                    {
                        StandIn.Frames(n);
                    }
                    else
                    {
                        Console.WriteLine("usage: frames <n>");
                    }
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("commands: click <object>, type <object> <text>, drag <object> <dx> <dy>, slide <object> <value>, key <KeyCode>, frames <n>, show, quit (<object>: Name, Parent/Name, or Name#n for the n-th of that name)");
                    break;
            }
            Console.Out.Flush();
        }
        PlayerPrefs.Save();
        return 0;
    }

    static void Click(string name)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            Console.WriteLine("no active object named " + name);
            return;
        }
        try
        {
            StandIn.Click(go);
        }
        catch (Exception e)
        {
            // As in the engine, a fault in a click handler is logged and the game goes on.
            Debug.LogError(e.ToString());
        }
        StandIn.Frames(FramesPerInput);
    }

    /// <summary>Sets the UIInput's value on the named object; the text may be empty.</summary>
    static void Type(string rest)
    {
        string name = rest;
        string text = string.Empty;
        int sp = rest.IndexOf(' ');
        if (sp > 0)
        {
            name = rest.Substring(0, sp);
            text = rest.Substring(sp + 1);
        }
        GameObject go = Find(name);
        UIInput input = go != null ? go.GetComponent<UIInput>() : null;
        if (input == null)
        {
            Console.WriteLine("no active input named " + name);
            return;
        }
        input.value = text;
        StandIn.Frames(FramesPerInput);
    }

    /// <summary>An NGUI drag of the named object by (dx, dy): "drag RemoveBlock(Clone)#7 60 0".</summary>
    static void Drag(string rest)
    {
        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float dx;
        float dy;
        if (words.Length != 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
            || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
        {
            Console.WriteLine("usage: drag <object> <dx> <dy>");
            return;
        }
        GameObject go = Find(words[0]);
        if (go == null)
        {
            Console.WriteLine("no active object named " + words[0]);
            return;
        }
        NGUIStandIn.Drag(go, new Vector2(dx, dy));
        StandIn.Frames(FramesPerInput);
    }

    /// <summary>Moves the named slider to a value from 0 to 1, which runs its onChange.</summary>
    static void Slide(string rest)
    {
        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float v;
        if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out v))
        {
            Console.WriteLine("usage: slide <object> <value>");
            return;
        }
        GameObject go = Find(words[0]);
        UIProgressBar slider = go != null ? go.GetComponent<UIProgressBar>() : null;
        if (slider == null)
        {
            Console.WriteLine("no active slider named " + words[0]);
            return;
        }
        slider.value = v;
        StandIn.Frames(FramesPerInput);
    }

    /// <summary>A key press: Input.GetKeyDown answers true for one frame.</summary>
    static void Key(string name)
    {
        KeyCode key;
        if (!Enum.TryParse(name, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
        {
            Console.WriteLine("keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode))));
            return;
        }
        StandIn.KeyDown(key);
        StandIn.Frames(FramesPerInput);
    }

    /// <summary>
    /// The first active object of that name; "Parent/Child" names its parents too, and "Name#n" takes the n-th
    /// match (from 1, in the order show lists them), where names repeat.
    /// </summary>
    static GameObject Find(string path)
    {
        int nth;
        int hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth))
        {
            path = path.Substring(0, hash);
        }
        else
        {
            nth = 1;
        }
        string[] parts = path.Split('/');
        foreach (GameObject go in StandIn.AllLive())
        {
            Transform t = go.transform;
            bool ok = go.activeInHierarchy;
            for (int i = parts.Length - 1; i >= 0 && ok; i--, t = t.parent)
            {
                ok = t != null && t.name == parts[i];
            }
            if (ok)
            {
                nth--;
                if (nth == 0)
                {
                    return go;
                }
            }
        }
        return null;
    }

    /// <summary>Prints the text of each active label, the sprite of each active sprite, and the objects a click reaches.</summary>
    static void Show()
    {
        foreach (GameObject go in StandIn.AllLive())
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            UILabel lab = go.GetComponent<UILabel>();
            if (lab != null && !string.IsNullOrEmpty(lab.text))
            {
                Console.WriteLine("label  " + go.name + ": " + lab.text);
            }
            UISprite sp = go.GetComponent<UISprite>();
            if (sp != null && !string.IsNullOrEmpty(sp.spriteName))
            {
                Console.WriteLine("sprite " + go.name + ": " + sp.spriteName);
            }
            UIEventListener el = go.GetComponent<UIEventListener>();
            if (el != null && el.onClick != null)
            {
                Console.WriteLine("button " + go.name);
            }
        }
    }

    /// <summary>The repo's assets/ folder: from the working folder or the program's folder upward.</summary>
    static string FindAssets()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            string dir = start;
            while (dir != null)
            {
                string a = Path.Combine(dir, "assets");
                if (Directory.Exists(Path.Combine(a, "views")))
                {
                    return a;
                }
                dir = Path.GetDirectoryName(dir);
            }
        }
        return null;
    }
}
