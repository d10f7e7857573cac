/*
 * Popup for a single awarded item: SetInfo fills the labels, shows either the emblem or the item
 * frame, loads the icon and wires the button. The panel becomes visible only after the texture
 * loads and the award list has drained. Textures are loaded under a fixed group id so OnDestroy
 * can unload them together.
 */
using System;
using System.Collections;
using UnityEngine;

public class AwardPanel : MonoBehaviour {

    /// <summary>
    /// Group id shared by the load in SetInfo and the unload in OnDestroy.
    /// </summary>
    private const int groupId = 2430;
    public UITexture tex_Item;
    public UITexture tex_huizhang;
    public UITexture icon;
    public UILabel lab_name;
    public UILabel lab_des;
    public UILabel lab_tips;
    public GameObject btn;
    public GameObject root;

    void Start ()
    {
        root.SetActive(false);
	}

    void OnDestroy()
    {
        icon.mainTexture = null;
        // Skips the unload if the texture manager instance no longer exists.
        if(ResourceMgr<Texture, TextureMgr>.Instance != null)
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(groupId);  
        GC.Collect();
    }

    public void SetInfo(Item item,Action BtnCallBack)
    {
        tex_huizhang.gameObject.SetActive(item as Emblem != null);
        tex_Item.gameObject.SetActive(item as Emblem == null);
#pragma warning disable 618
        lab_tips.gameObject.SetActive(item as Emblem != null);

        ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(item.database.icon, groupId,
            tex =>
            {
                if (tex != null)
                {
                    icon.mainTexture = tex;
                    // The reveal starts only on a successful load; a null texture leaves the panel
                    // hidden.
                    StartCoroutine(ShowThis());
                }
            });
        lab_name.text = item.GetName();
        lab_des.text = item.GetDesc();
        UIEventListener.Get(btn).onClick = go =>
        {
            ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
            if (BtnCallBack != null)
            {
                BtnCallBack();
            }
        };
    }

    IEnumerator ShowThis()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            // Polls every half second until at most one active AwardsItem remains under the awards
            // panel root, then plays the reward sound and shows the panel.
            if (Panel_GetAwards.Instance.root.GetComponentsInChildren(typeof(AwardsItem)).Length <= 1)
            {
                ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.GameRewarded);
                root.SetActive(true);
                break;
            }
        }
    }
}
