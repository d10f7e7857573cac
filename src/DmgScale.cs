/*
 * Keeps per-attribute damage multipliers for each side in two static arrays of eleven. Attributes
 * 1 to 11 map to indices 0 to 10. The arrays start at zero, so Reset must run before Get returns a
 * usable scale.
 */
using UnityEngine;

/// <summary>
/// 伤害比例
/// </summary>
public static class DmgScale
{
    private static float[] left         = new float[11];
    private static float[] right        = new float[11];

    //重置数值为1
    public static void Reset()
    {
        for (int i = 0; i < 11; i++)
        {
            left[i]     = 1f;
            right[i]    = 1f;
        }
    }

    //返回对应的数组
    private static float[] Get(bool _left)
    {
        return _left ? left : right;
    }

    //通过属性查找对应的比例
    public static float Get(int _attribute, bool _left)
    {
        float[] scales = Get(_left);
        // Attribute 0 or anything above 11 falls outside the array and yields the neutral scale 1
        // with a warning.
        int index = _attribute - 1;
        if (0 > index || scales.Length <= index)
        {
            Debug.LogWarning("[Error] 数组越级");
            return 1f;
        }
        return scales[index];
    }

    /// <summary>
    /// 放大的比例不能小于0
    /// </summary>
    public static bool Set(int _attribute, float toVal, bool _left)
    {
        float[] scales = Get(_left);
        int index = _attribute - 1;
        // Negative scales are refused, but zero is accepted.
        if (0 > index || scales.Length <= index || toVal < 0)
        {
            Debug.LogWarning("[Error] 233");
            return false;
        }
        scales[index] = toVal;
        return true;
    }
}
