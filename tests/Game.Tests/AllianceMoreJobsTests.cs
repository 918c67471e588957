using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Player;

// More alliance jobs as a returning player does them, against the game server's stand-in: the tip to join
// one after a level-up (JoinAlliancePopupMenu) leads to the alliance list and a request to join another
// player's alliance; an alliance found by its name; a letter to all the members from the alliance's page
// (AllianceMail); the chancellor approves a request to join and rejects another (Info2_Pending), the info page
// counting them at once; a member reads the alliance's description and join conditions (AllianceDesPopup,
// AllianceConditionPopup).
public class AllianceMoreJobsTests
{
	// An embassy (slot 4): the alliance screen opens only with one.
	static void Embassy(JObject s)
	{
		s["seed"]["buildings"]["city10001"]["pos4"] = new JArray("" + Constant.Building.EMBASSY, "1", "4", "104");
	}

	// The alliance Oak Guard, its chancellor the host (the player, 1001, or Ann, 2002), with Ann a member and
	// the player in it at the post officerType (none: 0).
	internal static void OakGuard(JObject s, string host, int officerType)
	{
		Embassy(s);
		if (officerType > 0)
			s["seed"]["allianceDiplomacies"] = JObject.Parse("{allianceId: '50'}");
		s["alliances"] = JObject.Parse("{'50': {allianceId: '50', name: 'Oak Guard', description: 'Friends of the forest', hostUserId: '" + host
			+ "', leaderName: '" + (host == "1001" ? "Lord1001" : "Ann") + "', minMight: 100, minLevel: 2, officerType: " + officerType
			+ ", friendly: [], hostile: [], wall: [], members: [{userId: 2002, name: 'Ann', might: 300, cities: 1, lastLogin: '2013-06-01 10:00',"
			+ " positionType: " + (host == "1001" ? 4 : 1) + "}]}}");
	}

	[Fact]
	public void TheTipAfterALevelUpLeadsToAskingToJoinAnAlliance()
	{
		// Might past the next level: the level-up is claimed, and the server asks for the tip (no alliance).
		using (GameRun run = new GameRun(false, delegate(JObject s) { OakGuard(s, "2002", 0); s["seed"]["player"]["might"] = "150"; }))
		{
			run.RunUntil(() => run.TopMenu() is LevelupMenu);
			Click(run, "OK");
			See(run, "Alliances make you stronger.");
			Assert.IsType<JoinAlliancePopupMenu>(((PopMenuComponent)run.TopMenu()).GetPopMenu());
			Assert.Contains("Chat with your alliance.", PlayerLoop.DrawnTexts());

			// Find one: the alliance screen's list, the server's alliances; Oak Guard's page and its request.
			Click(run, "Find One");
			run.RunUntil(() => run.TopMenu() is AllianceMenu);
			See(run, "Oak Guard");
			Click(run, "Oak Guard");
			See(run, "Ask to Join");
			Click(run, "Ask to Join");
			See(run, "Your request to join was sent.");
			Assert.Equal("1001", run.ServerState()["alliances"]["50"]["requests"][0]["userId"].ToString());
			Assert.Equal(0, Alliance.getInstance().MyAllianceId());
		}
	}

