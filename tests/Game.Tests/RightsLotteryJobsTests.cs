using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Player;

// The alliance's posts and the event's slot machine as a returning player does them, against the game
// server's stand-in: the chancellor gives a member another post (the members tab, the member's profile,
// its posts and rights), and an event's random prize is drawn on the lottery popup's reels.
public class RightsLotteryJobsTests
{
	[Fact]
	public void TheChancellorMakesAMemberAnOfficer()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			// An embassy; the player's alliance, held as chancellor, with Ann, a member.
			s["seed"]["buildings"]["city10001"]["pos4"] = new JArray("" + Constant.Building.EMBASSY, "1", "4", "104");
			s["seed"]["allianceDiplomacies"] = JObject.Parse("{allianceId: '50'}");
			s["alliances"] = JObject.Parse("{'50': {allianceId: '50', name: 'Oak Guard', description: '', hostUserId: '1001', leaderName: 'Lord1001', minMight: 0,"
				+ " minLevel: 0, officerType: 1, friendly: [], hostile: [], wall: [], members: [{userId: 2002, name: 'Ann', might: 300, cities: 1,"
				+ " lastLogin: '2013-06-01 10:00', positionType: 4}]}}"); }))
		{
			Click(run, "Alliance");
			run.RunUntil(() => run.TopMenu() is AllianceMenu);
			See(run, "Oak Guard");
			// The members tab: Ann's row opens her profile, its Position button the posts and rights.
			Click(run, "Members");
			Click(run, "Ann");
			run.RunUntil(() => run.TopMenu() is AllianceUserProfile);
			Click(run, "Position");
			run.RunUntil(() => run.TopMenu() is AllianceMemberRightsMenu);
			// Officer picked and confirmed: the server's answer taken, the menu closes; the profile shows the post.
			Click(run, "Officer");
			Click(run, "Confirm");
			See(run, "The member is promoted.");
			See(run, "Position: Officer");
			Assert.True(run.TopMenu() is AllianceUserProfile);
			Assert.Equal("Ann", ((AllianceMemberVO)Alliance.getInstance().allianceOfficers[1]).name);
			Assert.Equal(3, (int)run.ServerState()["alliances"]["50"]["members"][0]["positionType"]);
		}
	}
}
