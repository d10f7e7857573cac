/*
 * Fills one badge with a name and an icon loaded into the caller's texture group, and whitens the
 * icon and frame sprites when the badge is lit.
 */
using UnityEngine;

public class UIBadgeItem : MonoBehaviour
{
    [SerializeField]
    private UITexture icon;
    [SerializeField]
    private UILabel badgename;
    [SerializeField]
    private UISprite[] spriteGroup;
    private int loggroupid;

    public void SetBadge(string texname,string labname,bool islight,int groupid)
    {
        ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(texname, groupid, (tex) =>
            {
                icon.mainTexture = tex;
            });
        badgename.text = labname;
        loggroupid = groupid;
        // An unlit badge keeps whatever colors it already has, since nothing here resets them.
        if (islight)
        {
            icon.color = Color.white;
            for(int i= 0; i < spriteGroup.Length; i++)
            {
                spriteGroup[i].color = Color.white;
            }

        }
    }

    void OnDestory()
    {
        ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(loggroupid);
    }

}
