/*
 * Fills one row with an icon, name, count and description, and hands the row itself to
 * UILanSystem.UseItem when its use button is clicked, so the receiver can read the id stored by
 * UpdatePanel.
 */
using UnityEngine;

public class UIItemNode : MonoBehaviour
{
    [SerializeField]
    private GameObject btnUse;

    [SerializeField]
    private UITexture texIcon;

    [SerializeField]
    private UILabel labNum;

    [SerializeField]
    private UILabel labName;

    [SerializeField]
    private UILabel labDesc;

    public int id
    {
        get;
        private set;
    }

    private void Awake()
    {
        UIEventListener.Get(btnUse).onClick = ClickBtnUse;
    }

    private void OnDestroy()
    {
        // Detaches the icon texture so the widget stops holding it once this row goes away.
        texIcon.mainTexture = null;
    }

    public void UpdatePanel(int id, Texture icon, string name, int num, string desc)
    {
        this.id = id;
        texIcon.mainTexture = icon;
        labName.text = name;
        labNum.text = num.ToString();
        labDesc.text = desc;
    }

    private void ClickBtnUse(GameObject go)
    {
        UISingleton<UILanSystem>.Instance.UseItem(this);
    }
}
