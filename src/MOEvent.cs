/*
 * String event keys for EventManager; PlaySSEffect components listen for SET_AREA.
 */
using UnityEngine;

public class MOEvent
{
    /// <summary>
    /// 设置区域为键值
    /// </summary>
    public const string SET_AREA = "MOE_SET_AREA";

    public const string EVERY_STEP = "MOE_EVERY_STEP";
}
