using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The gear, knight and event jobs as a returning player does them, against the game server's stand-in:
// the knight's gear (equip an arm, strengthen it), the generals' quarters (a knight assigned to a post),
// the event center (an event, its details, its prize claimed).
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
}
