/*
 * Shows a recovery item's icon, taking it from texture group 500 only if it is already loaded and
 * clearing it otherwise. A negative id also clears it. No texture is loaded here.
 */
using UnityEngine;

public class UIRecoverItem : MonoBehaviour
{
	public UITexture texIcon;
    public GameObject accept;
    public UILabel recovername;
    public UILabel recoverdescript;
    public UILabel num;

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
        if(im.Has(iconName, 500))
        {
			texIcon.mainTexture = im.Get(iconName, 500);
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
