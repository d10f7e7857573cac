/*
 * Shows a popup with details of one equipped skill. Start wires each skill button and the accept
 * button. A click takes the creature on the page currently open in Panel_Details and finds its
 * equipped skill by the clicked button's position in skilllist. It fills an ElvesSkillNode from
 * that skill's database entry and then builds four localized labels, two of them from that node's
 * own label text. The accept button hides the popup again.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Menu界面精灵详细信息
/// </summary>
public class Panel_AbilityInfo : MonoBehaviour
{
    private const int groupId = 503;

    [SerializeField]
    private GameObject abilityinfo;

    [SerializeField]
    private GameObject abinfo_btnaccept;

    [SerializeField]
    private List<GameObject> skilllist;

    [SerializeField]
    private ElvesSkillNode skillinfo;

    [SerializeField]
    private UILabel skill_name;

    [SerializeField]
    private UILabel skill_power;

    [SerializeField]
    private UILabel skill_attribute;

    [SerializeField]
    private UILabel skill_des;

    // Use this for initialization
    void Start()
    {
        // The order of skilllist must match the order of skillEquiped, because ClickSkill uses a
        // button's index in that list as the skill index.
        for (int i = 0, imax = skilllist.Count; i < imax; i++)
            UIEventListener.Get(skilllist[i]).onClick = ClickSkill;

        UIEventListener.Get(abinfo_btnaccept).onClick = ClickAccept;
    }

    void ClickSkill(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        var details = DataManager.I.currData.GetDaldedors();

        int currpage = Panel_Details.Instance.ReturnCurrPage();

        var pk = details[currpage];

        int targetskillindex = skilllist.IndexOf(go);

        var equips = pk.skillEquiped;

		var target = equips[targetskillindex].GetDatabase();

        abilityinfo.SetActive(true);

        // The serialized skillinfo field is replaced here by the node found under the popup, and
        // this only works after the popup has been activated.
        skillinfo = abilityinfo.GetComponentInChildren<ElvesSkillNode>();

		skillinfo.Show(target.attribute, target.nameKey, target.power, equips[targetskillindex].times, target.times, -1, target.damageType);

        // The name and power labels copy text that skillinfo.Show has just written, so Show must
        // run first.
        skill_name.text = string.Format(Localization.Get("k6000"), skillinfo.skillName.text);
		skill_power.text = string.Format(Localization.Get("k6001"), skillinfo.skillPower.text);
		skill_attribute.text = string.Format(Localization.Get("k6002"), GetAttributeName(target.damageType));
        skill_des.text = string.Format(Localization.Get("k6003"), target.GetDesc());
    }

	/// <summary>
	/// Only Buff, Physical and Specific map to localized names, and any other DamageType returns
	/// null.
	/// </summary>
	string GetAttributeName(DamageType type){
		string str = null;
		switch(type){
		case DamageType.Buff:
			str = Localization.Get("k6004");
			break;
		case DamageType.Physical:
			str = Localization.Get("k6005");
			break;
		case DamageType.Specific:
			str = Localization.Get("k6006");
			break;
		}
		return str;
	}

    void ClickAccept(GameObject go)
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay(SoundType.Click);
        abilityinfo.SetActive(false);
    }
}