	[Fact]
	public void AnAllianceIsFoundByItsNameAndItsPageOpened()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) { OakGuard(s, "2002", 0);
			s["alliances"]["51"] = JObject.Parse("{allianceId: '51', name: 'Iron Host', description: 'Forged in the hills', hostUserId: '3003', leaderName: 'Bo', minMight: 0, minLevel: 0}"); }))
		{
			Click(run, "Alliance");
			run.RunUntil(() => run.TopMenu() is AllianceMenu);
			Click(run, "Join an alliance");
			See(run, "Iron Host");
			Assert.Contains("Oak Guard", PlayerLoop.DrawnTexts());

			// Two letters are too few: the search is refused.
			AllianceInfo1 info = ((AllianceMenu)run.TopMenu()).info1;
			Vector2 field = info.rect.position + info.alc_as_bar.rect.position + info.alc_as_bar.it_search.rect.center;
			TypeInto(run, field, "Ir");
			Click(run, "Search");
			See(run, "Type at least 3 letters.");
			Click(run, "OK");

			// The name's start: only Iron Host is listed; its page.
			TypeInto(run, field, "on");
			Click(run, "Search");
			run.RunUntil(() => !PlayerLoop.DrawnTexts().Contains("Oak Guard"));
			Click(run, "Iron Host");
			See(run, "Ask to Join");
			Assert.Contains("Forged in the hills", PlayerLoop.DrawnTexts());
		}
	}

	[Fact]
	public void TheChancellorWritesToAllTheMembers()
	{
		using (GameRun run = new GameRun(false, s => OakGuard(s, "1001", 1)))
		{
			Click(run, "Alliance");
			run.RunUntil(() => run.TopMenu() is AllianceMenu);
			See(run, "Oak Guard");
			Click(run, "Message All");
			run.RunUntil(() => run.TopMenu() is AllianceMail);
			AllianceMail mail = (AllianceMail)run.TopMenu();
			// Addressed to the alliance: its name after To.
			See(run, "To:");
			Assert.Equal("Oak Guard", PlayerLoop.DrawnTexts()[PlayerLoop.DrawnTexts().IndexOf("To:") + 1]);
			TypeInto(run, mail.rect.position + mail.it_subject.rect.center, "Muster");
			TypeInto(run, mail.rect.position + mail.it_message.rect.center, "All to the east gate at dawn.");
			Click(run, "Send");
			See(run, "Your letter went to the alliance.");
			Assert.False(run.TopMenu() is AllianceMail);
			JObject letter = (JObject)run.ServerState()["mail"]["inbox"].Last;
			Assert.Equal("Muster", (string)letter["subject"]);
			Assert.Equal("All to the east gate at dawn.", (string)letter["body"]);
		}
	}

	[Fact]
	public void TheChancellorApprovesARequestToJoinAndRejectsAnother()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) { OakGuard(s, "1001", 1);
			s["alliances"]["50"]["requests"] = JArray.Parse("[{userId: 3005, name: 'Dag', might: 50, subject: 'Hello', message: 'Let me in'},"
				+ " {userId: 3006, name: 'Eve', might: 40, subject: 'Hi', message: 'Me too'}]"); }))
		{
			Click(run, "Alliance");
			run.RunUntil(() => run.TopMenu() is AllianceMenu);
			See(run, "2 players ask to join.");
			Info2_Main info = ((AllianceMenu)run.TopMenu()).info2.info2_main;
			Assert.StartsWith("2 (", info.ld_members.txt);
			// The requests' box, Dag's row ticked, Approve: he is a member, the request gone.
			Click(run, "Pending requests");
			See(run, "Dag");
			Click(run, "Dag");
			See(run, "1 of 2 selected");
			Click(run, "Approve");
			run.RunUntil(() => ((JArray)run.ServerState()["alliances"]["50"]["requests"]).Count == 1);
			Assert.Equal("Dag", (string)run.ServerState()["alliances"]["50"]["members"].Last["name"]);
			// Back on the info page: it counts him, and the one request left.
			See(run, "1 players ask to join.");
			Assert.StartsWith("3 (", info.ld_members.txt);
			// Eve's turned away: no request left.
			Click(run, "Pending requests");
			Click(run, "Eve");
			Click(run, "Reject");
			See(run, "0 players ask to join.");
			Assert.Empty(run.ServerState()["alliances"]["50"]["requests"]);
			Assert.StartsWith("3 (", info.ld_members.txt);
		}
	}

	[Fact]
	public void AMemberReadsTheAlliancesDescriptionAndJoinConditions()
	{
		using (GameRun run = new GameRun(false, s => OakGuard(s, "2002", 4)))
		{
			Click(run, "Alliance");
			run.RunUntil(() => run.TopMenu() is AllianceMenu);
			See(run, "Oak Guard");
			// The description's View (the last of the two): the text, and why a member cannot change it.
			Click(run, "View");
			run.RunUntil(() => run.TopMenu() is AllianceDesPopup);
			See(run, "Friends of the forest");
			Assert.Contains("Only the alliance's officers change its description.", PlayerLoop.DrawnTexts());
			Assert.DoesNotContain("Edit", PlayerLoop.DrawnTexts());
			Tap(run, run.TopMenu().btnClose.GetAbsoluteRect().center);
			run.RunUntil(() => run.TopMenu() is AllianceMenu);

			// The join conditions' View: level 2 and might 100, both ticked, that a member cannot change.
			Ready(run);
			Tap(run, PlayerLoop.drawn.Find(c => c.text == "View").rect.center);
			run.RunUntil(() => run.TopMenu() is AllianceConditionPopup);
			AllianceConditionPopup conditions = (AllianceConditionPopup)run.TopMenu();
			See(run, "Who may ask to join:");
			Assert.Contains("100", PlayerLoop.DrawnTexts());
			Assert.Equal("2", conditions.m_editConditionLevel.txt);
			Assert.True(conditions.m_chkConditionLevel.IsSelect && conditions.m_chkConditionMight.IsSelect);
			Assert.DoesNotContain("Done", PlayerLoop.DrawnTexts());
		}
	}
}
