using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Player;

// The alliance's posts and the event's slot machine as a returning player does them, against the game
// server's stand-in: the chancellor gives a member another post (the members tab, the member's profile,
// its posts and rights) and then removes her, and an event's random prize is drawn on the lottery popup's reels.
public class RightsLotteryJobsTests
{
	[Fact]
	public void TheChancellorMakesAMemberAnOfficerThenRemovesHer()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			// An embassy; the player's alliance, held as chancellor, with Ann, a member.
			AllianceMoreJobsTests.OakGuard(s, "1001", Constant.Alliance.Chancellor); }))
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

			// Removed: the profile closes, Ann is no member any more, here or on the server.
			Click(run, "Remove");
			See(run, "The member is removed from the alliance.");
			Assert.False(run.TopMenu() is AllianceUserProfile);
			Assert.DoesNotContain(Alliance.getInstance().Members.Cast<AllianceMemberVO>(), m => m.name == "Ann");
			Assert.Empty(run.ServerState()["alliances"]["50"]["members"]);
			// The alliance's info page counts one member left.
			Assert.StartsWith("1 (", ((AllianceMenu)run.TopMenu()).info2.info2_main.ld_members.txt);
		}
	}

	[Fact]
	public void AnEventsRandomPrizeIsDrawnOnTheSlotMachine()
	{
		long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		using (GameRun run = new GameRun(false, delegate(JObject s) {
			// An ended event whose prize is drawn at random (no ranking), one spin left; its prize list: two 1-minute speedups.
			s["seed"]["geEvent"] = JObject.Parse("{events: {e8: {eventId: '8', name: 'Lucky Fair', image: 'event_8', startTime: " + (now - 86400)
				+ ", endTime: " + (now - 3600) + ", rewardEndTime: " + (now + 86400) + ", viewDetail: '1', status: '1', prize: '1', rewardType: '4',"
				+ " desc1: 'Try your luck.', desc2: '', scoreName: '', slotTimes: 1, rewards: {i1: 2}}}}"); }))
		{
			Tap(run, MenuMgr.getInstance().MainChrom.btnEventCenter.GetAbsoluteRect().center);
			See(run, "Lucky Fair");
			Tap(run, ((EventCenterItem)((EventCenterMenu)run.TopMenu()).eventList.GetItem(0)).btnSelect.GetAbsoluteRect().center);
			See(run, "Try your luck.");
			Click(run, "Play Slot(1)");
			run.RunUntil(() => run.TopMenu() is LotteryPopupMenu);
			SlotMachine slot = ((LotteryPopupMenu)run.TopMenu()).slotMachine;
			Ready(run);

			// The lever pulled down: the server draws the prize, the reels turn and stop on three of a kind.
			Input.PressMouse(590, 300);
			PlayerLoop.RunFrames(3);
			Input.MoveMouse(590, 360);
			PlayerLoop.RunFrames(3);
			Input.ReleaseMouse(590, 410);
			See(run, "Chest opened!");
			int[] shown = System.Array.ConvertAll(slot.mSlotScreen.SlotLabels,
				reel => reel.mPositionToIndex[(int)SlotMachineProvider.Instance().GetCoodinates(-reel.mCurrent, SlotMachineConstance.ScreenIconNum)]);
			Assert.All(shown, symbol => Assert.Equal(shown[0], symbol));
			Assert.Equal(2L, MyItems.instance().countForItem(1));
			Assert.Equal(0, SlotMachineProvider.Instance().GetTimes());
			Assert.Equal(0, (int)run.ServerState()["seed"]["geEvent"]["events"]["e8"]["slotTimes"]);
			// The prize shown on the tray, taken with Claim: the popup can be closed again.
			See(run, "Claim");
			Click(run, "Claim");
			run.RunUntil(() => slot.mCanShowExit);
		}
	}
}
