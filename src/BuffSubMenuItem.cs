/*
 * One row in the buff detail page, showing an item's icon, name, description, owned count, price
 * or sale, and a single button. setData fills the row from a BuffItem. It sets the button to Use
 * when the item is owned and to Buy and Use when it is not, and uses a taller layout for
 * anti-scout and peace types. handleClick uses an owned item, or buys it through Shop.swiftBuy and
 * uses it in the success callback. An unowned anti-scout item instead leaves the sub-page and
 * calls Watchtower.useHide. Peace items close the sub-page after use without rebuilding the list.
 */
using System;
using UnityEngine;

[Serializable]
public class BuffSubMenuItem : ListItem
{
	public Label sub_icon;
	public Label sub_name;
	public Button sub_btn;
	public Label sub_des;
	public Label sub_own;
	
	public Label sub_line;
	
	public Label sub_saleIcon;
	public SaleComponent saleComponent;
	
	BuffItem data;
	
	/// <summary>
	/// Item id kept between the swiftBuy call and its success callback.
	/// </summary>
	int buyItemId;
	
	public override void Init ()
	{
		sub_icon.Init();
		sub_name.Init();
		sub_btn.Init();
		sub_des.Init();
		sub_own.Init();
		sub_line.Init();
		sub_line.setBackground("between line_list_small", TextureType.DECORATION );
		sub_saleIcon.Init();
		saleComponent.Init();
	}
	
	void handleClick(){
		if(data.sub_owned > 0) useItem(data.type, data.id);
		else buyAndUseItem(data.type, data.id);

	}
	
		
	private void buyAndUseItem(int _type, int _itemId)
	{
		// This type skips the shop purchase entirely.
		if(_type == Constant.BuffType.BUFF_TYPE_ANTI_SCOUT){
			BuffMenu _buffMenu = MenuMgr.getInstance().getMenu("BuffMenu") as BuffMenu;
			if(_buffMenu != null) _buffMenu.popSubMenu(false);
			Watchtower.instance().useHide();
		}else{
			buyItemId = _itemId;
			Shop.instance().swiftBuy(_itemId, new CompilerGenerated.NoArgHandler(successBuyAndUseItem));
		}
	}
	
	private void successBuyAndUseItem()
	{
		useItem(data.type, buyItemId);
		if(data.type == Constant.BuffType.BUFF_TYPE_PEASE){
			BuffMenu _buffMenu = MenuMgr.getInstance().getMenu("BuffMenu") as BuffMenu;
			if(_buffMenu != null) _buffMenu.popSubMenu(false);
		}

		// After a purchase the row switches to the owned state locally, matching setData's owned
		// branch, without reloading the item data.
		data.sub_owned ++;
		sub_btn.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal",TextureType.BUTTON);
		sub_btn.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down",TextureType.BUTTON);
		sub_btn.txt = Datas.getArString ("Common.Use_button");
		sub_own.txt = Datas.getArString("Common.Owned") + ": " + data.sub_owned;
		saleComponent.SetVisible(false);
		sub_saleIcon.visible =  false;
	}
	
	private void useItem(int _type, int _itemId){
		MyItems.instance().Use(_itemId);
		if(_type == Constant.BuffType.BUFF_TYPE_PEASE){
			BuffMenu _buffMenu = MenuMgr.getInstance().getMenu("BuffMenu") as BuffMenu;
			if(_buffMenu != null) _buffMenu.popSubMenu(false);
		}
	}
	
	public override int Draw(){
		GUI.BeginGroup(rect);
		sub_line.Draw();
		sub_icon.Draw();
		sub_name.Draw();
		sub_btn.Draw();
		sub_des.Draw();
		sub_own.Draw();
		saleComponent.Draw();
		sub_saleIcon.Draw();
		
		GUI.EndGroup();
		return 0;
	}
	

	public override void Update ()
	{
		saleComponent.Update();
	}
	
	public virtual void setData(BuffItem _data){
		data = _data;
		sub_icon.useTile = true;
		sub_icon.tile = TextureMgr.instance().ElseIconSpt().GetTile(data.sub_icon);
		
		sub_name.txt = data.sub_name;
		
		sub_des.txt = data.sub_des;
		
		sub_saleIcon.SetVisible(false);
		
		sub_btn.OnClick = handleClick;
		
		saleComponent.setData( data.sub_price, data.sub_salePrice, data.startTime, data.endTime, data.isShow);
		
		// Anti-scout and peace rows get a taller description, 195 high instead of 170.
		if(data.type == Constant.BuffType.BUFF_TYPE_ANTI_SCOUT || data.type == Constant.BuffType.BUFF_TYPE_PEASE){
			rect.height = 195;
			sub_des.rect.height = 132;
			sub_btn.rect.y = 100;
		}else{
			rect.height = 170;
			sub_des.rect.height = 80;
			sub_btn.rect.y = 75;
		}
		
		// Owned items show a blue Use button, and their sale display is hidden.
		if(data.sub_owned > 0) { //already have this item
			sub_btn.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal",TextureType.BUTTON);
			sub_btn.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down",TextureType.BUTTON);
			sub_btn.txt = Datas.getArString ("Common.Use_button");
			sub_own.txt = Datas.getArString("Common.Owned") + ": " + data.sub_owned;
			saleComponent.SetVisible(false);
		}else{
			sub_btn.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normal",TextureType.BUTTON);
			sub_btn.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_green_down",TextureType.BUTTON);
			sub_btn.txt = Datas.getArString ("Common.BuyAndUse_button");
			sub_own.txt = Datas.getArString("Common.Owned") + ": " + "0";
			
			long curTime = GameMain.unixtime();
			// The sale icon appears only on unowned items whose sale component reports an active
			// sale.
			if(saleComponent.isShowSale) sub_saleIcon.SetVisible(true);
		}
		
		// The divider follows the chosen height, for example 170 - 4 = 166.
		sub_line.rect.y = rect.height - 4;
	}
}
