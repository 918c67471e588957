using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Player;

// The military jobs as a returning player does them, against the game server's stand-in: the barracks
// (train, the queue, speed up, cancel, dismiss), the wall, the rally point, marches, the world map,
// bookmarks, teleport, wilderness, the embassy, scouting. The seed gets the buildings and troops a job
// needs through the server's state file. Building menus open as a tap on their slot does
// (Building.openStandardBuilding, what CityController.hitSlot calls).
public class MilitaryJobsTests
{
	internal const int CITY = 10001;

	// The returning player's city with a building of this type on this slot (level 1).
	internal static void Build(JObject state, int type, int slot)
	{
		state["seed"]["buildings"]["city" + CITY]["pos" + slot] = new JArray("" + type, "1", "" + slot, "" + (100 + slot));
	}

	// A building's slot tapped (Building.openStandardBuilding): its menu comes up with this title.
	internal static void OpenBuilding(GameRun run, int type, int slot, string title)
	{
		Building.instance().openStandardBuilding(type, slot);
		See(run, title);
	}

	internal static void Troops(JObject state, int unit, int count)
	{
		state["seed"]["units"]["city" + CITY]["unt" + unit] = "" + count;
	}

	// The count field of a train page: tapped, what it shows erased, the count typed.
	static void TypeCount(GameRun run, Menu page, InputText field, string count)
	{
		TypeInto(run, page.rect.position + field.rect.center, new string('\b', field.txt.Length) + count);
	}

	// A queue row's Speed Up, then the speed-up menu's instant finish (it waits for the time bar to fill
	// in); the menu closes once the bar has run full.
	internal static void FinishWithGems(GameRun run, Button speedUpButton)
	{
		Tap(run, speedUpButton.GetAbsoluteRect().center);
		run.RunUntil(() => run.TopMenu() is SpeedUpMenu);
		SpeedUpMenu speedUp = (SpeedUpMenu)run.TopMenu();
		// Finish Now is not taken while the bar moves, and an update may move it again between the wait
		// and the tap: while the gems are not spent, it is tapped again once the bar is still.
		long gems = Payment.instance().DisplayGems;
		run.RunUntil(() => {
			if (run.TopMenu() is SpeedUpMenu && Payment.instance().DisplayGems == gems && !MenuMgr.getInstance().netBlock && speedUp.percentBar.getCurBarState() == 0)
				Tap(run, speedUp.instantFinishBtn.GetAbsoluteRect().center);
			return !(run.TopMenu() is SpeedUpMenu);
		});
	}

	// The main chrome's view button, city to fields to world; the tiles around the city come in.
	internal static void ToWorld(GameRun run)
	{
		Button view = MenuMgr.getInstance().MainChrom.btnSwitchView;
		Tap(run, view.GetAbsoluteRect().center);
		run.RunUntil(() => GameMain.instance().getScenceLevel() == GameMain.FIELD_SCENCE_LEVEL);
		Tap(run, view.GetAbsoluteRect().center);
		run.RunUntil(() => GameMain.instance().getScenceLevel() == GameMain.WORLD_SCENCE_LEVEL);
		run.RunUntil(() => MapMemCache.instance().getTileInfoData(100, 100) != null);
	}

	// The march screen's next pages: the seed's knight (name id 1, shown by its name in the strings), all
	// the militia, then the page of the march's kind.
	internal static void KnightAndAllMilitia(GameRun run, MarchMenu march, string kind)
	{
		string knight = General.getKnightShowName("1", 1);
		See(run, knight);
		Click(run, knight);
		Click(run, "Next");
		See(run, "Militia");
		Tap(run, ((MarchResourceItem2)march.scroll_troop.GetItem(0)).btn_max.GetAbsoluteRect().center);
		Click(run, "Next");
		See(run, kind);
	}

	internal static int Units(int unit)
	{
		return _Global.INT32(GameMain.instance().getSeed()["units"]["city" + CITY]["unt" + unit]);
	}

