/*
 * Data for the versus animation: each side's player texture name, ball array and display name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战斗动画内容
/// </summary>
public class VSAnimInfo
{
    public string leftPlayer;
    public string rightPlayer;
    public int[] leftDaldedorBall;
    public int[] rightDaldedorBall;

    public string leftName;
    public string rightName;

    //获得材质名列表
    public List<string> GetTextureAssetNames()
    {
        // The right player comes first, and null names are passed through as given.
        return new List<string>() { rightPlayer, leftPlayer };
    }
}
