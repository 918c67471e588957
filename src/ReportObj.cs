/// <summary>
/// Shows one march report in a scrolling panel: transport, reassign, scout, attack or barbarian
/// raid. Init wires the child widgets once. setData stores the report header and requests the full
/// report, and successFunc receives it into g_data and lays the panel out through initDisplayData.
/// initDisplayData branches on the march type (1, 3, 4, 5, 8). The helpers it calls write header
/// text, loot amounts, drop items, scout sections and fight counts, all read from the shared
/// g_header and g_data hashes. Draw renders nothing until the data has arrived. texturePath must be
/// set before the loot amounts are formatted, because their colour depends on it.
/// </summary>
[System.Serializable]
public class ReportObj : UIObject
{
	public Label labelTitle;
	public Label labelPic;
	public Label labelDescription;
	public Label labelExplanaton;
	public Button btmDetail;
	public Button btnDetailArrow;
	public Label labelScoutReport;
	public Button titleLocationBtn;
	public Button titleLocationBtn1;
	public Button attackerLocationBtn;
	public Label reportFramePic;
	public Label titleConquer;
	public Label numGold;
	public Label numFood;
	public Label numWood;
	public Label numStone;
	public Label numSteel;
	public Label picGold;
	public Label picFood;
	public Label picWood;
	public Label picStone;
	public Label picSteel;
	public Label dropItemPic;
	public Label dropItemName;
	public Label dropItemDes;
	public Label dropItemBg;
	public Label picDivideLine1;
	public Label picDivideLine2;
	public Label bgLoot;
	public Label picItem1;
	public Label picItem2;
	public Label picItem3;
	public Label picItem4;
	public Label picItem5;
	/// <summary>
	/// Full report body passed to successFunc. Every render helper reads it, so they run only from
	/// initDisplayData, after it is assigned.
	/// </summary>
	private HashObject g_data;
	/// <summary>
	/// Summary hash given to setData. Keys read include marchtype, rid, side, tiletype, defid,
	/// coordinates, names and date.
	/// </summary>
	private HashObject g_header;
	/// <summary>
	/// Game seed cached in Init. renderImproveEagleEyes reads the research level "tch6" from its
	/// "tech" entry.
	/// </summary>
	private HashObject seed;
	/// <summary>
	/// Chooses the layout and title branch in initDisplayData. Only 1, 3, 4, 5 and 8 produce
	/// content; other values leave the scroll view empty.
	/// </summary>
	private int g_marchType;
	/// <summary>
	/// Gate for Draw. setData clears it and successFunc sets it, so the panel stays blank while the
	/// report is requested.
	/// </summary>
	private bool g_isDraw;
	/// <summary>
	/// Reset in setData and set by renderBattleReport when either side has fight entries.
	/// </summary>
	private bool g_isDisplayDetail;
	private MapView g_mapObject;
	/// <summary>
	/// Scene picture name for the report. changeColorAndFormat compares it with ATTACK_WIN, so it
	/// must be assigned before setLootData runs.
	/// </summary>
	private string texturePath;
	private string g_attackResult;
	private string g_attackScene;
	private string g_attackDescription;
	private string g_transportHeader;
	private string g_transportTitle;
	private string g_transportScene;
	private string g_scoutHeader;
	private string g_scoutTitle;
	private string g_scoutScene;
	private string g_scoutReport;
	private string g_scoutReportTitle;
	public ComposedUIObj componentLoot;
	public ComposedUIObj componentItem;
	public ComposedUIObj componentReport;
	public ComposedUIObj componentDetail;
	public ComposedUIObj componentHeader;
	public Label headerTitle;
	public Label headerDate;
	public Label headerNo;
	public Label reportAttacker;
	public Label reportDefender;
	public Label reportAttackerDes;
	public Label reportDefenderDes;
	public Label reprotAttackerFought;
	public Label reprotAttackerSurvive;
	public Label reprotDefenderFought;
	public Label reprotDefenderSurvive;
	public ScrollView scrollDisplay;
	public ScoutReportObj scoutTile;
	public ScoutReportObj scoutUnit;
	public ScoutReportObj scoutFrt;
	public ScoutReportObj scoutView;
	public ScoutReportObj scoutRes;
	public ScoutReportObj scoutTec;
	public ScoutReportObj scoutBuild;

	public static string RESOURCES_PATH_SCENE = "Textures/UI/scenes/";
	/// <summary>
	/// Picture names used for attack scenes. The ATTACK_WIN value doubles as the marker that loot
	/// should be shown as a gain.
	/// </summary>
	private static string ATTACK_WIN = "attack_win";
	private static string ATTACK_DEFEAT = "attack_defeat";
	/// <summary>
	/// Initialises every child widget and binds the click handlers. btmDetail goes to handleGear,
	/// the arrow to handleDetail, and the three coordinate buttons to locatePos, which relies on
	/// the x/y clickParam set later by the title and battle renderers. It also loads fixed
	/// decoration textures and caches the seed.
	/// </summary>
	public override void Init()
	{
		// Loot stays hidden until initDisplayData picks a report type that shows resources.
		componentLoot.show = false;
		labelTitle.Init();
		labelPic.Init();
		labelDescription.Init();
		labelExplanaton.Init();
		btmDetail.Init();
		btmDetail.OnClick = new CompilerGenerated.NoArgHandler(handleGear);
		btmDetail.txt = Datas.getArString("Gear.BattleReportCheckGeneral");
		btnDetailArrow.Init();
		btnDetailArrow.OnClick = new CompilerGenerated.NoArgHandler(handleDetail);
		labelScoutReport.Init();
		numGold.Init();
		numFood.Init();
		numWood.Init();
		numStone.Init();
		numSteel.Init();
		picGold.Init();
		picFood.Init();
		picWood.Init();
		picStone.Init();
		picSteel.Init();
		picDivideLine1.Init();
		picDivideLine2.Init();
		bgLoot.Init();
		titleLocationBtn.Init();
		titleLocationBtn.OnClick = new CompilerGenerated.ObjectHandler(locatePos);
		titleLocationBtn1.Init();
		titleLocationBtn1.OnClick = new CompilerGenerated.ObjectHandler(locatePos);
		attackerLocationBtn.Init();
		attackerLocationBtn.OnClick = new CompilerGenerated.ObjectHandler(locatePos);
		titleConquer.Init();
		picItem1.Init();
		picItem2.Init();
		picItem3.Init();
		picItem4.Init();
		picItem5.Init();
		headerTitle.Init();
		headerDate.Init();
		headerNo.Init();
		reportAttacker.Init();
		reportDefender.Init();
		reportAttackerDes.Init();
		reportDefenderDes.Init();
		reprotAttackerFought.Init();
		reprotDefenderFought.Init();
		scrollDisplay.Init();
		picDivideLine1.setBackground("Splitter_thick", TextureType.DECORATION);
		picDivideLine2.setBackground("between line", TextureType.DECORATION);
		TextureMgr textureMgr = TextureMgr.instance();
		reportFramePic.mystyle.normal.background = textureMgr.LoadTexture("info_button", TextureType.DECORATION);
		reportAttacker.image = textureMgr.LoadTexture("swords", TextureType.BUTTON);
		// The defender icon comes from a tile in the general sprite sheet instead of a standalone
		// texture, so useTile must be on.
		reportDefender.useTile = true;
		reportDefender.tile = textureMgr.GeneralSpt().GetTile("SlotMachine_icon2");
		picDivideLine1.mystyle.normal.background = textureMgr.LoadTexture("Splitter_thick", TextureType.DECORATION);
		btmDetail.image = textureMgr.LoadTexture("DressPrompt_icon", TextureType.BUTTON);
		btnDetailArrow.mystyle.normal.background = textureMgr.LoadTexture("button_flip_right_normal", TextureType.BUTTON);
		seed = GameMain.instance().getSeed();
	}

