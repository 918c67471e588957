/*
 * Shows a chosen world-map tile and opens the menus for it. show reads the cached tile data, fills
 * a DetailInfo with the owner's fields, writes the labels, picks which action buttons to show and
 * returns the navigator to the info page. Each action reads the x, y, tile and detail that show
 * kept, and most of them dismiss the popup before they push their menu. Init must run before show,
 * since it builds infoPage and pushes it as the navigator's root.
 */
using System;
using UnityEngine;

/// <summary>
/// The world map's tile popup (on MapController.tileInfoPopUp): what the tile is (type and level, or the
/// city and its owner: level, might, alliance and diplomacy), and what can be done there: attack, scout,
/// march (transport, reinforce...), the troops stationed on a wild tile (TileTroopMenu), the owner's
/// profile, bookmark it. It is drawn over the map, under the menus, while displayed; its pages are in a
/// NavigatorController (MenuMgr's back key pops them, then dismisses it).
/// </summary>
[Serializable]
public class TileInfoPopUp : UIObject
{
	/// <summary>
	/// The owner's fields as text. Any field without a user or alliance is "---". ShowProfile
	/// copies these fields into a UserDetailInfo.
	/// </summary>
	[Serializable]
	public class DetailInfo
	{
		public string tileUserId;
		public string userName;
		public string userLevel;
		public string might;
		public string allianceName;
		public string allianceDip;
		public string desc;
	}

	/// <summary>
	/// What TileTroopMenu is pushed with: the tile's name and coordinate as title, and the troops
	/// that wildernessView returned.
	/// </summary>
	[Serializable]
	public class TileTroopMenuParam
	{
		public string title;
		public UnityScript.Lang.Array troopList;
	}

	public ComposedUIObj infoPage;
	public Label bg;
	public Label tileName;
	public Label coordinate;
	public Label ownerLabel;
	public Label allianceLabel;
	public Button btnAttack;
	public Button btnScout;
	public Button btnMarch;
	public Button btnTroops;
	public Button btnProfile;
	public Button btnBookmark;
	public Button btnClose;

	[NonSerialized]
	private NavigatorController nc = new NavigatorController();
	/// <summary>
	/// Gates Update, Draw and OnGUI. show sets it; dismiss clears it, and every action except
	/// AddBookmark calls dismiss.
	/// </summary>
	private bool displaying;
	private HashObject tile;
	private DetailInfo detail;
	private int x;
	private int y;

	public override void Init()
	{
		rect = new Rect(70, 300, 500, 485);
		infoPage.rect = new Rect(0, 0, rect.width, rect.height);
		bg.rect = infoPage.rect;
		bg.setBackground("popup1_transparent", TextureType.DECORATION);
		tileName.rect = new Rect(30, 20, 380, 50);
		btnClose.rect = new Rect(rect.width - 70, 10, 60, 60);
		coordinate.rect = new Rect(30, 70, 440, 40);
		ownerLabel.rect = new Rect(30, 110, 440, 80);
		allianceLabel.rect = new Rect(30, 190, 440, 80);
		Place(btnAttack, 30, 280, "Common.Attack", new Action(delegate() { March(Constant.MarchType.ATTACK); }));
		Place(btnScout, 260, 280, "Common.Scout", new Action(Scout));
		Place(btnMarch, 30, 345, "Common.March", new Action(delegate() { March(0); }));
		Place(btnTroops, 260, 345, "Common.Troops", new Action(ShowTroops));
		// Troops and Profile share one spot. show never makes both visible: Troops needs a tile
		// that is not a city, Profile needs a city.
		Place(btnProfile, 260, 345, "Common.PlayerProfile_Tilte", new Action(ShowProfile));
		Place(btnBookmark, 30, 410, "Bookmark.Add", new Action(AddBookmark));
		btnClose.OnClick = new Action(dismiss);
		infoPage.component = new UIObject[] { bg, tileName, btnClose, coordinate, ownerLabel, allianceLabel, btnAttack, btnScout, btnMarch, btnTroops, btnProfile, btnBookmark };
		nc.Init();
		nc.soundOn = false;
		// infoPage is the root, so pop2Root in show always comes back to it.
		nc.push(infoPage);
	}

	private void Place(Button b, float bx, float by, string key, Action click)
	{
		b.rect = new Rect(bx, by, 210, 55);
		b.txt = Datas.getArString(key);
		b.OnClick = click;
	}

