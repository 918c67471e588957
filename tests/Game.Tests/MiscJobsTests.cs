using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static MilitaryJobsTests;
using static Player;

// Screens a returning player meets now and then, against the game server's stand-in: the warning
// before an attack a protected beginner's army is too weak for (MarchConfirmDialog), the terms the
// server asks to accept (TOSMenu), the support form's bug report (BugsAndIssues), an event's rules
// (EventRulesMenu) and a leaderboard rank's prizes (EventRankAwardPreviewMenu), the troops on a held wild
// (TileTroopMenu) and their recall, the chat of a world in maintenance (MaintainanceChatMenu), an invite
// shared by email from the share menu (NewShareMenu).
public class MiscJobsTests
{
	[Fact]
	public void ABeginnersTooWeakAttackIsConfirmedAndMarches()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			Build(s, Constant.Building.RALLY_SPOT, 3); Build(s, Constant.Building.GENERALS_QUARTERS, 6); Troops(s, 2, 1);
			s["seed"]["player"]["beginnerProtectionExpireUnixTime"] = "" + (System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 86400); }))
		{
			ToWorld(run);
			Tap(run, new Vector2(320, 700));
			HashObject tile = MapMemCache.instance().getTileInfoData(100, 103);
			Click(run, "Attack");
			run.RunUntil(() => run.TopMenu() is MarchMenu);
			MarchMenu march = (MarchMenu)run.TopMenu();
			KnightAndAllMilitia(run, march, "Attack");
			Click(run, "Attack");
			// One militia against the wild's defenders: asked first; OK sends the march.
			See(run, Datas.getArString("March.newUserWild" + _Global.INT32(tile["tileLevel"])));
			Assert.IsType<MarchConfirmDialog>(run.TopMenu());
			Assert.Equal(1, Units(2));
			Click(run, "OK");
			run.RunUntil(() => _Global.INT32(OwnMarch(1)["marchStatus"]) == Constant.MarchStatus.OUTBOUND);
			Assert.Equal(0, Units(2));
		}
	}

	[Fact]
	public void AnEmailShareIsReportedToTheServerAndCounted()
	{
		using (GameRun run = new GameRun())
		{
			// Share, at the end of the chrome's strip: the strip is drawn aside.
			See(run, "Quests");
			float y = PlayerLoop.drawn.FindLast(c => c.text == "Quests").rect.center.y;
			for (int i = 0; i < 3; i++)
				ItemJobsTests.Drag(run, new Vector2(620, y), new Vector2(20, y));
			Click(run, "Share");
			run.RunUntil(() => run.TopMenu() is NewShareMenu);
			// Email: the device sends the message and names its recipient; the game reports it to share.php
			// and counts it on the device.
			Click(run, "Email");
			run.RunUntil(() => Datas.instance().getShareCnt() == 1);
			Assert.Equal(1, PlayerPrefs.GetInt("shareCnt"));
		}
	}

	[Fact]
	public void TheTermsTheServerAsksForAreAccepted()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			s["seed"]["tos"] = new JObject { { "privacyPolicy", "http://example.com/privacy" }, { "serviceTerms", "http://example.com/terms" }, { "accept", "http://example.com/tos.php" } }; }))
		{
			run.RunUntil(() => run.TopMenu() is TOSMenu);
			See(run, "Terms of Service");
			Click(run, "Accept");
			run.RunUntil(() => run.ServerState()["seed"]["tos"] == null);
			run.RunUntil(GameRun.CityUp);
		}
	}

	[Fact]
	public void ABugIsReportedFromTheLordsSupport()
	{
		using (GameRun run = new GameRun())
		{
			Application.openedURL = null;
			Tap(run, MenuMgr.getInstance().MainChrom.btnHome.GetAbsoluteRect().center);
			See(run, "Lord1001");
			Click(run, "Support");
			See(run, "Report a Bug");
			Assert.IsType<BugsAndIssues>(run.TopMenu());
			Click(run, "Report a Bug");
			// The server's page for bug reports is opened.
			run.RunUntil(() => Application.openedURL != null);
			Assert.EndsWith("help.php?type=2", Application.openedURL);
		}
	}

	[Fact]
	public void AnEventsRulesAreShown()
	{
		long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			s["seed"]["geEvent"] = JObject.Parse("{events: {e7: {eventId: '7', name: 'Harvest Festival', image: 'event_7', startTime: " + (now - 3600)
				+ ", endTime: " + (now + 86400) + ", rewardEndTime: " + (now + 2 * 86400) + ", viewDetail: '1', status: '0', prize: '0', rewardType: '3',"
				+ " desc1: 'Gather the most food.', desc2: 'Food gathered from wilds counts twice.', scoreName: 'Food', rewards: {i1: 2}}}}"); }))
		{
			Tap(run, MenuMgr.getInstance().MainChrom.btnEventCenter.GetAbsoluteRect().center);
			See(run, "Harvest Festival");
			EventCenterMenu events = (EventCenterMenu)run.TopMenu();
			Tap(run, ((EventCenterItem)events.eventList.GetItem(0)).btnSelect.GetAbsoluteRect().center);
			See(run, "Gather the most food.");
			Tap(run, events.detailInfo.btn_Help.GetAbsoluteRect().center);
			See(run, "Food gathered from wilds counts twice.");
			Assert.IsType<EventRulesMenu>(run.TopMenu());
			Assert.Contains("Rules", PlayerLoop.DrawnTexts());
		}
	}

	[Fact]
	public void ALeaderboardRanksPrizesAreShown()
	{
		long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			// A ranked event on: its leaderboard's first row wins three 1-minute speedups.
			s["seed"]["geEvent"] = JObject.Parse("{events: {e8: {eventId: '8', name: 'Might Race', image: 'event_8', startTime: " + (now - 3600)
				+ ", endTime: " + (now + 86400) + ", rewardEndTime: " + (now + 2 * 86400) + ", viewDetail: '1', status: '0', prize: '0', rewardType: '1',"
				+ " desc1: 'Gain the most might.', desc2: '', scoreName: 'Might', ranking: {curPage: 1, totalPage: 1, lastUpdateTime: " + now + ","
				+ " myScore: {rank: '2', name: 'Lord1001', score: '40'}, list: {r1: {rank: '1', name: 'Aldric', allianceName: '', score: '900',"
				+ " reward: {a1: {id: 1, num: 3}}}}}}}}"); }))
		{
			Tap(run, MenuMgr.getInstance().MainChrom.btnEventCenter.GetAbsoluteRect().center);
			See(run, "Might Race");
			EventCenterMenu events = (EventCenterMenu)run.TopMenu();
			Tap(run, ((EventCenterItem)events.eventList.GetItem(0)).btnSelect.GetAbsoluteRect().center);
			See(run, "Aldric");
			Assert.Contains("Lord1001", PlayerLoop.DrawnTexts());
			// The row opens its rank's prizes.
			Tap(run, ((EventRankItem)events.detailInfo.rankList.GetItem(0)).btnDefault.GetAbsoluteRect().center);
			See(run, "Prizes for rank 1:");
			Assert.IsType<EventRankAwardPreviewMenu>(run.TopMenu());
			Assert.Contains(Datas.getArString("itemName.i1"), PlayerLoop.DrawnTexts());
			Assert.Contains("x3", PlayerLoop.DrawnTexts());
		}
	}

	[Fact]
	public void AWorldInMaintenanceOffersItsChatWhereALineIsSent()
	{
		string prompt = "The world is under maintenance. Chat with other players while you wait?";
		using (GameRun run = new GameRun(false, s => { s["maintenance"] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600; },
			() => PlayerLoop.DrawnTexts().Contains(prompt)))
		{
			PlayerLoop.RunFrames(10);
			run.Click("OK");
			run.RunUntil(() => run.TopMenu() is MaintainanceChatMenu);
			See(run, "Maintenance Chat");
			MaintainanceChatMenu chat = (MaintainanceChatMenu)run.TopMenu();
			// Its frames throw nothing (the game reports each exception to the server).
			Assert.Equal("", Errors(() => PlayerLoop.RunFrames(10)));
			// Off Android the menu draws its own input bar (the native one is Android's).
			Application.platform = RuntimePlatform.IPhonePlayer;
			try
			{
				Tap(run, chat.componentMove.rect.position + chat.g_messageTxt.rect.center);
				// The device's keyboard types into the native box.
				NativeCaller.SetInputBoxText("Any news?");
				Click(run, "Send");
				// The next poll brings the line back, the player's own.
				See(run, "Any news?");
				Assert.Equal("Any news?", (string)run.ServerState()["maintenanceChat"][0]["content"]);
			}
			finally
			{
				Application.platform = RuntimePlatform.Android;
			}
		}
	}

	[Fact]
	public void TheTroopsOnAHeldWildAreSeenAndRecalled()
	{
		long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			// The wild a tap at (320, 700) shows is the city's, 200 militia under the knight defending it.
			s["seed"]["wilderness"]["city" + CITY] = JObject.Parse("{t100103: {tileId: '100103', xCoord: '100', yCoord: '103', tileLevel: '4', tileType: '50', orgTileLevel: '4', "
				+ "tileCityId: '10001', tileUserId: '1001', tileAllianceId: '0', tileProvinceId: '1', tileBlockId: '0', freezeEndTime: '0', freezeNeedTimes: '0', inSurvey: 0}}");
			s["seed"]["outgoing_marches"]["c" + CITY]["m1"] = JObject.Parse("{marchId: '1', marchType: '4', marchStatus: '2', fromCityId: '10001', toXCoord: '100', toYCoord: '103',"
				+ " toTileId: '100103', toTileType: '50', toTileLevel: '4', knightId: '1', surveyStatus: '0', gold: '0', unit2Count: '200', unit2Return: '200',"
				+ " marchUnixTime: '" + (now - 120) + "', destinationUnixTime: '" + (now - 60) + "', returnUnixTime: '" + now + "'}");
			s["seed"]["knights"]["city" + CITY]["knt1"]["knightStatus"] = "10"; }))
		{
			ToWorld(run);
			Tap(run, new Vector2(320, 700));
			Click(run, "Troops");
			string knight = General.getKnightShowName("1", 1);
			See(run, "Knight: " + knight);
			TileTroopMenu troops = (TileTroopMenu)run.TopMenu();
			Assert.Contains("From: 100,100", PlayerLoop.DrawnTexts());
			Assert.Contains("Player: Lord1001", PlayerLoop.DrawnTexts());
			// The row opens the march: its troops, and Recall sends them home.
			Tap(run, ((TileTroopItem)troops.list.GetItem(0)).btnSelect.GetAbsoluteRect().center);
			See(run, "Recall");
			Assert.Contains("Militia", PlayerLoop.DrawnTexts());
			// Its own Recall (the main chrome's march queue has one too).
			Tap(run, troops.marchInfo.btn_recall.GetAbsoluteRect().center);
			run.RunUntil(() => _Global.INT32(OwnMarch(1)["marchStatus"]) == Constant.MarchStatus.RETURNING);
			See(run, "No troops are on the move.");
			Assert.Equal("8", (string)run.ServerState()["seed"]["outgoing_marches"]["c" + CITY]["m1"]["marchStatus"]);
		}
	}
}
