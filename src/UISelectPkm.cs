/*
 * Shows one party slot's icon, name, level, health, status and attribute, with an HP bar that
 * turns red below 40 percent, and forwards its click to UISelectMenu. A null daldedor shows dashes
 * and hides every sprite.
 */
using UnityEngine;

public class UISelectPkm : MonoBehaviour
{
    [SerializeField] private UISprite spIcon;
    [SerializeField] private UILabel labName;
    [SerializeField] private UILabel labLv;
    [SerializeField] private UILabel labHp;
    [SerializeField] private UISprite spAbnormal;
    [SerializeField] private UISprite spAttribute;
    [SerializeField] private UISprite spHpBar;
    [SerializeField] private UISprite spSelected;
    /// <summary>
    /// Bar color used at 40 percent or more. Awake replaces the red default with the bar's authored
    /// color.
    /// </summary>
    private Color old = Color.red;

    public void UpdatePanel(DaldedorData data)
    {
        if(data == null)
        {
            spIcon.spriteName = string.Empty;
            labName.text = "-";
            labLv.text = "-";
            labHp.text = "-/-";
            spAbnormal.alpha = 0.0f;
            spAttribute.alpha = 0.0f;
            spHpBar.fillAmount = 0.0f;
            spSelected.alpha = 0.0f;
        }
        else
        {
            DaldedorDataInDB db = data.GetDatabase();
            spIcon.spriteName = db.icon;
            labName.text = db.GetName();
            labLv.text = data.level.ToString();
            int maxHp = data.GetMaxHealth();
            int health = data.health;
            labHp.text = string.Format("{0}/{1}", health, maxHp);
            spAbnormal.alpha = 1.0f;
            // Each listed status picks its sprite. Any other status shows a separate sprite when
            // health is 0 and hides the icon otherwise.
            switch(data.abnormal)
            {
                case AbnormalState.Burn:
                    spAbnormal.spriteName = "1 shaoshang";
                    break;
                case AbnormalState.Frozen:
                    spAbnormal.spriteName = "1 bingdong";
                    break;
                case AbnormalState.Palsy:
                    spAbnormal.spriteName = "1 mabi";
                    break;
                case AbnormalState.Poisoning:
                    spAbnormal.spriteName = "1 zhongdu";
                    break;
                case AbnormalState.Sleep:
                    spAbnormal.spriteName = "1 shuimian";
                    break;
                default:
                    if(health == 0)
                    {
                        spAbnormal.spriteName = "1 binsi";
                    }
                    else
                    {
                        spAbnormal.alpha = 0.0f;
                    }
                    break;
            }
            spAttribute.spriteName = BattleAttributeUtil.GetIconName(db.battleAttribute);
            spAttribute.alpha = 1.0f;
            // Example: 30 of 100 gives 0.3 and a red bar, while 50 of 100 gives 0.5 and the stored
            // color.
            spHpBar.fillAmount = 1.0f * health / maxHp;
            spHpBar.color = spHpBar.fillAmount < 0.4f ? Color.red : old;
            // Every update clears the highlight; UISelectMenu also resets its selection when it
            // opens.
            spSelected.alpha = 0.0f;
        }
    }

    public void SetSelectState(bool selected)
    {
        spSelected.alpha = selected ? 1.0f : 0.0f;
    }

    public void Release()
    {
        spIcon.spriteName = string.Empty;
    }

    private void Awake()
    {
        old = spHpBar.color;
    }

    /// <summary>
    /// Forwards the click so the menu can move its highlight to this slot.
    /// </summary>
    private void OnClick()
    {
        UISingleton<UISelectMenu>.Instance.ClickPkm(this);
    }

    private void OnDestroy()
    {
        Release();
    }
}
