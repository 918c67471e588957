/*
 * A list row for one boost item showing its icon, name, description, owned count and sale state.
 * SetRowData unpacks a Hashtable row, hands the price and sale window to saleComponent and picks
 * the button mode from the owned count. A click uses the item when at least one is owned;
 * otherwise it starts a quick purchase whose callback raises the local count and then uses the
 * item. Init must run before any click, because it wires the button to handleClick.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class BoostItem : ListItem {

	private int					itemId;
	private int 				recType;
	private Hashtable 			item;
	
	public SimpleLabel			line;
	public Label				sale;
	public Label				owned;
	public SaleComponent		saleComponent;
	private int					ownedNum;
	
	/// <summary>
	/// Wraps a plain Action in the Boo ICallable interface that Shop.swiftBuy takes as its
	/// callback; Call ignores its arguments and returns null.
	/// </summary>
	private class CallableAction : ICallable
	{
		private Action action;
		
		public CallableAction(Action action)
		{
			this.action = action;
		}
		
		public object Call(object[] args)
		{
			action();
			return null;
		}
	}
	
	public override void Init ()
	{
		btnSelect.OnClick = new Action(handleClick);
		line.setBackground("between line_list_small", TextureType.DECORATION);
		saleComponent.Init();
	}
	
	public override int Draw ()
	{
		// Children are drawn inside the row's rect group, so their rects are relative to the row;
		// the sale label is drawn last and paints over the button.
		GUI.BeginGroup(rect);
		line.Draw();
		icon.Draw();
		title.Draw();
		description.Draw();
		owned.Draw();
		saleComponent.Draw();
		btnSelect.Draw();
		sale.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void Update() {
		saleComponent.Update();
	}
	
	/// <summary>
	/// A positive count hides the sale widgets and gives a blue "use" button; zero gives a green
	/// "buy and use" button and leaves sale visibility as SetRowData set it.
	/// </summary>
	private void setButtonState(int ownedNum){
		if (ownedNum > 0) {
			saleComponent.SetVisible(false);
			
			sale.SetVisible(false);
			btnSelect.txt = Datas.getArString("Common.Use_button");
			btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal", TextureType.BUTTON);
			btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down", TextureType.BUTTON);
			owned.txt = Datas.getArString("Common.Owned") + ": " + ownedNum;
		} else {
			btnSelect.txt = Datas.getArString("Common.BuyAndUse_button");
			btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normal", TextureType.BUTTON);
			btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_green_down", TextureType.BUTTON);
			owned.txt = Datas.getArString("Common.Owned") + ": 0";
		}
	}
	
	public override void SetRowData(object data){
		// The row must hold boxed ints under "ID", "recType" and "count", plus an "item" Hashtable
		// with "price", "salePrice", "startTime", "endTime" and "isShow"; a missing key or a
		// different boxed type makes these casts throw.
		itemId = (int)(data as Hashtable)["ID"];
		recType = (int)(data as Hashtable)["recType"];
		item = (data as Hashtable)["item"] as Hashtable;
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ElseIconSpt().GetTile("i" + itemId);
		ownedNum = (int)(data as Hashtable)["count"];
		
		saleComponent.setData((int)item["price"], (int)item["salePrice"], _Global.INT64(item["startTime"]), _Global.INT64(item["endTime"]), (int)item["isShow"]);
		// Sale visibility is set before setButtonState, so an owned item ends with the sale label
		// hidden.
		sale.SetVisible(saleComponent.isShowSale);
		
		setButtonState(ownedNum);
		title.SetFont(FontSize.FONT_32, FontType.ART_TEXT);
		title.txt = Datas.getArString("itemName.i" + itemId);
		description.txt = Datas.getArString("itemDesc.i" + itemId);
	}
	
	private void handleClick()
	{
		if (ownedNum > 0) MyItems.instance().Use(itemId);
		else{
			// When swiftBuy calls this, the count goes up by one and the row switches to use mode
			// before the item is used; for example, a count of 0 becomes 1 and the button turns
			// blue.
			ICallable onBought = new CallableAction(delegate(){
				ownedNum ++;
				setButtonState (ownedNum);
				owned.txt = Datas.getArString("Common.Owned") + ": " + ownedNum;
				MyItems.instance().Use(itemId);
			});
			
			Shop.instance().swiftBuy(itemId, onBought);
		}
	}
}
