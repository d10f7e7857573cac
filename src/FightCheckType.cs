/*
 * Integer codes 0 to 4 for fight check kinds, plus AttIconName's static array of twelve icon name
 * strings.
 */
using UnityEngine;

using System.Xml.Serialization;
using LitJson;

public class FightCheckType
{
    public const int Default = 0;
    public const int Grass = 1;
    public const int Cave = 2;
    public const int Water = 3;
    public const int Fishing = 4;
}

public class AttIconName
{
    public AttIconName(){}
    public static string[] names = new string[]{"qb", "mu","shui","feng","huo","tu","lei","jixie","gedou", "guang","an","pt"};
}
