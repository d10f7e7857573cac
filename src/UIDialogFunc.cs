/*
 * Menu entry that shows an underlined function title; clicking the title passes the stored
 * function id to UIDialogMenu. UpdatePanel must run first, or the id is 0.
 */
using UnityEngine;

public class UIDialogFunc : MonoBehaviour
{
    public UILabel labTitle = null;

    public int functionId
    {
        get;
        private set;
    }

    public void UpdatePanel(FunctionUISettings settings)
    {
        functionId = settings.hashId;
        labTitle.text = settings.GetTitleWithUnderLine();
    }

    void Awake()
    {
        UIEventListener.Get(labTitle.gameObject).onClick = ClickTitle;
    }

    void ClickTitle(GameObject go)
    {
        UIDialogMenu.Instance.ClickFunctionItem(functionId);
    }
}
