using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The city's jobs as a returning player does them: taps on the city and field slots, the build and
// building menus, the build queue and its speed-ups, a building demolished with the shop's tool, research,
// the palace, the resource and building screens, quests, level up, the workshop and the city switch,
// against the game server's stand-in.
public class CityJobsTests
{
	// A tap on what stands on a slot (the engine's ray hits its box); the menu opens when the tap's flash is over.
	static void Tap(GameRun run, int slot)
	{
		Vector2 p = GameMain.instance().getSlotScreenPos(slot);
		TapAt(run, new Vector2(p.x, Screen.height - p.y));
	}

	static void TapAt(GameRun run, Vector2 gui)
	{
		Input.Click(gui);
		Frames(run, 40);
	}

	// Frames in real time, so the server's answers come in between.
	static void Frames(GameRun run, int n)
	{
		int end = Time.frameCount + n;
		run.RunUntil(() => Time.frameCount >= end && !MenuMgr.getInstance().netBlock);
	}

	static void Click(GameRun run, string text)
	{
		run.Click(text);
		Frames(run, 20);
	}

	static HashObject Seed { get { return GameMain.instance().getSeed(); } }

	static string Slot(int slot) { return Seed["buildings"]["city10001"]["pos" + slot] == null ? null : Seed["buildings"]["city10001"]["pos" + slot][_Global.ap + 1].Value.ToString(); }

	static Action<JObject> With(params object[] slotAndType)
	{
		return s =>
		{
			for (int i = 0; i < slotAndType.Length; i += 2)
				s["seed"]["buildings"]["city10001"]["pos" + slotAndType[i]] = new JArray(slotAndType[i + 1].ToString(), "1", slotAndType[i].ToString(), "20" + i);
		};
	}

	[Fact]
	public void AnEmptySlotBuildsAVillaAndGemsFinishItInTheQueue()
	{
		using (GameRun run = new GameRun())
		{
			Tap(run, 5);
			Assert.IsType<CreatBuilding>(run.TopMenu());
			Click(run, "Villa");
			Assert.Contains("Time: 00:00:30", PlayerLoop.DrawnTexts());
			Click(run, "Build");
			run.RunUntil(() => PlayerLoop.DrawnTexts().Exists(t => t.StartsWith("Villa (Lv.1) 00:00:")));
			Assert.Equal("0", Slot(5));
			Click(run, "Speed Up");
			Click(run, "1 gems: Finish Now");
			run.RunUntil(() => Slot(5) == "1" && run.TopMenu() is MainChrom && !PlayerLoop.DrawnTexts().Exists(t => t.StartsWith("Villa (Lv.")));
			Assert.Equal(99, Payment.instance().DisplayGems);
		}
	}

	[Fact]
	public void ALevelFourLordBuildsAtOnceWithGems()
	{
		using (GameRun run = new GameRun(false, s => s["seed"]["player"]["title"] = "4"))
		{
			Tap(run, 6);
			Click(run, "Villa");
			Click(run, "Build Now");
			run.RunUntil(() => Slot(6) == "1");
			Assert.True(Payment.instance().DisplayGems < 100);
			// The city held the villa's cost (50 gold, 200 food, 300 wood): it is taken, the gems paid the time.
			Assert.Equal(950, Resource.instance().getCountForTypeInSeed(Constant.ResourceType.GOLD, 10001));
		}
	}

	[Fact]
	public void ABuiltSlotsMenuUpgradesCancelsAndSalvages()
	{
		using (GameRun run = new GameRun(false, With(5, 5)))
		{
			Tap(run, 5);
			Assert.Contains("Next level: room for 300 people.", PlayerLoop.DrawnTexts());
			Click(run, "Upgrade");
			run.RunUntil(() => PlayerLoop.DrawnTexts().Exists(t => t.StartsWith("Villa (Lv.2) 00:0")));
			Assert.Equal(800, Resource.instance().getCountForTypeInSeed(Constant.ResourceType.GOLD, 10001));
			Tap(run, 5);
			Click(run, "Cancel");
			Click(run, "Confirm");
			// Half the gold (200) back.
			run.RunUntil(() => Resource.instance().getCountForTypeInSeed(Constant.ResourceType.GOLD, 10001) == 900);
			Tap(run, 5);
			Click(run, "Salvage");
			Click(run, "OK");
			run.RunUntil(() => Slot(5) == null && GameMain.instance().getCityController().transform.Find("5") != null);
			Tap(run, 5);
			Assert.IsType<CreatBuilding>(run.TopMenu());
		}
	}

	[Fact]
	public void AnHourglassFromTheSpeedUpListEndsTheBuild()
	{
		using (GameRun run = new GameRun())
		{
			Tap(run, 5);
			Click(run, "Villa");
			Click(run, "Build");
			Click(run, "Speed Up");
			// The first row: the minute hourglass, bought and used at once (a minute is more than the 30 s left).
			Click(run, "Buy & Use");
			run.RunUntil(() => Slot(5) == "1");
			Assert.Equal("0", Seed["items"]["i1"] == null ? "0" : Seed["items"]["i1"].Value.ToString());
		}
	}

