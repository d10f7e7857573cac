/*
 * ScriptableObject holding all dialog entries, reached through a static Instance that is fetched
 * once from InstanceHolder and then cached. GetDialogDataInDB finds an entry by a linear search on
 * hashId.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogMgr : ScriptableObject
{
    private static DialogMgr _instance;

    [SerializeField]
    private List<DialogDataInDB> database = new List<DialogDataInDB>();

    public static DialogMgr Instance
    {
        get
        {
            // The reference is filled on first access, so InstanceHolder must exist by then.
            if (_instance == null)
            {
                _instance = MonoSingleton<InstanceHolder>.Instance.GetDialogMgr();
            }
            return _instance;
        }
    }

    // 根据对话ID获取数据
    public DialogDataInDB GetDialogDataInDB(int id)
    {
        DialogDataInDB temp = null;
        // The first match wins when hashIds repeat; an unknown id returns null.
        for (int idx = 0, max = database.Count; idx < max; idx++)
        {
            temp = database[idx];
            if (temp.hashId == id)
            {
                return temp;
            }
        }

        return null;
    }
}
