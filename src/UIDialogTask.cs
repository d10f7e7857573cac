/*
 * One task-title row in the NPC menu: UpdatePanel stores the title, mission id and click handler,
 * and the click listener set in Awake passes that id to the handler, doing nothing before a
 * handler is set.
 */
using UnityEngine;
using System;

public class UIDialogTask : MonoBehaviour
{
    [SerializeField]
    UILabel labTitle;

    int id;

    Action<int> onClickTitle;

    public void UpdatePanel(int id, string title, Action<int> onClickTitle)
    {
        this.labTitle.text = title;
        this.id = id;
        this.onClickTitle = onClickTitle;
    }

    void Awake()
    {
        UIEventListener.Get(labTitle.gameObject).onClick = delegate(GameObject go)
        {
            if (this.onClickTitle != null)
            {
                this.onClickTitle(this.id);
            }
        };
    }

    void OnDestory()
    {
        this.onClickTitle = null;
    }
}
