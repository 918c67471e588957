using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Player;

// A battle report in the player's mail, as a player reads it: the mail's Reports tab lists it, the
// report opens with the battle's result and the two sides, and its arrow opens the detail
// (SubEmailDetail) with each side's troops, how many fought and how many are left.
public class ReportJobsTests
{
	[Fact]
	public void ABattleReportOpensWithItsDetailOfBothSidesTroops()
	{
		// The player's attack from (100,100) on a city at (101,104), won: a report of the attacking side
		// (1), as the server's report box holds it (header and report one record).
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			s["mail"] = new JObject { { "newReport", true }, { "report", new JArray(new JObject {
				{ "rid", "900" }, { "marchtype", 4 }, { "side", 1 }, { "messageRead", 0 }, { "unixTime", 1700000000 }, { "date", "2023-11-14 22:13" },
				{ "subject", "Battle Report (101,104)" }, { "xcoord", "101" }, { "ycoord", "104" }, { "tiletype", 51 }, { "tilelv", 3 },
				{ "defid", "1002" }, { "defnm", "Lord1002" }, { "defCityId", "10009" }, { "atknm", "Lord1001" }, { "atkCityId", "10001" },
				{ "atkxcoord", "100" }, { "atkycoord", "100" }, { "winner", 1 }, { "loot", new JArray(1000, 500, 0, 0, 0) },
				{ "fght", new JObject {
					{ "s1", new JObject { { "u5", new JArray(200, 180) } } },
					{ "s0", new JObject { { "u2", new JArray(150, 0) } } } } } }) } };
		}))
		{
			// The chrome's Messages (at the screen's edge of its button bar): the reports, the battle's opened.
			Tap(run, new Vector2(630, 817));
			Click(run, "Reports");
			See(run, "Battle Report (101,104)");
			Click(run, "Battle Report (101,104)");
			// The report: the result, the place, the attacker's and the defender's side.
			See(run, "VICTORY AGAINST THE ENEMY");
			Assert.Contains("Battle at", PlayerLoop.DrawnTexts());
			Assert.Contains("Lord1002", PlayerLoop.DrawnTexts());
			Assert.Contains("Fought:200/", PlayerLoop.DrawnTexts());
			ReportObj report = EmailMenu.getInstance().reportObj;
			Tap(run, report.btnDetailArrow.GetAbsoluteRect().center);

			// The detail: the attackers' swordsmen, 200 fought, 180 left; the defenders' militia, none left.
			run.RunUntil(() => run.TopMenu() is SubEmailDetail);
			See(run, "ATTACKERS");
			Assert.Contains("(Lord1001) - (100 , 100)- Winner\n", PlayerLoop.DrawnTexts());
			Assert.Contains("\nSwordsman\n", PlayerLoop.DrawnTexts());
			Assert.Contains("\n200\n", PlayerLoop.DrawnTexts());
			Assert.Contains("\n180\n", PlayerLoop.DrawnTexts());
			Assert.Contains("\nMilitia\n", PlayerLoop.DrawnTexts());
			Assert.Contains("\n150\n", PlayerLoop.DrawnTexts());
		}
	}
}
