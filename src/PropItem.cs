/*
 * List row for one prop: image, title, description and one of two button sets chosen by how many
 * the player owns. With none owned (status 0) it shows the price and a buy-and-use button. With
 * some owned (status 1) it shows the count with use and buy buttons. All three buttons share
 * buttonHandler and are told apart by the action string set as their clickParam.
 */
using UnityEngine;

[System.Serializable]
public class PropItem : ListItem {
	public Label l_img ;
	public Label l_title ;
	public Label l_description ;

	public Button st1_btn_buyuse ;
	public Label st1_l_price ;
	
	public Button st2_btn_use ;
	public Label st2_l_num ;
	public Button st2_btn_buy ;
	
	/// <summary>
	/// Set by SetRowData; Draw draws buttons only for 0 and 1.
	/// </summary>
	protected int status = 0 ;	// 0 未购买 1 已购买

	public override void Awake () {
		base.Awake();
		st1_btn_buyuse.OnClick = new System.Action<string>(this.buttonHandler) ;
		st2_btn_buy.OnClick = new System.Action<string>(this.buttonHandler) ;
		st2_btn_use.OnClick = new System.Action<string>(this.buttonHandler) ;
		// These strings are what buttonHandler receives to tell the buttons apart.
		st1_btn_buyuse.clickParam = ACTION_BUY_USE ;
		st2_btn_use.clickParam = ACTION_USE ;
		st2_btn_buy.clickParam = ACTION_BUY ;
	}
	
	public static string ACTION_USE = "use" ;
	public static string ACTION_BUY_USE = "buyuse" ;
	public static string ACTION_BUY = "buy" ;
	public override int Draw() {
		GUI.BeginGroup(rect) ;
		l_img.Draw() ;
		l_title.Draw() ;
		l_description.Draw() ;
		switch (status) {
		case 0 : {
			st1_l_price.Draw() ;
			st1_btn_buyuse.Draw() ;
			break ;
		}
		case 1 : {
			st2_l_num.Draw() ;
			st2_btn_use.Draw() ;
			st2_btn_buy.Draw() ;
			break ;
		}
		}
		GUI.EndGroup() ;
		return 0 ;
	}

	public virtual void buttonHandler (string param) {
		if (param == ACTION_BUY) {
		} else if (param == ACTION_USE) {
		} else if (param == ACTION_BUY_USE) {
		}
	}
	
	// 提升弹对话框的item
	public override void SetRowData(object data) {
		// data must be a PropVO.
		PropVO prop = data as PropVO ;
		l_title.SetFont(FontSize.LARGE, FontType.KOCKY) ;
		l_title.txt = prop.name ;
		l_description.txt = prop.description ;
		// A propNum of zero or below counts as not owned and shows the price.
		if (prop.propNum > 0) {
			status = 1 ;
			st2_l_num.txt = "" + prop.propNum ;
		} else {
			status = 0 ;
			st1_l_price.txt = "" + prop.price ;
		}
	}
}
