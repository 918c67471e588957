/*
 * Each test drives game singletons and static tables (AllianceRights, Alliance.getInstance,
 * Bookmark.instance, ChatMsgDB) from JSON seeds parsed by Json, so state left by one test is seen
 * by the next. Tests that change that shared state reset it before reading, as with
 * alliance.init(Json("{}")), or restore it in a finally block, as the rights seed,
 * persistentDataPath and the temporary cache folder are. The chat test needs its order of steps:
 * the data path and player id are set before the database is touched, the old file is deleted, and
 * MessageDAO is closed before the folder is removed.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

// Rules of the alliance, chat and mail model: rights by officer type, diplomacy, the
// alliance's posts, and the private-chat cache kept in SQLite.
public class AllianceChatMailTests
{
	/// <summary>
	/// Parses with the shared default parser into the HashObject form that seeds and value-object
	/// constructors take.
	/// </summary>
	static HashObject Json(string text)
	{
		return JSONParse.defaultInst().Parse(text);
	}

	[Fact]
	public void RightsFollowTheOfficerTypeAndTheSeedReplacesThem()
	{
		Assert.True(AllianceRights.IsHaveRights(Constant.Alliance.Chancellor, AllianceRights.RightsType.Set_Rights));
		Assert.False(AllianceRights.IsHaveRights(Constant.Alliance.ViceChancellor, AllianceRights.RightsType.Set_Rights));
		Assert.True(AllianceRights.IsHaveRights(Constant.Alliance.Officer, AllianceRights.RightsType.Huddle));
		Assert.True(AllianceRights.IsHaveRights(Constant.Alliance.Member, AllianceRights.RightsType.View_Info));
		Assert.False(AllianceRights.IsHaveRights(Constant.Alliance.Member, AllianceRights.RightsType.Remove_Member));
		// Officer types 0 and 9 get no rights at all, not even View_Info.
		Assert.False(AllianceRights.IsHaveRights(0, AllianceRights.RightsType.View_Info));
		Assert.False(AllianceRights.IsHaveRights(9, AllianceRights.RightsType.View_Info));
		// Info2_Main reads the description and join-condition rights by index.
		Assert.Equal(AllianceRights.RightsType.bulletinTab, (AllianceRights.RightsType)2);
		Assert.Equal(AllianceRights.RightsType.Set_Info, (AllianceRights.RightsType)3);
		// These two names share one value, so a flag set for either is read by both.
		Assert.Equal(AllianceRights.RightsType.applyJoin, AllianceRights.RightsType.Accept_Disband_Request);

		try
		{
			// Each key names an officer type and its array sets that type's flags in RightsType
			// order; the assertions show the "4" row is the one Member reads, with flags 0, 1 and
			// 5 on.
			AllianceRights.UpdateBySeed(Json("{\"4\": [1, 1, 0, 0, 0, 1, 0, 0, 0, 0], \"7\": [1]}"));
			Assert.True(AllianceRights.IsHaveRights(Constant.Alliance.Member, AllianceRights.RightsType.Remove_Member));
			Assert.True(AllianceRights.Rights[Constant.Alliance.Member].haveRights[(int)AllianceRights.RightsType.applyJoin]);
			// The seed replaces the whole row: Huddle is off because its flag is 0 in the new
			// array.
			Assert.False(AllianceRights.IsHaveRights(Constant.Alliance.Member, AllianceRights.RightsType.Huddle));
		}
		finally
		{
			// Puts the "4" row back to only its first flag, so other tests see the Member rights
			// they expect.
			AllianceRights.UpdateBySeed(Json("{\"4\": [1, 0, 0, 0, 0, 0, 0, 0, 0, 0]}"));
		}
	}

	[Fact]
	public void DiplomacyComesFromTheSeedAndPendingFriendshipStaysNeutral()
	{
		Alliance alliance = Alliance.getInstance();
		// Own id 10; alliance 21 is in both friendly and hostile; 40 is only in friendlyToThem.
		alliance.init(Json("{\"allianceDiplomacies\": {\"allianceId\": 10," +
			"\"friendly\": [{\"allianceId\": 20, \"name\": \"Friends\"}, {\"allianceId\": 21, \"name\": \"Turned\"}]," +
			"\"hostile\": [{\"allianceId\": 21, \"name\": \"Turned\"}, {\"allianceId\": 30, \"name\": \"Foes\"}]," +
			"\"friendlyToThem\": [{\"allianceId\": 40, \"name\": \"Asked\"}]}}"));

		Assert.Equal(10, alliance.MyAllianceId());
		Assert.True(alliance.hasAllianceInSeed());
		bool pending;
		// Your own alliance counts as friendly, whatever default is passed.
		Assert.Equal(Constant.Alliance.DIP_FRIENDLY, AllianceVO.diplomacyOf(10, Constant.Alliance.DIP_NEUTRAL, out pending));
		Assert.Equal(Constant.Alliance.DIP_HOSTILE, AllianceVO.diplomacyOf(21, Constant.Alliance.DIP_NEUTRAL, out pending));
		// Being only in friendlyToThem gives neutral, even against a hostile default, and sets
		// pending.
		Assert.Equal(Constant.Alliance.DIP_NEUTRAL, AllianceVO.diplomacyOf(40, Constant.Alliance.DIP_HOSTILE, out pending));
		Assert.True(pending);
		// An alliance in no list gives back the default and clears pending.
		Assert.Equal(Constant.Alliance.DIP_HOSTILE, AllianceVO.diplomacyOf(99, Constant.Alliance.DIP_HOSTILE, out pending));
		Assert.False(pending);

		// One entry an alliance, with the relation of the last list it is in.
		Assert.Equal(4, alliance.dipAllianceList.length);
		Dictionary<int, int> status = new Dictionary<int, int>();
		foreach (DipAllianceVO dip in alliance.dipAllianceList)
			status[dip.allianceId] = dip.status;
		Assert.Equal(Constant.Alliance.DIP_FRIENDLY, status[20]);
		Assert.Equal(Constant.Alliance.DIP_HOSTILE, status[21]);
		Assert.Equal(Constant.Alliance.DIP_HOSTILE, status[30]);
		Assert.Equal(Constant.Alliance.DIP_NEUTRAL, status[40]);

		// An empty seed clears both the id and the list, which later tests on this singleton rely
		// on.
		alliance.init(Json("{}"));
		Assert.Equal(0, alliance.MyAllianceId());
		Assert.Equal(0, alliance.dipAllianceList.length);
	}

	[Fact]
	public void PostsAreCountedByOfficerTypeAndLeadersKeptOnce()
	{
		Alliance alliance = Alliance.getInstance();
		// Clears what earlier tests left in the singleton before members are added.
		alliance.init(Json("{}"));
		foreach (HashObject data in _Global.GetObjectValues(Json("[{\"userId\": 1, \"name\": \"A\", \"positionType\": 1}," +
			"{\"userId\": 2, \"name\": \"B\", \"positionType\": 2}, {\"userId\": 3, \"name\": \"C\"}, {\"userId\": 4, \"name\": \"D\"}]")))
			alliance.Members.Add(new AllianceMemberVO(data));

		// The two members with no positionType, C and D, are the ones counted as Member.
		Assert.Equal(2, alliance.FindMemberCountByOfficer(Constant.Alliance.Member));
		Assert.True(alliance.isAvailablePosForViceChancellor());
		alliance.addLeaderbyId(3, Constant.Alliance.ViceChancellor);
		// Adding the same member to the same post twice keeps one officer entry.
		alliance.addLeaderbyId(3, Constant.Alliance.ViceChancellor);
		Assert.Equal(1, alliance.allianceOfficers.length);
		// The count reaches 2 (member 3 and the one seeded with that post), and after that no
		// vice-chancellor post is free.
		Assert.Equal(2, alliance.FindMemberCountByOfficer(Constant.Alliance.ViceChancellor));
		Assert.False(alliance.isAvailablePosForViceChancellor());
		alliance.removeLeaderByType(Constant.Alliance.ViceChancellor);
		Assert.Equal(0, alliance.allianceOfficers.length);
	}

	[Fact]
	public void AllianceRequestListsTheAmountsAskedFor()
	{
		AllianceRequest request = new AllianceRequest();
		request.Res = new long[] { 0, 100, 0, 25, 5 };
		// Sum adds all five amounts (0 + 100 + 0 + 25 + 5 = 130); ResValues joins them with commas
		// in the same order.
		Assert.Equal(130, request.Sum());
		Assert.Equal("0,100,0,25,5", request.ResValues());
	}

	[Fact]
	public void PrivateConversationsSurviveTheCacheAndItsDeletion()
	{
		// A new folder for each run, so the SQLite file never mixes with an existing cache.
		string dir = Path.Combine(Path.GetTempPath(), "chat-cache-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string oldPath = UnityEngine.Application.persistentDataPath;
		UnityEngine.Application.persistentDataPath = dir;
		try
		{
			// Player 7 is the local player, so message 4 from "Me" is one's own and the
			// conversation's target stays 9.
			Datas.instance().setTvuid(7);
			MessageDAO.SetMessageReady();
			// Deleting first means rows from a file left behind by an earlier run cannot be read
			// back.
			ChatMsgDB.GetInstance().DeleteDBFile();

			SingleConvData conv = new SingleConvData();
			ChatItemData read = ChatItemData.GetChatItemData(9, "Bob", "Knights", 3, "it's me", "1370000000");
			read.chatState = ChatItemData.ChatStateReaded;
			conv.Add(read);
			conv.Add(ChatItemData.GetChatItemData(7, "Me", null, 4, "hello", "1370000100"));
			conv.Add(ChatItemData.GetChatItemData(9, "Bob", "Knights", 5, "new", "1370000200"));
			List<SingleConvData> saved = new List<SingleConvData> { conv };
			ChatMsgDB.GetInstance().WriteData(saved);
			// Writing the same list twice must not duplicate anything: the read gives one
			// conversation with three messages.
			ChatMsgDB.GetInstance().WriteData(saved);

			List<SingleConvData> loaded = new List<SingleConvData>();
			ChatMsgDB.GetInstance().ReadData(loaded);
			Assert.Single(loaded);
			SingleConvData back = loaded[0];
			Assert.Equal(9, back.targetId);
			Assert.Equal("Bob", back.targetName);
			Assert.Equal("Knights", back.targetAllianceName);
			// 3 is the only message marked read and 5 is the newest, so HasUnreadMsg is true
			// because 5 comes after 3.
			Assert.Equal(3, back.lastestReadedChatId);
			Assert.Equal(5, back.newestChatId);
			Assert.Equal(3, back.Count);
			Assert.Equal("it's me", back.GetChatData(0).msgContent);
			// A null alliance name is stored and comes back as an empty string.
			Assert.Equal(string.Empty, back.GetChatData(1).allianceName);
			Assert.Equal(conv.GetChatData(2).msgDateTimeHash, back.GetChatData(2).msgDateTimeHash);
			Assert.True(back.HasUnreadMsg());

			ChatMsgDB.GetInstance().DeleteDBFile();
			loaded.Clear();
			ChatMsgDB.GetInstance().ReadData(loaded);
			Assert.Empty(loaded);
		}
		finally
		{
			// Closes the database before the path is restored and the folder deleted.
			MessageDAO.Close();
			UnityEngine.Application.persistentDataPath = oldPath;
			Directory.Delete(dir, true);
		}
	}

	[Fact]
	public void BookmarksSaveOnlyWhatChanged()
	{
		Bookmark.BookmarkItemInfo info = new Bookmark.BookmarkItemInfo();
		info.ChangeFavorite(false);
		// Calls that keep the current value leave changed false; only a real change such as
		// ChangeHostile(true) sets it.
		info.ChangeName(info.name);
		Assert.False(info.changed);
		info.ChangeHostile(true);
		Assert.True(info.changed);

		bool? saved = null;
		Bookmark.instance().init(Json("{}"));
		// With no bookmarks the callback gets false, and it has already run when
		// setLocationsChanged returns.
		Bookmark.instance().setLocationsChanged(delegate(bool changed) { saved = changed; }, null);
		Assert.False(saved.Value);
	}
}
