/*
 * One bag slot: it forwards its NGUI click and drag events to the UIDaldedorMenu singleton.
 * UpdatePanel fills the labels and sprites from a creature's data, or blanks them when given null.
 */
using UnityEngine;

public class UIDaldedorSlot : MonoBehaviour
{
	public UISprite spIcon;

	[SerializeField] private UISprite spAttribute;

	[SerializeField] private UISprite spHealth;

	[SerializeField] private UISprite spAbnormal;

	[SerializeField] private UILabel labName;

	[SerializeField] private UILabel labHealth;
	
	[SerializeField] private UILabel labLv;

	[SerializeField] private UISprite trianIcon;

	[SerializeField] private UISprite spRareRank;
	
	private void OnClick()
	{
		UISingleton<UIDaldedorMenu>.Instance.OnClick(this);
	}
	
	private void OnDragStart()
	{
		UISingleton<UIDaldedorMenu>.Instance.OnDragStart(this);
	}
	
	private void OnDragOut()
	{
		UISingleton<UIDaldedorMenu>.Instance.OnDragOut(this);
	}
	
	private void OnDragOver()
	{
		UISingleton<UIDaldedorMenu>.Instance.OnDragOver(this);
	}
	
	private void OnDragEnd()
	{
		UISingleton<UIDaldedorMenu>.Instance.OnDragEnd();
	}

	public void UpdatePanel(DaldedorData pd)
	{
		if (pd == null)
		{
			ResetPanel();
			return;
		}

		DaldedorDataInDB daldedorDB = pd.GetDatabase();
		labName.text = daldedorDB.GetName();
		labLv.text = pd.level.ToString();
		labHealth.text = pd.GetHealthBarString();
		//属性
		spAttribute.alpha = 1f;
		SetHealth(pd);

		spAttribute.spriteName = BattleAttributeUtil.GetIconName(daldedorDB.battleAttribute);

		SetAbnormal(pd);
		spIcon.spriteName = daldedorDB.icon;
		// Only these four rarities set a frame name; any other value keeps the previous name but
		// still makes the frame visible.
		switch (daldedorDB.rare)
		{
			case PkmRare.Rare:
				spRareRank.spriteName = "Ordinary";
				break;
			case PkmRare.HighRare:
				spRareRank.spriteName = "Elite";
				break;
			case PkmRare.SuperRare:
				spRareRank.spriteName = "Rare";
				break;
			case PkmRare.UltraRare:
				spRareRank.spriteName = "Celestial";
				break;
		}
		spRareRank.alpha = 1f;
		trianIcon.alpha = 1f;

	}
	
	private void SetAbnormal(DaldedorData pd)
	{
		string[] abnormals = new string[]
		{ string.Empty, "1 zhongdu", "1 shaoshang", "1 mabi", "1 shuimian", "1 bingdong", "1 huanlun", "1 haipa", "1 binsi"};
		// The abnormal state's enum value indexes the table directly, and index 0 gives no icon.
		string abnormaliconname = abnormals[(int)pd.abnormal];
		if (pd.health<=0)
		{
			// Health at or below zero overrides any state with the table's last entry.
			abnormaliconname=abnormals[8];
		}
		spAbnormal.spriteName = abnormaliconname;
	}
	
	private void SetHealth(DaldedorData pd)
	{
		float hr = pd.GetHealthRate();
		spHealth.fillAmount = hr;
		Color c;
		// Up to 0.33 the bar is red, up to 0.66 orange, and above that green; e.g. a rate of 0.5
		// takes the orange branch.
		if (hr <= 0.33)
		{
			c = new Color(255f / 255f, 37f / 255f, 20f / 255f);
		}
		else if (hr <= 0.66)
		{
			c = new Color(255f / 255f, 137f / 255f, 20f / 255f);
		}
		else
		{
			c = new Color(133f / 255f, 1, 21f / 255f);
		}
		spHealth.color = c;
	}

	private void ResetPanel()
	{
		labName.text = "-";
		labLv.text = "-";
		labHealth.text = "-/-";
		spAttribute.alpha = 0f;
		spHealth.fillAmount = 0f;
		spIcon.spriteName = string.Empty;
		// An empty slot keeps this icon faint at 0.3 and hides the attribute and rarity sprites.
		trianIcon.alpha = 0.3f;
		spAbnormal.spriteName = string.Empty;
		spRareRank.alpha = 0f;
	}
}
