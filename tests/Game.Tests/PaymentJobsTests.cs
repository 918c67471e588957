using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Player;

// The payment jobs as a returning player does them from the main chrome, against the game server's
// stand-in and the app store's (which answers every purchase unpaid): the gems button opens the gem
// shop with the server's packages, and a package bought goes unpaid (its close leaves it); a paid reply
// (the test's own) that wins the blue light's chest shows the prize and the chest; the beginner offer shows the
// seed's offer, and buying it goes unpaid the direct way; the quests show the seed's quests, and a
// done quest's reward is claimed from its page; the seed's urgent notice shows in the chrome's notice
// bar, opens in the notice popup and leads to the menu it names.
public class PaymentJobsTests
{
	[Fact]
	public void TheGemShopListsTheServersPackagesAndAPurchaseGoesUnpaid()
	{
		using (GameRun run = new GameRun())
		{
			Tap(run, MenuMgr.getInstance().MainChrom.btnMoney.GetAbsoluteRect().center);
			run.RunUntil(() => run.TopMenu() is PaymentMenu);
			// The server's three packages, priced from their cents, and the player's gems by the title.
			See(run, "$19.99");
			foreach (string text in new[] { "Gems", "100", "$4.99", "$9.99", "Buy" })
				Assert.Contains(text, PlayerLoop.DrawnTexts());
			// A package picked and bought: the shop closes, the store answers unpaid, nothing changes.
			Click(run, "$9.99");
			Click(run, "Buy");
			Ready(run);
			Assert.Same(MenuMgr.getInstance().MainChrom, run.TopMenu());
			Assert.Equal(100L, Payment.instance().Gems);
			Assert.Contains("100", PlayerLoop.DrawnTexts());

			// Opened again and left by its close (the only way out where there is no back key).
			Tap(run, MenuMgr.getInstance().MainChrom.btnMoney.GetAbsoluteRect().center);
			run.RunUntil(() => run.TopMenu() is PaymentMenu);
			Ready(run); // where the close is once the shop has come in
			Tap(run, run.TopMenu().btnClose.GetAbsoluteRect().center);
			run.RunUntil(() => run.TopMenu() == MenuMgr.getInstance().MainChrom);
		}
	}

	[Fact]
	public void APaidReplyWinningTheBlueLightsChestShowsThePrizeAndTheChestInMyItems()
	{
		using (GameRun run = new GameRun())
		{
			// The server's reply to a purchase that the test's own store reported paid: the chest 10005 won.
			GameMain.instance().paymentRewardByVerify("{\"ok\": true, \"gems\": 100, \"blueLight\": {\"chest\": 10005, \"cur\": 0, \"max\": 500}}");
			run.RunUntil(() => run.TopMenu() is BlueLightPrize);
			See(run, "You won the Mystical Chest!");
			Assert.Contains("Mystical Chest", PlayerLoop.DrawnTexts());
			// View My Items: the chest among the player's items.
			Click(run, "View My Items");
			See(run, "Look Inside");
			Assert.Contains("Mystical Chest", PlayerLoop.DrawnTexts());
			Assert.Equal(1L, MyItems.instance().countForItem(10005));
		}
	}

	[Fact]
	public void TheBeginnerOfferShowsTheSeedsOfferAndBuyingItDirectGoesUnpaid()
	{
		// A running beginner offer in the seed, bought directly at its price point (the 100 gems package).
		using (GameRun run = new GameRun(false, s => s["seed"]["activity"] = JObject.Parse("{payingStatus: 0, t1: {isRunning: 1, isTop: 1, type: 1, "
			+ "endTime: 4102444800, offer: {offerId: 1, offerName: 'Welcome Chest', chestName: 'Welcome Chest', chestDesc: '5 Gold Coins and 100 gems', "
			+ "bannerDesc: 'For new lords', offerDesc: 'Once only', chestWorth: 250, pricePointDesc: 'Only $9.99', buyDirect: 1, pricePoint: 100}}}")))
		{
			// The chrome's offer button (its timer: more than three days left) opens the offer.
			Assert.Contains("Special", PlayerLoop.DrawnTexts());
			Tap(run, MenuMgr.getInstance().MainChrom.btnBeginner.GetAbsoluteRect().center);
			See(run, "Buy Now");
			foreach (string text in new[] { "Welcome Chest", "A chest worth", "Only $9.99", "5 Gold Coins and 100 gems", "For a limited time" })
				Assert.Contains(text, PlayerLoop.DrawnTexts());
			// Bought: the package list is fetched, the offer closes, the store answers unpaid.
			Click(run, "Buy Now");
			Ready(run);
			Assert.Same(MenuMgr.getInstance().MainChrom, run.TopMenu());
			Assert.Equal(100L, Payment.instance().Gems);
			Assert.Equal(3, Payment.instance().getPaymentItems().length);
		}
	}

	[Fact]
	public void ADoneQuestsPageGetsItsRewardFromTheServer()
	{
		// A villa in the city: the recommended quest (build a villa) is done.
		using (GameRun run = new GameRun(false, s => s["seed"]["buildings"]["city10001"]["pos5"] = new JArray("5", "1", "5", "205")))
		{
			Click(run, "Quests");
			foreach (string text in new[] { "Recommended", "A Home for Your People", "Claim", "A Place of Learning", "Open a Chest" })
				Assert.Contains(text, PlayerLoop.DrawnTexts());
			// The recommended quest's area opens its page: what to do, the rewards, Get Reward.
			Click(run, "A Home for Your People");
			PlayerLoop.RunFrames(40); // the page slides in over half a second
			foreach (string text in new[] { "Build a Villa", "Rewards:", "Food 500", "Lumber 500" })
				Assert.Contains(text, PlayerLoop.DrawnTexts());
			Click(run, "Get Reward");
			// The server's answer: the page slides away, the reward is told and is in the city.
			See(run, "Reward claimed:\nFood: 500  Lumber: 500  \n");
			// The next quest is recommended now.
			Assert.Contains("More Food", PlayerLoop.DrawnTexts());
			Assert.DoesNotContain("A Home for Your People", PlayerLoop.DrawnTexts());
			Assert.Equal(5500, Resource.instance().getCountForTypeInSeed(Constant.ResourceType.FOOD, 10001));
		}
	}

	[Fact]
	public void TheNoticeBarOpensTheNoticesAndANoticeLeadsWhereItSays()
	{
		// An urgent notice of the seed's sales, leading to the quests.
		using (GameRun run = new GameRun(false, s => s["seed"]["chatSales"] = JArray.Parse("[{saleId: 7, title: 'Gem sale today', "
			+ "detail: 'Every gem package gives a bonus today.', image: 'sale', destination: 'Mission', urgent: 1, startTime: 0, endTime: 0}]")))
		{
			// The chrome's notice bar shows its title; a tap opens the notices with its text.
			See(run, "Gem sale today");
			Tap(run, MenuMgr.getInstance().MainChrom.noticeButton.GetAbsoluteRect().center);
			See(run, "Every gem package gives a bonus today.");
			Assert.Contains("Notices", PlayerLoop.DrawnTexts());
			// The notice tapped: the notices close and the quests open.
			Click(run, "Every gem package gives a bonus today.");
			run.RunUntil(() => run.TopMenu() is Mission);
			See(run, "Recommended");
		}
	}
}
