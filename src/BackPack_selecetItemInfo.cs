/*
 * Fills one backpack slot from a DaldedorData: name, level, attribute icon, portrait, HP text and
 * bar, and a status icon. Reset blanks the slot when its position is empty.
 */
using UnityEngine;

public class BackPack_selecetItemInfo : MonoBehaviour {



    [SerializeField]
    UILabel lab_Name;
    [SerializeField]
    UILabel lab_LvNum;

    [SerializeField]
    UISprite sp_hp;
    [SerializeField]
    UILabel lab_hp;
    [SerializeField]
    UISprite sp_Pop;
    [SerializeField]
    UISprite sp_icon;
    [SerializeField]
    UISprite sp_Abnormal;

    public void SetInfo(DaldedorData pd)
    {
        DaldedorDataInDB Database = pd.GetDatabase();

        lab_Name.text = Database.GetName();
        lab_LvNum.text = pd.level.ToString();
        // Reset sets this alpha to 0, so it must be restored here.
        sp_Pop.alpha = 1;

        sp_Pop.spriteName = Database.GetBattleAttributeIconName();
        lab_hp.text = pd.GetHealthBarString();
        sp_icon.spriteName = Database.icon;

        // The icon is shown by default, and the states that have no icon hide it again in the
        // switch below.
        sp_Abnormal.gameObject.SetActive(true);

        switch (pd.abnormal)
        {
            case AbnormalState.None:
                sp_Abnormal.gameObject.SetActive(false);
                break;
            case AbnormalState.Afraid:
                sp_Abnormal.gameObject.SetActive(false);
                break;
            case AbnormalState.Burn:
                sp_Abnormal.spriteName = "1 shaoshang";
                break;
            case AbnormalState.Chaos:
                sp_Abnormal.gameObject.SetActive(false);
                break;
            case AbnormalState.Frozen:
                sp_Abnormal.spriteName = "1 bingdong";
                break;
            case AbnormalState.Palsy:
                sp_Abnormal.spriteName = "1 mabi";
                break;
            case AbnormalState.Poisoning:
                sp_Abnormal.spriteName = "1 zhongdu";
                break;
            case AbnormalState.Sleep:
                sp_Abnormal.spriteName = "1 shuimian";
                break;
            default:
                sp_Abnormal.gameObject.SetActive(false);
                break;
        }

        // The bar colour follows the health rate: up to 0.33 red, up to 0.66 orange, otherwise
        // green. For example, a rate of 0.5 falls in the second band and gives orange.
        float rate = pd.GetHealthRate();
        Color color;
        sp_hp.fillAmount = rate;
        if (rate <= 0.33)
            color = new Color(1f, 37f / 255f, 20f / 255f);
        else if (rate <= 0.66)
            color = new Color(1f, 137f / 255f, 20f / 255f);
        else
            color = new Color(133f / 255f, 1f, 21f / 255f); ;

        // At zero health this icon replaces any status icon, even one the switch hid, because it
        // runs after the switch.
        if (rate <= 0)
        {
                sp_Abnormal.gameObject.SetActive(true);
                sp_Abnormal.spriteName = "1 binsi";
        }

        sp_hp.color = color;
    }

    public void Reset()
    {
        lab_Name.text = "-";
        lab_hp.text = "-/-";
        lab_LvNum.text = "-";
        // Hides the attribute icon without deactivating its object.
        sp_Pop.alpha = 0;

        sp_hp.fillAmount = 0;
        sp_Abnormal.gameObject.SetActive(false);
        // An empty sprite name leaves the portrait blank.
        sp_icon.spriteName = string.Empty;
    }

}
