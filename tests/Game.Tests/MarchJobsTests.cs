using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static MilitaryJobsTests;
using static Player;

// The marches other than attack as a returning player sends them, against the game server's stand-in:
// a transport from the rally point's march screen to the player's second city (the load lands there,
// the troops come home), a reinforcement from the world map to that city (the troops stay there), and
// a scout of a wild tile whose report shows among the mail's reports.
public class MarchJobsTests
{
	const int SECOND = 10002;

	// The second city, a copy of the first, on the tile a tap at (320, 700) shows on the world map.
	static void SecondCity(JObject state)
	{
		JObject seed = (JObject)state["seed"];
		((JArray)seed["cities"]).Add(new JArray("" + SECOND, "Second City", "100", "103", "1", "100103", "2"));
		foreach (JProperty p in seed.Properties())
			foreach (string key in new string[] { "city", "c" })
				if (p.Value is JObject && p.Value[key + CITY] != null)
					p.Value[key + SECOND] = p.Value[key + CITY].DeepClone();
		seed["knights"]["city" + SECOND] = new JObject();
	}

	[Fact]
	public void ATransportLeavesItsLoadInTheSecondCityAndComesHome()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) { Build(s, Constant.Building.RALLY_SPOT, 3); Troops(s, 2, 200); SecondCity(s); }))
		{
			OpenBuilding(run, Constant.Building.RALLY_SPOT, 3, "Rally Spot (Lv.1)");
			RallyPointBuilding rally = (RallyPointBuilding)run.TopMenu();
			Click(run, "March");
			run.RunUntil(() => run.TopMenu() is MarchMenu);
			MarchMenu march = (MarchMenu)run.TopMenu();
			See(run, "Coordinates");
			// The target and the third kind, transport: troops, then their load.
			Vector2 page = march.rect.position + new Vector2(10, 0) + march.mc_type.rect.position;
			TypeInto(run, page + march.mc_type.p_it_x.rect.center, "100");
			TypeInto(run, page + march.mc_type.p_it_y.rect.center, "103");
			Tap(run, march.mc_type.t_scroll.GetItem(2).btnSelect.GetAbsoluteRect().center);
			Click(run, "Next");
			See(run, "Militia");
			Tap(run, ((MarchResourceItem2)march.scroll_troop.GetItem(0)).btn_max.GetAbsoluteRect().center);
			Click(run, "Next");
			See(run, "Transport");
			double food = Resource.instance().getCountForType(Constant.ResourceType.FOOD, SECOND);
			MarchResourceItem2 foodRow = (MarchResourceItem2)march.scroll_resource.GetItem(1);
			// 1000 food typed into its row's field (beside the row's Max).
			TypeInto(run, foodRow.btn_max.GetAbsoluteRect().center + foodRow.input_number.rect.center - foodRow.btn_max.rect.center, "\b1000");
			Assert.Contains("1,000/4,000", PlayerLoop.DrawnTexts());
			Click(run, "Transport");
			run.RunUntil(() => _Global.INT32(OwnMarch(1)["marchStatus"]) == Constant.MarchStatus.OUTBOUND && run.TopMenu() == rally);
			Assert.Equal(0, Units(2));
			Ready(run);
			Input.PressKey(KeyCode.Escape);
			run.RunUntil(() => run.TopMenu() == MenuMgr.getInstance().MainChrom);

			// The main chrome's march queue: sped up it arrives: the load is the second city's, the troops turn home.
			See(run, "Speed Up");
			Assert.StartsWith("Transporting to (100,103)", MenuMgr.getInstance().MainChrom.marchSlots[0].title.txt);
			FinishWithGems(run, MenuMgr.getInstance().MainChrom.marchSlots[0].btnSelect);
			run.RunUntil(() => _Global.INT32(OwnMarch(1)["marchStatus"]) == Constant.MarchStatus.RETURNING);
			run.RunUntil(() => Resource.instance().getCountForType(Constant.ResourceType.FOOD, SECOND) >= food + 1000);
			// An update answered before the speed-up's own answer has already freed the march's slot.
			UpdateSeed.instance().updateMarchId(JSONParse.defaultInst().Parse("{\"c" + CITY + "\":{\"m1\":{\"marchId\":\"1\",\"marchStatus\":\"4\"}}}"));
			FinishWithGems(run, MenuMgr.getInstance().MainChrom.marchSlots[0].btnSelect);
			run.RunUntil(() => Units(2) == 200);
			// Home, it has left the rally point's movements.
			OpenBuilding(run, Constant.Building.RALLY_SPOT, 3, "Rally Spot (Lv.1)");
			Click(run, "Troop Movement");
			See(run, "No troops are on the move.");
		}
	}

	[Fact]
	public void AReinforcementSentFromTheWorldMapStaysInTheSecondCity()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			Build(s, Constant.Building.RALLY_SPOT, 3); Build(s, Constant.Building.GENERALS_QUARTERS, 6); Troops(s, 2, 200); SecondCity(s); }))
		{
			// The second city's tile: its March opens the march screen on the type page, for that tile.
			ToWorld(run);
			Tap(run, new Vector2(320, 700));
			TileInfoPopUp popup = (TileInfoPopUp)GameMain.instance().getMapController().tileInfoPopUp.GetComponent("TileInfoPopUp");
			See(run, "Second City");
			// Its March (the main chrome has one too).
			Tap(run, popup.rect.position + popup.btnMarch.rect.center);
			run.RunUntil(() => run.TopMenu() is MarchMenu);
			MarchMenu march = (MarchMenu)run.TopMenu();
			See(run, "Coordinates");
			Assert.Equal("103", march.mc_type.p_it_y.txt);
			// The second kind, reinforce: a knight, troops, then the march's page.
			Tap(run, march.mc_type.t_scroll.GetItem(1).btnSelect.GetAbsoluteRect().center);
			Click(run, "Next");
			KnightAndAllMilitia(run, march, "Reinforce");
			Click(run, "Reinforce");
			run.RunUntil(() => _Global.INT32(OwnMarch(1)["marchStatus"]) == Constant.MarchStatus.OUTBOUND && run.TopMenu() == MenuMgr.getInstance().MainChrom);
			Assert.Equal(0, Units(2));

			// The main chrome's march queue: sped up it arrives and stays, the troops encamped there.
			See(run, "Speed Up");
			Assert.StartsWith("Reinforcing (100,103)", MenuMgr.getInstance().MainChrom.marchSlots[0].title.txt);
			FinishWithGems(run, MenuMgr.getInstance().MainChrom.marchSlots[0].btnSelect);
			run.RunUntil(() => _Global.INT32(OwnMarch(1)["marchStatus"]) == Constant.MarchStatus.DEFENDING);
			See(run, "Encamped at (100,103) with 200 troops");
			Assert.Equal(0, Units(2));

			// Recalled from the rally point's movements, the list shows it on its way home.
			OpenBuilding(run, Constant.Building.RALLY_SPOT, 3, "Rally Spot (Lv.1)");
			Click(run, "Troop Movement");
			Click(run, "Reinforce");
			See(run, "Status: Defending");
			// A seed update reloads the marches, each a new object (one asked for while another is on its
			// way is dropped: it is asked for again until the reload comes); the detail stays open.
			object shown = RallyPoint.instance().getMoveMentList(CITY)[0];
			run.RunUntil(delegate {
				if (RallyPoint.instance().getMoveMentList(CITY)[0] != shown)
					return true;
				GameMain.instance().seedUpdate(true);
				return false;
			});
			Ready(run);
			Assert.Contains("Status: Defending", PlayerLoop.DrawnTexts());
			Click(run, "Recall");
			run.RunUntil(() => _Global.INT32(OwnMarch(1)["marchStatus"]) == Constant.MarchStatus.RETURNING);
			PlayerLoop.RunFrames(4);
			Assert.Contains(PlayerLoop.DrawnTexts(), t => t.StartsWith("Returning(") && t != "Returning(00:00:00)");
		}
	}

	[Fact]
	public void AScoutOfAWildArrivesAndItsReportShowsInTheMail()
	{
		using (GameRun run = new GameRun())
		{
			ToWorld(run);
			Tap(run, new Vector2(320, 700));
			TileInfoPopUp popup = (TileInfoPopUp)GameMain.instance().getMapController().tileInfoPopUp.GetComponent("TileInfoPopUp");
			string place = popup.tileName.txt;
			// The tile's Scout, then the scout screen's (not Scout Now).
			Click(run, "Scout");
			See(run, "Scout(100,103)");
			Click(run, "Scout");

			// The scout in the march queue; sped up it arrives.
			See(run, "Speed Up");
			Assert.StartsWith("Scout (100,103)", MenuMgr.getInstance().MainChrom.marchSlots[0].title.txt);
			FinishWithGems(run, MenuMgr.getInstance().MainChrom.marchSlots[0].btnSelect);
			run.RunUntil(() => Scout.instance().getScout() == null);

			// The chrome's Messages (at the screen's edge of its button bar): the reports, the scout's opened.
			Tap(run, new Vector2(630, 817));
			Click(run, "Reports");
			See(run, "Scouting Report (100,103)");
			Click(run, "Scouting Report (100,103)");
			// The title's parts (kind, tile, level) joined by spaces; the wild's survey state.
			See(run, "Scouting at  " + place.Replace(" Lv.", "  Lv."));
			Assert.Contains("Ready to survey", PlayerLoop.DrawnTexts());
		}
	}
}
