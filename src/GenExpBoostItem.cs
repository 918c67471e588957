/*
 * One row of the experience-item list for a single knight. SetRowData stores the row Hashtable,
 * chooses the icon, fills the texts and owned count, and passes the shop price and sale fields to
 * saleComponent. The button uses the item when one is owned; otherwise it buys one first and then
 * uses it. After use, the callback closes the menu and shows a toast. It then reparses the
 * knight's gear data and refreshes GeneralMenu and MarchMenu when they are open.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GenExpBoostItem : ListItem {
	
	public Label l_Line;
	public Label cntLabel;
	public Label sale;
	public SaleComponent saleComponent;
	
	private bool bSale = false;
	private Hashtable m_data;
	private int itemCount;
	private Hashtable item;
 
	public override void Init() {
		saleComponent.Init();
		btnSelect.OnClick = new System.Action(handleClick);
		l_Line.setBackground("between line_list_small", TextureType.DECORATION);
	}
	
	/// <summary>
	/// The choice rests on the count stored by the last SetRowData.
	/// </summary>
	private void handleClick() {
		if (itemCount > 0)
			useItem(_Global.INT32(m_data["itemId"]), _Global.INT32(m_data["kid"]));
		else {
			// After the purchase succeeds, the row is redrawn as owning one item before the use
			// request is sent.
			Shop.instance().swiftBuy(_Global.INT32(m_data["itemId"]), new CompilerGenerated.NoArgHandler(() => {
				SetOwnItemData(1);
				useItem(_Global.INT32(m_data["itemId"]), _Global.INT32(m_data["kid"]));
			}));
		}
	}
	
	public override int Draw() {
		
		GUI.BeginGroup(rect);
			l_Line.Draw();
			icon.Draw();
			title.Draw();
			description.Draw();
			btnSelect.Draw();
			cntLabel.Draw();
			saleComponent.Draw();
			sale.Draw();
		GUI.EndGroup();
		
		return 0;
		
		
	}
	
	public override void Update() {
		saleComponent.Update();
	}
	
	public override void SetRowData(object data) {
	
		m_data = data as Hashtable;
		icon.useTile = true;
		
		string g = null;
		// Ids 2201 and above share the i363 icon, so 362 gives "i362" and 2305 gives "i363".
		if (_Global.INT32(m_data["itemId"]) >= 2201) g = "i363";
		else g = "i" + m_data["itemId"];
		icon.tile = TextureMgr.instance().GeneralSpt().GetTile(g);
		title.txt = m_data["itemName"] as string;
		description.txt = m_data["desc"] as string;
		
		itemCount = _Global.INT32(m_data["count"]);
		
		item = m_data["item"] as Hashtable;
		
		// Price, sale price, start and end times and the isShow flag go to saleComponent; the sale
		// label shows only when it reports a sale.
		saleComponent.setData(_Global.INT32(item["price"]), _Global.INT32(item["salePrice"]), _Global.INT64(item["startTime"]), _Global.INT64(item["endTime"]), _Global.INT32(item["isShow"]));
		sale.SetVisible(saleComponent.isShowSale);
		
		SetOwnItemData(itemCount);
	}
	
	private void SetOwnItemData(int _itemCount){
		// An owned item gets a blue Use button and hides the sale display; otherwise the button is
		// a green Buy and Use, and the sale display stays as setData left it.
		if (_itemCount > 0){
			cntLabel.txt = Datas.getArString("Common.Own") + ": " + _itemCount;
			btnSelect.txt = Datas.getArString("Common.Use_button");
			btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal", TextureType.BUTTON);
			btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down", TextureType.BUTTON);
			
			saleComponent.SetVisible(false);
			sale.SetVisible(false);
		}else{
			cntLabel.txt = Datas.getArString("Common.Own") + ": " + 0;
			btnSelect.txt = Datas.getArString("Common.BuyAndUse_button");
			btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normal", TextureType.BUTTON);
			btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_green_down", TextureType.BUTTON);
		}
	}
	
	private void useItem(int itemId, int knightId) {
		General.instance().useExpBoost(itemId, knightId, new CompilerGenerated.NoArgHandler(() => {
			MenuMgr menuMgr = MenuMgr.getInstance();
			menuMgr.PopMenu("");
			// The %1$s placeholder is replaced with the row title, which is the item name.
			string msg = Datas.getArString("ToastMsg.General_AddExpOk").Replace("%1$s", title.txt);
			menuMgr.PushMessage(msg);
			//更新将领部队数据
			GearManager.Instance().GearKnights.GetKnight(knightId).Parse();
			
			GeneralMenu generalMenu = menuMgr.getMenu("GeneralMenu") as GeneralMenu;
			// Either menu may be closed, so each is checked before it is refreshed.
			if (generalMenu) {					
				generalMenu.generalTab.setListData(General.instance().getGenerals());
				generalMenu.generalTab.generalList.Update();
			}
			MarchMenu marchMenu = menuMgr.getMenu("MarchMenu") as MarchMenu;
			if(marchMenu)
				marchMenu.updateGeneralExp();
		}));
	}
}
