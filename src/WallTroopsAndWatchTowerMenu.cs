/*
 * Builds the immediate-mode GUI screens for a city's wall troops and its watchtower. WallTroops
 * fills a ScrollList with WallTroopItem rows from the current city's wall troop list, marks rows
 * locked from requirement checks, and shows each tier's occupancy against its limit; row clicks go
 * to the registered WallMenu. WatchTowerMenu has two tabs: building details with an anti-scouting
 * item, and an incoming-attack list whose AttackItem rows push the ComingAttackDetail submenu.
 * Attack notifications reset the list and, while a submenu is open, make the detail re-read its
 * AttackInfo by march key, and every frame the menu refreshes the incoming-attack count and badge.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WallTroopItem : FullClickItem
{
	/// <summary>
	/// Set by SetRowData; Draw reads its bLocked flag without a null check, so a row must be bound
	/// before it is drawn.
	/// </summary>
	protected Walls.TroopInfo troopInfo;
	
	public Label owned;
	public Label seperateLine;
	public SimpleLabel lockIcon;
	public Label l_Sale;
	public UnitIcon unitIcon;

	public override void SetRowData(object data)
	{
		// The cast gives null for anything that is not a Walls.TroopInfo, and the lines below
		// dereference it, so rows must only be given that type.
		this.troopInfo = data as Walls.TroopInfo;
		this.title.txt = this.troopInfo.troopName;
		this.description.txt = this.troopInfo.description;
		this.owned.txt = global::Datas.getArString("Common.Owned") + ": " + this.troopInfo.owned;
		
		this.btnSelect.clickParam = this.troopInfo;
		// The WallMenu is looked up by name when the click happens, and nothing happens if it is
		// not registered; the troop arrives as the click parameter.
		this.btnSelect.OnClick = delegate (object param)
		{
			WallMenu wallMenu = MenuMgr.getInstance().getMenu("WallMenu") as WallMenu;
			if(wallMenu)
				wallMenu.ClickTroop(param);
		};
		
		// Init runs again on every bind, so the lock and sale textures are reapplied each time the
		// row is reused for another troop.
		this.Init();
		
		this.unitIcon.UnitId = this.troopInfo.typeId;
		this.unitIcon.UnitType = this.troopInfo.actType;
		this.unitIcon.UnitLevel = this.troopInfo.level;
		
		this.btnDefault.clickParam = this.troopInfo;
		// The default button shares the select button's parameter and handler, so both open the
		// same troop in WallMenu.
		this.btnDefault.OnClick = this.btnSelect.OnClick;
		
		// The sale tag is visible only when the seed holds sale data for this troop's type under
		// the FORT troop category.
		this.l_Sale.SetVisible( GameMain.instance().getTroopSaleDataFromSeed(Constant.TroopType.FORT, this.troopInfo.typeId) != null );
	}
	
	public override void Init()
	{
		base.Init();
		this.unitIcon.Init();
		this.lockIcon.setBackground("icon_lock", TextureType.ICON);
		
		this.l_Sale.tile = TextureMgr.instance().ItemSpt().GetTile("sale_king");
		this.l_Sale.useTile = true;
	}
	
	/// <summary>
	/// Parts are drawn inside a group at the row rect, so their rects are relative to the row; the
	/// lock icon appears only for locked troops.
	/// </summary>
	public override int Draw()
	{
		base.Draw();
		
		GUI.BeginGroup(this.rect);
		this.title.Draw();
		this.unitIcon.Draw();
		if(troopInfo.bLocked)	this.lockIcon.Draw();
		this.owned.Draw();
		this.description.Draw();
		this.btnSelect.Draw();
		this.l_Sale.Draw();
		GUI.EndGroup();
		return -1;
	}
	
	/// <summary>
	/// Only the owned count is refreshed; a row that was never bound keeps its texts.
	/// </summary>
	public override void  UpdateData()
	{
		if(this.troopInfo != null)
			this.owned.txt = global::Datas.getArString("Common.Owned") + ": " + this.troopInfo.owned;
	}
	
	public override void SetScrollPos(int pos, int listHeight)
	{
		base.SetScrollPos(pos, listHeight);
		// A row that sticks out above the top or below the bottom of the visible area (pos is the
		// scroll offset) stops drawing its tiles by graphics; fully visible rows turn it back on.
		// Example: pos 100, listHeight 400, row y 80, height 60 gives 80 - 100 = -20 < 0, so it is
		// treated as partly hidden.
		if (this.rect.y - pos < 0 || this.rect.y + this.rect.height - pos > listHeight)
		{
			this.unitIcon.DrawTileByGraphics = false;
			this.l_Sale.drawTileByGraphics = false;
		}
		else
		{
			this.unitIcon.DrawTileByGraphics = true;
			this.l_Sale.drawTileByGraphics = true;
		}
	}
}

[System.Serializable]
public class WallTroops : UIObject
{
	public SimpleLabel introBg;
	public SimpleLabel limit1;
	public SimpleLabel limit2;
	public SimpleLabel limit3;
	public SimpleLabel limitDesc;
	public ScrollList troopList;
	public ListItem troopItem;
	
	/// <summary>
	/// Filled in Init from the current city's troop list and sorted by level and type;
	/// checRequirement writes lock state into these entries.
	/// </summary>
	public UnityScript.Lang.Array troopData;
	
	public override void Init()
	{
		this.troopItem.Init();
		this.troopList.Init(this.troopItem);
		this.troopData = Walls.instance().GetTroopListInCurCity().slice(0);
		this.troopData.Sort(Walls.TroopInfo.CompareByLevelAndType);
	}
	
	public override void Update()
	{
		troopList.Update();
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		introBg.Draw();
		limit1.Draw();
		limit2.Draw();
		limit3.Draw();
		limitDesc.Draw();
		troopList.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public virtual void UpdateData()
	{
		troopList.UpdateData();
		updateLimit();
	}
	
	/// <summary>
	/// Recomputes each troop's requirements and locks it when any unmet requirement has a negative
	/// typeId; unmet ones with a typeId of 0 or more leave it unlocked. It then pushes the list to
	/// the ScrollList, so Init must have filled troopData first.
	/// </summary>
	public virtual void checRequirement()
	{
		Utility utility = Utility.instance();
		for (int i = 0; i < troopData.length; ++i)
		{
			Walls.TroopInfo info = troopData[i] as Walls.TroopInfo;
			info.requirements = utility.checkreq("f", info.typeId, 1);
			// Cleared first so a troop whose blocking requirement is now met becomes unlocked
			// again.
			info.bLocked = false;
			for(int j=0;j<info.requirements.length;++j)
			{
				Requirement req = info.requirements[j] as Requirement;
				if(!req.ok && req.typeId < 0)
				{
					info.bLocked = true;
					// One blocking requirement is enough, so the inner scan stops here.
					break;
				}
			}
		}
		SetTroopList();
	}
	
	public virtual void SetTroopList()
	{
		troopList.SetData(troopData);
		troopList.ResetPos();
		updateLimit();
	}
	
	/// <summary>
	/// Each tier line reads current/limit for the current city: limits come from the wall's
	/// per-tier troop-limit effects, current counts from the first three entries of spaceCalc(1).
	/// Only a count above its limit is wrapped in a color tag, so 12/10 shows 12 colored while
	/// 10/10 stays plain.
	/// </summary>
	private void updateLimit()
	{
		int cityId = GameMain.instance().getCurCityId();
		int wallLv = Building.instance().getMaxLevelForType(Constant.Building.WALL, cityId);
		
		int limit_1 = Walls.instance().getWallSpace(cityId, Constant.BuildingEffectType.EFFECT_TYPE_WALL_TROOP_T1_LIMIT);
		int limit_2 = Walls.instance().getWallSpace(cityId, Constant.BuildingEffectType.EFFECT_TYPE_WALL_TROOP_T2_LIMIT);
		int limit_3 = Walls.instance().getWallSpace(cityId, Constant.BuildingEffectType.EFFECT_TYPE_WALL_TROOP_T3_LIMIT);
		int cur_1 = 0;
		int cur_2 = 0;
		int cur_3 = 0;
		UnityScript.Lang.Array _space = Walls.instance().spaceCalc(1);
		cur_1 = _Global.INT32(_space[0]);
		cur_2 = _Global.INT32(_space[1]);
		cur_3 = _Global.INT32(_space[2]);
		
		if(cur_1 > limit_1)
			this.limit1.txt = global::Datas.getArString("Wall.Limit1") + ": " + "<color=#f3143eFF>" + cur_1 + "</color>" + "/" + limit_1;
		else
			this.limit1.txt = global::Datas.getArString("Wall.Limit1") + ": " + cur_1 + "/" + limit_1;

		if(cur_2 > limit_2)
			this.limit2.txt = global::Datas.getArString("Wall.Limit2") + ": " + "<color=#f3143eFF>" + cur_2 + "</color>" + "/" + limit_2;
		else
			this.limit2.txt = global::Datas.getArString("Wall.Limit2") + ": " + cur_2 + "/" + limit_2;

		if(cur_3 > limit_3)
			this.limit3.txt = global::Datas.getArString("Wall.Limit3") + ": " + "<color=#f3143eFF>"+ cur_3 + "</color>" + "/" + limit_3;
		else
			this.limit3.txt = global::Datas.getArString("Wall.Limit3") + ": " + cur_3 + "/" + limit_3;
			
		this.limitDesc.txt = global::Datas.getArString("Wall.LimitDesc");
	}
	
	public virtual void Clear()
	{
		this.troopList.Clear();
	}
}

[System.Serializable]
public class AttackItem : ListItem
{
	protected AttackInfo attackInfo;
	public Label target;
	public Label seperateLine;
	public Label leftTime;

	/// <summary>
	/// The three labels are replaced with new objects before the source settings are copied in, so
	/// later changes to this item's labels do not touch the source item's labels; other fields are
	/// not copied.
	/// </summary>
	public virtual void Copy(AttackItem src)
	{
		this.target = new Label();
		this.seperateLine = new Label();
		this.leftTime = new Label();
		this.target.Copy(src.target);
		this.seperateLine.Copy(src.seperateLine);
		this.leftTime.Copy(src.leftTime);
	}
	
	public override void SetRowData(object data)
	{
		this.seperateLine.setBackground("between line_list_small", TextureType.DECORATION);
		this.attackInfo = data as AttackInfo;
		((SimpleUIObj) this.title).SetFont(FontSize.LARGE, FontType.HEAD);
		// A target tile of (0,0) shows only the city name; any other coordinates add the tile name
		// and position, e.g. "City-Tile (12,34 )".
		if (this.attackInfo.toTileX == 0 && this.attackInfo.toTileY == 0)
		{
			this.title.txt = "<color=#EBD0A8>" + global::Datas.getArString("Common.Target") + ": " + "</color>" + "<color=#CFA972>" + this.attackInfo.cityName + "</color>";
		}
		else
		{
			this.title.txt = "<color=#EBD0A8>" + global::Datas.getArString("Common.Target") + ": " + "</color>" + "<color=#CFA972>" + this.attackInfo.cityName + "-" + this.attackInfo.toTileName + " (" + this.attackInfo.toTileX + "," + this.attackInfo.toTileY + " )" + "</color>";
		}
		
		this.btnSelect.clickParam = this.attackInfo;
		// The watchtower menu is found by name at click time and pushes the detail submenu for
		// this attack.
		this.btnSelect.OnClick = delegate (object param)
		{
			WatchTowerMenu watchTowerMenu = MenuMgr.getInstance().getMenu("WatchTowerMenu") as WatchTowerMenu;
			if(watchTowerMenu != null)
				watchTowerMenu.ClickAttackItem(param);
		};
	}
	
	public override int Draw()
	{
		// Unbound rows draw nothing.
		if(this.attackInfo == null)
			return 0;
		
		GUI.BeginGroup(this.rect);
		this.btnSelect.Draw();
		this.title.Draw();
		if (this.attackInfo.showTime)
		{
			// The arrival text is rebuilt on each draw from timeRemaining, so the countdown stays
			// current without an Update step.
			long num = this.attackInfo.timeRemaining;
			this.leftTime.txt = "<color=#EBD0A8>" + global::Datas.getArString("Common.Arrival") + ": " + "</color>" + "<color=#CFA972>" + _Global.timeFormatStr(num) + "</color>";
			this.leftTime.Draw();
		}
		
		this.seperateLine.Draw();
		GUI.EndGroup();
		return -1;
	}
}

[System.Serializable]
public class ComingAttackDetail : SubMenu
{
	public AttackInfo attackInfo;
	public UIList techList;
	public UIList troopList;
	public Label target;
	public Label arrivalTime;
	public Label alliance;
	public Label armySize;
	public Label attacker;
	public Label generalLevel;
	public Label targetContent;
	public Label arrivalTimeContent;
	public Label allianceContent;
	public Label armySizeContent;
	public Label attackerContent;
	public Label generalLevelContent;
	public Label enemyResearch;
	public Label enemyTroop;
	public ListItem[] troopItems;
	public ListItem troopItem;
	public ListItem[] techItems;
	public ListItem techItem;
	public ComposedUIObj post;
	public ScrollView scrollView;
	public ComposedUIObj detail;
	public Label l_bg;
	public Label line2;
	public Label noTech;
	public Label noTroop;

	/// <summary>
	/// Nests the layout (labels into post, post and both lists into detail, detail into the scroll
	/// view) and clones the techItem template into every techItems slot. OnPush fills these slots
	/// by tech index, so an attack's tech count must stay within the array length.
	/// </summary>
	public override void Init()
	{
		this.techList.Init();
		this.troopList.Init();
		this.techList.growDown = true;
		this.troopList.growDown = true;

		// Back pops this submenu through the watchtower menu, and does nothing if that menu is not
		// registered.
		this.btnBack.OnClick = delegate (object parram)
		{
			WatchTowerMenu watchTowerMenu = MenuMgr.getInstance().getMenu("WatchTowerMenu") as WatchTowerMenu;
			if(watchTowerMenu != null)
				watchTowerMenu.PopSubMenu();
		};
		this.title.txt = global::Datas.getArString("WatchTower.IncomingAttacks");
		this.post.component = new Label[]{this.l_bg, this.target, this.targetContent, this.arrivalTime, this.arrivalTimeContent, this.attacker, this.attackerContent, this.alliance, this.allianceContent, this.armySize, this.armySizeContent, this.generalLevel, this.generalLevelContent};
		this.detail.component = new UIObject[]{this.post, noTech, this.techList, this.line2, noTroop, this.troopList, this.enemyResearch, this.enemyTroop};
		this.scrollView.component = new ComposedUIObj[]{this.detail};
		this.generalLevel.txt = global::Datas.getArString("WatchTower.GeneralLevel");
		this.armySize.txt = global::Datas.getArString("WatchTower.ArmySize");
		this.target.txt = global::Datas.getArString("Common.Target");
		this.attacker.txt = global::Datas.getArString("Common.Attacker");
		this.alliance.txt = global::Datas.getArString("Common.Alliance");
		this.arrivalTime.txt = global::Datas.getArString("Common.Arrival");
		this.line2.setBackground("between line", TextureType.DECORATION);
		int i = 0;
		for ( ; i < this.techItems.Length; ++i)
		{
			this.techItems[i] = (ListItem) UnityEngine.Object.Instantiate(this.techItem);
		}

		this.noTech.txt = global::Datas.getArString("WatchTower.UpgradeMsg");
		this.noTroop.txt = global::Datas.getArString("WatchTower.UpgradeMsg");
	}

	/// <summary>
	/// Rebuilds the page from the pushed AttackInfo: both lists are cleared, header texts filled,
	/// hidden values replaced by the upgrade message, tech and troop rows added, then the troop
	/// section is placed under the tech list and the view scrolled to the top.
	/// </summary>
	public override void OnPush(object param)
	{
		this.techList.Clear();
		this.troopList.Clear();
		string str = global::Datas.getArString("WatchTower.UpgradeMsg");
		this.attackInfo = param as AttackInfo;
		if (this.attackInfo.toTileX == 0 && this.attackInfo.toTileY == 0)
		{
			this.targetContent.txt = string.Empty + this.attackInfo.cityName;
		}
		else
		{
			this.targetContent.txt = string.Empty + this.attackInfo.cityName + "-" + this.attackInfo.toTileName + " (" + this.attackInfo.toTileX + "," + this.attackInfo.toTileY + " )";
		}

		this.attackerContent.txt = this.attackInfo.attackerName;
		this.allianceContent.txt = this.attackInfo.allianceName;
		// An empty armySize, or a general level of 0 or less, shows the upgrade message in place
		// of the value.
		if (this.attackInfo.armySize != string.Empty)
		{
			this.armySizeContent.txt = string.Empty + this.attackInfo.armySize;
		}
		else
		{
			this.armySizeContent.txt = string.Empty + str;
		}

		if (this.attackInfo.generalLevel > 0)
		{
			this.generalLevelContent.txt = string.Empty + this.attackInfo.generalLevel;
		}
		else
		{
			this.generalLevelContent.txt = str;
		}

		// When time is shown, Update writes the countdown each frame, so only the hidden case is
		// set here.
		if (!this.attackInfo.showTime)
		{
			this.arrivalTimeContent.txt = str;
		}

		this.enemyResearch.txt = global::Datas.getArString("WatchTower.EnemyResearch");
		int j;
		for (j = 0; j < this.attackInfo.techs.length; ++j)
		{
			this.techItems[j].title.txt = (this.attackInfo.techs[j] as TechVO).name;
			this.techItems[j].description.txt = string.Empty + (this.attackInfo.techs[j] as TechVO).level;
			this.techList.AddItem( this.techItems[j] );
			this.techItems[j].icon.useTile = true;
			this.techItems[j].icon.tile = TextureMgr.instance().UnitSpt().GetTile("timg_" + (this.attackInfo.techs[j] as TechVO).tid);
		}
		// With no techs the first row is still added but hidden, and the noTech message is shown
		// instead.
		if (this.attackInfo.techs.length == 0)
		{
			this.techList.AddItem( this.techItems[0] );
			this.techItems[0].SetVisible(false);
			this.noTech.SetVisible(true);
		}
		else
		{
			this.noTech.SetVisible(false);
			this.techItems[0].SetVisible(true);
		}

		// The separator and troops heading go 5 units apart below the tech list, using its bottom
		// after the rows above were added.
		this.line2.rect.y = this.techList.rect.yMax + 5;
		this.enemyTroop.rect.y = this.line2.rect.yMax + 5;
		this.enemyTroop.txt = global::Datas.getArString("Common.Troops");
		// Troop rows are cloned anew on each push: one per troop, or a single placeholder when
		// there are none.
		if (this.attackInfo.troops.length > 0)
		{
			this.troopItems = new ListItem[attackInfo.troops.length];
		}
		else
		{
			this.troopItems = new ListItem[1];
		}
		j = 0;
		for ( ; j < this.troopItems.Length; ++j)
		{
			this.troopItems[j] = (ListItem) UnityEngine.Object.Instantiate(this.troopItem);
		}

		j = 0;
		for ( ; j < this.attackInfo.troops.length; ++j)
		{
			Barracks.TroopInfo troopInfo = this.attackInfo.troops[j] as Barracks.TroopInfo;
			this.troopItems[j].title.txt = string.Empty + troopInfo.troopName + ": ";
			this.troopItems[j].description.txt = troopInfo.description;
			this.troopItems[j].icon.useTile = true;
			this.troopItems[j].icon.tile = TextureMgr.instance().UnitSpt().GetTile("ui_" + troopInfo.typeId);
			this.troopList.AddItem( this.troopItems[j] );
		}
		if (this.attackInfo.troops.length == 0)
		{
			this.troopList.AddItem( this.troopItems[0] );
			this.noTroop.SetVisible(true);
			this.troopItems[0].SetVisible(false);
		}
		else
		{
			this.noTroop.SetVisible(false);
			this.troopItems[0].SetVisible(true);
		}
		// The detail ends at the troop list's bottom; AutoLayout then lays out the scroll view
		// with that height.
		this.detail.rect.height = this.troopList.rect.yMax;
		this.scrollView.AutoLayout();
		this.scrollView.MoveToTop();
	}

	public override void DrawItem()
	{
		this.btnBack.Draw();
		this.title.Draw();
		this.scrollView.Draw();
	}
	
	/// <summary>
	/// Destroys the cloned troop and tech rows and empties both lists; WatchTowerMenu calls this
	/// when it is popped.
	/// </summary>
	public virtual void Clear()
	{
		int i;
		for (i = 0; i < this.troopItems.Length; ++i)
		{
			UIObject.TryDestroy(this.troopItems[i]);
		}
		for (i = 0; i < this.techItems.Length; ++i)
		{
			UIObject.TryDestroy(this.techItems[i]);
		}
		
		this.troopList.Clear();
		this.techList.Clear();
	}

	public override void Update()
	{
		// Reads timeRemaining every frame but shows it only when showTime is set.
		long num = this.attackInfo.timeRemaining;
		if (this.attackInfo.showTime)
		{
			this.arrivalTimeContent.txt = string.Empty + _Global.timeFormatStr(num);
		}

		this.scrollView.Update();
	}

	/// <summary>
	/// type and body are not used; the attack is looked up again by march key. If the watchtower no
	/// longer has it, the held copy's timeRemaining becomes 0; otherwise the fresh AttackInfo
	/// replaces the held one.
	/// </summary>
	public override void handleNotification(string type, object body)
	{
		object obj = Watchtower.instance().FindAttackItem( this.attackInfo.marchKey );
		if (obj == null)
		{
			this.attackInfo.timeRemaining = 0L;
		}
		else
		{
			this.attackInfo = (AttackInfo) obj;
		}
	}
}

[System.Serializable]
public class EnemyTroop : ListItem
{
	
	
	public override int Draw()
	{
		return 0;
	}
}

[System.Serializable]
public class ItemHide : InventoryObj
{
	public ProgressBar progress;
	public Label antiScoutTime;
	public Label clock;
	
	public override int Draw()
	{
		GUI.BeginGroup(this.rect);
		this.title.Draw();
		this.icon.Draw();
		this.description.Draw();
		// The buy button and price appear only while no anti-scouting time remains; while it runs,
		// the clock, bar and remaining time are drawn in their place.
		if (Watchtower.instance().remainingAntiScoutingTime <= 0L)
		{
			this.btnSelect.Draw();
			this.price.Draw();
		}
		else
		{
			this.clock.Draw();
			this.progress.Draw();
			this.antiScoutTime.Draw();
		}

		GUI.EndGroup();
		return -1;
	}

	public override void Update()
	{
		this.antiScoutTime.txt = _Global.timeFormatStr(Watchtower.instance().remainingAntiScoutingTime);
		// The bar's range, 0 to 24*3600 = 86400, is set in WatchTowerMenu.OnPush, so 86400
		// remaining fills it.
		this.progress.SetCurValue( (float) Watchtower.instance().remainingAntiScoutingTime );
	}
}

[System.Serializable]
public class WatchTowerMenu : ComposedMenu
{
	public StandardBuildingContent clone_content;
	/// <summary>
	/// Cloned from clone_content in Init and destroyed in OnPopOver, which leaves it null until
	/// Init runs again.
	/// </summary>
	private StandardBuildingContent content;
	public Building.BuildingInfo buildingInfo;
	public ScrollList attackList;
	public AttackItem attackItem;
	public ComingAttackDetail comingAttack;
	public NotifyBug attackNote;
	public ItemHide hide;
	public SimpleLabel itemBack;
	public Label l_back;
	public Label l_inComing;
	public SimpleLabel antiScoutTime;
	public ComposedUIObj attackTab;
	/// <summary>
	/// Set when the item note is first shown, so the note appears once per Init when tab 1 is
	/// opened.
	/// </summary>
	private bool noted;
	private string strAtkInc;
	
	public override void Init()
	{
		base.Init();
		this.attackList.Init( this.attackItem );
		this.attackTab.component = new UIObject[]{this.l_back, this.l_inComing, this.attackList};
		this.content = (StandardBuildingContent) UnityEngine.Object.Instantiate(this.clone_content);
		// Tab 0 is the cloned building content and tab 1 the attack tab; selectedTab checks
		// elsewhere rely on this order.
		this.tabArray = new UIObject[]{ this.content, this.attackTab };
		this.comingAttack.Init();
		this.content.Init();
		this.noted = false;
		this.strAtkInc = global::Datas.getArString("WatchTower.IncomingAttacks");
	}
	
	public override void OnPush(object param)
	{
		base.OnPush(param);
		this.buildingInfo = param as Building.BuildingInfo;
		this.UpdateData(param);
		string toolbarString = global::Datas.getArString("Common.Details");
		string toolbarString2 = global::Datas.getArString("WatchTower.IncomingAttacks");
		this.titleTab.toolbarStrings = new string[]{toolbarString, toolbarString2};
		this.attackList.SetData(Watchtower.instance().GetAttackList());
		
		this.hide.title.txt = global::Datas.getArString("WatchTower.AntiScouting");
		this.hide.description.txt = global::Datas.getArString("WatchTower.AntiScoutDesc");
		this.hide.btnSelect.txt = global::Datas.getArString("Common.BuyAndUse_button");
		this.hide.price.txt = "5";
		this.hide.icon.mystyle.normal.background = TextureMgr.instance().LoadTexture("buff_2_icon", TextureType.ICON);
		// The bar's maximum is 24*3600 = 86400, the same units that ItemHide.Update feeds from
		// remainingAntiScoutingTime.
		this.hide.progress.Init(null, 0.0F, 24*3600);
		this.hide.progress.setBackground( "progress_bar_bottom", TextureType.DECORATION );
		// Buying goes straight to Watchtower.useHide; the button is drawn only while no
		// anti-scouting time remains.
		this.hide.btnSelect.OnClick = delegate (object c)
			{
				Watchtower.instance().useHide();
			};
		
		// Content starts 150 units down, matching the menu head height set next, so it sits below
		// the head.
		this.content.rect.y = 150f;
		this.menuHead.rect.height = 150f;

		this.l_inComing.txt = this.strAtkInc + ": " + Watchtower.instance().GetAttackNumOfCurCity();
		this.attackNote.SetCnt(Watchtower.instance().GetAttackNumOfCurCity());

		SoundMgr.instance().PlayOpenBuildMenu( this.buildingInfo.typeId );
	}
	
	/// <summary>
	/// Content is destroyed and nulled here, so the menu needs Init again before content can be
	/// used.
	/// </summary>
	public override void OnPopOver()
	{
		this.content.Clear();
		UIObject.TryDestroy(this.content);
		this.content = null;
		this.attackList.Clear();
		this.comingAttack.Clear();
		base.OnPopOver();
	}
	
	public override void Update()
	{
		base.Update();
		if (this.selectedTab == 1)
		{
			// The attack list updates only while no detail submenu is open on top of it; the open
			// detail (its arrival time) updates instead.
			if (this.subMenuStack.length < 1)
			{
				this.attackList.Update();
			}
			else
			{
				this.comingAttack.Update();
			}
		}
		else
		{
			this.content.Update();
		}
		
		// The anti-scouting row and the incoming count refresh every frame on either tab, so the
		// badge follows new attacks.
		this.hide.Update();
		int attackNumOfCurCity = Watchtower.instance().GetAttackNumOfCurCity();

		this.l_inComing.txt = this.strAtkInc + ": " + attackNumOfCurCity;
		this.attackNote.SetCnt(attackNumOfCurCity);
	}
	
	public override void DrawTitle()
	{
		// Any tab change clears the submenu stack, so leaving tab 1 closes an open attack detail;
		// the first switch to tab 1 also posts the item note once.
		this.selectedTab = this.titleTab.Draw();
		if (this.lastTab != this.selectedTab)
		{
            ClearMenuStack();
			this.lastTab = this.selectedTab;
			if (!this.noted && this.selectedTab == 1)
			{
				MenuMgr.instance.PushMessage( global::Datas.getArString("WatchTower.ItemNote") );
				this.noted = true;
			}
		}
		
		this.attackNote.Draw();
	}
	
	public override void DrawItem()
	{
		base.DrawItem();
		// The anti-scouting item is drawn only on the details tab, after the base content.
		if (this.selectedTab == 0)
		{
			this.itemBack.Draw();
			this.hide.Draw();
		}
	}
	
	public virtual void ClickAttackItem(object param)
	{
		this.PushSubMenu(this.comingAttack, param);
	}

	/// <summary>
	/// The title shows the level and prestige found in the prestige data for this building's type
	/// and current level; Convert.ToInt32 throws if either value is not numeric.
	/// </summary>
	public override void UpdateData(object param)
	{
		this.buildingInfo = (param as Building.BuildingInfo);
		this.content.UpdateData(param);
		HashObject prestigeDataFromRealLv = GDS_Building.instance().getPrestigeDataFromRealLv(this.buildingInfo.typeId, this.buildingInfo.curLevel);
		int num = Convert.ToInt32(prestigeDataFromRealLv["level"].Value);
		int num2 = Convert.ToInt32(prestigeDataFromRealLv["prestige"].Value);
		this.menuHead.setTitle(this.buildingInfo.buildName, num, num2);
	}
	
	/// <summary>
	/// PREVIOUS_PROGRESS_COMPLETE flags the content as waiting, BUILDING_PROGRESS_COMPLETE goes to
	/// handleComplete and ATTACKINFO to handlAttackUpdate; other types are ignored.
	/// </summary>
	public override void handleNotification(string type, object body)
	{
		string typeCached1 = type;
		if (typeCached1 == Constant.Notice.PREVIOUS_PROGRESS_COMPLETE )
			{
				this.content.setWaitingFlagTrue();
			}
			else if (typeCached1 == Constant.Notice.BUILDING_PROGRESS_COMPLETE )
				{
					this.handleComplete(body as BuildingQueueMgr.QueueElement);
				}
				else if (typeCached1 == Constant.Notice.ATTACKINFO)
					{
						this.handlAttackUpdate(body);
					}
	}

	protected virtual void handlAttackUpdate(object body)
	{
		// The list is reset from the watchtower's current attacks; with any submenu open, the
		// detail page is told to refresh as well.
		this.attackList.SetData( Watchtower.instance().GetAttackList() );
		if (this.subMenuStack.length > 0)
		{
			this.comingAttack.handleNotification(Constant.Notice.ATTACKINFO, body);
		}
	}

	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{
		// Does nothing when either the menu's building or the queue item is null.
		if (this.buildingInfo == null || qItem == null) return;
		// A completion at level 0 in this building's slot closes the menu; any other completion
		// reloads this slot's building info and refreshes the header and content.
		if (qItem.level == 0 && qItem.slotId == this.buildingInfo.slotId)
		{
			this.close();
		}
		else
		{
			this.UpdateData(Building.instance().buildingInfo(this.buildingInfo.slotId, this.buildingInfo.typeId));
		}
	}
}
