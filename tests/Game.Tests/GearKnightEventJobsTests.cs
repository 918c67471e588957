using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The gear, knight and event jobs as a returning player does them, against the game server's stand-in:
// the knight's gear (equip an arm, strengthen it), the generals' quarters (a knight assigned to a post),
// the event center (an event, its details, its prize claimed); the gamble played once.
public class GearKnightEventJobsTests
{
	const int CITY = 10001;

	static void Build(JObject state, int type, int slot)
	{
		state["seed"]["buildings"]["city" + CITY]["pos" + slot] = new JArray("" + type, "1", "" + slot, "" + (100 + slot));
	}

	static readonly System.Reflection.FieldInfo menuState = typeof(MenuMgr).GetField("state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

	static void Ready(GameRun run)
	{
		MenuMgr menus = MenuMgr.getInstance();
		run.RunUntil(() => !menus.netBlock && (MENUSTATE)menuState.GetValue(menus) == MENUSTATE.Show);
		PlayerLoop.RunFrames(10);
	}

	static void Click(GameRun run, string text)
	{
		Ready(run);
		run.Click(text);
	}

	static void Tap(GameRun run, Vector2 at)
	{
		Ready(run);
		Input.Click(at);
		PlayerLoop.RunFrames(4);
	}

	static void See(GameRun run, string text)
	{
		run.RunUntil(() => PlayerLoop.DrawnTexts().Contains(text));
		Ready(run);
	}

	[Fact]
	public void AKnightIsAssignedToAPostInTheGeneralsQuarters()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) { Build(s, Constant.Building.GENERALS_QUARTERS, 6); }))
		{
			Building.instance().openStandardBuilding(Constant.Building.GENERALS_QUARTERS, 6);
			See(run, "Generals' Quarters (Lv.1)");
			Click(run, "Posts");
			Assert.DoesNotContain("Unassign", PlayerLoop.DrawnTexts());
			// The last post, the builder's: the idle knight (the seed's) is offered.
			Click(run, "Assign");
			See(run, "Assign Builder");
			Click(run, "Assign");
			See(run, "The knight takes the post.");
			// The post shows its holder, the seed the server's answer.
			See(run, "Unassign");
			Assert.Contains(General.getKnightShowName("1", 1), PlayerLoop.DrawnTexts());
			Assert.Equal("1", _Global.GetString(GameMain.instance().getSeed()["leaders"]["city" + CITY]["politicsKnightId"]));
			Assert.Equal(9, _Global.INT32(GameMain.instance().getSeed()["knights"]["city" + CITY]["knt1"]["knightEnergy"]));
		}
	}

	[Fact]
	public void AnEventIsSeenInTheEventCenterAndItsPrizeClaimed()
	{
		long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			// An event that has ended, its prize (two 1-minute speedups) won and not yet claimed.
			s["seed"]["geEvent"] = JObject.Parse("{events: {e7: {eventId: '7', name: 'Harvest Festival', image: 'event_7', startTime: " + (now - 86400)
				+ ", endTime: " + (now - 3600) + ", rewardEndTime: " + (now + 86400) + ", viewDetail: '1', status: '1', prize: '1', rewardType: '3',"
				+ " desc1: 'Gather the most food.', desc2: '', scoreName: 'Food', rewards: {i1: 2}}}}"); }))
		{
			Tap(run, MenuMgr.getInstance().MainChrom.btnEventCenter.GetAbsoluteRect().center);
			See(run, "Harvest Festival");
			EventCenterMenu events = (EventCenterMenu)run.TopMenu();
			Assert.Contains("You won a prize!", PlayerLoop.DrawnTexts());
			Tap(run, ((EventCenterItem)events.eventList.GetItem(0)).btnSelect.GetAbsoluteRect().center);
			See(run, "Gather the most food.");
			Click(run, "Claim");
			See(run, "1-Minute Speedup x2");
			Assert.Equal(2L, MyItems.instance().countForItem(1));
			Click(run, "OK");
			See(run, "Prize claimed.");
			Assert.DoesNotContain("Claim", PlayerLoop.DrawnTexts());
		}
	}

	// The server's state file as it stands (null while it is being written).
	static JObject ServerState(GameRun run)
	{
		try { return JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(run.dir, "state.json"))); }
		catch (System.Exception) { return null; }
	}

	[Fact]
	public void AKnightPutsOnAnArmAndItIsStrengthened()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			Build(s, Constant.Building.GENERALS_QUARTERS, 6);
			// The server has the gear on, with strengthening; the player has seen the gear screen's tutorial.
			s["seed"]["serverSetting"]["gearMainControl"] = "1";
			s["seed"]["serverSetting"]["gearLevelUpControl"] = "1";
			s["fteSteps"] = new JObject(new JProperty("fte101", 1));
			// A sword no knight wears, a hammer.
			s["arms"] = JObject.Parse("{'501': {uid: 501, gid: 1001, t: 1, at: 40, hp: 16, tr: 200, il: false, ls: 1, cl: 0, ce: 0, te: 100, knight: 0, status: 0,"
				+ " s: {a0: {i: 2, p: 2, s: 0}, a1: {i: 1, p: 1, s: 0}}}}");
			s["seed"]["items"]["i3201"] = "1"; }))
		{
			// The generals' quarters: the knight's Equip opens his gear.
			Building.instance().openStandardBuilding(Constant.Building.GENERALS_QUARTERS, 6);
			See(run, "Generals' Quarters (Lv.1)");
			Click(run, "Knights");
			Click(run, "Equip");
			run.RunUntil(() => run.TopMenu() is GearMenu);
			See(run, "Equipment");
			GearMenu gear = (GearMenu)run.TopMenu();

			// The sword dragged from the list onto the knight: held, moved, let go. He wears it; the server keeps it.
			ScrollList list = ((GearEquipment)gear.tabControl.Items[0]).weaponsView;
			Vector2 at = list.rect.position + list.GetItem(0).rect.center;
			Input.PressMouse(at.x, at.y);
			PlayerLoop.RunFrames(30);
			Input.MoveMouse(320, 420);
			PlayerLoop.RunFrames(5);
			Input.ReleaseMouse(320, 420);
			Arm sword = GearManager.Instance().GearWeaponry.GetArm(501);
			run.RunUntil(() => sword.KnightID == 1);
			run.RunUntil(() => ServerState(run) != null && (string)ServerState(run)["arms"]["501"]["knight"] == "1");

			// His information: the sword's row; its forge button opens the strengthen page.
			Click(run, "Information");
			See(run, "Iron Sword");
			Assert.Contains("No shield worn", PlayerLoop.DrawnTexts());
			Tap(run, ((GearGeneralsInfoPanel)gear.tabControl.Items[1]).prefabKnightInfo.prefabEquipItem.reinforceBtn.GetAbsoluteRect().center);
			run.RunUntil(() => run.TopMenu() is ArmMenu);
			See(run, "Next level:1");

			// The hammer (the row after the no-hammer one) tapped twice: the server raises the sword a level.
			StrengthenTab forge = (StrengthenTab)((ArmMenu)run.TopMenu()).tabControl.Items[1];
			Vector2 hammer = ((StrengthenItem)forge.strengthenItemsView.getUIObjectAt(1)).GetAbsoluteRect().center;
			Input.Click(hammer);
			PlayerLoop.RunFrames(3);
			Input.Click(hammer);
			See(run, "Strengthened!");
			Assert.Equal(1, sword.SkillLevel);
			Assert.Contains("Next level:2", PlayerLoop.DrawnTexts());
			Assert.Equal(0L, MyItems.instance().countForItem(3201));
			Assert.Equal(1, (int)ServerState(run)["arms"]["501"]["cl"]);
		}
	}

	// How many items of the game data's item list the player holds.
	static long ItemsHeld()
	{
		long n = 0;
		foreach (object key in _Global.GetObjectKeys(Datas.instance().itemlist()))
			n += MyItems.instance().countForItem(_Global.INT32(((string)key).Substring(1)));
		return n;
	}

	[Fact]
	public void TheGambleIsPlayedOnceForFree()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) { s["seed"]["hasFreePlay"] = "true"; }))
		{
			// The chrome's buttons swiped to the left: Gamble comes into view.
			Ready(run);
			Input.PressMouse(600, 817);
			for (int i = 1; i <= 10; i++)
				Input.MoveMouse(600 - 30 * i, 817);
			Input.ReleaseMouse(300, 817);
			Click(run, "Gamble");
			See(run, "Merlin's Gift");
			GambleMenu gamble = (GambleMenu)run.TopMenu();
			long held = ItemsHeld();

			// The day's free game: a box chosen, the server's prize is in it and joins the items.
			Click(run, "Free Play");
			See(run, "Choose a box.");
			Tap(run, gamble.btnBox5.GetAbsoluteRect().center);
			See(run, "The gift is in your items.");
			Assert.Contains(gamble.giftName.txt, PlayerLoop.DrawnTexts());
			Assert.Equal(held + 1, ItemsHeld());
			Assert.Equal("false", _Global.GetString(GameMain.instance().getSeed()["hasFreePlay"]));

			// OK: the next game takes a token (none is held: it is bought and played).
			Click(run, "OK");
			See(run, "Play");
			Assert.True(gamble.btnBuyAndPlay.isVisible());
			Assert.DoesNotContain("Free Play", PlayerLoop.DrawnTexts());
		}
	}
}
