/*
 * Holds a diamond shop entry's labels and texture. SetPanelCount writes payCountForBuy with a
 * dollar sign, so GetPayCount then returns text such as "$4.99".
 */
using UnityEngine;

public class UIMallDiamondItem : MonoBehaviour {

	public GameObject btn_BuyDiamond;
	public UITexture goodsTex;
	public float payCountForBuy;
	public UILabel lab_payCount;
	public UILabel lab_titleName;
	public UILabel lab_Des;

	public void SetPanelCount(){
		lab_payCount.text = "$" + payCountForBuy;
	}

	public string GetPayCount(){
		return lab_payCount.text;
	}

	public string GetTitleName(){
		return lab_titleName.text;
	}

	public string GetDes(){
		return lab_Des.text;
	}

	public Texture GetTex(){
		return goodsTex.mainTexture;
	}



}
