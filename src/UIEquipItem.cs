/*
 * Shows an item's icon on an equipment row, taking it from texture group 501 only if it is already
 * loaded there and clearing it otherwise. A negative id also clears it. Nothing is loaded here, so
 * group 501 must be filled before UpdatePanel for the icon to appear.
 */
using UnityEngine;

public class UIEquipItem : MonoBehaviour
{
	public UITexture texIcon;
    public GameObject equip;
    public GameObject unload;
    public UILabel equipname;
    public UILabel equipdescript;
    public UILabel equipdaldedorname;

    public int daldedorindex;
    public int groupType;

    public void UpdatePanel(int itemId)
    {
        if (itemId < 0)
        {
			texIcon.mainTexture = null;
            return;
        }
        Item item = MonoSingleton<ItemMgr>.Instance.GetItem(itemId);
        string iconName = item.database.icon;

        TextureMgr im = ResourceMgr<Texture, TextureMgr>.Instance;
        if(im.Has(iconName, 501))
        {
			texIcon.mainTexture = im.Get(iconName, 501);
        }
        else
        {
			texIcon.mainTexture = null;
        }
    }


    public void Release()
    {
        texIcon.mainTexture = null;
    }

	void OnDestroy()
	{
        texIcon.mainTexture = null;
	}
}