	[Fact]
	public void BarracksTrainSpeedUpCancelAndDismiss()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) { Build(s, Constant.Building.BARRACKS, 2); Troops(s, 2, 200); }))
		{
			OpenBuilding(run, Constant.Building.BARRACKS, 2, "Barracks (Lv.1)");
			BarrackMenu barracks = (BarrackMenu)run.TopMenu();

			// Train 10 militia: the train page's count starts at the most the city can pay for (50).
			Click(run, "Troops");
			Assert.Contains("Owned: 200", PlayerLoop.DrawnTexts());
			Click(run, "Militia");
			Assert.Contains("Speed: 950", PlayerLoop.DrawnTexts());
			Assert.Contains("50", PlayerLoop.DrawnTexts());
			TypeCount(run, barracks.menuTrainTroop, barracks.menuTrainTroop.trainCnt, "10");
			Click(run, "Train");
			See(run, "Train:10");
			Assert.Equal(2, barracks.titleTab.selectedIndex);
			Assert.Equal(1, Barracks.instance().Queue.GetTraiQueue().length);

			// Speed up with gems: the batch joins the city's troops at once.
			FinishWithGems(run, ((TrainItem)barracks.trainningList.GetItem(0)).btnSelect);
			run.RunUntil(() => Units(2) == 210);
			See(run, "No troops are in training.");
			Assert.DoesNotContain("Train:10", PlayerLoop.DrawnTexts());

			// Train again and cancel: the queue empties, half the cost comes back. (The slot is free
			// once the client's clock, which the test's fast frames push ahead, is set back by the server's.)
			run.RunUntil(() => Barracks.instance().Queue.available());
			Click(run, "Troops");
			Click(run, "Militia");
			TypeCount(run, barracks.menuTrainTroop, barracks.menuTrainTroop.trainCnt, "10");
			Click(run, "Train");
			See(run, "Cancel");
			double lumber = Resource.instance().getCountForType(Constant.ResourceType.LUMBER, CITY);
			Click(run, "Cancel");
			run.RunUntil(() => Barracks.instance().Queue.GetTraiQueue().length == 0);
			// The cancelled row leaves the list.
			See(run, "No troops are in training.");
			Assert.DoesNotContain("Train:10", PlayerLoop.DrawnTexts());
			Assert.True(Resource.instance().getCountForType(Constant.ResourceType.LUMBER, CITY) > lumber);
			Assert.Equal(210, Units(2));

			// Dismiss 20 militia: the count typed in, confirmed in the dialog.
			Click(run, "Troops");
			Click(run, "Militia");
			Click(run, "Dismiss");
			TypeCount(run, barracks.menuTrainTroop, barracks.menuTrainTroop.trainCnt, "20");
			Click(run, "Dismiss");
			run.RunUntil(() => run.TopMenu() is ConfirmDialog);
			// The dialog's Dismiss (tapped again if a tap went by while the dialog was still coming in).
			run.RunUntil(() => { if (run.TopMenu() is ConfirmDialog) Click(run, "Dismiss"); return Units(2) == 190; });
		}
	}

	[Fact]
	public void WallTrainsDefensesAndFinishesThemWithGems()
	{
		using (GameRun run = new GameRun())
		{
			// The seed's wall stands on slot 1.
			OpenBuilding(run, Constant.Building.WALL, 1, "Wall (Lv.1)");
			WallMenu wall = (WallMenu)run.TopMenu();
			Click(run, "Defenses");
			Assert.Contains("Traps and caltrops: 0/1000", PlayerLoop.DrawnTexts());
			Click(run, "Traps");
			// As many as the stock pays for: the scarcest is stone, 5000 at 300 a trap.
			Assert.Contains("Limit:16", PlayerLoop.DrawnTexts());
			TypeCount(run, wall.menuTrainTroop, wall.menuTrainTroop.trainCount, "5");
			Click(run, "Train");
			See(run, "Train:5");

			FinishWithGems(run, ((WallTrainItem)wall.trainningList.GetItem(0)).btnSelect);
			run.RunUntil(() => _Global.INT32(GameMain.instance().getSeed()["fortifications"]["city" + CITY]["fort51"]) == 5);
			See(run, "No troops are in training.");
			Assert.DoesNotContain("Train:5", PlayerLoop.DrawnTexts());
			Click(run, "Defenses");
			See(run, "Traps and caltrops: 5/1000");
		}
	}

	internal static HashObject OwnMarch(int id)
	{
		return GameMain.instance().getSeed()["outgoing_marches"]["c" + CITY]["m" + id];
	}

	[Fact]
	public void AMarchAttacksAWildIsSpedUpRecalledAndComesHome()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			Build(s, Constant.Building.RALLY_SPOT, 3); Build(s, Constant.Building.GENERALS_QUARTERS, 6); Troops(s, 2, 200); }))
		{
			OpenBuilding(run, Constant.Building.RALLY_SPOT, 3, "Rally Spot (Lv.1)");
			RallyPointBuilding rally = (RallyPointBuilding)run.TopMenu();
			Click(run, "My Troops");
			Assert.Contains("Militia", PlayerLoop.DrawnTexts());
			Click(run, "Troop Movement");
			Assert.Contains("No troops are on the move.", PlayerLoop.DrawnTexts());

			// The march screen: the target, the kind (attack is chosen first), the knight, the troops.
			Click(run, "March");
			run.RunUntil(() => run.TopMenu() is MarchMenu);
			MarchMenu march = (MarchMenu)run.TopMenu();
			See(run, "Coordinates");
			Vector2 page = march.rect.position + new Vector2(10, 0) + march.mc_type.rect.position;
			TypeInto(run, page + march.mc_type.p_it_x.rect.center, "101");
			TypeInto(run, page + march.mc_type.p_it_y.rect.center, "102");
			Click(run, "Next");
			KnightAndAllMilitia(run, march, "Attack");
			Click(run, "Attack");
			run.RunUntil(() => OwnMarch(1) != null && run.TopMenu() == rally);
			Assert.Equal(0, Units(2));
			Assert.Equal(Constant.GeneralStatus.MARCH, General.instance().getGeneralStatus(CITY, 1));

			// The rally point's movements: the march and its details, loaded from the server.
			Click(run, "Troop Movement");
			See(run, "(101,102)");
			Click(run, "Attack");
			See(run, "Knight: " + General.getKnightShowName("1", 1));
			Assert.Contains("Status: Marching", PlayerLoop.DrawnTexts());
			// Sped up with gems it arrives at once: the free wild is taken and the troops defend it.
			FinishWithGems(run, rally.rmInfo.btn_speedup);
			run.RunUntil(() => _Global.INT32(OwnMarch(1)["marchStatus"]) == Constant.MarchStatus.DEFENDING);
			Assert.NotNull(GameMain.instance().getSeed()["wilderness"]["city" + CITY]["t101102"]);

			// The main chrome's march queue: recall, then the way home sped up; the troops are back.
			See(run, "Recall");
			Click(run, "Recall");
			run.RunUntil(() => _Global.INT32(OwnMarch(1)["marchStatus"]) == Constant.MarchStatus.RETURNING);
			See(run, "Returning 00:00:29");
			FinishWithGems(run, MenuMgr.getInstance().MainChrom.marchSlots[0].btnSelect);
			run.RunUntil(() => Units(2) == 200 && General.instance().getGeneralStatus(CITY, 1) == Constant.GeneralStatus.IDLE);
		}
	}

	[Fact]
	public void TheWorldMapShowsATileWhoseAttackAndScoutOpenTheirScreens()
	{
		using (GameRun run = new GameRun())
		{
			ToWorld(run);
			TileInfoPopUp popup = (TileInfoPopUp)GameMain.instance().getMapController().tileInfoPopUp.GetComponent("TileInfoPopUp");

			// A tap on the map (not on the chrome) shows the tile there.
			Tap(run, new Vector2(320, 700));
			Assert.True(popup.IsDisplaying());
			string[] at = popup.coordinate.txt.Trim('(', ')').Split(',');
			HashObject tile = MapMemCache.instance().getTileInfoData(_Global.INT32(at[0]), _Global.INT32(at[1]));
			See(run, MapView.instance().TileTypeNames[_Global.GetString(tile["tileType"])] + " Lv." + _Global.INT32(tile["tileLevel"]));

			// Attack: the march screen, for that tile, on its knight page.
			Click(run, "Attack");
			run.RunUntil(() => run.TopMenu() is MarchMenu);
			MarchMenu march = (MarchMenu)run.TopMenu();
			Assert.Equal(at[0], march.mc_type.p_it_x.txt);
			Assert.Equal(at[1], march.mc_type.p_it_y.txt);
			See(run, "Knight");
			// The device's back key closes it.
			Input.PressKey(KeyCode.Escape);
			run.RunUntil(() => run.TopMenu() == MenuMgr.getInstance().MainChrom);

			// Scout now: 2 gems, the scout is back at once.
			Tap(run, new Vector2(320, 700));
			Click(run, "Scout");
			See(run, "Scout(" + at[0] + "," + at[1] + ")");
			long gems = Payment.instance().DisplayGems;
			Click(run, "Scout Now");
			See(run, "Your scout has returned. See the report in your messages.");
			Assert.Equal(gems - 2, Payment.instance().DisplayGems);
		}
	}

	[Fact]
	public void AHeldWildIsAbandonedFromThePalacesConquests()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			s["seed"]["wilderness"]["city" + CITY] = JObject.Parse("{t101102: {tileId: '101102', xCoord: '101', yCoord: '102', tileLevel: '4', tileType: '50', orgTileLevel: '4', "
				+ "tileCityId: '10001', tileUserId: '1001', tileAllianceId: '0', tileProvinceId: '1', tileBlockId: '0', freezeEndTime: '0', freezeNeedTimes: '0', inSurvey: 0}}"); }))
		{
			// The main chrome's Wilds list: nothing recovering; Manage opens the palace on its conquests.
			Click(run, "Wilds");
			See(run, "No wilds are recovering.");
			Click(run, "Manage");
			See(run, "(101,102)");
			Assert.IsType<NewCastleMenu>(run.TopMenu());
			Click(run, "Abandon");
			See(run, "Abandon this wild?");
			Click(run, "OK");
			See(run, "The wild is abandoned.");
			Assert.Null(GameMain.instance().getSeed()["wilderness"]["city" + CITY]["t101102"]);
			run.RunUntil(() => !PlayerLoop.DrawnTexts().Contains("(101,102)"));
		}
	}

	[Fact]
	public void TheEmbassyOpensWithItsBuildingAndTheAlliesTab()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) { Build(s, Constant.Building.EMBASSY, 4); }))
		{
			OpenBuilding(run, Constant.Building.EMBASSY, 4, "Embassy (Lv.1)");
			EmbassyMenu embassy = (EmbassyMenu)run.TopMenu();
			Assert.Equal(Constant.Building.EMBASSY, Building.instance().buildingInfo(4, Constant.Building.EMBASSY).typeId);
			Click(run, Datas.getArString("Embassy.EncampedAllies"));
			See(run, Datas.getArString("Embassy.NotInAlliance"));
		}
	}

	[Fact]
	public void TheWatchTowerListsAnIncomingAttackWithItsTargetAndTime()
	{
		// An attack on the city, an hour away.
		long arrival = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
		using (GameRun run = new GameRun(false, delegate(JObject s) { Build(s, Constant.Building.WATCH_TOWER, 3);
			s["seed"]["queue_atkinc"] = JObject.Parse("{m901: {marchType: 4, toCityId: " + CITY + ", score: 3, arrivalTime: " + arrival + "}}"); }))
		{
			OpenBuilding(run, Constant.Building.WATCH_TOWER, 3, "Watch Tower (Lv.1)");
			Click(run, "Incoming Attacks");
			See(run, "Incoming Attacks: 1");
			// The attack's row: the city it aims at and the time left, one over the other.
			DrawnControl target = PlayerLoop.drawn.Find(c => c.text.Contains("Target: "));
			DrawnControl time = PlayerLoop.drawn.Find(c => c.text.Contains("Arrival: "));
			Assert.Contains("New City", target.text);
			Assert.Matches("00:5[0-9]:[0-9][0-9]", time.text);
			Assert.True(target.rect.width > 0 && target.rect.height > 0 && time.rect.yMin >= target.rect.yMax);
			// Its button (at the row's right): the attack's page, its arrival counting down.
			Tap(run, new Vector2(580, target.rect.yMin + 45));
			See(run, "Attacker");
			DrawnControl left = PlayerLoop.drawn.Find(c => System.Text.RegularExpressions.Regex.IsMatch(c.text, "^00:5[0-9]:[0-9][0-9]$"));
			Assert.True(left != null && left.rect.width > 0 && left.rect.height > 0);
		}
	}

	[Fact]
	public void ABookmarkIsAddedFromTheMapRenamedDeletedAndGoneTo()
	{
		using (GameRun run = new GameRun())
		{
			ToWorld(run);
			TileInfoPopUp popup = (TileInfoPopUp)GameMain.instance().getMapController().tileInfoPopUp.GetComponent("TileInfoPopUp");
			Tap(run, new Vector2(320, 700));
			string place = popup.tileName.txt + " " + popup.coordinate.txt;
			Click(run, "Bookmark");
			See(run, "Bookmarks saved.");

			// The coordinate bar's bookmarks: the city and the new one.
			Button bookmarks = MenuMgr.getInstance().MainChrom.coordinateBar.bookmarkBtn;
			Tap(run, bookmarks.GetAbsoluteRect().center);
			See(run, place);
			BookmarkMenu menu = (BookmarkMenu)run.TopMenu();
			Assert.Contains("New City (100,100)", PlayerLoop.DrawnTexts());

			// Edit: the new one renamed; back saves it.
			Tap(run, menu.btn_edit.GetAbsoluteRect().center);
			BookmarkItem row = (BookmarkItem)menu.scrollList.GetItem(1);
			Tap(run, row.btnEdit.GetAbsoluteRect().center);
			Input.TypeText(new string('\b', row.inputTextTitle.txt.Length) + "Camp");
			PlayerLoop.RunFrames(8);
			Input.TypeText("\n");
			PlayerLoop.RunFrames(4);
			Tap(run, menu.btn_home.GetAbsoluteRect().center);
			See(run, "Bookmarks saved.");
			Assert.Equal("Camp", ((Bookmark.BookmarkItemInfo)Bookmark.instance().getBookmarks()[1]).name);

			// Delete: chosen in edit mode (the city's own is not deletable).
			Tap(run, bookmarks.GetAbsoluteRect().center);
			See(run, "Camp " + popup.coordinate.txt);
			menu = (BookmarkMenu)run.TopMenu();
			Tap(run, menu.btn_edit.GetAbsoluteRect().center);
			// The last box drawn: the row's (the city's has none).
			Tap(run, PlayerLoop.drawn.FindLast(c => c.kind == "Toggle").rect.center);
			Tap(run, menu.btn_del.GetAbsoluteRect().center);
			run.RunUntil(() => Bookmark.instance().getBookmarks().length == 1);
			Tap(run, menu.btn_edit.GetAbsoluteRect().center);

			// Go to: the map is centred on the city.
			Click(run, "New City (100,100)");
			run.RunUntil(() => run.TopMenu() == MenuMgr.getInstance().MainChrom);
			Tap(run, new Vector2(320, 700));
			Assert.Equal("(100,103)", popup.coordinate.txt);
		}
	}

	[Fact]
	public void TeleportItemsMoveTheCityToAPlaceOrAProvince()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) { s["seed"]["items"]["i912"] = "1"; s["seed"]["items"]["i911"] = "1"; }))
		{
			// The item's Use (what the inventory's button calls).
			MyItems.instance().Use(912, false);
			See(run, "Move your city to");
			TeleportLocation teleport = (TeleportLocation)run.TopMenu();
			// The fields hold 1 (never empty); typed after it: 150, 160.
			TypeInto(run, teleport.rect.position + teleport.xField.rect.center, "50");
			TypeInto(run, teleport.rect.position + teleport.yField.rect.center, "60");
			Click(run, "Submit");
			See(run, "Move your city?\n(150,160)");
			Click(run, "OK");
			// The city moves and the world map shows it there (its coordinate bar).
			run.RunUntil(() => _Global.GetString(GameMain.instance().GetCityInfo(CITY)[_Global.ap + 2]) == "150");
			run.RunUntil(() => GameMain.instance().getScenceLevel() == GameMain.WORLD_SCENCE_LEVEL);
			See(run, "160");
			Assert.Equal(0L, MyItems.instance().countForItem(912));

			// To a province: a free place in it, chosen by the server.
			MyItems.instance().Use(911, false);
			See(run, "Eastvale");
			// The radio button on its row.
			DrawnControl eastvale = PlayerLoop.drawn.Find(c => c.text == "Eastvale");
			Tap(run, PlayerLoop.drawn.Find(c => c.kind == "Toggle" && Mathf.Abs(c.rect.center.y - eastvale.rect.center.y) < 20).rect.center);
			Click(run, "Submit");
			See(run, "Move your city?\nEastvale");
			Click(run, "OK");
			run.RunUntil(() => _Global.GetString(GameMain.instance().GetCityInfo(CITY)[_Global.ap + 4]) == "2");
			Assert.NotEqual("150", _Global.GetString(GameMain.instance().GetCityInfo(CITY)[_Global.ap + 2]));
		}
	}

	// Rules the jobs rest on.

	[Fact]
	public void TheMarchScreenGoesOnOnlyWithATargetAKnightAndTroops()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			Build(s, Constant.Building.RALLY_SPOT, 3); Build(s, Constant.Building.GENERALS_QUARTERS, 6); Troops(s, 2, 200); }))
		{
			OpenBuilding(run, Constant.Building.RALLY_SPOT, 3, "Rally Spot (Lv.1)");
			Click(run, "March");
			See(run, "Coordinates");
			MarchMenu march = (MarchMenu)run.TopMenu();
			Click(run, "Next");
			See(run, "Choose where to march.");
			Click(run, "OK");
			Vector2 page = march.rect.position + new Vector2(10, 0) + march.mc_type.rect.position;
			TypeInto(run, page + march.mc_type.p_it_x.rect.center, "101");
			TypeInto(run, page + march.mc_type.p_it_y.rect.center, "102");
			Click(run, "Next");
			See(run, General.getKnightShowName("1", 1));
			Click(run, "Next");
			See(run, "Choose a knight to lead the march.");
			Click(run, "OK");
			Click(run, General.getKnightShowName("1", 1));
			Click(run, "Next");
			See(run, "0/1,000");
			Click(run, "Next");
			See(run, "Choose troops for the march.");
			Click(run, "OK");
			// Nothing went out.
			Assert.Equal(200, Units(2));
			Assert.Equal(Constant.MarchStatus.INACTIVE, _Global.INT32(OwnMarch(1)["marchStatus"]));
		}
	}

	[Fact]
	public void TrainingOffersOnlyWhatTheStockThePeopleAndTheWallAllow()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			Build(s, Constant.Building.BARRACKS, 2);
			// Tier 1 of a level 1 wall holds 1000 (a trap takes 1): 995 traps stand.
			s["seed"]["fortifications"]["city" + CITY]["fort51"] = "995"; }))
		{
			// A militia costs 100 lumber (5000 held), 50 food and 30 iron (5000 each) and a person: the lumber decides.
			Assert.Equal(50, Barracks.instance().trainMax(2));
			// A trap costs 300 stone (5000 held: 16), but the wall has room for 5 more of its tier.
			Assert.Equal(5f, Walls.instance().trainMax(51));
			GameMain.instance().getSeed()["fortifications"]["city" + CITY]["fort51"].Value = "0";
			Assert.Equal(16f, Walls.instance().trainMax(51));
		}
	}
}
