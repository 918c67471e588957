using System;
using UnityEngine;
using Xunit;
using Array = UnityScript.Lang.Array;

// The shared conversions and texts the screens rest on (KBN._Global): numbers, flags and times read
// from JSON values, the time and count texts the screens show, typed-number filters, lookups, and
// names clipped to their label.
public class GlobalRulesTests
{
	static HashObject Json(string text)
	{
		return JSONParse.defaultInst().Parse(text);
	}

	[Fact]
	public void JsonValuesConvertToNumbersFlagsAndTexts()
	{
		HashObject seed = Json("{\"level\": \"12\", \"might\": 12345, \"part\": \"12.7\", \"neg\": -1.5, \"gems\": \"3000000000\"," +
			" \"rate\": \"1.5\", \"on\": \"1\", \"off\": 0, \"flag\": true, \"word\": \"true\", \"none\": null, \"city\": {\"a0\": 1}}");

		// Numbers, as strings or numbers; fractions cut off; null, objects and words are 0.
		Assert.Equal(12, _Global.INT32(seed["level"]));
		Assert.Equal(12345, _Global.INT32(seed["might"]));
		Assert.Equal(12, _Global.INT32(seed["part"]));
		Assert.Equal(-1, _Global.INT32(seed["neg"]));
		Assert.Equal(3000000000L, _Global.INT64(seed["gems"]));
		Assert.Equal(1.5f, _Global.FLOAT(seed["rate"]));
		Assert.Equal(1, _Global.INT32(seed["flag"]));
		Assert.Equal(0, _Global.INT32(seed["none"]));
		Assert.Equal(0, _Global.INT32(seed["missing"]));
		Assert.Equal(0, _Global.INT32(seed["city"]));
		Assert.Equal(0, _Global.INT32("abc"));

		// Flags: true, "true", nonzero numbers (GearSysController: GetBoolean(INT32(setting[...]))).
		Assert.True(_Global.GetBoolean(seed["flag"]));
		Assert.True(_Global.GetBoolean(seed["word"]));
		Assert.True(_Global.GetBoolean(_Global.INT32(seed["on"])));
		Assert.False(_Global.GetBoolean(seed["off"]));
		Assert.False(_Global.GetBoolean(seed["none"]));
		Assert.False(_Global.GetBoolean("false"));
		Assert.Equal(1, _Global.Bool2INT(true));
		Assert.Equal(0, _Global.Bool2INT(false));

		// Texts: numbers as written (invariant), null empty.
		Assert.Equal("12345", _Global.GetString(seed["might"]));
		Assert.Equal("-1.5", _Global.GetString(seed["neg"]));
		Assert.Equal("12", _Global.GetString(seed["level"]));
		Assert.Equal(string.Empty, _Global.GetString(seed["none"]));
		Assert.Equal("true", _Global.GetString(seed["flag"]));

		// Times: unix seconds from a number, a numeric string or a UTC date text (Barracks:
		// parseTime(eta) - parseTime(ticker)).
		HashObject slot = Json("{\"eta\": \"1370001000\", \"ticker\": 1370000000, \"start\": \"2013-05-31 11:33:20\"}");
		Assert.Equal(1000, _Global.parseTime(slot["eta"]) - _Global.parseTime(slot["ticker"]));
		Assert.Equal(1370000000L, _Global.parseTime(slot["start"]));
		Assert.Equal(0, _Global.parseTime(slot["missing"]));
	}

	[Fact]
	public void TimesShowAsTheScreensFormatThem()
	{
		// Countdowns (EventInfo, InventoryObj2 with seconds; MainChrom's offer timer without).
		Assert.Equal("1d 2h", _Global.timeFormatShortStr(93784, true));
		Assert.Equal("2h 3m", _Global.timeFormatShortStr(7384, true));
		Assert.Equal("3m 4s", _Global.timeFormatShortStr(184, true));
		Assert.Equal("4s", _Global.timeFormatShortStr(4, true));
		Assert.Equal("3m", _Global.timeFormatShortStr(184, false));
		Assert.Equal("0s", _Global.timeFormatShortStr(-5, true));
		// The wheel game's time left keeps the hours whole.
		Assert.Equal("26h 3m", _Global.timeFormatShortStrEx(93784, false));
		Assert.Equal("0m", _Global.timeFormatShortStrEx(59, false));
		// Queue times (march, training): hours not folded into days.
		Assert.Equal("26:03:04", _Global.timeFormatStr(93784));
		Assert.Equal("00:00:09", _Global.timeFormatStr(9.9));
		Assert.Equal("00:00:00", _Global.timeFormatStr(-1));
		Assert.Equal("1d 02:03:04", _Global.timeFormatStrPlus(93784));

		// The clock (MainChrom, chat lines): local time, 24 hours, seconds cut off.
		Assert.Equal("14:05", _Global.HourTime24WithoutSecond(Unix(new DateTime(2013, 5, 31, 14, 5, 59, DateTimeKind.Local))));
		Assert.Equal("00:07", _Global.HourTime24WithoutSecond(Unix(new DateTime(2013, 6, 1, 0, 7, 0, DateTimeKind.Local))));
	}