	/// <summary>
	/// clickParam is the Hashtable stored on a location button, with "x" and "y" taken from header
	/// coordinates. The menu is popped first, so the report closes before the map scrolls there.
	/// </summary>
	private void locatePos(object clickParam)
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
		GameMain.instance().gotoMap(_Global.INT32((clickParam as System.Collections.Hashtable)["x"]), _Global.INT32((clickParam as System.Collections.Hashtable)["y"]));
	}

	/// <summary>
	/// Gear can only be shown when GearReport holds both its own and the enemy knight, each with a
	/// valid ID. Those are filled by Parse, which setData calls only for march type 4. On failure
	/// it shows a localized message and returns false.
	/// </summary>
	private bool canShowKnight()
	{
		bool canShow = true;
		Knight selfKnight = GearReport.Instance().Self;
		Knight enemyKnight = GearReport.Instance().Enemy;
		if (selfKnight == null)
		{
			canShow = false;
		}
		else if (!selfKnight.IsIDValid())
		{
			canShow = false;
		}
		if (enemyKnight == null)
		{
			canShow = false;
		}
		else if (!enemyKnight.IsIDValid())
		{
			canShow = false;
		}
		if (!canShow)
		{
			MenuMgr.instance.PushMessage(Datas.getArString("Gear.BattleReportCheckGeneralFailed"));
		}
		return canShow;
	}

	/// <summary>
	/// Splits one "boxContent" payload into two knights: "side" is this player's side and 1 - side
	/// the opponent, so side 0 parses the enemy as 1 and side 1 as 0. If either key is missing,
	/// nothing is parsed and the previous GearReport state remains.
	/// </summary>
	private void Parse(HashObject hash)
	{
		if (hash != null && (hash["boxContent"] != null && hash["side"] != null))
		{
			GearReport.Instance().ParseSelf(hash["boxContent"], _Global.INT32(hash["side"]));
			GearReport.Instance().ParseEnemy(hash["boxContent"], 1 - _Global.INT32(hash["side"]));
		}
	}

	/// <summary>
	/// Only performs the knight check, which shows the failure message when gear data is
	/// unavailable.
	/// </summary>
	private void handleGear()
	{
		if (!canShowKnight())
		{
			return;
		}
	}

	/// <summary>
	/// Opens the "SubEmailDetail" menu with the current report body and header under the keys
	/// "data" and "header".
	/// </summary>
	private void handleDetail()
	{
		Boo.Lang.Hash hash = new Boo.Lang.Hash();
		hash.Add("data", g_data);
		hash.Add("header", g_header);
		System.Collections.Hashtable menuParam = hash;
		MenuMgr.getInstance().PushMenu("SubEmailDetail", menuParam, "trans_pop");
	}

	/// <summary>
	/// Entry point for showing a report. It resets the draw and detail flags, scrolls to the top
	/// and requests the report by "rid" and "side" with successFunc as the callback. For attacks
	/// (type 4) the header's gear payload is parsed so the gear button can work.
	/// </summary>
	public virtual void setData(object param)
	{
		g_header = param as HashObject;
		g_marchType = _Global.INT32(g_header["marchtype"]);
		g_isDraw = false;
		g_isDisplayDetail = false;
		g_mapObject = MapView.instance();
		scrollDisplay.MoveToTop();
		int reportId = _Global.INT32(g_header["rid"]);
		int side = _Global.INT32(g_header["side"]);
		Message.getInstance().viewMarchReport(reportId, side, new CompilerGenerated.HashObjectHandler(successFunc));
		// Parse runs after the request is issued and reads only g_header, so it does not depend on
		// the callback having run.
		if (g_marchType == 4)
		{
			Parse(g_header);
		}
	}

	/// <summary>
	/// Recolours the text labels and the scout sections that list units, fortifications, overview,
	/// resources, tech and buildings.
	/// </summary>
	public virtual void setObjColor(UnityEngine.Color color)
	{
		labelTitle.mystyle.normal.textColor = color;
		labelDescription.mystyle.normal.textColor = color;
		labelExplanaton.mystyle.normal.textColor = color;
		labelScoutReport.mystyle.normal.textColor = color;
		headerTitle.mystyle.normal.textColor = color;
		headerDate.mystyle.normal.textColor = color;
		headerNo.mystyle.normal.textColor = color;
		reportAttackerDes.mystyle.normal.textColor = color;
		reportDefenderDes.mystyle.normal.textColor = color;
		reprotAttackerFought.mystyle.normal.textColor = color;
		reprotDefenderFought.mystyle.normal.textColor = color;
		scoutUnit.setColor(color);
		scoutFrt.setColor(color);
		scoutView.setColor(color);
		scoutRes.setColor(color);
		scoutTec.setColor(color);
		scoutBuild.setColor(color);
	}

	/// <summary>
	/// Rebuilds the panel from the received report. It clears the scroll view, then per march type
	/// fills the header, picks the scene picture, fills loot and appends scroll items. The order of
	/// addUIObject calls is the on-screen order. A second switch then sets the big title and
	/// description from strings the first switch computed, so the two switches must stay in this
	/// order.
	/// </summary>
	private void initDisplayData(HashObject result)
	{
		UnityEngine.Texture2D texture = null;
		texturePath = string.Empty;
		scrollDisplay.clearUIObject();
		int marchType = g_marchType;
		if (marchType == 1)
		{
			transportReport();
			texturePath = g_transportScene;
			setLootData(1);
			componentLoot.show = true;
		}
		else if (marchType == 5)
		{
			reassignReport();
			texturePath = g_transportScene;
			setLootData(1);
			componentLoot.show = true;
			// Reassign reports can list moved units. The value is rewrapped under "unts", the same
			// key scoutReport uses for scoutUnit, and an empty string counts as no units.
			if (g_data["unit"] != null && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(g_data["unit"], string.Empty))
			{
				Boo.Lang.Hash hash = new Boo.Lang.Hash();
				hash.Add("unts", g_data["unit"]);
				HashObject header = new HashObject(hash);
				scoutUnit.setData(header);
				scrollDisplay.addUIObject(scoutUnit);
			}
		}
		else if (marchType == 3)
		{
			// The divider is added before scoutReport appends its sections, so it sits at the top
			// of the scroll list.
			scrollDisplay.addUIObject(picDivideLine2);
			componentLoot.show = false;
			scoutReport();
			texturePath = g_scoutScene;
		}
		else if (marchType == 4)
		{
			attackReport();
			// The scene name comes from getAttackReportType. For example, "defend_victory"
			// contains "victory" and "barbarianraid_win1" contains "win", so both use the win
			// picture, while "wilderness_lose" or an empty type falls to the defeat picture.
			if (g_attackScene.Contains("win") || g_attackScene.Contains("victory"))
			{
				texturePath = ATTACK_WIN;
			}
			else
			{
				texturePath = ATTACK_DEFEAT;
			}
			// Called after texturePath is chosen, because changeColorAndFormat uses it to decide
			// whether amounts are losses.
			setLootData(4);
			componentLoot.show = true;
			scrollDisplay.addUIObject(labelDescription);
			// isDropItem also fills the drop item labels, so componentDetail is added only when
			// they hold a real item.
			if (isDropItem())
			{
				scrollDisplay.addUIObject(componentDetail);
			}
			scrollDisplay.addUIObject(componentReport);
		}
		else if (marchType == 8)
		{
			attackReport();
			if (g_attackScene.Contains("win") || g_attackScene.Contains("victory"))
			{
				texturePath = ATTACK_WIN;
			}
			else
			{
				texturePath = ATTACK_DEFEAT;
			}
			setLootData(8);
			componentLoot.show = true;
			scrollDisplay.addUIObject(labelDescription);
			// Raid reports add a divider between the description and the drop and battle sections.
			scrollDisplay.addUIObject(picDivideLine2);
			if (isDropItem())
			{
				scrollDisplay.addUIObject(componentDetail);
			}
			scrollDisplay.addUIObject(componentReport);
		}
		// For unhandled march types the path stays empty and labelPic keeps its previous
		// background.
		if (!string.IsNullOrEmpty(texturePath))
		{
			texture = TextureMgr.instance().LoadTexture(texturePath, TextureType.REPORT);
			labelPic.mystyle.normal.background = texture;
		}
		int titleType = g_marchType;
		if (titleType == 1)
		{
			// Types 1 and 5 share g_transportTitle, set by transportReport or reassignReport in
			// the first switch.
			labelTitle.txt = g_transportTitle.ToUpper();
		}
		else if (titleType == 3)
		{
			labelTitle.txt = g_scoutHeader.ToUpper();
			labelScoutReport.txt = g_scoutReportTitle;
			labelDescription.txt = g_scoutReport;
		}
		else if (titleType == 4)
		{
			labelTitle.txt = g_attackResult.ToUpper();
			labelDescription.txt = g_attackDescription;
		}
		else if (titleType == 5)
		{
			labelTitle.txt = g_transportTitle.ToUpper();
		}
		else if (titleType == 8)
		{
			labelTitle.txt = g_attackResult.ToUpper();
			labelDescription.txt = g_attackDescription;
		}
		// Lays out the scroll contents once all items for this report have been added.
		scrollDisplay.AutoLayout();
	}

	/// <summary>
	/// Looks for a dropped item in two places and fills the drop labels when one is found. First, a
	/// "loot" map with 6 or 10 keys is treated as holding an artifact in its last entry (6 keys
	/// gives index 5). Second, "dropItems" is parsed by GearReport.ParseChest. Returns false when
	/// neither yields a usable item.
	/// </summary>
	private bool isDropItem()
	{
		if (g_data["loot"] != null)
		{
			UnityScript.Lang.Array lootKeys = _Global.GetObjectKeys(g_data["loot"]);
			if (lootKeys.length == 6 || lootKeys.length == 10)
			{
				HashObject artifact = g_data["loot"][_Global.ap + (lootKeys.length - 1)];
				if (artifact != null)
				{
					UnityScript.Lang.Array artifactKeys = _Global.GetObjectKeys(artifact);
					if (artifactKeys.length > 0)
					{
						int itemId;
						// With a non-zero defCityId the item id is the artifact's first value;
						// otherwise it is the artifact's first key.
						if (_Global.INT32(g_header["defCityId"]) != 0)
						{
							itemId = _Global.INT32(artifact[_Global.ap + 0]);
						}
						else
						{
							itemId = _Global.INT32(artifactKeys[0]);
						}
						// Ids the Museum does not know are ignored, so no artifact line is shown
						// for them.
						if (!Museum.isItemExist(itemId))
						{
							return false;
						}
						dropItemName.txt = Datas.getArString("Common.ArtifactsGained") + " " + Datas.getArString("itemName.i" + itemId);
						dropItemDes.txt = string.Empty;
						dropItemPic.useTile = true;
						dropItemPic.tile = TextureMgr.instance().ItemSpt().GetTile(TextureMgr.instance().LoadTileNameOfItem(itemId));
						return true;
					}
				}
			}
		}
		if (g_data["dropItems"] != null)
		{
			GearReport.Instance().ParseChest(g_data);
			int itemId = GearReport.Instance().ItemId;
			// A non-positive ItemId from ParseChest means the chest produced nothing to display.
			if (itemId <= 0)
			{
				return false;
			}
			dropItemName.txt = Datas.getArString("itemName.i" + itemId);
			dropItemDes.txt = Datas.getArString("itemDesc.i" + itemId);
			dropItemPic.useTile = true;
			dropItemPic.tile = TextureMgr.instance().ItemSpt().GetTile(TextureMgr.instance().LoadTileNameOfItem(itemId));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Report callback. g_data must be stored before initDisplayData, since every render helper
	/// reads it, and g_isDraw lets Draw start rendering.
	/// </summary>
	private void successFunc(HashObject result)
	{
		g_data = result;
		g_isDraw = true;
		initDisplayData(result);
	}

	public override void Update()
	{
		scrollDisplay.Update();
	}

	/// <summary>
	/// Sets the transport title and header prefix, then builds the header line through
	/// renderReportTitle, which shows destination coordinates only.
	/// </summary>
	private void transportReport()
	{
		g_transportTitle = Datas.getArString("ModalMessagesViewReports.TransportSuccessfull");
		g_transportHeader = Datas.getArString("ModalMessagesViewReports.TransportTo");
		renderReportTitle(g_transportHeader);
		g_transportScene = "transport_scene";
	}

	/// <summary>
	/// Reassign uses its own header builder, because the header names both the source and the
	/// destination city with coordinates for each.
	/// </summary>
	private void reassignReport()
	{
		g_transportTitle = Datas.getArString("ModalMessagesViewReports.ReassignSuccessfull");
		g_transportHeader = Datas.getArString("ModalMessagesViewReports.ReassignFrom");
		renderTitleForReassign(g_transportHeader);
		g_transportScene = "transport_scene";
	}

	/// <summary>
	/// Lays out four header pieces left to right: title, source coordinates, "to" city, destination
	/// coordinates. Each piece gets SetFont before CalcSize so its width is measured with its own
	/// font. Its x is the previous piece's x plus width; for example, a title at x 10 measuring 120
	/// puts the first button at 130.
	/// </summary>
	private void renderTitleForReassign(string subString)
	{
		titleLocationBtn.SetVisible(true);
		titleLocationBtn1.SetVisible(true);
		titleConquer.SetVisible(true);
		string atkCityName = " " + GameMain.instance().getCityNameById(_Global.INT32(g_header["atkCityId"]));
		string defCityName = " " + GameMain.instance().getCityNameById(_Global.INT32(g_header["defCityId"]));
		string titleText = subString + atkCityName;
		headerTitle.SetFont();
		UnityEngine.Vector2 size = headerTitle.mystyle.CalcSize(new UnityEngine.GUIContent(titleText));
		headerTitle.txt = titleText;
		headerTitle.rect.width = size.x;
		// The first button uses the source coordinates (atkxcoord/atkycoord) and the second the
		// destination coordinates (xcoord/ycoord). Each stores them as clickParam for locatePos.
		titleLocationBtn.txt = " (" + g_header["atkxcoord"].Value + "," + g_header["atkycoord"].Value + ") ";
		Button locationBtn = titleLocationBtn;
		Boo.Lang.Hash hash = new Boo.Lang.Hash();
		hash.Add("x", g_header["atkxcoord"].Value);
		hash.Add("y", g_header["atkycoord"].Value);
		locationBtn.clickParam = hash;
		titleLocationBtn.rect.x = headerTitle.rect.x + headerTitle.rect.width;
		titleLocationBtn.SetFont();
		size = titleLocationBtn.mystyle.CalcSize(new UnityEngine.GUIContent(titleLocationBtn.txt));
		titleLocationBtn.rect.width = size.x;
		titleConquer.txt = " " + Datas.getArString("Common.To") + defCityName;
		titleConquer.rect.x = titleLocationBtn.rect.x + titleLocationBtn.rect.width;
		titleConquer.SetFont();
		size = titleConquer.mystyle.CalcSize(new UnityEngine.GUIContent(titleConquer.txt));
		titleConquer.rect.width = size.x;
		titleLocationBtn1.txt = " (" + g_header["xcoord"].Value + "," + g_header["ycoord"].Value + ")";
		Button locationBtn1 = titleLocationBtn1;
		Boo.Lang.Hash hash2 = new Boo.Lang.Hash();
		hash2.Add("x", g_header["xcoord"].Value);
		hash2.Add("y", g_header["ycoord"].Value);
		locationBtn1.clickParam = hash2;
		titleLocationBtn1.rect.x = titleConquer.rect.x + titleConquer.rect.width;
		titleLocationBtn1.SetFont();
		size = titleLocationBtn1.mystyle.CalcSize(new UnityEngine.GUIContent(titleLocationBtn1.txt));
		titleLocationBtn1.rect.width = size.x;
		headerDate.txt = g_header["date"].Value + string.Empty;
		headerNo.txt = Datas.getArString("ModalMessagesViewReports.ReportNo") + ": " + g_header["rid"].Value;
	}

	/// <summary>
	/// Resets all five amounts to green "0", then fills them by report kind. Type 1 reads "gold"
	/// and "resource1" to "resource4" as plain simplified numbers. Types 4 and 8 read loot entries
	/// 0 to 4 through changeColorAndFormat. Any other type, or missing keys, leaves the zeros.
	/// </summary>
	private void setLootData(int _type)
	{
		numGold.txt = "0";
		numFood.txt = "0";
		numWood.txt = "0";
		numStone.txt = "0";
		numSteel.txt = "0";
		numGold.SetNormalTxtColor(FontColor.Green);
		numFood.SetNormalTxtColor(FontColor.Green);
		numWood.SetNormalTxtColor(FontColor.Green);
		numStone.SetNormalTxtColor(FontColor.Green);
		numSteel.SetNormalTxtColor(FontColor.Green);
		int lootType = _type;
		if (lootType == 1)
		{
			if (g_data["gold"] != null)
			{
				numGold.txt = _Global.NumSimlify(_Global.INT64(g_data["gold"]));
			}
			if (g_data["resource1"] != null)
			{
				numFood.txt = _Global.NumSimlify(_Global.INT64(g_data["resource1"]));
			}
			if (g_data["resource2"] != null)
			{
				numWood.txt = _Global.NumSimlify(_Global.INT64(g_data["resource2"]));
			}
			if (g_data["resource3"] != null)
			{
				numStone.txt = _Global.NumSimlify(_Global.INT64(g_data["resource3"]));
			}
			if (g_data["resource4"] != null)
			{
				numSteel.txt = _Global.NumSimlify(_Global.INT64(g_data["resource4"]));
			}
		}
		else if (lootType == 4 || lootType == 8)
		{
			if (g_data["loot"] != null)
			{
				HashObject hashObject = g_data["loot"];
				// Loot entries are addressed by _Global.ap plus an index: 0 gold, then food, wood,
				// stone and steel.
				if (hashObject[_Global.ap + 0] != null)
				{
					changeColorAndFormat(numGold, Boo.Lang.Runtime.RuntimeServices.UnboxInt64(hashObject[_Global.ap + 0].Value));
				}
				if (hashObject[_Global.ap + 1] != null)
				{
					changeColorAndFormat(numFood, Boo.Lang.Runtime.RuntimeServices.UnboxInt64(hashObject[_Global.ap + 1].Value));
				}
				if (hashObject[_Global.ap + 2] != null)
				{
					changeColorAndFormat(numWood, Boo.Lang.Runtime.RuntimeServices.UnboxInt64(hashObject[_Global.ap + 2].Value));
				}
				if (hashObject[_Global.ap + 3] != null)
				{
					changeColorAndFormat(numStone, Boo.Lang.Runtime.RuntimeServices.UnboxInt64(hashObject[_Global.ap + 3].Value));
				}
				if (hashObject[_Global.ap + 4] != null)
				{
					changeColorAndFormat(numSteel, Boo.Lang.Runtime.RuntimeServices.UnboxInt64(hashObject[_Global.ap + 4].Value));
				}
			}
		}
	}

	/// <summary>
	/// Shows an amount as a loss when the scene is not the win picture and the amount is positive.
	/// For example, 1500 after a defeat turns red and becomes "-" plus NumSimlify(1500), while the
	/// same amount after a win stays green without a sign. Zero or negative amounts are never
	/// prefixed.
	/// </summary>
	private void changeColorAndFormat(Label label, long num)
	{
		string text = string.Empty;
		if (texturePath != ATTACK_WIN && num > 0L)
		{
			label.SetNormalTxtColor(FontColor.Red);
			text += "-";
		}
		text += _Global.NumSimlify(num);
		label.txt = text;
	}

	/// <summary>
	/// Draws the top divider, header, loot row and scroll view only when the report has arrived and
	/// the object is visible. It always returns 0.
	/// </summary>
	public override int Draw()
	{
		if (g_isDraw && visible)
		{
			picDivideLine1.Draw();
			componentHeader.Draw();
			componentLoot.Draw();
			scrollDisplay.Draw();
		}
		return 0;
	}

	/// <summary>
	/// Builds the scout header and sections. Side 1 gets the "ScoutingAt" prefix and scouter
	/// headlines; any other side gets "AntiScoutingAt" and scoutee headlines. The scene depends
	/// only on "success". Detail sections are added only when "score" is positive, each present key
	/// wrapped in a one-key hash for its ScoutReportObj, in the order tile, units, fortifications,
	/// overview, buildings, resources, tech.
	/// </summary>
	private void scoutReport()
	{
		int side = _Global.INT32(g_header["side"]);
		g_scoutTitle = Datas.getArString("ModalMessagesViewReports.AntiScoutingAt") + " ";
		if (side == 1)
		{
			g_scoutTitle = Datas.getArString("ModalMessagesViewReports.ScoutingAt") + " ";
		}
		if (side == 1)
		{
			g_scoutHeader = Boo.Lang.Runtime.RuntimeServices.ToBool(g_data["success"].Value) ? Datas.getArString("ModalMessagesViewReports.ScouterSuccess") : Datas.getArString("ModalMessagesViewReports.ScouterFail");
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(g_data["success"].Value))
			{
				g_scoutScene = "scout_win_city";
			}
			else
			{
				g_scoutScene = "scout_lose_barbarian";
			}
		}
		else
		{
			g_scoutHeader = Boo.Lang.Runtime.RuntimeServices.ToBool(g_data["success"].Value) ? Datas.getArString("ModalMessagesViewReports.ScouteeSuccess") : Datas.getArString("ModalMessagesViewReports.ScouteeFail");
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(g_data["success"].Value))
			{
				g_scoutScene = "scout_win_city";
			}
			else
			{
				g_scoutScene = "scout_lose_barbarian";
			}
		}
		renderReportTitle(g_scoutTitle);
		if (g_data["score"] != null && _Global.INT32(g_data["score"]) > 0)
		{
			g_scoutReportTitle = Datas.getArString("ModalMessagesViewReports.ScoutingReport") + "\n";
			bool isInstantScout = false;
			if (g_data["instant"] != null)
			{
				isInstantScout = ((_Global.INT32(g_data["instant"]) != 0) ? true : false);
			}
			// The hint and description labels are added only when a research hint exists. The
			// report title string is set either way and is applied later in initDisplayData.
			string text = renderImproveEagleEyes(isInstantScout);
			if (text != string.Empty)
			{
				g_scoutReport = text + "\n";
				scrollDisplay.addUIObject(labelScoutReport);
				scrollDisplay.addUIObject(labelDescription);
			}
			HashObject header = null;
			if (g_data["tileSurveyInfo"] != null)
			{
				Boo.Lang.Hash hash = new Boo.Lang.Hash();
				hash.Add("tile", g_data["tileSurveyInfo"]);
				header = new HashObject(hash);
				scoutTile.setData(header);
				scrollDisplay.addUIObject(scoutTile);
			}
			if (g_data["unts"] != null)
			{
				Boo.Lang.Hash hash2 = new Boo.Lang.Hash();
				hash2.Add("unts", g_data["unts"]);
				header = new HashObject(hash2);
				scoutUnit.setData(header);
				scrollDisplay.addUIObject(scoutUnit);
			}
			if (g_data["frt"] != null)
			{
				Boo.Lang.Hash hash3 = new Boo.Lang.Hash();
				hash3.Add("frt", g_data["frt"]);
				header = new HashObject(hash3);
				scoutFrt.setData(header);
				scrollDisplay.addUIObject(scoutFrt);
			}
			// The overview appears if any of population, gold or happiness is present; absent ones
			// are passed on as null values.
			if (g_data["pop"] != null || g_data["gld"] != null || g_data["hap"] != null)
			{
				Boo.Lang.Hash hash4 = new Boo.Lang.Hash();
				hash4.Add("pop", g_data["pop"]);
				hash4.Add("gld", g_data["gld"]);
				hash4.Add("hap", g_data["hap"]);
				header = new HashObject(hash4);
				scoutView.setData(header);
				scrollDisplay.addUIObject(scoutView);
			}
			if (g_data["blds"] != null)
			{
				Boo.Lang.Hash hash5 = new Boo.Lang.Hash();
				hash5.Add("blds", g_data["blds"]);
				header = new HashObject(hash5);
				scoutBuild.setData(header);
				scrollDisplay.addUIObject(scoutBuild);
			}
			if (g_data["rsc"] != null)
			{
				Boo.Lang.Hash hash6 = new Boo.Lang.Hash();
				hash6.Add("rsc", g_data["rsc"]);
				header = new HashObject(hash6);
				scoutRes.setData(header);
				scrollDisplay.addUIObject(scoutRes);
			}
			if (g_data["tch"] != null)
			{
				Boo.Lang.Hash hash7 = new Boo.Lang.Hash();
				hash7.Add("tch", g_data["tch"]);
				header = new HashObject(hash7);
				scoutTec.setData(header);
				scrollDisplay.addUIObject(scoutTec);
			}
		}
	}

	/// <summary>
	/// Returns the "higher research level" hint when the seed's tch6 level is below 10, the score
	/// is positive and the scout was not instant. For example, level 9, score 3 and instant 0 give
	/// the hint, while level 10 or instant 1 give an empty string.
	/// </summary>
	private string renderImproveEagleEyes(bool isInstantScout)
	{
		if (_Global.INT32(seed["tech"]["tch6"]) < 10 && _Global.INT32(g_data["score"]) > 0 && !isInstantScout)
		{
			return Datas.getArString("ModalMessagesViewReports.HigherResearchLevelNeeded");
		}
		return string.Empty;
	}

	/// <summary>
	/// Builds the header line for transport, scout and attack reports. It joins the prefix with a
	/// tile name and level for non-51 tiles, or a barbarian camp label when defid is 0. The
	/// coordinate button and the optional "Conquered" suffix are placed right after the measured
	/// title. It only sets widgets and always returns null.
	/// </summary>
	private string renderReportTitle(string _subString)
	{
		UnityScript.Lang.Array titleParts = new UnityScript.Lang.Array();
		if (!string.IsNullOrEmpty(_subString))
		{
			titleParts.push(_subString);
		}
		// Tile type 51 skips the tile-name branch; the same value selects city wording in
		// getAttackReportType and renderNoBreachResult.
		if (g_header["tiletype"] != null && _Global.INT32(g_header["tiletype"]) != 51)
		{
			// TileTypeNames is keyed by the tile type as a string, hence the concatenation with an
			// empty string.
			titleParts.push(g_mapObject.TileTypeNames[_Global.INT32(g_header["tiletype"]) + string.Empty]);
			titleParts.push(" " + Datas.getArString("Common.Lv") + g_header["tilelv"].Value);
		}
		else if (g_header["defid"] != null && _Global.INT32(g_header["defid"]) == 0)
		{
			titleParts.push(Datas.getArString("Common.BarbarianCamp"));
			titleParts.push(" " + Datas.getArString("Common.Lv") + g_header["tilelv"].Value);
		}
		titleLocationBtn1.SetVisible(false);
		titleLocationBtn.SetVisible(true);
		titleLocationBtn.txt = " (" + g_header["xcoord"].Value + "," + g_header["ycoord"].Value + ")";
		titleLocationBtn.SetFont();
		UnityEngine.Vector2 vector = titleLocationBtn.mystyle.CalcSize(new UnityEngine.GUIContent(titleLocationBtn.txt));
		titleLocationBtn.rect.width = vector.x;
		Button locationBtn = titleLocationBtn;
		Boo.Lang.Hash hash = new Boo.Lang.Hash();
		hash.Add("x", g_header["xcoord"].Value);
		hash.Add("y", g_header["ycoord"].Value);
		locationBtn.clickParam = hash;
		titleConquer.SetVisible(false);
		// The suffix needs g_data, which is set because this runs from initDisplayData. It is
		// skipped for transports (type 1) and requires "conquered" to equal 1.
		if (g_header["marchtype"] != null && _Global.INT32(g_header["marchtype"]) != 1 && g_data["conquered"] != null && _Global.INT32(g_data["conquered"]) == 1)
		{
			titleConquer.SetVisible(true);
			// The suffix gets a fixed 300-pixel width instead of a measured one.
			titleConquer.rect.width = 300f;
			titleConquer.txt = " - " + Datas.getArString("Common.Conquered");
		}
		headerTitle.txt = titleParts.join(" ");
		headerTitle.SetFont();
		vector = headerTitle.mystyle.CalcSize(new UnityEngine.GUIContent(headerTitle.txt));
		headerTitle.rect.width = vector.x;
		// Positions are set only after the title width is measured, so the button and suffix
		// follow the actual text length.
		titleLocationBtn.rect.x = headerTitle.rect.x + headerTitle.rect.width;
		titleConquer.rect.x = titleLocationBtn.rect.x + titleLocationBtn.rect.width;
		headerDate.txt = g_header["date"].Value + string.Empty;
		headerNo.txt = Datas.getArString("ModalMessagesViewReports.ReportNo") + ": " + g_header["rid"].Value;
		return null;
	}

	/// <summary>
	/// Fills all attack text in a fixed order: result headline, header line, breach description,
	/// scene name, fight counts. Each reads the "fght" data in g_data.
	/// </summary>
	private void attackReport()
	{
		g_attackResult = renderAttackResult();
		string subString = Datas.getArString("ModalMessagesViewReports.BattleAt");
		renderReportTitle(subString);
		g_attackDescription = renderNoBreachResult();
		g_attackScene = renderAttackScenery();
		renderBattleReport();
	}

	private string renderAttackScenery()
	{
		return getAttackReportType();
	}

	/// <summary>
	/// Fills the fight summary for both sides. It returns early, leaving the labels untouched, when
	/// both "s1" and "s0" fight maps have no keys. For each unit, value "0" counts as fought and
	/// "1" as survived. The s1 loop skips units that fought zero; the s0 loop adds every unit.
	/// </summary>
	private void renderBattleReport()
	{
		int i = 0;
		UnityScript.Lang.Array defenderKeys = _Global.GetObjectKeys(g_data["fght"]["s0"]);
		UnityScript.Lang.Array attackerKeys = _Global.GetObjectKeys(g_data["fght"]["s1"]);
		if (defenderKeys.length != 0 || attackerKeys.length != 0)
		{
			g_isDisplayDetail = true;
		}
		else
		{
			return;
		}
		string text = null;
		attackerLocationBtn.SetVisible(false);
		// An empty or missing "atknm" shows the generic enemy label without a coordinate button.
		if (g_header["atknm"] != null && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(g_header["atknm"].Value, string.Empty))
		{
			text = (g_header["atknm"].Value as string);
			if (g_header["atkxcoord"].Value != null)
			{
				attackerLocationBtn.SetVisible(true);
				attackerLocationBtn.txt = " (" + g_header["atkxcoord"].Value + " , " + g_header["atkycoord"].Value + ")";
				Button locationBtn = attackerLocationBtn;
				Boo.Lang.Hash hash3 = new Boo.Lang.Hash();
				hash3.Add("x", g_header["atkxcoord"].Value);
				hash3.Add("y", g_header["atkycoord"].Value);
				locationBtn.clickParam = hash3;
			}
		}
		else
		{
			text = Datas.getArString("Common.Enemy");
		}
		reportAttackerDes.txt = text;
		reportAttackerDes.SetFont();
		UnityEngine.Vector2 vector = reportAttackerDes.mystyle.CalcSize(new UnityEngine.GUIContent(reportAttackerDes.txt));
		reportAttackerDes.rect.width = vector.x;
		if (attackerLocationBtn.isVisible())
		{
			attackerLocationBtn.rect.x = reportAttackerDes.rect.x + reportAttackerDes.rect.width;
			attackerLocationBtn.SetFont();
			vector = attackerLocationBtn.mystyle.CalcSize(new UnityEngine.GUIContent(attackerLocationBtn.txt));
			attackerLocationBtn.rect.width = vector.x;
		}
		int foughtCount = 0;
		int survivedCount = 0;
		string unitKey = null;
		int count = 0;
		// For example, s1 units {a: {0:100, 1:40}, b: {0:0, 1:5}} give "Fought:100/" and "40"; b
		// is skipped because it fought 0.
		for (i = 0; i < attackerKeys.length; i++)
		{
			object key = attackerKeys[i];
			if (!(key is string))
			{
				key = Boo.Lang.Runtime.RuntimeServices.Coerce(key, typeof(string));
			}
			unitKey = (string)key;
			count = _Global.INT32(g_data["fght"]["s1"][unitKey][_Global.ap + "0"]);
			if (count == 0)
			{
				continue;
			}
			foughtCount += count;
			count = _Global.INT32(g_data["fght"]["s1"][unitKey][_Global.ap + "1"]);
			survivedCount += count;
		}
		float minWidth = 0f;
		float maxWidth = 0f;
		reprotAttackerSurvive.SetNormalTxtColor(FontColor.Red);
		reprotAttackerFought.txt = Datas.getArString("Common.Fought") + ":" + foughtCount.ToString() + "/";
		reprotAttackerSurvive.txt = survivedCount.ToString();
		reprotAttackerFought.mystyle.CalcMinMaxWidth(new UnityEngine.GUIContent(reprotAttackerFought.txt), out minWidth, out maxWidth);
		// The survived count is placed right after the fought text, using its maximum width
		// rounded up to whole pixels.
		reprotAttackerSurvive.rect.x = reprotAttackerFought.rect.x + UnityEngine.Mathf.Ceil(maxWidth);
		// A winner of 0 tags the s0 name with the winner label, matching getAttackReportType,
		// where winner 0 means side 0 won.
		if (g_data["winner"] != null && _Global.INT32(g_data["winner"]) == 0)
		{
			reportDefenderDes.txt = g_header["defnm"].Value + " - " + Datas.getArString("Common.Winner");
		}
		else
		{
			reportDefenderDes.txt = g_header["defnm"].Value + string.Empty;
		}
		foughtCount = 0;
		survivedCount = 0;
		for (i = 0; i < defenderKeys.length; i++)
		{
			object key = defenderKeys[i];
			if (!(key is string))
			{
				key = Boo.Lang.Runtime.RuntimeServices.Coerce(key, typeof(string));
			}
			unitKey = (string)key;
			count = _Global.INT32(g_data["fght"]["s0"][unitKey][_Global.ap + "0"]);
			foughtCount += count;
			count = _Global.INT32(g_data["fght"]["s0"][unitKey][_Global.ap + "1"]);
			survivedCount += count;
		}
		reprotDefenderFought.txt = Datas.getArString("Common.Fought") + ":" + foughtCount.ToString() + "/";
		reprotDefenderSurvive.txt = survivedCount.ToString();
		reprotDefenderFought.mystyle.CalcMinMaxWidth(new UnityEngine.GUIContent(reprotDefenderFought.txt), out minWidth, out maxWidth);
		reprotDefenderSurvive.rect.x = reprotDefenderFought.rect.x + UnityEngine.Mathf.Ceil(maxWidth);
	}

	/// <summary>
	/// Maps the attack report type to a localized headline. Wilderness and barbarian types share
	/// the same strings, and both raid suffixes share one string each. Returns an empty string when
	/// there is no fight data or the type matches nothing.
	/// </summary>
	private string renderAttackResult()
	{
		UnityScript.Lang.Array resultParts = new UnityScript.Lang.Array();
		UnityScript.Lang.Array defenderKeys = _Global.GetObjectKeys(g_data["fght"]["s0"]);
		UnityScript.Lang.Array attackerKeys = _Global.GetObjectKeys(g_data["fght"]["s1"]);
		if (defenderKeys.length != 0 || attackerKeys.length != 0)
		{
			string attackReportType = getAttackReportType();
			if (attackReportType == "wilderness_win")
			{
				resultParts.push(Datas.getArString("ModalMessagesViewReportsAtkRslt.WildBarbarianWin"));
			}
			else if (attackReportType == "wilderness_lose")
			{
				resultParts.push(Datas.getArString("ModalMessagesViewReportsAtkRslt.WildBarbarianLose"));
			}
			else if (attackReportType == "barbarian_win")
			{
				resultParts.push(Datas.getArString("ModalMessagesViewReportsAtkRslt.WildBarbarianWin"));
			}
			else if (attackReportType == "barbarian_lose")
			{
				resultParts.push(Datas.getArString("ModalMessagesViewReportsAtkRslt.WildBarbarianLose"));
			}
			else if (attackReportType == "attack_win")
			{
				resultParts.push(Datas.getArString("ModalMessagesViewReportsAtkRslt.EnemyWin"));
			}
			else if (attackReportType == "defend_victory")
			{
				resultParts.push(Datas.getArString("ModalMessagesViewReportsAtkRslt.ByEnemyWin"));
			}
			else if (attackReportType == "defend_defeat")
			{
				resultParts.push(Datas.getArString("ModalMessagesViewReportsAtkRslt.ByEnemyLose"));
			}
			else if (attackReportType == "attack_defeat")
			{
				resultParts.push(Datas.getArString("ModalMessagesViewReportsAtkRslt.EnemyLose"));
			}
			else if (attackReportType == "barbarianraid_win1" || attackReportType == "barbarianraid_win2")
			{
				resultParts.push(Datas.getArString("ModalMessagesViewReports.BarbariansWin"));
			}
			else if (attackReportType == "barbarianraid_lose1" || attackReportType == "barbarianraid_lose2")
			{
				resultParts.push(Datas.getArString("ModalMessagesViewReports.BarbariansLose"));
			}
		}
		return resultParts.join(string.Empty);
	}

	/// <summary>
	/// Classifies an attack by march type, tile and winner. In the comparisons, winner 1 or 2 means
	/// side 1 won and winner 0 means side 0 won. Type 8 is a raid; a non-51 tile is wilderness; a
	/// defid of 0 is a barbarian camp; anything else is a city fight seen from "side". Combinations
	/// not listed return an empty string.
	/// </summary>
	private string getAttackReportType()
	{
		string text = string.Empty;
		if (_Global.INT32(g_header["marchtype"]) == 8)
		{
			// The suffix is 1 plus the floor of Random.value times 2; for example, 0.3 gives 1 and
			// 0.7 gives 2. This method runs twice per attack, so the two results can differ, but
			// both suffixes map to the same headline.
			int num = (int)(1f + UnityEngine.Mathf.Floor(UnityEngine.Random.value * 2f));
			if (_Global.INT32(g_data["winner"]) == 0)
			{
				text = "barbarianraid_lose" + num;
			}
			else
			{
				text = "barbarianraid_win" + num;
			}
		}
		else if (_Global.INT32(g_header["tiletype"]) != 51)
		{
			if (_Global.INT32(g_data["winner"]) == 1 && _Global.INT32(g_header["side"]) == 1 || _Global.INT32(g_data["winner"]) == 2 && _Global.INT32(g_header["side"]) == 1)
			{
				text = "wilderness_win";
			}
			else if (_Global.INT32(g_data["winner"]) == 0 && _Global.INT32(g_header["side"]) == 0)
			{
				text = "wilderness_win";
			}
			else if (_Global.INT32(g_header["side"]) == 1 && _Global.INT32(g_data["winner"]) == 0 || _Global.INT32(g_header["side"]) == 0 && _Global.INT32(g_data["winner"]) == 1)
			{
				text = "wilderness_lose";
			}
		}
		else if (_Global.INT32(g_header["defid"]) == 0)
		{
			if (_Global.INT32(g_data["winner"]) == 1 && _Global.INT32(g_header["side"]) == 1 || _Global.INT32(g_data["winner"]) == 2 && _Global.INT32(g_header["side"]) == 1)
			{
				text = "barbarian_win";
			}
			else if (_Global.INT32(g_header["side"]) == 1 && _Global.INT32(g_data["winner"]) == 0)
			{
				text = "barbarian_lose";
			}
		}
		else if (_Global.INT32(g_data["winner"]) == 1 && _Global.INT32(g_header["side"]) == 1 || _Global.INT32(g_data["winner"]) == 2 && _Global.INT32(g_header["side"]) == 1)
		{
			text = "attack_win";
		}
		else if (_Global.INT32(g_data["winner"]) == 0 && _Global.INT32(g_header["side"]) == 0)
		{
			text = "defend_victory";
		}
		else if (_Global.INT32(g_header["side"]) == 0 && (_Global.INT32(g_data["winner"]) == 1 || _Global.INT32(g_data["winner"]) == 2))
		{
			text = "defend_defeat";
		}
		else if (_Global.INT32(g_header["side"]) == 1 && _Global.INT32(g_data["winner"]) == 0)
		{
			text = "attack_defeat";
		}
		return text;
	}

	/// <summary>
	/// Builds the wall or wilderness outcome sentence. Winner 1 with a "wall" value means a breach
	/// (city tile 51) or a secured wilderness. Winner 2 means no breach, or wilderness not secured
	/// plus the wall percentage. When winner is 1, side is 0 and the tile is a city with wall
	/// exactly 100, a pending-cancelled note is appended.
	/// </summary>
	private string renderNoBreachResult()
	{
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		UnityScript.Lang.Array defenderKeys = _Global.GetObjectKeys(g_data["fght"]["s0"]);
		UnityScript.Lang.Array attackerKeys = _Global.GetObjectKeys(g_data["fght"]["s1"]);
		if (defenderKeys.length != 0 || attackerKeys.length != 0)
		{
			if (_Global.INT32(g_data["winner"]) == 1 && g_data["wall"] != null)
			{
				if (_Global.INT32(g_header["tiletype"]) == 51)
				{
					array.push(Datas.getArString("ModalMessagesViewReports.WallBreach") + " ");
				}
				else
				{
					array.push(Datas.getArString("ModalMessagesViewReports.SecuredWilderness") + " ");
				}
			}
			if (_Global.INT32(g_data["winner"]) == 2)
			{
				if (_Global.INT32(g_header["tiletype"]) == 51)
				{
					array.push(Datas.getArString("ModalMessagesViewReports.NoWallBreach") + " ");
				}
				else
				{
					array.push(Datas.getArString("ModalMessagesViewReports.NoSecuredWilderness") + " ");
					if (g_data["wall"] != null)
					{
						// For example, winner 2 on a wilderness tile with wall 40 reads as the
						// not-secured text, then 40, then the "percent secured" text.
						array.push(g_data["wall"]);
						array.push(Datas.getArString("ModalMessagesViewReports.WildernessPercSecured"));
					}
				}
			}
			if (_Global.INT32(g_data["winner"]) == 1 && _Global.INT32(g_header["side"]) == 0 && _Global.INT32(g_header["tiletype"]) == 51)
			{
				if (g_data["wall"] != null && _Global.INT32(g_data["wall"]) == 100)
				{
					array.push(" " + Datas.getArString("ModalMessagesViewReports.PendingCancelled"));
				}
			}
		}
		return array.join(string.Empty);
	}
}