	[Fact]
	public void TheAcademyResearchesAndGemsFinishIt()
	{
		using (GameRun run = new GameRun(false, With(2, 11)))
		{
			Tap(run, 2);
			Click(run, "Technologies");
			Click(run, "Irrigation (Lv.0)");
			Click(run, "Research");
			run.RunUntil(() => PlayerLoop.DrawnTexts().Exists(t => t.StartsWith("Irrigation (Lv.1) 00:00:")));
			Tap(run, 2);
			Click(run, "Technologies");
			Click(run, "Irrigation (Lv.0)");
			Click(run, "Speed Up");
			Click(run, "1 gems: Finish Now");
			run.RunUntil(() => PlayerLoop.DrawnTexts().Contains("Irrigation (Lv.1)"));
			Assert.Equal(1, _Global.INT32(Seed["tech"]["tch1"]));
			Assert.Null(Research.instance().getItemAtQueue(0, 10001));
		}
	}

	[Fact]
	public void ThePalaceChangesTheTaxRateTypedIn()
	{
		using (GameRun run = new GameRun())
		{
			Tap(run, 0);
			Assert.Contains("Level 2: 12 field plots, 2 wilds held.", PlayerLoop.DrawnTexts());
			Click(run, "Overview");
			Click(run, "20");
			// Typed past the slider's 100: the field keeps 100; then the done key.
			Input.TypeText("\b\b135");
			Frames(run, 3);
			Input.TypeText("\n");
			Frames(run, 3);
			Click(run, "Change Tax Rate");
			run.RunUntil(() => PlayerLoop.DrawnTexts().Contains("The tax rate has been changed."));
			Assert.Equal(100, _Global.INT32(Seed["citystats"]["city10001"]["gold"][_Global.ap + 1]));
		}
	}

	[Fact]
	public void ADemolitionToolBoughtInTheShopDemolishesABuilding()
	{
		// A villa of level 2 (Demolish is offered past level 1).
		using (GameRun run = new GameRun(false, s => { s["seed"]["buildings"]["city10001"]["pos5"] = new JArray("5", "2", "5", "205"); }))
		{
			// Without the tool, Demolish offers the shop: its general list sells the tool for 20 gems.
			Tap(run, 5);
			Click(run, "Demolish");
			Click(run, "Buy");
			Assert.IsType<InventoryMenu>(run.TopMenu());
			Player.See(run, "Demolition Tool");
			InventoryObj tool = (InventoryObj)((InventoryMenu)run.TopMenu()).shopList.GetItem(0);
			Assert.Equal("Demolition Tool", tool.title.txt);
			TapAt(run, tool.btnSelect.GetAbsoluteRect().center);
			Assert.Equal(1L, MyItems.instance().countForItem(9));
			Assert.Equal(80L, Payment.instance().DisplayGems);
			Input.PressKey(KeyCode.Escape);
			run.RunUntil(() => run.TopMenu() == MenuMgr.getInstance().MainChrom);
			Player.Ready(run);

			// With it, the villa goes at once, on the screen and on the server; the tool is used up.
			Tap(run, 5);
			Click(run, "Demolish");
			Click(run, "OK");
			run.RunUntil(() => Slot(5) == null && GameMain.instance().getCityController().transform.Find("5") != null);
			Assert.Equal(0L, MyItems.instance().countForItem(9));
			JObject server = run.ServerState();
			Assert.Null(server["seed"]["buildings"]["city10001"]["pos5"]);
			Assert.Equal(0L, (long)server["seed"]["items"]["i9"]);
			Tap(run, 5);
			Assert.IsType<CreatBuilding>(run.TopMenu());
		}
	}

	[Fact]
	public void TheResourceScreenAndTheBuildingsScreensOpen()
	{
		using (GameRun run = new GameRun(false, With(6, 9, 7, 14, 8, 8)))
		{
			TapAt(run, MenuMgr.getInstance().MainChrom.btnRes.GetAbsoluteRect().center);
			Assert.IsType<ResourceMenu>(run.TopMenu());
			Assert.Contains("Population Cap: 500", PlayerLoop.DrawnTexts());
			Assert.Contains("Production: 100/h", PlayerLoop.DrawnTexts());
			string[] expected = { "Storehouse (Lv.1)", "Watch Tower (Lv.1)", "Embassy (Lv.1)" };
			for (int i = 0; i < 3; i++)
			{
				MenuMgr.getInstance().PopMenu("");
				Frames(run, 30);
				Tap(run, 6 + i);
				Assert.Contains(expected[i], PlayerLoop.DrawnTexts());
			}
		}
	}

