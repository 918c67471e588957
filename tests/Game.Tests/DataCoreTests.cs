using System;
using System.Collections;
using System.Text;
using JasonReflection;
using Xunit;

// The data core the screens read the server's replies and the seed through: JSON text into a
// HashObject tree (paths, missing keys, the value types the callers cast to), the string table,
// and the JasonData mapping of replies onto typed fields.
public class DataCoreTests
{
	static HashObject Json(string text)
	{
		return JSONParse.defaultInst().Parse(text);
	}

	[Fact]
	public void SeedPathsGiveValuesOfTheTypesTheCallersCastTo()
	{
		HashObject seed = Json("{\"buildings\": {\"city10001\": {\"pos5\": [\"1\", \"3\", \"5\", \"0\"]}}," +
			" \"player\": {\"might\": 12345, \"title\": \"Lord\", \"gems\": 3000000000, \"rate\": 1.5}," +
			" \"items\": {\"901\": 2, \"i4\": 0}, \"ok\": true, \"openSurvey\": false, \"alliance\": null," +
			" \"quest\": [[3, \"a\\\"b\\n\\u4e2d\"], []]}");
		int id = 10001, pos = 5;

		// Nested paths, by string and by object keys (GameMain: seed["buildings"]["city"+id]["pos"+slot]).
		Assert.Equal("0", seed["buildings"]["city" + id]["pos" + pos][_Global.ap + 3].Value);
		Assert.Equal("3", seed["buildings"][(object)("city" + id)][(object)("pos" + pos)][(object)(_Global.ap + 1)].Value);
		Assert.Equal(2, seed["items"][(object)901].Value);
		// Whole numbers are int (WallMenu: (int)seedBuilding["level"].Value), bigger ones long,
		// others double; true/false are bool (March: (bool)seed["openSurvey"].Value).
		Assert.Equal(12345, (int)seed["player"]["might"].Value);
		Assert.Equal(3000000000L, seed["player"]["gems"].Value);
		Assert.Equal(1.5, seed["player"]["rate"].Value);
		Assert.True((bool)seed["ok"].Value);
		Assert.False((bool)seed["openSurvey"].Value);
		Assert.Equal("a\"b\n中", seed["quest"][_Global.ap + 0][_Global.ap + 1].Value);

		// Missing keys, JSON nulls and keys under a leaf give null, never throw.
		Assert.Null(seed["buildings"]["city2"]);
		Assert.Null(seed["buildings"]["city" + id]["pos6"]);
		Assert.Null(seed["alliance"]);
		Assert.Null(seed["player"]["title"]["a0"]);
		Assert.Null(seed[(object)null]);
		Assert.Null(Datas.getValue(seed, "player.title.x"));
		Assert.Equal(12345, Datas.getIntValue(seed, "player.might"));

		// Arrays are tables keyed a0, a1, ... in order; keys keep the order of the text.
		Assert.Equal(2, seed["quest"].Table.Count);
		Assert.Empty(seed["quest"][_Global.ap + 1].Table);
		Assert.Equal(new object[] { "a0", "a1", "a2", "a3" }, _Global.GetObjectKeys(seed["buildings"]["city" + id]["pos" + pos]).ToBuiltin(typeof(object)));
		Assert.Equal(new object[] { "buildings", "player", "items", "ok", "openSurvey", "alliance", "quest" }, seed.Object_keys().ToBuiltin(typeof(object)));

		// Malformed text throws the FormatException the callers catch (LocaleUtil, Datas).
		Assert.Throws<FormatException>(() => Json("{\"a\": 1,}"));
		Assert.Throws<FormatException>(() => Json("{\"a\": 1} x"));
		Assert.Throws<FormatException>(() => Json("{\"a\" 1}"));
	}

	[Fact]
	public void SeedChangesWriteBackAsTheCallersMakeThem()
	{
		HashObject seed = Json("{\"buildings\": {\"city10001\": {\"pos1\": [\"1\", \"1\", \"1\", \"0\"], \"pos2\": [\"2\", \"4\", \"2\", \"0\"]}}}");
		HashObject city = seed["buildings"]["city10001"];

		// FTELocalServer puts a building in a slot from a Hash and raises its level in place.
		city["pos7"] = new HashObject(new Boo.Lang.Hash { { _Global.ap + "0", "8" }, { _Global.ap + "1", "1" } });
		city["pos7"][_Global.ap + "1"].Value = "2";
		Assert.Equal("2", seed["buildings"]["city10001"]["pos7"][_Global.ap + 1].Value);
		Assert.Equal(2, _Global.INT32(city["pos7"][_Global.ap + 1]));

		// A nested Hash becomes nodes; any other object stays the leaf's value (MainChrom passes a
		// BuildingInfo under "infor", MuseumBuilding reads it back with .Value).
		Building.BuildingInfo info = new Building.BuildingInfo();
		HashObject param = new HashObject(new Boo.Lang.Hash { { "toolbarIndex", 2 }, { "infor", info }, { "rect", new Hashtable { { "x", 5 } } } });
		Assert.Same(info, param["infor"].Value);
		Assert.Equal(5, param["rect"]["x"].Value);

		// Building.cs removes a slot; the table may be changed while it is walked (UpdateSeed).
		foreach (DictionaryEntry slot in city.Table)
			if (_Global.INT32((slot.Value as HashObject)[_Global.ap + 0]) == 2)
				city.Remove(slot.Key);
		Assert.Null(city["pos2"]);
		Assert.Equal(new object[] { "pos1", "pos7" }, city.Object_keys().ToBuiltin(typeof(object)));

		// A node's text is JSON that reads back the same.
		HashObject again = Json(seed.ToString());
		Assert.Equal("2", again["buildings"]["city10001"]["pos7"][_Global.ap + 1].Value);
		Assert.Null(again["buildings"]["city10001"]["pos2"]);
	}

