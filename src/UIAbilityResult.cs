/*
 * Shows the outcome of raising one stat with fruit: the stat's titles, its old, new and gained
 * values, and the daldedor's image and name. It reads the static selected index and current
 * daldedor from UIAbilityMenu, so both must be set before Open. It loads the image into the menu's
 * texture group 201. Accepting hides the popup and refreshes the menu.
 */
using UnityEngine;

public class UIAbilityResult : MonoSingleton<UIAbilityResult>
{
    [SerializeField] private GameObject root;
    [SerializeField] private UITexture texImage;
    [SerializeField] private UILabel labName;
    [SerializeField] private UILabel labTitle0;
    [SerializeField] private UILabel labTitle1;
    [SerializeField] private UILabel labOld;
    [SerializeField] private UILabel labNew;
    [SerializeField] private UILabel labUp;
    [SerializeField] private GameObject btnAccept;

    /// <summary>
    /// Localization keys for the two titles, indexed by UIAbilityMenu.selected, so each array needs
    /// six entries in the menu's stat order.
    /// </summary>
    private string[] keys0;
    private string[] keys1;

    public void Open(int oldVal, int newVal)
    {
        UpdatePanel(oldVal, newVal);
        root.SetActive(true);
    }

    private void Release()
    {
        texImage.mainTexture = null;
    }

    /// <summary>
    /// Unloads the whole shared group 201, which also drops the menu's icon texture.
    /// </summary>
    private void OnDestory()
    {
        _instance = null;
        texImage.mainTexture = null;
        if(ResourceMgr<Texture, TextureMgr>.Instance != null)
        {
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(UIAbilityMenu.TextureGroupId);
        }
    }

    private void UpdatePanel(int oldVal, int newVal)
    {
        labTitle0.text = Localization.Get(keys0[UIAbilityMenu.selected]);
        labTitle1.text = Localization.Get(keys1[UIAbilityMenu.selected]);
        labOld.text = oldVal.ToString();
        labNew.text = newVal.ToString();
        // The gain is the difference; for example, old 20 and new 25 show 5.
        labUp.text = (newVal - oldVal).ToString();

        string texname = UIAbilityMenu.current.GetDatabase().image;

        TextureMgr tm = ResourceMgr<Texture, TextureMgr>.Instance;
        if(tm != null)
        {
            if(tm.Has(texname, UIAbilityMenu.TextureGroupId))
            {
                texImage.mainTexture = tm.Get(texname, UIAbilityMenu.TextureGroupId);
                // MakePixelPerfect resizes the widget to the texture, so it follows each
                // assignment, including the one in the load callback.
                texImage.MakePixelPerfect();
            }
            else
            {
                tm.LoadUncompressed(texname, UIAbilityMenu.TextureGroupId, tex =>
                {
                    texImage.mainTexture = tex;
                    texImage.MakePixelPerfect();
                });
            }
        }
        else
        {
            texImage.mainTexture = null;
        }

        labName.text = Localization.Get(UIAbilityMenu.current.GetDatabase().nameKey);
    }

    private void Awake()
    {
        if(keys0 == null)
        {
            keys0 = new string[] { "k8048", "k8049", "k8050", "k8051", "k8052", "k8053" };
        }
        if(keys1 == null)
        {
            keys1 = new string[] { "k8054", "k8055", "k8056", "k8057", "k8058", "k8059" };
        }

        // Refreshing the menu after closing makes it show the raised stat.
        UIEventListener.Get(btnAccept).onClick = go =>
        {
            root.SetActive(false);
            Release();
            UISingleton<UIAbilityMenu>.Instance.UpdatePanel();
        };
    }
}
