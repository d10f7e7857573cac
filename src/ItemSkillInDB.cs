/*
 * Shows one skill as a UI row. SetSkill reads the SkillData assigned to GetSkill and looks up its
 * catalogue entry. It then fills the name label with a colored damage-type suffix, the power,
 * current over maximum times, and the attribute icon. GetSkill must be set first; a missing skill
 * or catalogue entry leaves the labels unchanged.
 */
using UnityEngine;

public class ItemSkillInDB : MonoBehaviour
{
    public GameObject item_Panel;
    public UILabel lab_SkillName;
    public UILabel lab_SkillPower;
    public UILabel lab_SkillPP;
    public UISprite sp_Attribute;
    public SkillData GetSkill
    {
        get;
        set;
    }
    public void SetSkill()
    {
        if(GetSkill == null){
            return;
        }
        SkillDataInDB skill = GetSkill.GetDatabase();
        if(skill == null){
            return;
        }
        switch (skill.damageType)
        {
            case DamageType.Buff:
                // [a7e5fa]…[-] is NGUI color markup around the localized damage-type text.
                lab_SkillName.text = skill.GetName() + "[a7e5fa]" + Localization.Get("k4048") + "[-]";
                break;
            case DamageType.Physical:
                lab_SkillName.text = skill.GetName() + "[a7e5fa]" + Localization.Get("k4046") + "[-]";
                break;
            case DamageType.Specific:
                lab_SkillName.text = skill.GetName() + "[a7e5fa]" + Localization.Get("k4047") + "[-]";
                break;
            default:
                lab_SkillName.text = skill.GetName();
                break;
        }
        lab_SkillPower.text = skill.power.ToString();
        // The skill's own times over the catalogue's times, e.g. 3/10.
        lab_SkillPP.text = GetSkill.times + "/" + skill.times;
        sp_Attribute.spriteName = skill.GetIconName();
    }
}