	static long Unix(DateTime local)
	{
		return (long)(local.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	[Fact]
	public void CountsShortenAndTypedNumbersStayInTheirField()
	{
		// The resource bar: never shows more than there is.
		Assert.Equal("12.3M", _Global.NumSimlify(12399999));
		Assert.Equal("1.9M", _Global.NumSimlify(1999999));
		Assert.Equal("999.9K", _Global.NumSimlify(999999));
		Assert.Equal("123.4K", _Global.NumSimlify(123456));
		Assert.Equal("99,999", _Global.NumSimlify(99999.9));
		Assert.Equal("1,234,567", _Global.NumFormat(1234567.8));

		// Typed counts keep their digits only; an empty field means none.
		Assert.Equal("123", _Global.FilterStringToNumberStr("1a2 3"));
		Assert.Equal("5", _Global.FilterStringToNumberStr("-5"));
		Assert.Equal(string.Empty, _Global.FilterStringToNumberStr("x"));
		Assert.Equal(string.Empty, _Global.FilterStringToNumberStr(null));

		// The coordinate field (as TrainTroop, WallTrainTroop, the tax and resource fields) caps a
		// typed number at its largest: too many digits give the cap, not a wrapped number.
		CoordinateBar bar = new GameObject("coordinate_test").AddComponent<CoordinateBar>();
		Assert.Equal("123", bar.handlerFilterInputFunc("", "1a2 3"));
		Assert.Equal(string.Empty, bar.handlerFilterInputFunc("", "0"));
		Assert.Equal("" + Constant.Map.WIDTH, bar.handlerFilterInputFunc("", "4294967297"));
		Assert.Equal("" + Constant.Map.WIDTH, bar.handlerFilterInputFunc("", "99999999999999999999"));
		UnityEngine.Object.Destroy(bar.gameObject);
		Assert.Equal(int.MaxValue, _Global.INT32("4294967297"));
		Assert.Equal(long.MaxValue, _Global.INT64("99999999999999999999"));
	}

	[Fact]
	public void LookupsMatchByValueAndNamesClipToTheirLabel()
	{
		// MyItems: item ids in an int list; UpdateSeed: tile ids among table keys, by index.
		Assert.True(_Global.IsValueInArray(new int[] { 261, 262, 271 }, 262));
		Assert.False(_Global.IsValueInArray(new int[] { 261, 262, 271 }, 263));
		Assert.True(_Global.IsValueInArray(new int[] { 3 }, 3L));
		Assert.False(_Global.IsValueInArray(null, 3));
		Array keys = new Array();
		keys.Add(40);
		keys.Add(12);
		Assert.Equal(1, _Global.binarySearch(12, keys));
		Assert.Equal(-1, _Global.binarySearch(13, keys));

		// MainChrom: a city or player name wider than its label ends in "..." and fits.
		GUIStyle style = new GUIStyle();
		style.fontSize = 20;
		Assert.Equal("Camelot", _Global.CalculateLength("Camelot", "...", null, style, 100));
		string clipped = _Global.CalculateLength("Sir Lancelot of the Lake", "...", null, style, 100);
		Assert.EndsWith("...", clipped);
		Assert.StartsWith(clipped.Substring(0, clipped.Length - 3), "Sir Lancelot of the Lake");
		Assert.True(_Global.GUICalcWidth(style, clipped) <= 100);
		Assert.True(_Global.GUICalcWidth(style, "Sir Lancelot of the Lake".Substring(0, clipped.Length - 2) + "...") > 100);
	}
}
