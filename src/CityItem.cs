/*
 * Draws one city slot as a list row, and its content depends on cityInfo.state. A living city
 * shows its stats, a rename field and a button that uses or buys item 923. A slot waiting to be
 * built shows three CityRequirement rows and an add-city button, and any other state shows a
 * locked message. SetRowData fills the parts for each state and then calls UpdateItem, which sets
 * the create button's enabled state, the rename button's mode from the owned count of item 923,
 * and the final title. Update keeps the price component's x in step with its sale state. The
 * buttons lead to changeCity, the "CreatNewCity" menu, or setNewCityName.
 */
using UnityEngine;
using Boo.Lang;  

[System.Serializable]
public class CityItem : ListItem 
{
	public Label population;
	public Label food;
	public Label happy;
	
	//btncity default textures
	public Texture2D normalBlueBtn;
	public Texture2D downBlueBtn;
	public Texture2D normalGreenBtn;
	public Texture2D downGreenBtn;
	/// <summary>
	/// True when this row is the city currently selected in GameMain; it hides the View button and
	/// moves the stats up.
	/// </summary>
	private bool bCurCity = false;
	
	public Label iconbg;
	public SimpleLabel commingSoon;
	public SimpleLabel frame;
	public Label populationContent;
	public Label foodContent;
	public Label happyContent;
	public ComposedUIObj componentObj;
	public Label changeName;
	public TextField txtField;
	public Label cLimit;
	public SaleComponent money_priceObj;    
	public Label owned;
	public Button btnBuy;
	
	private int itemNum;
	
	public Label line;
	public Label line2;
	public Label line3;
	public Label line4;
	public Button btnCity;
	
	///////New City
	public City cityInfo;
	public CityRequirement reqItem;
	public CityRequirement reqLevel;
	public CityRequirement reqPlain;
	public Label cityLocked;
	
	private bool isCutSale;
	
