/*
 * Builds a name from a random NameType1 entry, appending a random NameType2 entry for type 0, a
 * NameType3 entry for type 1, and nothing for other types.
 */
using System.Collections.Generic;
using UnityEngine;

//这是一段用于生成随机名字的脚本，可以生成完全随机的名字，也可以给名字加上称号
//你如果想添加自定义名字库或者称号库，就需要你自己写了
public class RandomName : MonoBehaviour
{
    #region 声明

    //名字库
    public List<string> NameType1 = new List<string>();
    public List<string> NameType2 = new List<string>();
    public List<string> NameType3 = new List<string>();

    #endregion
    //取名方法
    //参数type决定名字后面追加哪个库里的内容
    public string GetRandomName(int type)
    {
        string randomName = string.Empty;
        string title = string.Empty;

        //获取随机数
        int randomNameType1 = Random.Range(0, NameType1.Count);
        int randomNameType2 = Random.Range(0, NameType2.Count);
        int randomNameType3 = Random.Range(0, NameType3.Count);

        // Integer Random.Range excludes its upper bound, so an empty list yields index 0;
        // NameType1 is always indexed and must be non-empty, the others only for their type.
        randomName = NameType1[randomNameType1];

        if (type == 0)
            title = NameType2[randomNameType2];
        else if (type == 1)
            title = NameType3[randomNameType3];

        return randomName + title;
    }
}
