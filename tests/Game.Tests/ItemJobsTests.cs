using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Player;

// The jobs of the leaderboard and the items as a returning player does them, against the game
// server's stand-in: the main chrome's Rank button opens the leaderboard with the rows the server
// sends; the items screen buys in the shop and uses an item of my items; a mystery chest of my items
// opens into what it holds, and so does the fountain pack.
public class ItemJobsTests
{
	// A finger drawn across the screen, in steps.
	internal static void Drag(GameRun run, Vector2 from, Vector2 to)
	{
		Ready(run);
		Input.PressMouse(from.x, from.y);
		for (int i = 1; i <= 10; i++)
			Input.MoveMouse(from.x + (to.x - from.x) * i / 10, from.y + (to.y - from.y) * i / 10);
		Input.ReleaseMouse(to.x, to.y);
		PlayerLoop.RunFrames(40);
	}

	[Fact]
	public void TheRankButtonOpensTheLeaderboardWithTheServersRows()
	{
		using (GameRun run = new GameRun(false, s => { s["seed"]["player"]["might"] = "99"; }))
		{
			// The Rank button is further along the chrome's strip: the strip is drawn aside.
			See(run, "Quests");
			float y = PlayerLoop.drawn.FindLast(c => c.text == "Quests").rect.center.y;
			Drag(run, new Vector2(620, y), new Vector2(20, y));
			Drag(run, new Vector2(620, y), new Vector2(20, y));
			Click(run, "Rank");
			run.RunUntil(() => run.TopMenu() is LeaderboardMenu);
			LeaderboardMenu board = (LeaderboardMenu)run.TopMenu();
			// The server's board: the player alone, first, on the one page.
			See(run, "99");
			Assert.Equal(1, board.rankList.items.length);
			LeaderboardItem row = (LeaderboardItem)board.rankList.GetItem(0);
			Assert.Equal(new[] { "1", "Lord1001", "99" }, new[] { row.lblRank.txt, row.lblName.txt, row.lblMight.txt });
			Assert.Contains("/ 1", PlayerLoop.DrawnTexts());
			// The row opens the player's profile, which loads the player's details.
			Click(run, "Lord1001");
			run.RunUntil(() => run.TopMenu() is PlayerProfile);
			See(run, "Might: 99");
		}
	}

	[Fact]
	public void TheShopSellsAnItemForGemsAndMyItemsUsesOne()
	{
		using (GameRun run = new GameRun(false, s => { s["seed"]["items"]["i1001"] = "3"; }))
		{
			Click(run, "Inventory");
			run.RunUntil(() => run.TopMenu() is InventoryMenu);
			InventoryMenu inventory = (InventoryMenu)run.TopMenu();
			// The shop: a 1-Minute Speedup, 1 gem.
			Click(run, "Speed Ups");
			See(run, "1-Minute Speedup");
			InventoryObj speedup = (InventoryObj)inventory.shopList.GetItem(0);
			Assert.Equal("Owned: 0", speedup.owned.txt);
			Tap(run, speedup.btnSelect.GetAbsoluteRect().center);
			See(run, "Owned: 1");
			Assert.Equal(99L, Payment.instance().DisplayGems);
			Assert.Contains("99", PlayerLoop.DrawnTexts());

			// My items: the speedup bought, with its description.
			Click(run, "My Items");
			Click(run, "Speed Ups");
			See(run, "Takes 1 minute off a timer.");
			// A Gold Coin used, one less of them, a gold more in the city.
			Click(run, "Production");
			See(run, "Owned:3");
			Tap(run, ((InventoryObj2)inventory.myItemList.GetItem(0)).btnSelect.GetAbsoluteRect().center);
			See(run, "Owned:2");
			Assert.Equal(2L, MyItems.instance().countForItem(1001));
			// Back in the city, the chrome's gold (1,000 before) shows it.
			Input.PressKey(KeyCode.Escape);
			run.RunUntil(() => run.TopMenu() == MenuMgr.getInstance().MainChrom);
			See(run, "1,001");
		}
	}

	[Fact]
	public void AMysteryChestFromMyItemsOpensIntoWhatItHolds()
	{
		using (GameRun run = new GameRun(false, s => {
			s["mystryChests"] = JObject.Parse("{i10005: {name: 'Mystery Chest', desc: 'What is inside?', descMyst: 'Open it to see.', image: 'i10005', price: 30, items: {i1: 2, i1001: 5}}}");
			s["seed"]["items"]["i10005"] = "1";
			s["seed"]["items"]["i942"] = "1"; }))
		{
			Click(run, "Inventory");
			run.RunUntil(() => run.TopMenu() is InventoryMenu);
			InventoryMenu inventory = (InventoryMenu)run.TopMenu();
			Click(run, "My Items");
			Click(run, "Chests");
			See(run, "Mystery Chest");
			Tap(run, ((InventoryObj2)inventory.myItemList.GetItem(0)).btnSelect.GetAbsoluteRect().center);
			// The chest's popup lists what came out; the items are the player's, the chest is gone.
			run.RunUntil(() => run.TopMenu() is ChestDetail);
			See(run, "You found:");
			foreach (string text in new[] { "1-Minute Speedup", "x2", "Gold Coin", "x5" })
				Assert.Contains(text, PlayerLoop.DrawnTexts());
			Assert.Equal(2L, MyItems.instance().countForItem(1));
			Assert.Equal(6L, MyItems.instance().countForItem(1001));
			Assert.Equal(0L, MyItems.instance().countForItem(10005));

			// The fountain pack (items the data here does not list, so the test adds them), used
			// when none of what it holds is owned: five of them.
			foreach (string item in new[] { "i941", "i942" })
				Datas.instance().itemlist()[item] = JSONParse.defaultInst().Parse("{\"category\": 1}");
			Assert.Equal("", Errors(() => {
				MyItems.instance().Use(942);
				run.RunUntil(() => MyItems.instance().countForItem(942) == 0);
			}));
			Assert.Equal(5L, MyItems.instance().countForItem(941));
		}
	}
}
