using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static MilitaryJobsTests;
using static Player;

// The museum and the games of chance as a returning player does them, against the game server's
// stand-in: the museum's artifacts (a set of pieces claimed for its artifact), the wheel game (one
// turn with a wheel token, and another a minute later) and the gamble (the day's free play).
public class MuseumWheelJobsTests
{
	[Fact]
	public void TheMuseumTakesAnArtifactsPiecesForIt()
	{
		// The game data's artifact 1: item 20401 for one 20411 and two 20412.
		using (GameRun run = new GameRun(false, s => {
			s["seed"]["buildings"]["city10001"]["pos5"] = new JArray("18", "1", "5", "105");
			s["seed"]["items"]["i20411"] = "2"; s["seed"]["items"]["i20412"] = "2"; }))
		{
			OpenBuilding(run, Constant.Building.MUSEUM, 5, "Museum (Lv.1)");
			Click(run, "Artifacts");
			See(run, "Old Crown");
			Assert.Contains("Owned: <color=white>2</color>/1", PlayerLoop.DrawnTexts());
			Assert.Contains("Owned: <color=white>2</color>/2", PlayerLoop.DrawnTexts());
			// Claim: the server's reward comes in, the pieces go, the rows show what is left.
			Click(run, "Claim");
			See(run, "Done!");
			Assert.Contains("Owned: <color=white>1</color>/1", PlayerLoop.DrawnTexts());
			Assert.Contains("Owned: <color=red>0</color>/2", PlayerLoop.DrawnTexts());
			Assert.Equal(1, MyItems.instance().countForItem(20401));
		}
	}

	// Wheel 1 runs three days more; its segments (the server's state) are all 24-hour speedups (item 7); the player holds wheel tokens.
	static GameRun WheelRun(string tokens)
	{
		return new GameRun(false, s => {
			s["seed"]["wheelgame"] = new JObject { { "wheelid", 1 }, { "endtime", (System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3 * 86400).ToString() } };
			s["seed"]["items"]["i9001"] = tokens;
			s["wheel"] = new JObject { { "1", new JArray(7, 7, 7, 7, 7, 7, 7, 7) } }; });
	}

	// The spin button (a token pays for the turn), then a quick swipe along the wheel's rim: it spins, stops on the
	// server's prize and shows it.
	static void Spin(GameRun run, WheelGameMenu wheel)
	{
		Tap(run, wheel.btnSpin.GetAbsoluteRect().center);
		See(run, "Swipe the wheel to spin it!");
		Vector2 centre = wheel.rect.position + wheel.lbWheelPanel.rect.center;
		Input.PressMouse(centre.x - 200, centre.y);
		for (int i = 1; i <= 5; i++)
			Input.MoveMouse(centre.x - 200 * Mathf.Cos(i * 0.3f), centre.y - 200 * Mathf.Sin(i * 0.3f));
		Input.ReleaseMouse(centre.x - 200 * Mathf.Cos(1.5f), centre.y - 200 * Mathf.Sin(1.5f));
		run.RunUntil(() => run.TopMenu() is WheelGameChestPopMenu, 60);
		See(run, "You won 24-Hour Speedup!");
		See(run, "OK");
	}

	[Fact]
	public void TheWheelTurnsOnceForAWheelTokenAndItsPrizeComesIn()
	{
		using (GameRun run = WheelRun("1"))
		{
			// The main chrome's wheel button.
			Tap(run, MenuMgr.getInstance().MainChrom.btnWheelGame.GetAbsoluteRect().center);
			See(run, "You own 1 wheel tokens.");
			Spin(run, (WheelGameMenu)run.TopMenu());
			Assert.Equal(0, MyItems.instance().countForItem(9001));
			Assert.Equal(1, MyItems.instance().countForItem(7));
			Click(run, "OK");
			See(run, "Tap the chest to see its grand prize.");
		}
	}

	[Fact]
	public void TheWheelTurnsAgainAMinuteLater()
	{
		using (GameRun run = WheelRun("2"))
		{
			Tap(run, MenuMgr.getInstance().MainChrom.btnWheelGame.GetAbsoluteRect().center);
			See(run, "You own 2 wheel tokens.");
			WheelGameMenu wheel = (WheelGameMenu)run.TopMenu();
			Spin(run, wheel);
			Click(run, "OK");
			// A minute on (the seed's updates come every 30 seconds) the wheel still runs and turns for the second token.
			float later = Time.time + 60;
			run.RunUntil(() => Time.time > later, 60);
			Spin(run, wheel);
			Assert.Equal(0, MyItems.instance().countForItem(9001));
			Assert.Equal(2, MyItems.instance().countForItem(7));
		}
	}

	[Fact]
	public void TheDaysFreeGambleOpensABoxAndItsPrizeComesIn()
	{
		using (GameRun run = new GameRun(false, s => { s["seed"]["hasFreePlay"] = "true"; }))
		{
			// With the day's free play the game opens the gamble once the city is up.
			run.RunUntil(() => run.TopMenu() is GambleMenu);
			GambleMenu gamble = (GambleMenu)run.TopMenu();
			Click(run, "Play Free");
			See(run, "Choose a box.");
			Tap(run, gamble.btnBox5.GetAbsoluteRect().center);
			See(run, "OK");
			// The server's prize, named under the opened box, is in the player's items.
			string prize = null;
			foreach (object key in _Global.GetObjectKeys(GameMain.instance().getSeed()["items"]))
				if (Datas.getArString("itemName." + key) == gamble.giftName.txt)
					prize = (string)key;
			Assert.NotNull(prize);
			Assert.Equal(1, MyItems.instance().countForItem(prize.Substring(1)));
			// The free play is used: the next costs gems.
			Click(run, "OK");
			run.RunUntil(() => PlayerLoop.DrawnTexts().Exists(s => s.EndsWith("Cost: 5 Gems\nYou Own: 0 Token")));
		}
	}
}