	/// <summary>
	/// Shows the tile (x, y); its data is the tile MapView loaded (null: not loaded, shown as unknown).
	/// </summary>
	public virtual void show(int tileX, int tileY)
	{
		x = tileX;
		y = tileY;
		tile = MapMemCache.instance().getTileInfoData(x, y);
		// -1 stands for a tile that is not loaded, so such a tile never counts as a city.
		int type = tile != null ? _Global.INT32(tile["tileType"]) : -1;
		bool city = type == Constant.TileType.CITY;
		int userId = tile != null ? _Global.INT32(tile["tileUserId"]) : 0;
		// True only for a tile owned by the player. An unowned tile has userId 0, which never
		// matches, so it is not counted as the player's own.
		bool own = userId != 0 && userId == Datas.instance().tvuid();
		detail = new DetailInfo();
		detail.tileUserId = userId + string.Empty;
		detail.userName = userId != 0 ? _Global.GetString(tile["userName"]) : "---";
		detail.userLevel = userId != 0 ? _Global.GetString(tile["title"]) : "---";
		detail.might = userId != 0 ? _Global.GetString(tile["might"]) : "---";
		int allianceId = tile != null ? _Global.INT32(tile["tileAllianceId"]) : 0;
		detail.allianceName = allianceId != 0 ? _Global.GetString(tile["allianceName"]) : "---";
		detail.allianceDip = allianceId != 0 ? AllianceVO.getAllianceDiplomacy(Constant.Alliance.DIP_NEUTRAL, allianceId) : "---";
		detail.desc = string.Empty;
		// A city shows its own name. Any other tile shows its type name, looked up by the type as
		// text, then the level (type 10, level 5: TileTypeNames["10"] + " " + Lv + 5).
		if (city)
			tileName.txt = _Global.GetString(tile["cityName"]);
		else if (tile != null)
			tileName.txt = MapView.instance().TileTypeNames[type + string.Empty] + " " + Datas.getArString("Common.Lv") + _Global.INT32(tile["tileLevel"]);
		else
			tileName.txt = "---";
		coordinate.txt = "(" + x + "," + y + ")";
		ownerLabel.txt = Datas.getArString("Common.Player") + ": " + detail.userName + "\n" + Datas.getArString("Common.Lv") + detail.userLevel + "  " + Datas.getArString("Common.Might") + ": " + detail.might;
		allianceLabel.txt = Datas.getArString("Common.Alliance") + ": " + detail.allianceName + "\n" + detail.allianceDip;
		// Without tile data only the info is shown. The player's own tiles get no attack, scout or
		// profile.
		btnAttack.SetVisible(tile != null && !own);
		btnScout.SetVisible(tile != null && !own);
		btnMarch.SetVisible(tile != null);
		btnTroops.SetVisible(tile != null && !city);
		btnProfile.SetVisible(city && userId != 0 && !own);
		// Pages pushed through getmyNacigator are popped, so each show opens at the info page.
		nc.pop2Root();
		displaying = true;
	}

	public virtual bool IsDisplaying()
	{
		return displaying;
	}

	public virtual void dismiss()
	{
		displaying = false;
	}

	public virtual NavigatorController getmyNacigator()
	{
		return nc;
	}

	private void March(int type)
	{
		dismiss();
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param["x"] = x;
		param["y"] = y;
		// Type 0 is a plain march with no "type" key. Attack passes its march type. x and y go as
		// numbers here.
		if (type != 0)
			param["type"] = type;
		MenuMgr.getInstance().PushMenu("MarchMenu", param, "trans_pop");
	}

	private void Scout()
	{
		dismiss();
		// As text: ScoutMenu hands them to Scout.scout as they are.
		MenuMgr.getInstance().PushMenu("ScoutMenu", new System.Collections.Hashtable { { "x", x + string.Empty }, { "y", y + string.Empty } }, "trans_pop");
	}

	// The tile is kept among the bookmarks under its name.
	private void AddBookmark()
	{
		// The popup stays open. The message appears when addBookmark calls back.
		Bookmark.instance().addBookmark(tileName.txt, x, y, delegate() { MenuMgr.getInstance().PushMessage(Datas.getArString("bookmark.BookmarkSaved")); });
	}

	private void ShowTroops()
	{
		string title = tileName.txt + " " + coordinate.txt;
		// The popup stays open until the troops arrive. tile is not null here, since btnTroops is
		// hidden without tile data.
		Attack.instance().wildernessView(_Global.GetString(tile["tileId"]), new CompilerGenerated.ObjectHandler(delegate(object troops)
		{
			TileTroopMenuParam param = new TileTroopMenuParam();
			param.title = title;
			param.troopList = troops as UnityScript.Lang.Array;
			dismiss();
			MenuMgr.getInstance().PushMenu("TileTroopMenu", param, "trans_pop");
		}));
	}

	private void ShowProfile()
	{
		UserDetailInfo info = new UserDetailInfo();
		info.userId = detail.tileUserId;
		info.userName = detail.userName;
		info.userLevel = detail.userLevel;
		info.might = detail.might;
		info.allianceName = detail.allianceName;
		info.allianceDip = detail.allianceDip;
		// tile is not null, because btnProfile needs a city tile.
		info.allianceId = _Global.INT32(tile["tileAllianceId"]) + string.Empty;
		info.viewFrom = UserDetailInfo.ViewFromTilePopUp;
		dismiss();
		MenuMgr.getInstance().PushMenu("PlayerProfile", info, "trans_pop");
	}

	public override void Update()
	{
		// The navigator ticks only while shown, but FixedUpdate runs it every time.
		if (displaying)
			nc.u_Update();
	}

	public override void FixedUpdate()
	{
		nc.u_FixedUpdate();
	}

	public override int Draw()
	{
		// Returns -1 while hidden and 0 once drawn.
		if (!displaying)
			return -1;
		prot_calcScreenRect();
		GUI.BeginGroup(rect);
		nc.DrawItems();
		GUI.EndGroup();
		return 0;
	}

	// Drawn over the map, behind MenuMgr's menus (GUI.depth 1), only in the world scene.
	public void OnGUI()
	{
		if (!displaying || GameMain.instance().getScenceLevel() != GameMain.WORLD_SCENCE_LEVEL)
			return;
		// Depth 2 draws behind MenuMgr's menus at depth 1.
		GUI.depth = 2;
		_Global.setGUIMatrix();
		Draw();
	}
}
