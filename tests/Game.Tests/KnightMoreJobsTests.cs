using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static MilitaryJobsTests;
using static Player;

// More knight jobs as a returning player does them, against the game server's stand-in: a knight's
// experience boost (an experience item used on him from the generals' quarters).
public class KnightMoreJobsTests
{
	[Fact]
	public void AKnightGainsExperienceFromAnItem()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			Build(s, Constant.Building.GENERALS_QUARTERS, 6);
			s["seed"]["items"]["i361"] = "1"; }))
		{
			Building.instance().openStandardBuilding(Constant.Building.GENERALS_QUARTERS, 6);
			See(run, "Generals' Quarters (Lv.1)");
			Click(run, "Knights");
			Click(run, "+Exp");
			run.RunUntil(() => run.TopMenu() is GenExpBoostMenu);
			See(run, "Training Scroll");
			Assert.Contains("Own: 1", PlayerLoop.DrawnTexts());
			// The scroll used: the server's 100 experience take Arthur from level 1 to 3 (40 of the 60 to the next).
			Click(run, "Use");
			run.RunUntil(() => run.TopMenu() is GeneralMenu);
			See(run, "40/60");
			See(run, "Training Scroll used: the knight gains experience.");
			Assert.Equal(0L, MyItems.instance().countForItem(361));
			Assert.Equal("100", (string)run.ServerState()["seed"]["knights"]["city" + CITY]["knt1"]["experience"]);
		}
	}
}
