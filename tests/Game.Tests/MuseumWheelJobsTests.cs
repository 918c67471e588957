using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static MilitaryJobsTests;
using static Player;

// The museum and the games of chance as a returning player does them, against the game server's
// stand-in: the museum's artifacts (a set of pieces claimed for its artifact), the wheel game (one
// turn with a wheel token, and another a minute later) and the gamble (the day's free play, a play with a token and one
// bought with gems).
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
			OpenABox(run, gamble);
			PlayTheTokensWon(run, gamble);
			// The free play is used: the next costs gems.
			run.RunUntil(() => PlayerLoop.DrawnTexts().Exists(s => s.EndsWith("Cost: 5 Gems\nYou Own: 0 Token")));
		}
	}

	[Fact]
	public void AGamblePlayTakesATokenAndOneBoughtWithGems()
	{
		using (GameRun run = new GameRun(false, s => { s["seed"]["items"]["i599"] = "1"; }))
		{
			// My items' token opens the gamble; a play takes it.
			Click(run, "Inventory");
			run.RunUntil(() => run.TopMenu() is InventoryMenu);
			Click(run, "My Items");
			See(run, "Gamble Token");
			Tap(run, ((InventoryObj2)((InventoryMenu)run.TopMenu()).myItemList.GetItem(0)).btnSelect.GetAbsoluteRect().center);
			run.RunUntil(() => run.TopMenu() is GambleMenu);
			GambleMenu gamble = (GambleMenu)run.TopMenu();
			Click(run, "Play");
			OpenABox(run, gamble);
			PlayTheTokensWon(run, gamble);
			// With none left, the buy button (its text Play) takes 5 gems for one.
			Assert.Contains("A play takes 1 token.\nCost: 5 Gems\nYou Own: 0 Token", PlayerLoop.DrawnTexts());
			Tap(run, gamble.btnBuyAndPlay.GetAbsoluteRect().center);
			OpenABox(run, gamble);
			Assert.Equal(95L, Payment.instance().DisplayGems);
			Assert.Equal("95", (string)run.ServerState()["seed"]["player"]["gems"]);
		}
	}

	// A prize may be a token (the server draws from the shop's items): each is played too.
	static void PlayTheTokensWon(GameRun run, GambleMenu gamble)
	{
		while (MyItems.instance().countForItem(599) > 0)
		{
			Click(run, "Play");
			OpenABox(run, gamble);
		}
	}

	// A box of the gamble opened: the server's prize, named under the box, is in the player's items, and the
	// tokens left are the server's.
	static void OpenABox(GameRun run, GambleMenu gamble)
	{
		See(run, "Choose a box.");
		Tap(run, gamble.btnBox5.GetAbsoluteRect().center);
		See(run, "OK");
		string prize = null;
		foreach (object key in _Global.GetObjectKeys(GameMain.instance().getSeed()["items"]))
			if (Datas.getArString("itemName." + key) == gamble.giftName.txt)
				prize = (string)key;
		Assert.NotNull(prize);
		JObject server = run.ServerState();
		foreach (string item in new[] { prize, "i599" })
			Assert.Equal((long)(server["seed"]["items"][item] ?? 0), MyItems.instance().countForItem(item.Substring(1)));
		Click(run, "OK");
	}
}