	public override void Init() 
	{
		
		population.txt = Datas.getArString("Common.Population");
		food.txt = Datas.getArString("ShowCityToolTip.FoodSupply");
		happy.txt = Datas.getArString("Common.Happiness");
		
		this.money_priceObj.Init();
		
		
		
		// Grouping the six stat labels lets SetRowData move them together through
		// componentObj.rect.y.
		componentObj.component = new Label[]{population,food,happy,populationContent,foodContent,happyContent};
		
		// The 15 shown in the caption matches txtField.maxChar below; change both together.
		cLimit.txt = Datas.getArString("Common.CharacterLimit") + ": " + 15;
		
		changeName.txt = Datas.getArString("RenameCity.EnterNameCaption");
		txtField.maxChar = 15; 
		
		//New City
		cityLocked.Init();
		reqItem.Init();
		reqLevel.Init();
		reqPlain.Init();
		
	}

	
	public override void SetRowData( object data  ) 
	{
		
		cityInfo = data as City;
		
		population.txt = Datas.getArString("Common.Population") + ":";
		food.txt = Datas.getArString("ShowCityToolTip.FoodSupply") + ":";
		happy.txt = Datas.getArString("Common.Happiness") + ":";
		
		var currentCityId = GameMain.instance().getCurCityId();		
		bCurCity = (currentCityId == cityInfo.cityId);
		
		var selectedCity = GameMain.instance().GetCityInfo(currentCityId);
		
		
		title.SetFont(FontSize.FS_16,FontType.TYPE_B);
		title.txt = Datas.getArString("Common.City") + cityInfo.citySequence;
		title.image = null;
		// Title image and position are reset before the state branch, so values from a previous
		// city bound to this row do not carry over.
		title.rect.y = 18;
		
		this.icon.SetVisible(true);
		
		if( cityInfo.state == CityState.ALIVE ){
			
			var cityOrder = GameMain.instance().getCityOrderWithCityId(cityInfo.cityId);
			title.image = TextureMgr.instance().LoadTexture("icon_map_view_flag_yellow_"+cityOrder,TextureType.ICON_ELSE);
			title.rect.y = 7;
			// This text holds only until UpdateItem runs at the end of this method, which replaces
			// it with just the name and coordinates for a living city.
			title.txt = title.txt + "-" + cityInfo.cityName + "(" + cityInfo.x + ", " + cityInfo.y + ")";
			
			populationContent.txt = "" + _Global.NumFormat( Resource.instance().populationCount(cityInfo.cityId));
			foodContent.txt = "" + _Global.NumFormat( Resource.instance().getCountForType(Constant.ResourceType.FOOD, cityInfo.cityId));
			happyContent.txt = "" + Resource.instance().populationHappiness(cityInfo.cityId);
			
			// Current city: no View button, and the stats sit at y 20. Other cities: View button
			// at y 155, and the stats move up to -10 to leave room.
			if (bCurCity) {
				btnCity.SetVisible(false);
				componentObj.rect.y = 20;
			}else{
				btnCity.SetVisible(true);
				btnCity.txt = Datas.getArString("Common.View");
				btnCity.mystyle.normal.background = normalBlueBtn;
				
				btnCity.rect.y = 155;
				
				componentObj.rect.y = -10;
			}
			btnCity.OnClick = new System.Action(this.EnterCity);
			
		} else if( cityInfo.state == CityState.WAITINGBUILD ) {
			
			// Requirement rows are shown only here and hidden in the locked branch; the living
			// branch leaves their visibility unchanged.
			this.reqItem.SetVisible(true);
			this.reqLevel.SetVisible(true);
			this.reqPlain.SetVisible(true);
			
			this.btnCity.SetVisible(true);
			
			populationContent.txt = string.Empty;
			foodContent.txt = string.Empty;
			happyContent.txt = string.Empty;
			
			reqItem.SetRowData(cityInfo.reqItem);
			reqLevel.SetRowData(cityInfo.reqLevel);
			reqPlain.SetRowData(cityInfo.reqPlain);
			
			// UpdateItem, called below, assigns this handler again and also sets the button's
			// text, position and enabled state.
			btnCity.OnClick = new System.Action(this.CreatCity);
			
		} else {
			
			this.reqItem.SetVisible(false);
			this.reqLevel.SetVisible(false);
			this.reqPlain.SetVisible(false);
			this.btnCity.SetVisible(false);
			this.icon.SetVisible(false);
			
			var str = Datas.getArString("PlayerInfo.CityLocked");
			
			cityLocked.txt = str;
			cityLocked.mystyle.normal.textColor = _Global.ARGB("0xFFe6cfaa");
			
		}
		
		// The building texture name comes from the slot sequence, so sequence 2 gives "f2_0_4_1".
		icon.Background = TextureMgr.instance().loadBuildingTextureFromSprite("f" + cityInfo.citySequence + "_0_4_1");
		UpdateItem();
		// Clears any typed name so a rebound row starts with an empty rename field.
		txtField.ClearField();
	}
	
	
	
