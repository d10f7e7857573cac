using UnityEngine;

/// <summary>
/// Equipment part of the creature details panel: shows the item the creature holds (icon, name, description).
/// </summary>
public class Panel_Equip : MonoBehaviour
{
    public UIEquipItem equipItem;

    /// <summary>
    /// Loads the held item's icon into textureGroupId and shows it; an empty slot shows the unload mark.
    /// </summary>
    public void ShowEquipIcon(DaldedorData data, int textureGroupId)
    {
        Item item = data.GetEquipItem();
        equipItem.daldedorindex = DataManager.I.currData.GetDaldedors().IndexOf(data);
        equipItem.groupType = textureGroupId;
        if (item == null)
        {
            equipItem.UpdatePanel(-1);
            equipItem.equip.SetActive(false);
            equipItem.unload.SetActive(true);
            equipItem.equipname.text = string.Empty;
            equipItem.equipdescript.text = string.Empty;
            equipItem.equipdaldedorname.text = data.GetDatabase().GetName();
            return;
        }
        equipItem.equip.SetActive(true);
        equipItem.unload.SetActive(false);
        equipItem.equipname.text = item.GetName();
        equipItem.equipdescript.text = item.GetDesc();
        equipItem.equipdaldedorname.text = data.GetDatabase().GetName();
        ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(item.database.icon, textureGroupId, (tex) =>
        {
            equipItem.texIcon.mainTexture = tex;
        });
    }
}
