/*
 * Builds and drives a three-tab player profile menu: details (name, level, might, XP, alliance and
 * rename controls), a paged city list, and a world list split into English and other-language
 * tabs. Init wires the widgets and handlers once. Each OnPush rebuilds the displayed data through
 * resetDisplay, after a shop refresh when one is pending. resetDisplay starts a chained request in
 * which GetWorldList collects the player's worlds and then asks for new worlds, and GetNewWorlds
 * fills both scroll lists. Update and Draw handle the world list by hand, and handleNotification
 * patches single fields as related data changes.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

[Serializable()]
public class PlayerInfo : ComposedMenu
{
	public ComposedUIObj detailTab;
	public ComposedUIObj cityTab;
	
	
	public ToolBar worldToolBar;
	
	private Texture2D normalBlueBtn;
	private Texture2D downBlueBtn;
	private Texture2D normalGreenBtn;
	private Texture2D downGreenBtn;
	
	
	public Label playerName;
	public Label level;
	public Label power;
	public Label powerContent;
	public Label owned;
	
	public PercentBar xpBar;
	public Label xp;
	
	public Label allianceName;
	public Label allianceNameContent;
	public Label alliancePos;
	public Label alliancePosContent;
	public Label allianceDiplomacy;
	public Label allianceDiplomacyContent;
	
	public Label changeName;
	public TextField txtField;
	public Label cLimit;
	
	public Label money;
	public SaleComponent money_priceObj;
	
	public Button btnItems;
	public Button btnFeedback;
	public Button btnGetIdea;
	public Button btnBuy;
	
	public Button btnCreatWorld;
	public Button btnEnterWorld;
	
	public ScrollList worldList;
	public ScrollList worldEnglishList;
	public ScrollList worldOthersList;
	
	/// <summary>
	/// Holds the selected world entry as an untyped object.
	/// </summary>
	public System.Object selectedWorldlData;
	
	public Label l_bg;
	public Label l_bg2;
	public Label line2;
	public Label line3;
	public Label line4;
	public Label levelCondition;
	public Label powerCondition;
	public ScrollList cityList;
	public CityItem cityTemplate;
	public WorldItem worldTemplate;
	
	/// <summary>
	/// These arrays hold WorldInfo entries built from server replies; the English and Others arrays
	/// are the ones bound to the scroll lists.
	/// </summary>
	private Array worldData = new Array();
	private Array worldData_English = new Array();
	private Array worldData_Others = new Array();
	
	private int worldListOrigPosY;
	private int worldListTabIdx;
	
	private int defaultWorldListTab;

	public Button btnSetting;
	public Button btnHelp;
	public Button btnForum;
	
	/// <summary>
	/// Remembers whether the price widget last showed a sale, so Update can move it only when that
	/// state flips.
	/// </summary>
	private bool isCutSale;
	
	/// <summary>
	/// Adapts a plain Action to Boo's ICallable so a C# method can be passed where a callable is
	/// expected; any arguments are ignored and null is returned.
	/// </summary>
	private class CallableAction : Boo.Lang.ICallable
	{
		private readonly Action action;
		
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
	
	public override void Init()
	{
		base.Init();
		TextureMgr texMgr = TextureMgr.instance();
		normalGreenBtn = texMgr.LoadTexture("button_60_green_normal", TextureType.BUTTON);
		downGreenBtn = texMgr.LoadTexture("button_60_green_down", TextureType.BUTTON);
		normalBlueBtn = texMgr.LoadTexture("button_60_blue_normal", TextureType.BUTTON);
		downBlueBtn = texMgr.LoadTexture("button_60_blue_down", TextureType.BUTTON);
		
		worldListOrigPosY = 168;
		
		string s1 = Datas.getArString("Common.Details");
		string s2 = Datas.getArString("Common.Cities");
		string s3 = Datas.getArString("Common.World");
		
		// These three labels line up with tabArray below by index: 0 details, 1 cities, 2 world
		// toolbar.
		titleTab.toolbarStrings = new string[]{s1, s2, s3};
		
		changeName.txt = Datas.getArString("questObjectives.q999021");
		cLimit.txt = Datas.getArString("Common.CharacterLimit") + ": " + 15;
		
		btnFeedback.txt = Datas.getArString("PlayerInfo.ButtonSupport");
		btnGetIdea.txt = Datas.getArString("Settings.GetIdea");
		btnForum.txt = Datas.getArString("PlayerInfo.ButtonForum");
		
		txtField.hidInput = false;
		cityTemplate.txtField.hidInput = false;
		// The 15-character limit matches the number shown in the cLimit label above.
		txtField.maxChar = 15;
		xpBar.Init();

		// The Android layout leaves out the Get Idea button and moves the feedback button to x 25
		// to fill its place.
		if(Application.platform == RuntimePlatform.Android)
		{
			detailTab.component = new UIObject[]
			{
				l_bg,l_bg2,line2,line3,line4,
				owned,playerName,level,btnItems,
				xpBar,xp,levelCondition,power,powerContent,powerCondition,
				allianceName,allianceNameContent,alliancePos,
				alliancePosContent,allianceDiplomacy,allianceDiplomacyContent,
				changeName,txtField,cLimit,
				btnBuy,money_priceObj,
				btnFeedback,
				btnForum
			};
			btnFeedback.rect.x = 25;
		}
		else
		detailTab.component = new UIObject[]
		{
			l_bg,l_bg2,line2,line3,line4,
			owned,playerName,level,btnItems,
			xpBar,xp,levelCondition,power,powerContent,powerCondition,
			allianceName,allianceNameContent,alliancePos,
			alliancePosContent,allianceDiplomacy,allianceDiplomacyContent,
			changeName,txtField,cLimit,
			btnBuy,money_priceObj,
			btnGetIdea,btnFeedback,
			btnForum
		};
		
		// Index 2 is the language toolbar, not a world list, so Update and Draw handle the active
		// world list separately.
		tabArray = new UIObject[]{ detailTab, cityList, worldToolBar, };
		
		cityList.Init(cityTemplate);
		
		cityList.btnNextPage.mystyle.normal.background = texMgr.LoadTexture("button_flip_right_normal", TextureType.BUTTON);
		cityList.btnNextPage.mystyle.active.background = texMgr.LoadTexture("button_flip_right_down", TextureType.BUTTON);
		cityList.btnPrevPage.mystyle.normal.background = texMgr.LoadTexture("button_flip_left_normal", TextureType.BUTTON);
		cityList.btnPrevPage.mystyle.active.background = texMgr.LoadTexture("button_flip_left_down", TextureType.BUTTON);
		
		worldEnglishList.Init(worldTemplate);
		worldOthersList.Init(worldTemplate);

		
		power.txt = Datas.getArString("MainChrome.MightInfo_Title") + ": ";
		allianceName.txt = Datas.getArString("ShowCreateAlliance.AllianceName") + ": ";
		alliancePos.txt = Datas.getArString("Profile.AlliancePosition") + " ";
		allianceDiplomacy.txt = String.Empty;
		
		powerCondition.txt = Datas.getArString("Common.MightDesc");
		
		menuHead.btn_getmore.SetVisible(false);
		
		btnSetting.OnClick = new Action<System.Object>(delegate { 
			MenuMgr.instance.PushMenu("PlayerSetting", null, "trans_pop");
		});
		// Unlike the settings button, this switches menus instead of pushing, then opens the help
		// section of the settings menu if that menu can be found.
		btnHelp.OnClick = new Action<System.Object>(delegate
		{
			MenuMgr.instance.SwitchMenu("PlayerSetting", null, "trans_pop");
			PlayerSetting ps = MenuMgr.instance.getMenu("PlayerSetting") as PlayerSetting;
			if(ps != null) ps.SwitchToHelp();
		});
		
		this.menuHead.l_gem.SetVisible(false);
		
		btnGetIdea.OnClick = new Action<System.Object>(OnGetIdea);
		btnFeedback.OnClick = new Action<System.Object>(OnContact);
		btnItems.OnClick = new Action<System.Object>(OnItems);
		btnForum.OnClick = new Action<HashObject>(OnForum);
		
		money_priceObj.Init();
		
		worldToolBar.Init();
		worldToolBar.toolbarStrings = new string[]{ Datas.getArString("Language.English"), Datas.getArString("Language.Other") };
		worldToolBar.SetVisible(true);
		// Changing the language tab swaps which scroll list worldList points at.
		worldToolBar.indexChangedFunc = new Action<int>(worldTabidxChgFunc);
	}
	
	private void OnItems(System.Object param)
	{
		Hashtable hash = new Hashtable();
		// The inventory menu opens with tab 1 and list 4 preselected.
		hash.Add("selectedTab", 1);
		hash.Add("selectedList", 4);
		System.Object msg = hash;
		MenuMgr.getInstance().PushMenu("InventoryMenu", msg);
	}
	
	private void OnContact(System.Object param)
	{
		MenuMgr.getInstance().PushMenu("BugsAndIssues", null, "trans_pop");
	}
	
	private void OnGetIdea(System.Object param)
	{
		int userid = Datas.instance().tvuid();
		HashObject data = GameMain.instance().getSeed();
		// The player's name is read from the seed under the key "u" plus the user id, the same
		// lookup used for the name label.
		string userName = (string)data["players"]["u"+userid]["n"].Value;
		NativeCaller.OpenUserVoice(userid, userName, Datas.instance().worldid(), LocaleUtil.UservoiceHash);
	}
	
	private void OnForum(HashObject param)
	{
		// The reply is handled in GetHlepOk, which opens the returned url in the system browser.
		UnityNet.GetHelp(3, new Action<HashObject>(GetHlepOk), null);
	}
	
	private void GetHlepOk(HashObject result)
	{
		string url = (string)result["url"].Value;
		Application.OpenURL(url);
	}
	
	private void clickLeaderboard()
	{
	}
	
	public override void DrawBackground()
	{
		base.DrawBackground();
		btnSetting.Draw();
		btnHelp.Draw();
	}
	
	/// <summary>
	/// Rebuilds every tab's content from the current seed, item counts and shop data, and clears
	/// the world arrays and lists before starting a new world request.
	/// </summary>
	private void resetDisplay()
	{
		
		HashObject seed = GameMain.instance().getSeed();
		
		menuHead.setTitle(Datas.getArString("Common.PlayerInfo_Title"));
		AllianceVO allianceLocalInfo = null;
		// If alliance data is not loaded yet, the fields stay empty and are filled when the
		// ALLIANCE_INFO_LOADED notification arrives.
		if(Alliance.getInstance().hasGetAllianceInfo){
			allianceLocalInfo = Alliance.getInstance().myAlliance;	
		}else{
			Alliance.getInstance().reqAllianceInfo();
		}
		
				
		txtField.ClearField();
		playerName.txt = (string)seed["players"]["u" + Datas.instance().tvuid()]["n"].Value;
		
		powerContent.txt = _Global.NumFormat(_Global.INT64(seed["player"]["might"].Value));
		level.txt = Datas.getArString("MainChrome.LevelInfo_Title") + ": " + seed["player"]["title"].Value;
		// Players at title 3 or higher see a different level-chest hint than lower levels.
		if(_Global.INT32(seed["player"]["title"].Value) >= 3)
			levelCondition.txt = Datas.getArString("Common.LevelChest");
		else
			levelCondition.txt = Datas.getArString("Common.LevelChestThree");
		
		allianceNameContent.txt = allianceLocalInfo == null ? String.Empty : allianceLocalInfo.name;
		alliancePosContent.txt = allianceLocalInfo == null ? String.Empty : allianceLocalInfo.role;

		allianceDiplomacyContent.txt = String.Empty;

		// The shown target is nextlvlxp plus one; with nextlvlxp 999 and xp 400 the label reads
		// "400/1000" and the bar uses the same pair.
		int needxp = _Global.INT32(seed["xp"]["nextlvlxp"]) + 1;
		xp.txt = seed["xp"]["xp"].Value + "/" + needxp;
		xpBar.Init(_Global.INT32(seed["xp"]["xp"]), needxp);
		
		// When item 922 is owned, the button only uses it; otherwise the price widget appears and
		// the button buys and uses it in one step.
		if(MyItems.instance().countForItem(922) > 0)
		{
			owned.txt = Datas.getArString("Common.Owned") + ": " + MyItems.instance().countForItem(922);
			money_priceObj.SetVisible(false);
			owned.SetVisible(true);
			
			btnBuy.txt = Datas.getArString("Common.Use_button");
			btnBuy.mystyle.normal.background = normalBlueBtn;
			btnBuy.mystyle.active.background = downBlueBtn;
			btnBuy.OnClick = new Func<System.Object, bool>(delegate {
				return MyItems.instance().changeNameDo(txtField.txt);
			});
		}
		else
		{
			money_priceObj.SetVisible(true);
			owned.SetVisible(false);			
			HashObject item = Datas.instance().itemlist()["i" + 922];
			int category = _Global.INT32(item["category"]);		
			// The shop entry is looked up by the item's category from the item list, then its
			// price, sale price, time window and show flag feed the price widget.
			Hashtable shopItem = (Hashtable) Shop.instance().getItem(category, 922);
			money_priceObj.setData(	RuntimeServices.UnboxInt32(shopItem["price"]),
									RuntimeServices.UnboxInt32(shopItem["salePrice"]),
									_Global.INT64(shopItem["startTime"]),
									_Global.INT64(shopItem["endTime"]),
					    			_Global.INT32(shopItem["isShow"]),
									false);
			isCutSale = money_priceObj.isShowSale;
			// A sale display is wider, so the widget sits at x 160 instead of 280.
			if(isCutSale)
				money_priceObj.rect.x = 160;
			else
				money_priceObj.rect.x = 280;
			
			btnBuy.txt = Datas.getArString("Common.BuyAndUse_button");
			btnBuy.mystyle.normal.background = normalGreenBtn;
			btnBuy.mystyle.active.background = downGreenBtn;
			btnBuy.OnClick = new Func<System.Object, bool>(delegate {
				return MyItems.instance().changeNameBuyAndDo(txtField.txt);
			});
		}
		
		// Requests city and world data, then scrolls every world list back to the top so a
		// reopened menu starts at the first entry.
		CityQueue.instance().CheckNewCtiyRequirement();
		GetCityList();
		this.worldData_English.Clear();
		this.worldData_Others.Clear();
		this.worldEnglishList.Clear();
		this.worldOthersList.Clear();
		UnityNet.GetWorldsInfo(new Action<HashObject>(GetWorldList), null);
		worldList.SetVisible(true);
		worldOthersList.MoveToTop();
		worldEnglishList.MoveToTop();
		worldList.MoveToTop();
		
		menuHead.rect.height = 150;
		menuHead.SetGemsAnimationVisible(false);
	}
	
	public override void OnPush(System.Object param)
	{
	
		base.OnPush(param);
		
		// resetDisplay reads shop prices, so when the shop is marked for update the rebuild waits
		// until the shop data callback runs.
		if(Shop.instance().updateShop)
		{
			Shop.instance().getShopData(new CallableAction(resetDisplay));
		}
		else
		{
			resetDisplay();
		}
	}
	
	/// <summary>
	/// Collects every city slot up to MaxCityCnt except cities still in the INCOMING state, binds
	/// them to the city list and resets its paging.
	/// </summary>
	public virtual void GetCityList()
	{
		Array weaveCities = new Array();
		
		HashObject seed = GameMain.instance().getSeed();
		int cityIdx = GameMain.instance().getCurCityId();
		System.Object curCity = GameMain.instance().GetCityInfo(cityIdx);
		Array cities = CityQueue.instance().Cities;
		for(int i=0; i<CityQueue.instance().MaxCityCnt; i++)
		{
			if((cities[i] as City).state == CityState.INCOMING) continue;
			weaveCities.Push(cities[i] as City);
		}
		
		cityList.SetData(weaveCities);
		
		cityList.ResetPos();
		Updatecitypage( GameMain.instance().getCurCityOrder() );
	}

	/// <summary>
	/// Handles the reply listing the player's own worlds and does nothing if the reply is not ok.
	/// </summary>
	public virtual void GetWorldList(HashObject param)
	{
		if(!RuntimeServices.ToBool(param["ok"].Value))
			return;
		
		int curWorldId = Datas.instance().worldid();
		HashObject worldsData = param["myworlds"];
		Array k = _Global.GetObjectKeys(worldsData);
		Array dataTmp = new Array();
		WorldInfo wI = null;
		// Entries are read by the key _Global.ap plus a running index, from 0 up to the key count.
		for(int i = 0; i < k.length; i++)
		{
			HashObject worldTmp = worldsData[_Global.ap + i];
			wI = new WorldInfo();
			wI.worldId = _Global.INT32(worldTmp["worldId"]);
			wI.worldName = (string)worldTmp["worldName"].Value;
			wI.playerName = (string)worldTmp["playerName"].Value;
			wI.worldDate = (string)worldTmp["worldDate"].Value;
			wI.isTest = RuntimeServices.UnboxBoolean(worldTmp["isTestWorld"].Value);
			wI.population = _Global.INT32(worldTmp["population"]);
			wI.language = _Global.GetString(worldTmp["language"]);
			
			// The current world is put at the front of its language array and that language tab is
			// selected; other worlds are appended in reply order.
			if(wI.language == "en")		{			
				if(wI.worldId == curWorldId){
					worldData_English.Unshift(wI);
					defaultWorldListTab = 0;
					worldToolBar.SelectTab(defaultWorldListTab);
				} else{
					worldData_English.Push(wI);
				}
			}else {
				if(wI.worldId == curWorldId){
					defaultWorldListTab = 1;
					worldToolBar.SelectTab(defaultWorldListTab);
					worldData_Others.Unshift(wI);
				} else
					worldData_Others.Push(wI);
			}
			
		}
		
		// 向服务器请求新开放的游戏列表
		UnityNet.GetNewWorld(new Action<HashObject>(GetNewWorlds), null);
	}
	
	public virtual void GetNewWorlds(HashObject param)
	{
		// 收到新世界列表返回
		if(!RuntimeServices.ToBool(param["ok"].Value))
			return;
		
		HashObject worldsData = param["worlds"];
		Array k = _Global.GetObjectKeys(worldsData);
		WorldInfo wI = null;
		Array newWorldsEnglish = new Array();
		Array newWorldsOthers = new Array();

		// New worlds carry no player name, since the player has no character there.
		for(int i = 0; i < k.length; i++)
		{
			// 将世界数据存入数组中
			HashObject worldTmp = worldsData[_Global.ap + i];
			wI = new WorldInfo();
			wI.worldId = _Global.INT32(worldTmp["worldId"]);
			wI.worldName = (string)worldTmp["worldName"].Value;
			wI.playerName = null;
			wI.worldDate = (string)worldTmp["worldDate"].Value;
			wI.isTest = RuntimeServices.UnboxBoolean(worldTmp["isTestWorld"].Value);
			wI.population = _Global.INT32(worldTmp["population"]);
			wI.language = _Global.GetString(worldTmp["language"]);
			if(wI.language == "en")
				newWorldsEnglish.Push(wI);
			else
				newWorldsOthers.Push(wI);
		}
		
		// 将更新后的英语世界数组排序
		newWorldsEnglish.Sort((a, b) => ((WorldInfo)b).worldId - ((WorldInfo)a).worldId);
		// 将更新后的除英语以外的世界数组进行排序
		newWorldsOthers.Sort((a, b) => ((WorldInfo)b).worldId - ((WorldInfo)a).worldId);
		
		// 将两个世界数组放到原有的数组中
		worldData_English = worldData_English.concat(newWorldsEnglish);
		worldData_Others = worldData_Others.concat(newWorldsOthers);
		
		// 将原数组数据进行装载显示到scroller中
		this.worldEnglishList.SetData(this.worldData_English);
		this.worldOthersList.SetData(this.worldData_Others);
		// The list shown at first follows the tab of the current world, and stays English if the
		// current world was not found.
		if(defaultWorldListTab == 0)
			worldList = worldEnglishList;
		else
			worldList = worldOthersList;
	}
	
	/// <summary>
	/// Reacts to broadcast events by refreshing only the affected parts instead of calling
	/// resetDisplay.
	/// </summary>
	public override void handleNotification(string type, System.Object body)
	{
		// After a rename, the name label and world list refresh and the buy button is rebuilt,
		// since the item count may have changed.
		if(type == "ChangeName")
		{
			HashObject seed = GameMain.instance().getSeed();
			playerName.txt = (string)seed["players"]["u" + Datas.instance().tvuid()]["n"].Value;
			worldList.UpdateData();
			
			if(MyItems.instance().countForItem(922) > 0)
			{
				owned.txt = Datas.getArString("Common.Owned") + ":" + MyItems.instance().countForItem(922);
				money_priceObj.SetVisible(false);
				owned.SetVisible(true);
				
				btnBuy.txt = Datas.getArString("Common.Use_button");
				btnBuy.mystyle.normal.background = normalBlueBtn;
				btnBuy.mystyle.active.background = downBlueBtn;
				btnBuy.OnClick = new Func<System.Object, bool>(delegate {
					return MyItems.instance().changeNameDo(txtField.txt);
				});
			}
			else
			{
				money_priceObj.SetVisible(true);
				owned.SetVisible(false);
				HashObject item = Datas.instance().itemlist()["i" + 922];
				int category = _Global.INT32(item["category"]);		
				Hashtable shopItem = (Hashtable) Shop.instance().getItem(category, 922);
				money_priceObj.setData(	RuntimeServices.UnboxInt32(shopItem["price"]),
										RuntimeServices.UnboxInt32(shopItem["salePrice"]),
										_Global.INT64(shopItem["startTime"]),
										_Global.INT64(shopItem["endTime"]),
						    			_Global.INT32(shopItem["isShow"]),
										false);
				
				isCutSale = money_priceObj.isShowSale;
				if(isCutSale)
					money_priceObj.rect.x = 160;
				else
					money_priceObj.rect.x = 280;
				
				btnBuy.txt = Datas.getArString("Common.BuyAndUse_button");
				btnBuy.mystyle.normal.background = normalGreenBtn;
				btnBuy.mystyle.active.background = downGreenBtn;
				btnBuy.OnClick = new Func<System.Object, bool>(delegate {
					return MyItems.instance().changeNameBuyAndDo(txtField.txt);
				});
			}
		}
		else if(type == "RenameCity")
		{
			cityList.UpdateData();
		}
		else if(type == Constant.Notice.ALLIANCE_INFO_LOADED)
		{
			AllianceVO allianceLocalInfo = Alliance.getInstance().myAlliance;	
			allianceNameContent.txt = allianceLocalInfo == null ? String.Empty : allianceLocalInfo.name;
			alliancePosContent.txt = allianceLocalInfo == null ? String.Empty : allianceLocalInfo.role;
		}
		else if(type == Constant.Notice.NEWCITY_REQUIREMENT)
		{
			cityList.UpdateData();
		}
	}
	
	public override void OnPop(){
		this.menuHead.SetGemsAnimationVisible(true);
		// The world list is hidden on pop because it is drawn outside the tab array.
		this.worldList.SetVisible(false);
		base.OnPop();
	}
	
	/// <summary>
	/// Runs every frame and advances only the visible tab's widgets.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if(selectedTab == 2)
			worldListOrigPosY = 268;
		else
			worldListOrigPosY = 168;
		
		// The active tab updates only while no sub-menu is stacked over this menu.
		if(subMenuStack.length == 0 && tabArray[selectedTab])
			tabArray[selectedTab].Update();
		
		if(selectedTab == 2)
			worldList.Update();
		
		if(selectedTab == 0)
		{
			money_priceObj.Update();
		
			// The sale can start or end while the menu is open, so the price widget is moved again
			// whenever its sale flag changes.
			if(isCutSale != money_priceObj.isShowSale)
			{
				isCutSale = money_priceObj.isShowSale;
				if(isCutSale)
					money_priceObj.rect.x = 160;
				else
					money_priceObj.rect.x = 280;
			}
		}
	}
	
	public override int Draw()
	{
		base.Draw();
		// Draws the world list on the world tab after the base menu and its toolbar.
		if(selectedTab == 2)
			worldList.Draw();		
		
		return 0;
	}
	
	/// <summary>
	/// Switches to the cities tab and pages to a city by its sequence number; sequence 1 maps to
	/// page 0.
	/// </summary>
	public virtual void ViewCity(int citySequence)
	{
		titleTab.selectedIndex = 1;
		cityList.SetToPage(citySequence - 1);
	}
	
	public virtual void Updatecitypage(int citySequence)
	{
	}
	
	public virtual void NextCity()
	{
	}
	
	public virtual void PrevCity()
	{
	}
	
	protected virtual void worldTabidxChgFunc(int idx)
	{
		if(idx == 0)
			worldList = worldEnglishList;
		else
			worldList = worldOthersList;
		
		worldList.MoveToTop();
	}
	/// <summary>
	/// Clears the scroll lists once the menu is fully popped; the next OnPush fills them again.
	/// </summary>
	public override void OnPopOver(){
		worldEnglishList.Clear();
		worldOthersList.Clear();
		cityList.Clear();
		base.OnPopOver();
	}
}
