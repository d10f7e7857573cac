using UnityEngine;
/// <summary>
/// 设置一个Label上字体类型，需要为玩家标记字体的使用，提醒玩家修改，挂在Label上
/// </summary>
public class RecordLabelType : MonoBehaviour {
    public FontType fontType;
	// Use this for initialization
	void Start () {
        UILabel lab = GetComponent<UILabel>();
        lab.trueTypeFont = GameUIControl.Instance.GetFont(fontType);
	}
}
