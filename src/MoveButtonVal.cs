using UnityEngine;

/// <summary>
/// 挂在DPad按键上的脚本,储存上下左右的值
/// </summary>
public class MoveButtonVal : MonoBehaviour
{
    /// <summary>
    /// Direction value set in the Inspector for this pad button.
    /// </summary>
    public MBtnVal btnVal;
}