	public override int Draw() 
	{
		GUI.BeginGroup(rect);

		frame.Draw();
		title.Draw();
		icon.Draw();
		
		// A locked row draws only the lock message after the frame, title and icon; btnCity is
		// drawn for every state but was hidden for locked slots.
		if (cityInfo.state == CityState.ALIVE) {
			
			line.Draw();
			componentObj.Draw();
			changeName.Draw();
			txtField.Draw();
			cLimit.Draw();
			btnBuy.Draw();
			// Shows either the owned count or the price, to match the use or buy mode that
			// UpdateItem chose.
			if( itemNum > 0 )                                              
				owned.Draw();
			else
				money_priceObj.Draw();
			
		} else if( cityInfo.state == CityState.WAITINGBUILD){
			
			line.Draw();
			reqItem.Draw();
			reqLevel.Draw();
			reqPlain.Draw();
			line2.Draw();
			line3.Draw();
			line4.Draw();
			
		} else if( cityInfo.state == CityState.LOCKED ){
			
			cityLocked.Draw();
			
		}
		
		btnCity.Draw();
		
		GUI.EndGroup();
		return -1;
	}
	
	
	public override void Update() 
	{
		if( cityInfo.state == CityState.ALIVE ){
			this.money_priceObj.Update();
			// Repositions only when the sale state changes: x 160 while a sale shows, 280
			// otherwise, matching UpdateItem's initial placement.
			if( isCutSale != money_priceObj.isShowSale ){
				isCutSale = money_priceObj.isShowSale;
				if( isCutSale )
					money_priceObj.rect.x = 160;
				else
					money_priceObj.rect.x = 280;
			}
		}else if( cityInfo.state == CityState.WAITINGBUILD ){
			// Only the item requirement's price is refreshed each frame; the level and plain rows
			// are not updated here.
			reqItem.Update();
		}
	}
	
	
	public override void UpdateData() 
	{
		UpdateItem();
	}
	
	
	private void UpdateItem()
	{
		// Re-enabled first so a rebound row never keeps an old disabled state; only a waiting slot
		// whose bCreat is false gets disabled again below.
		btnCity.disabled=false;
		if( cityInfo.state == CityState.WAITINGBUILD){
			btnCity.SetVisible(true);
			if( cityInfo.bCreat){
				btnCity.disabled = false;
				btnCity.mystyle.normal.background = normalBlueBtn;
			}else{
				btnCity.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normal",TextureType.BUTTON);
				btnCity.disabled = true;
			}
			
			btnCity.OnClick = new System.Action(this.CreatCity);
			btnCity.txt = Datas.getArString("PlayerInfo.AddCityButton");
			btnCity.rect.y = 100;
		}
		
		// The count of item 923 decides the mode: owned means "Use", which renames directly; none
		// means "Buy and Use", which buys through the shop with RenameCity as the completion.
		itemNum = (int)MyItems.instance().countForItem(923);
		if( itemNum > 0 ){
			money_priceObj.SetVisible(false);
			owned.SetVisible(true);
			owned.txt = Datas.getArString("Common.Owned") + ": " + MyItems.instance().countForItem(923);
			btnBuy.txt = Datas.getArString("Common.Use_button");
			btnBuy.mystyle.normal.background = normalBlueBtn;
			btnBuy.mystyle.active.background = downBlueBtn;
			// OnClick takes an Action with an object parameter here, and the lambda ignores that
			// parameter.
			btnBuy.OnClick = new System.Action<object>(param => RenameCity());
		}else{
			money_priceObj.SetVisible(true);
			owned.SetVisible(false);
			var iteminfo = Datas.instance().itemlist()["i" + 923];
			var type = _Global.INT32(iteminfo["category"]);
			var item = Shop.instance().getItem(type,923);
			money_priceObj.setData(System.Convert.ToInt32(item["price"]), System.Convert.ToInt32(item["salePrice"]), _Global.INT64(item["startTime"]), _Global.INT64(item["endTime"]), _Global.INT32(item["isShow"]), false);
			isCutSale = money_priceObj.isShowSale;
			if( isCutSale )
				money_priceObj.rect.x = 160;
			else
				money_priceObj.rect.x = 280;
			btnBuy.txt = Datas.getArString("Common.BuyAndUse_button");
			btnBuy.mystyle.normal.background = normalGreenBtn;
			btnBuy.mystyle.active.background = downGreenBtn;
			btnBuy.OnClick = new System.Action<object>(param => Shop.instance().swiftBuy(923, new CallableAction(RenameCity)));
		}
		
		
		//seed
		var seed = GameMain.instance().getSeed();
		
		// Final title for the row: a living city shows its name and coordinates, any other state
		// shows "City" plus its sequence.
		if( cityInfo.state == CityState.ALIVE )
			title.txt = cityInfo.cityName + " (" + cityInfo.x + ", " + cityInfo.y + ")";
		else
			title.txt =Datas.getArString("Common.City") + cityInfo.citySequence;
			
		
		
	}   
	
	public virtual void RenameCity() 
	{
		// Refreshes the row before the rename call; UpdateData does not touch txtField, so the
		// typed name is still there to send.
		UpdateData();
		MyItems.instance().setNewCityName(txtField.txt, cityInfo.cityId);
	}
	
	public virtual void EnterCity() 
	{
		GameMain.instance().changeCity(cityInfo.cityId);
		// Switches the game to this city, then closes the menu with the "trans_pop" transition.
		MenuMgr.instance.PopMenu("","trans_pop");
	}
	
	
	public virtual void CreatCity() 
	{
		// Opens the new-city menu with no plain chosen and this slot's City object as the city to
		// build.
		Hash param = new Hash();
		param.Add("plainId", null);
		param.Add("buildCity", cityInfo);
		MenuMgr.instance.PushMenu("CreatNewCity",
			param,
			"trans_pop");
	}
	
}
