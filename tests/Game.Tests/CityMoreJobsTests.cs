using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Player;

// More of the city's jobs as a returning player does them, against the game server's stand-in: a
// building's help button opens its help; a boost used from the main chrome's buffs runs with its time;
// the server's food grows at the rate the city shows (research and a boost), and a month-long boost lasts 30 days;
// a new city is founded on a plain from the cities list and the game restarts with it; a building at its
// top level takes a prestige.
public class CityMoreJobsTests
{
	static Action<JObject> Villa = s => s["seed"]["buildings"]["city10001"]["pos5"] = new JArray("5", "1", "5", "205");

	// A tap on what stands on a slot; its menu opens when the tap's flash is over.
	static void TapSlot(GameRun run, int slot)
	{
		Ready(run);
		Vector2 p = GameMain.instance().getSlotScreenPos(slot);
		Input.Click(new Vector2(p.x, Screen.height - p.y));
		PlayerLoop.RunFrames(40);
	}

	[Fact]
	public void ABuildingsHelpButtonShowsItsHelp()
	{
		using (GameRun run = new GameRun(false, s => { Villa(s); s["seed"]["buildings"]["city10001"]["pos6"] = new JArray("20", "1", "6", "206"); }))
		{
			TapSlot(run, 5);
			StandardBuildingContent content = (StandardBuildingContent)typeof(StandardBuilding).GetField("buildingContent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(run.TopMenu());
			Tap(run, content.btnHelp.GetAbsoluteRect().center);
			// The villa's topic: its name under the head bar, its sections in the scroll.
			run.RunUntil(() => run.TopMenu() is InGameHelp);
			See(run, "What a Villa does");
			foreach (string text in new[] { "Help", "Villa", "Upgrading" })
				Assert.Contains(text, PlayerLoop.DrawnTexts());
			// Back in the city, the relief station's topic has no sections: its help opens all the same.
			while (!(run.TopMenu() is MainChrom))
			{
				Ready(run);
				Input.PressKey(KeyCode.Escape);
				PlayerLoop.RunFrames(4);
			}
			TapSlot(run, 6);
			content = (StandardBuildingContent)typeof(StandardBuilding).GetField("buildingContent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(run.TopMenu());
			Assert.Equal("", Errors(() => {
				Tap(run, content.btnHelp.GetAbsoluteRect().center);
				run.RunUntil(() => run.TopMenu() is InGameHelp);
				See(run, "Relief Station"); }));
		}
	}

	[Fact]
	public void ABoostUsedFromTheBuffIconsRunsWithItsTime()
	{
		using (GameRun run = new GameRun(false, s => s["seed"]["items"]["i101"] = "1"))
		{
			// With no buff running, the icons' button is their last slot.
			Tap(run, MenuMgr.getInstance().MainChrom.buffObj.iconBuff5.rect.center);
			See(run, "Gold production +100%");
			Click(run, "Gold production +100%");
			See(run, "Owned: 1");
			Click(run, "Use");
			// The server's seven days count down on the buff's page; the boost is used up.
			run.RunUntil(() => PlayerLoop.DrawnTexts().Exists(t => t.StartsWith("167:59:")));
			Assert.Contains("Owned: 0", PlayerLoop.DrawnTexts());
			Assert.Equal(0L, MyItems.instance().countForItem(101));
			Assert.True(long.Parse((string)run.ServerState()["seed"]["bonus"]["bC1000"]["bT1001"]) > GameMain.unixtime());
			// The chrome shows its icon.
			Assert.True(_Global.IsValueInArray(BuffAndAlert.instance().buffIconForMainChrome, Constant.BuffType.BUFF_TYPE_RESOURCE));
		}
	}

	[Fact]
	public void TheServersFoodGrowsAtTheBoostedRateTheCityShowsAndALongBoostLastsAMonth()
	{
		long hourAgo = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 3600;
		using (GameRun run = new GameRun(false, s => {
			// The research's first level for food (+10%), a food boost running (+25%); the server last
			// settled an hour ago. A month-long food boost in the items.
			s["seed"]["tech"]["tch1"] = "1";
			s["seed"]["bonus"]["bC1100"]["bT1101"] = (hourAgo + 7200).ToString();
			s["seed"]["items"]["i112"] = "1";
			s["settled"] = hourAgo; }))
		{
			// The city's resources: the farms' 100 an hour, shown as 135; the server's stock grew so in the hour.
			Tap(run, MenuMgr.getInstance().MainChrom.btnRes.GetAbsoluteRect().center);
			See(run, "Production: 135/h");
			long grown = long.Parse((string)run.ServerState()["seed"]["resources"]["city10001"]["rec1"][0]) - 5000 * 3600;
			Assert.InRange(grown, 135 * 3600, 135 * 3900);
			// The food's Boost: the month-long one used, it runs for 30 days.
			Tap(run, PlayerLoop.drawn.Find(c => c.text == "Boost").rect.center);
			See(run, "Food production up by 25% for 30 days.");
			Click(run, "Use");
			See(run, "The boost is on.");
			Assert.Contains(PlayerLoop.DrawnTexts(), t => t.StartsWith("( +25% 719:59:"));
			Assert.InRange((long)run.ServerState()["seed"]["bonus"]["bC1100"]["bT1101"] - GameMain.unixtime(), 30 * 86400 - 60, 30 * 86400);
		}
	}

	[Fact]
	public void ANewCityIsFoundedOnAPlainAndTheGameRestartsWithIt()
	{
		using (GameRun run = new GameRun(false, s => {
			// The second city's needs (buildCityReqs): level 8, its deed, a plain held.
			s["seed"]["player"]["title"] = "8";
			s["seed"]["items"]["i931"] = "1";
			s["seed"]["wilderness"]["city10001"] = JObject.Parse("{t101102: {tileId: '101102', xCoord: '101', yCoord: '102', tileLevel: '4', tileType: '50'}}"); }))
		{
			Tap(run, MenuMgr.getInstance().MainChrom.btnCities.GetAbsoluteRect().center);
			Ready(run);
			Cities cities = (Cities)MenuMgr.getInstance().getMenu("Cities");
			Tap(run, ((NewcityItem)cities.cityList.newComponent[1]).btnSelect.GetAbsoluteRect().center);
			See(run, "Choose a plain");
			Click(run, "Plain(Lv. 4) (101,102)");
			See(run, "Name your city");
			CreatNewCity creat = (CreatNewCity)run.TopMenu();
			TypeInto(run, creat.rect.position + creat.cityName.rect.position + creat.cityName.nameTextfiled.rect.center, "Harbor");
			Click(run, "Create");
			See(run, "Your new city is founded! The game restarts to bring you there.");
			Click(run, "Restart");
			run.RunUntil(GameRun.CityUp, 90);
			// The new game's seed: the city on the plain, the plain no longer a wild tile.
			HashObject city = GameMain.instance().getSeed()["cities"][_Global.ap + 1];
			Assert.Equal(new[] { "10002", "Harbor", "101", "102" }, new[] { 0, 1, 2, 3 }.Select(i => city[_Global.ap + i].Value.ToString()).ToArray());
			Assert.Null(GameMain.instance().getSeed()["wilderness"]["city10001"]["t101102"]);
		}
	}

	[Fact]
	public void AVillaAtItsTopLevelTakesAPrestige()
	{
		using (GameRun run = new GameRun(false, s => {
			// The villa's last level (10), its prestige's needs: the palace at 10, the resources.
			s["seed"]["buildings"]["city10001"]["pos0"][1] = "10";
			s["seed"]["buildings"]["city10001"]["pos5"] = new JArray("5", "10", "5", "205");
			s["seed"]["citystats"]["city10001"]["gold"][0] = "10000";
			foreach (JProperty r in ((JObject)s["seed"]["resources"]["city10001"]).Properties())
				r.Value[0] = (50000 * 3600).ToString(); }))
		{
			TapSlot(run, 5);
			Click(run, "Prestige");
			run.RunUntil(() => run.TopMenu() is PrestigeConfirmMenu);
			// The next tier's first and last levels, what they give.
			See(run, "Level 1 bonus");
			foreach (string text in new[] { "Next level: room for 6600 people.", "Level 2 bonus", "Next level: room for 7700 people." })
				Assert.Contains(text, PlayerLoop.DrawnTexts());
			Click(run, "Prestige");
			// Built as level 11, shown as the tier's level 1; its cost paid.
			run.RunUntil(() => PlayerLoop.DrawnTexts().Exists(t => t.StartsWith("Villa (Lv.1) 08:3")));
			Assert.Equal(11, (int)run.ServerState()["seed"]["queue_con"]["city10001"][0][1]);
			Assert.Equal(4000, Resource.instance().getCountForTypeInSeed(Constant.ResourceType.GOLD, 10001));
		}
	}
}
