/*
 * Scene name strings compared with the loaded level name, as DevelopTest does with Play, plus
 * BloodColor's two static colours built from 0–255 channel values divided by 255.
 */
using UnityEngine;

using System.Xml.Serialization;
using LitJson;

public class SceneName
{
    public const string Loading = "Loading";
    public const string CreRole = "CreateRole";
    public const string Logo = "Logo";
    public const string Start = "Start";
    public const string Play = "Play";
    public const string LanSys = "LanSys";
}

public class BloodColor
{
    public BloodColor(){}
    public static Color lowColor = new Color(252.0f/255.0f,117.0f/255.0f,21.0f/255.0f);
    public static Color fullColor = new Color(138.0f/255.0f,1.0f,30.0f/255.0f);
}
