/*
 * Row view for one temper item: UITemperBlock fills its labels, then sets its icon from texture
 * group 503 by item id.
 */
using UnityEngine;

public class UITemperItem : MonoBehaviour
{
	public UITexture texIcon;
	public GameObject accept;
	public UILabel temperName;
	public UILabel temperDescript;
	public UILabel num;

	public void UpdatePanel(int itemId)
	{
		// A negative id clears the icon. Otherwise the icon is shown only if it is already loaded
		// in the block's group, and is cleared if not.
		if (itemId < 0)
		{
			texIcon.mainTexture = null;
		}
		else
		{
			string iconPath = MonoSingleton<ItemMgr>.Instance.GetItem(itemId).database.icon;
            var resMgr = ResourceMgr<Texture, TextureMgr>.Instance;
            if (resMgr.Has(iconPath, UITemperBlock.ItemIconGroup))
			{
                texIcon.mainTexture = resMgr.Get(iconPath, UITemperBlock.ItemIconGroup);
			}
			else
			{
				texIcon.mainTexture = null;
			}
		}
	}

	/// <summary>
	/// Drops only the texture reference; unloading the group is left to UITemperBlock.
	/// </summary>
	public void Release()
	{
		texIcon.mainTexture = null;
	}

	void OnDestroy()
	{
		texIcon.mainTexture = null;
	}
}