	[Fact]
	public void TheFieldsBuildAFarmOnAPlotAndTheirCastleLeadsBackToTheCity()
	{
		using (GameRun run = new GameRun())
		{
			TapAt(run, MenuMgr.getInstance().MainChrom.btnSwitchView.GetAbsoluteRect().center);
			run.RunUntil(() => GameMain.instance().getScenceLevel() == GameMain.FIELD_SCENCE_LEVEL && GameMain.instance().getFieldController() != null);
			Frames(run, 10);
			// The palace's level opens ten plots: the eleventh has nothing on it to tap.
			Tap(run, 110);
			Assert.IsType<MainChrom>(run.TopMenu());
			Tap(run, 100);
			Assert.Contains("Mine", PlayerLoop.DrawnTexts());
			Click(run, "Farm");
			Click(run, "Build");
			run.RunUntil(() => Slot(100) == "0" && PlayerLoop.DrawnTexts().Exists(t => t.StartsWith("Farm (Lv.1)")));
			FieldsController fields = GameMain.instance().getFieldController();
			Vector3 castle = fields.curCamera.WorldToScreenPoint(fields.castle.transform.position);
			TapAt(run, new Vector2(castle.x, Screen.height - castle.y));
			run.RunUntil(() => GameMain.instance().getScenceLevel() == GameMain.CITY_SCENCE_LEVEL);
		}
	}

	[Fact]
	public void ADoneQuestsRewardIsClaimed()
	{
		using (GameRun run = new GameRun(false, With(5, 5)))
		{
			Click(run, "Quests");
			Assert.Contains("A Home for Your People", PlayerLoop.DrawnTexts());
			Click(run, "Claim");
			run.RunUntil(() => Seed["quests"]["q1001"] != null);
			Assert.Contains("Reward claimed:\nFood: 500  Lumber: 500  \n", PlayerLoop.DrawnTexts());
			Assert.Equal(5500, Resource.instance().getCountForTypeInSeed(Constant.ResourceType.FOOD, 10001));
		}
	}

	[Fact]
	public void MightPastTheNextLevelOpensTheLevelUpMenu()
	{
		using (GameRun run = new GameRun(false, s => s["seed"]["player"]["might"] = "150"))
		{
			run.RunUntil(() => run.TopMenu() is LevelupMenu);
			Assert.Contains("Lv.2", PlayerLoop.DrawnTexts());
			run.RunUntil(() => Seed["quests"]["q11002"] != null);
			Assert.Equal(2, GameMain.instance().getPlayerLevel());
		}
	}

	[Fact]
	public void TheWorkshopCraftsARubyFromShards()
	{
		using (GameRun run = new GameRun(false, s => { With(9, 16)(s); s["seed"]["items"]["i3101"] = "3"; }))
		{
			Tap(run, 9);
			Click(run, "Crafting");
			WorkShopMenu workshop = (WorkShopMenu)run.TopMenu();
			TapAt(run, ((CraftItem)workshop.rubyList.scroll.newComponent[0]).btn_next.GetAbsoluteRect().center);
			Assert.Contains("Owned: 3/2", PlayerLoop.DrawnTexts());
			Click(run, "Craft");
			run.RunUntil(() => MyItems.instance().countForItem(3001) == 1);
			Assert.Equal(1, MyItems.instance().countForItem(3101));
		}
	}

	[Fact]
	public void TheCitiesPopupSwitchesToTheSecondCity()
	{
		Action<JObject> secondCity = s =>
		{
			JObject seed = (JObject)s["seed"];
			((JArray)seed["cities"]).Add(new JArray("10002", "Second City", "110", "110", "1", "110110", "2"));
			foreach (JProperty p in seed.Properties())
				foreach (string key in new string[] { "city", "c" })
					if (p.Value is JObject && p.Value[key + "10001"] != null)
						p.Value[key + "10002"] = p.Value[key + "10001"].DeepClone();
			seed["knights"]["city10002"] = new JObject();
		};
		using (GameRun run = new GameRun(false, secondCity))
		{
			TapAt(run, MenuMgr.getInstance().MainChrom.btnCities.GetAbsoluteRect().center);
			Cities cities = (Cities)MenuMgr.getInstance().getMenu("Cities");
			TapAt(run, ((NewcityItem)cities.cityList.newComponent[1]).btnSelect.GetAbsoluteRect().center);
			run.RunUntil(() => PlayerLoop.DrawnTexts().Contains("Second City"));
			Assert.Equal(10002, GameMain.instance().getCurCityId());
			Assert.Contains("(110, 110)", PlayerLoop.DrawnTexts());
		}
	}

	[Fact]
	public void ABuildingWaitsForThePalaceAndForTheOneBuildAtATime()
	{
		using (GameRun run = new GameRun())
		{
			// The palace's next level needs a villa: no way to upgrade it yet.
			Tap(run, 0);
			Assert.Contains("Requirements not met.", PlayerLoop.DrawnTexts());
			MenuMgr.getInstance().PopMenu("");
			Frames(run, 30);
			Tap(run, 5);
			Click(run, "Villa");
			Click(run, "Build");
			run.RunUntil(() => PlayerLoop.DrawnTexts().Exists(t => t.StartsWith("Villa (Lv.1)")));
			// A second build while one runs: below level 4 the button pays the running one off instead.
			Tap(run, 6);
			Click(run, "Villa");
			Assert.Contains("One building at a time.", PlayerLoop.DrawnTexts());
			// A tap on the city while a menu is open opens nothing more.
			Tap(run, 7);
			Assert.IsType<CreatBuilding>(run.TopMenu());
		}
	}
}