	[Fact]
	public void StringTableGivesTextsByKeyAndItsConfigVersion()
	{
		// As Datas loads it: UTF-8 (with or without a byte order mark), flat dotted keys, "config"
		// holding JSON text with the version.
		byte[] bom = Encoding.UTF8.GetPreamble();
		byte[] text = Encoding.UTF8.GetBytes("{\"config\": \"{\\\"version\\\": \\\"7\\\", \\\"ok\\\": true}\"," +
			" \"Common.OK_Button\": \"OK\", \"Alliance.Msg\": \"{0} ({1},{2}) 求援\"}");
		byte[] bytes = new byte[bom.Length + text.Length];
		bom.CopyTo(bytes, 0);
		text.CopyTo(bytes, bom.Length);
		KBNString strings = new KBNString();
		Assert.False(strings.IsStringReady());
		Assert.Equal(string.Empty, strings["Common.OK_Button"]);
		strings.Init(bytes);

		Assert.True(strings.IsStringReady());
		Assert.Equal("OK", strings["Common.OK_Button"]);
		Assert.Equal("{0} ({1},{2}) 求援", strings.LoadStr("Alliance.Msg"));
		Assert.Equal(string.Empty, strings["Common.Missing"]);
		Assert.True(strings.Contains("Common.OK_Button"));
		Assert.False(strings.Contains("Common"));
		HashObject config = new JSONParse().Parse(strings["config"]);
		Assert.Equal("7", config["version"].Value as string);
		Assert.True(object.Equals(config["ok"].Value, true));

		// A broken download throws, so Datas falls back to the bundled table.
		Assert.ThrowsAny<Exception>(() => new KBNString().Init(Encoding.UTF8.GetBytes("<html>")));
		Assert.ThrowsAny<Exception>(() => new KBNString().Init(Encoding.UTF8.GetBytes("\"OK\"")));
	}

	[Fact]
	public void RepliesFillTheFieldsTheirJasonKeysName()
	{
		// PrivateChatSheet.GetConvDatasOk: players and chats keyed by player id (int keys, so the
		// two maps' keys match), each chat a [message, time] pair.
		GetConversationsReponse reply = new GetConversationsReponse();
		Assert.True(JasonConvertHelper.ParseToObjectOnce(reply, Json("{\"ok\": true, \"resmicrotime\": 1," +
			" \"players\": {\"9\": {\"playerName\": \"Bob\", \"allianceName\": \"Knights\"}}," +
			" \"data\": {\"9\": {\"newChats\": {\"5\": [\"hi\", 1370000200], \"4\": [\"yo\", \"1370000100\"]}}}}")));
		Assert.True(reply.isOk);
		GetConversationsReponse.PlayerInfo player = reply.playerInfos[9] as GetConversationsReponse.PlayerInfo;
		Assert.Equal("Bob", player.userName);
		Assert.Equal("Knights", player.allianceName);
		foreach (DictionaryEntry p in reply.playerInfos)
			foreach (DictionaryEntry c in reply.playerChats)
				Assert.True(p.Key.Equals(c.Key));
		Hashtable chats = (reply.playerChats[9] as GetConversationsReponse.PlayerChatInfo).newChats;
		GetConversationsReponse.PlayerChatInfo.NewChat chat = chats[5] as GetConversationsReponse.PlayerChatInfo.NewChat;
		Assert.Equal("hi", chat.message);
		Assert.Equal("1370000200", chat.dateTime);
		Assert.Equal("1370000100", (chats[4] as GetConversationsReponse.PlayerChatInfo.NewChat).dateTime);

		// A class marked without a key fills its fields by their names; a key missing keeps the
		// field's start value (LocaleUtil's game config for the loading screen).
		LoadingInfo loading = new LoadingInfo();
		Assert.True(JasonConvertHelper.ParseToObjectOnce(loading, Json("{\"ScrollHeader\": \"scroll_2\"}")));
		Assert.Equal("scroll_2", loading.ScrollHeader);
		Assert.Equal("loading_Background", loading.Background);

		// Numbers sent as text fill number fields; no data (a step without its "Datas") or a
		// value of the wrong kind answer false.
		GearLevelUpData.GearArmLevelData level = new GearLevelUpData.GearArmLevelData();
		Assert.True(JasonConvertHelper.ParseToObjectOnce(level, Json("{\"baseNum\": \"3\", \"mightSucc\": 40, \"items\": {\"2\": {}}}")));
		Assert.Equal(3, level.baseNum);
		Assert.Equal(40, level.mightSucc);
		Assert.Equal(-1, level.baseItem);
		Assert.NotNull(level.GetItem(2));
		Assert.False(JasonConvertHelper.ParseToObjectOnce(level, null));
		Assert.False(JasonConvertHelper.ParseToObjectOnce(level, Json("{\"baseNum\": \"many\"}")));
	}
}
