/*
 * Fills one shop row with name, description, amount, pay-type icon and icon texture, plus getters
 * that read them back. Icons load into one fixed TextureMgr group shared by every row, so
 * DisposeTexture drops all rows' textures. Setting HashId shows HotBuy for three listed IDs.
 */
using UnityEngine;
using System.Text;

public class UIMallItem : MonoBehaviour
{
	private const int groupId = 4353;
	public UITexture texIcon;
	public UISprite sp_PayType;
	public UILabel labAmount;
	public UILabel labItemName;
	public UILabel labDes;
	public UILabel lab_tips;
	public UILabel labBuy;
	public GameObject btn_buy;
	public UILabel lab_x;
	public UISprite icon_sp;
	public UILabel lab_forDiamond;
	public UILabel lab_down;

	public GameObject HotBuy;
	
	int _hashId;
	public int HashId
	{
		get { return _hashId; }
		set 
		{
			if((value == 3074)||(value == 3076)||(value == 3080))
			{
				HotBuy.SetActive(true);
			}
			else
			{
				HotBuy.SetActive(false);
			}
			_hashId = value;
		}
	}
	
	void Awake()
	{
		texIcon.mainTexture = null;
	}
	
	public void SetLabBuy(string text)
	{
		labBuy.text = text;
	}
	
	public Item GetItem()
	{
		return ItemMgr.Instance.GetItem(HashId);
	}

	/// <summary>
	/// Resets to the currency layout first; any other type, such as RMB or None, switches to the
	/// text layout.
	/// </summary>
	public void SetPayTypeIcon(Mall.TypeForBuy type){
		SetForRMBBuy(false);
		switch(type){
			case Mall.TypeForBuy.Gold:{
				sp_PayType.spriteName = "money- (3)";
				break;
			}case Mall.TypeForBuy.Diamond:{
				sp_PayType.spriteName = "g_5";
				break;
			}
			default:{
				SetForRMBBuy(true);
				break;
			}
		}
	}

	/// <summary>
	/// true hides the pay icon, x, amount and tips labels and shows lab_forDiamond; false does the
	/// reverse.
	/// </summary>
	private void SetForRMBBuy(bool isShow){
		sp_PayType.gameObject.SetActive(isShow?false:true);
		lab_x.gameObject.SetActive(isShow?false:true);
		labAmount.gameObject.SetActive(isShow?false:true);
		lab_tips.gameObject.SetActive(isShow?false:true);
		lab_forDiamond.gameObject.SetActive(isShow?true:false);
	}

	public string GetPayTypeIcon(){
		return sp_PayType.spriteName;
	}

	public void SetIcon(Texture tex)
	{
		texIcon.mainTexture = tex;
	}
	
	/// <summary>
	/// Loads only while no texture is set, which Awake ensures at first. The texture arrives later,
	/// and an already cached one is passed back without reloading.
	/// </summary>
	public void SetIcon(string icon)
	{
		//处理图片重新加载
		if(texIcon.mainTexture == null)
		{
			TextureMgr.Instance.LoadUncompressed(icon, groupId, delegate(Texture tex) {
				texIcon.mainTexture = tex;
			});
		}
	}

	public void SetDownLab(bool isShow, int count){
		lab_down.gameObject.SetActive(isShow);
		lab_down.text = count.ToString();
	}

	public void SetIconToSp(string iconName){
		icon_sp.spriteName = iconName;
	}

	public string GetIconName(){
		return icon_sp.spriteName;
	}

	public Texture GetGoodsIcon(){
		return texIcon.mainTexture;
	}
	
	public void SetPayAmount(int amount)
	{
		labAmount.text = amount.ToString();
	}

	//仅在钻石充值界面使用
	public void SetPayAmount(string amount)
	{
		Debug.Log("Pay info: "+amount);
		// Converts the UTF-16 bytes to UTF-8, then decodes those bytes as UTF-8 for display.
		byte[] data = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, Encoding.Unicode.GetBytes(amount.ToCharArray()));
		char[]cdata = Encoding.UTF8.GetChars(data);
		lab_forDiamond.text = new string(cdata);
	}
	
	public void SetItemName(string name)
	{
		labItemName.text = name;
	}
	
	public void SetItemDes(string des)
	{
		labDes.text = des;
	}

	/// <summary>
	/// 卸载当前的贴图
	/// </summary>
	public void DisposeTexture()
	{
		// Clears the shared group for every row, then drops this row's reference before a forced
		// GC.
		TextureMgr.Instance.UnLoad(groupId);
		texIcon.mainTexture = null;
		System.GC.Collect();
	}
}
