/*
 * Shows one floating combat label. Play maps a fight-scene world position into the UI camera's
 * space. It then draws either a number from digit sprites or, when msg is empty, a single status
 * sprite chosen by msgType, and chains CustomMotion tweens that grow the label, move it 100 units
 * up and fade it out. isPlaying stays true from Play until the fade's callback hides the object,
 * which is how RiseTextMar finds free instances. Digit sprites are children of uiGrid kept between
 * plays, and more are cloned from firstSprite when a number is longer than the existing children.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 单个浮动字体
/// </summary>
public class RiseText : MonoBehaviour
{

    [SerializeField]
    UISprite firstSprite;
    [SerializeField]
    UIGrid uiGrid;

    /// <summary>
    /// Play resets its alpha to 1 because each play ends with a TUIAlpha fade to 0.
    /// </summary>
    UIWidget uiWidget;  //为最上层的group物体身上的UIWidge，用于修改其中的alpha参数
    public static Dictionary<string, string> numNameList = new Dictionary<string, string>() {
        {"0","redn0"},
        {"1","redn1"},
        {"2","redn2"},
        {"3","redn3"},
        {"4","redn4"},
        {"5","redn5"},
        {"6","redn6"},
        {"7","redn7"},
        {"8","redn8"},
        {"9","redn9"}
        
    };

    /// <summary>
    /// 正在播放浮动文字中
    /// </summary>
    public bool isPlaying
    {
        get;
        private set;
    }

    void Awake()
    {
        uiWidget = GetComponent<UIWidget>();
    }

    List<Transform> gridList;   //保存每一个数字图片
    /// <summary>
    /// 把字属性变化时的浮动信息显示在战斗场景中
    /// </summary>
    /// <param name="pos">战斗场景左边</param>
    /// <param name="msg">伤害数字或是技能被动的名称</param>
    /// <param name="msgType">0为伤害值(左下) 1为暴击(左下) 2抵消(右上) 3免疫(右上) 4无明确(右上) 5脆弱(左上)</param>
    public void Play(Vector3 pos, string msg, int msgType)
    {
        isPlaying = true;
        gameObject.SetActive(true);
        uiWidget.alpha = 1f;
        // Every grid child is hidden first so digits left from a longer earlier number do not
        // show; Msg2Image re-shows only the ones it fills.
        gridList = uiGrid.GetChildList();
        for (int i = 0;i<gridList.Count;i++)
        {
            gridList[i].gameObject.SetActive(false);
        }
        CustomMotion cm = CustomMotion.Instance;
        transform.position = ScenesToUIPoint(pos);
        // Starting at zero scale lets the first TScale grow the label in.
        transform.localScale = Vector3.zero;
        if (msg == string.Empty)
            Msg2Image(msgType);
        else
            Msg2Image(msg);
        // Critical hits get one 0.3 s scale to 2x, then a 1 s rise and a 1.5 s fade started
        // together. Other types get 0.5 s to 1.5x and 0.25 s back to 1x, then a 1 s rise and a 1 s
        // fade. Only the fade's callback ends the play.
        if (msgType == 1)    //暴击
        {
            cm.TScale(transform, 0.3f, new Vector3(2, 2, 1), () =>
            {
                Vector3 lastPos = transform.localPosition;
                lastPos.y += 100f;
                cm.TPos(transform, 1f, lastPos, () => { });
                cm.TUIAlpha(transform, 1.5f, 0f, () =>
                {
                    gameObject.SetActive(false);
                    isPlaying = false;
                });
            });
        }
        else
        {
            cm.TScale(transform, 0.5f, new Vector3(1.5f, 1.5f, 1), () =>
            {

                cm.TScale(transform, 0.25f, new Vector3(1f, 1f, 1f), () =>
                {
                    Vector3 lastPos = transform.localPosition;
                    lastPos.y += 100f;
                    cm.TPos(transform, 1f, lastPos, () => { });
                    cm.TUIAlpha(transform, 1f, 0f, () =>
                    {
                        gameObject.SetActive(false);
                        isPlaying = false;
                    });
                });
            });
        }

    }

    /// <summary>
    /// 转换坐标
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    Vector3 ScenesToUIPoint(Vector3 pos)
    {
        Vector3 resultPos = FightScenes.Instance.mCamera.WorldToScreenPoint(pos);
        // With z zeroed, the screen point is unprojected at zero distance from the UI camera.
        resultPos.z = 0;
        return GameUIControl.Instance.mCamera.ScreenToWorldPoint(resultPos);
    }

    /// <summary>
    /// 用图片组成数字
    /// </summary>
    /// <param name="msg"></param>
    void Msg2Image(string msg)
    {
        int num = 0;
        if (!int.TryParse(msg, out num))
        {
            return;
        }
        // firstSprite always takes the first character's place with a fixed sprite; only
        // characters from index 1 on are looked up in numNameList, each shown by grid child i.
        firstSprite.gameObject.SetActive(true);
        firstSprite.spriteName = "redfu";
        firstSprite.MakePixelPerfect();
        firstSprite.transform.position = Vector3.zero;

        // Example: "-250" parses, firstSprite shows redfu, and grid children 1 to 3 show redn2,
        // redn5 and redn0 before Reposition lays them out.
        for (int i = 1; i < msg.Length; i++)
        {
            UISprite newSprite;
            if (i >= gridList.Count )
            {                
                newSprite = (UISprite)Instantiate(firstSprite);
            }
            else
            {
                newSprite = gridList[i].GetComponent<UISprite>();
            }
            newSprite.spriteName = numNameList[msg[i].ToString()];               
            uiGrid.AddChild(newSprite.transform);
            newSprite.transform.localScale = new Vector3(1, 1, 1);
            newSprite.MakePixelPerfect();
            newSprite.gameObject.SetActive(true);
        }

        uiGrid.Reposition();
    }
    /// <summary>
    /// 通过底层图片生成字
    /// </summary>
    /// <param name="msgType"></param>
    void Msg2Image(int msgType)
    {
        // Indexed directly by msgType; entry 0 is blank since damage values (type 0) take the
        // numeric overload.
        List<string> spritesName = new List<string>() { string.Empty, "baoji", "kezhi", "mianyi", "weimingzhong", "weiruo" };
        firstSprite.gameObject.SetActive(true);
        firstSprite.spriteName = spritesName[msgType];
        firstSprite.MakePixelPerfect();
        Vector3 newPos = Vector3.zero;
        if (msgType == 3 || msgType == 4)
        {
            newPos.x += 70;
        }
        else
        {
            newPos.x -= 40;      //用于根据字符在图片纹理中占的长度变化，字符可返回宽度         
        }
        firstSprite.transform.localPosition = newPos;

    }
}
