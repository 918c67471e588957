using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static MilitaryJobsTests;
using static Player;

// The gear, knight and event jobs as a returning player does them, against the game server's stand-in:
// the knight's gear (equip an arm, strengthen it; the gear screen's tutorial, its lit tab), the generals'
// quarters (a knight assigned to a post), the event center (an event, its details, its prize claimed).
public class GearKnightEventJobsTests
{
	[Fact]
	public void AKnightIsAssignedToAPostInTheGeneralsQuarters()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) { Build(s, Constant.Building.GENERALS_QUARTERS, 6); }))
		{
			OpenBuilding(run, Constant.Building.GENERALS_QUARTERS, 6, "Generals' Quarters (Lv.1)");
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
	public void TheGearTutorialsLitTabSwitchesThePageAndTheTabsStillSwitchAfterIt()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			Build(s, Constant.Building.GENERALS_QUARTERS, 6);
			s["seed"]["serverSetting"]["gearMainControl"] = "1"; }))
		{
			OpenBuilding(run, Constant.Building.GENERALS_QUARTERS, 6, "Generals' Quarters (Lv.1)");
			Click(run, "Knights");
			Click(run, "Equip");
			run.RunUntil(() => run.TopMenu() is GearMenu);
			ToolBar tabs = ((GearMenu)run.TopMenu()).tabControl.toolBar;
			// The gear screen's tutorial (the screen's first visit): its talk tapped on, then the tabs lit (the
			// step takes the tabs' handler).
			See(run, "Here you equip your knights with gear. Then tap the lit tab to see another page.");
			Tap(run, new Vector2(320, 800));
			run.RunUntil(() => (tabs.indexChangedFunc as CompilerGeneratedNamespace.CompilerGenerated.IntHandler)?.func.Target is GuideControlValueChanged);
			Click(run, "Information");
			See(run, "No sword worn");
			run.RunUntil(() => NewFteMgr.Instance().IsFteCompleted(101));
			// After it the tabs still switch the page.
			Click(run, "Equipment");
			See(run, "Bonuses");
			Click(run, "Information");
			See(run, "No sword worn");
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
			Assert.True(run.TopMenu() is EventAwardMenu);
			Assert.Equal(2L, MyItems.instance().countForItem(1));
			Click(run, "OK");
			See(run, "Prize claimed.");
			Assert.DoesNotContain("Claim", PlayerLoop.DrawnTexts());
		}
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
			// Two swords no knight wears, a hammer.
			string sword = "gid: 1001, t: 1, at: 40, hp: 16, tr: 200, il: false, ls: 1, cl: 0, ce: 0, te: 100, knight: 0, status: 0, s: {a0: {i: 2, p: 2, s: 0}, a1: {i: 1, p: 1, s: 0}}";
			s["arms"] = JObject.Parse("{'501': {uid: 501, " + sword + "}, '502': {uid: 502, " + sword + "}}");
			s["seed"]["items"]["i3201"] = "1"; }))
		{
			// The generals' quarters: the knight's Equip opens his gear.
			OpenBuilding(run, Constant.Building.GENERALS_QUARTERS, 6, "Generals' Quarters (Lv.1)");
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
			run.RunUntil(() => GearManager.Instance().GearWeaponry.GetArm(501).KnightID == 1);
			run.RunUntil(() => (string)run.ServerState()["arms"]["501"]["knight"] == "1");
			// The other sword, tapped twice in the list: he wears it instead. The server keeps it. (The knight's
			// save blocks the screen until its answer comes.)
			Ready(run);
			at = list.rect.position + list.GetItem(0).rect.center;
			Input.Click(at);
			PlayerLoop.RunFrames(3);
			Input.Click(at);
			Arm sword = GearManager.Instance().GearWeaponry.GetArm(502);
			run.RunUntil(() => sword.KnightID == 1);
			run.RunUntil(() => (string)run.ServerState()["arms"]["502"]["knight"] == "1");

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
			Assert.Equal(1, (int)run.ServerState()["arms"]["502"]["cl"]);

			// Closed, the forge's pages are let go by the gestures: none of them, nor its covered area, is
			// still told of a touch. (A destroyed object equals null, so the lists are searched by reference.)
			ArmMenu forgeMenu = (ArmMenu)run.TopMenu();
			Input.PressKey(KeyCode.Escape);
			System.Reflection.BindingFlags own = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
			run.RunUntil(() => {
				foreach (string list in new[] { "mReceivers", "mTouchables" })
					foreach (object o in (System.Collections.IEnumerable)typeof(GestureManager).GetField(list, own).GetValue(GestureManager.Instance()))
						foreach (UIObject page in forgeMenu.tabControl.Items)
							if (ReferenceEquals(o, page) || ReferenceEquals(o, page.GetType().GetField("ocupied", own)?.GetValue(page)))
								return false;
				return true;
			});
		}
	}
}
