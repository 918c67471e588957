using System;
using System.Collections;
using System.Globalization;
using System.Text;
using Boo.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;

namespace KBN
{
	/// <summary>
	/// Shared helpers: conversions of JSON values (a HashObject is read through its Value), the
	/// number and time texts the screens show, array lookups, and the GUI scaling to the 640x960
	/// layout.
	/// </summary>
	public class _Global
	{
		// JSON arrays arrive as tables keyed "a0", "a1", ...
		public const string ap = "a";

		public static bool LOWENDPRODUCT = false;

		public static string RELEASE_SERVER_ID
		{
			get { return UnityNet.URL_US_OFFICIAL; }
		}

		// The UI is laid out on a 640x960 screen whatever the device.
		public static float ScreenHeight
		{
			get { return MenuMgr.SCREEN_HEIGHT; }
		}

		public static void Log(object msg)
		{
			Debug.Log(msg);
		}

		#region Conversions
		private static object Raw(object o)
		{
			while (o is HashObject)
				o = (o as HashObject).Value;
			return o;
		}

		/// <summary>
		/// A number from a JSON value: numbers as they are, bools as 1/0, strings parsed (invariant),
		/// anything else (null, an object node, text that is no number) 0.
		/// </summary>
		public static double DOULBE64(object o)
		{
			o = Raw(o);
			if (o == null || o is Hashtable)
				return 0;
			if (o is bool)
				return (bool)o ? 1 : 0;
			if (o is string)
			{
				double d;
				return double.TryParse((o as string).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
			}
			if (o is IConvertible)
				return Convert.ToDouble(o, CultureInfo.InvariantCulture);
			return 0;
		}

		public static int INT32(object o)
		{
			o = Raw(o);
			if (o is int)
				return (int)o;
			long l = INT64(o);
			return l > int.MaxValue ? int.MaxValue : l < int.MinValue ? int.MinValue : (int)l;
		}

		/// <summary>
		/// Fractions are cut off: "12.7" gives 12, -1.5 gives -1. A number past the range gives the
		/// largest (smallest) there is, so a field that caps what is typed caps it (INT32 too).
		/// </summary>
		public static long INT64(object o)
		{
			o = Raw(o);
			if (o is int || o is long || o is short || o is byte)
				return Convert.ToInt64(o);
			if (o is string)
			{
				long l;
				if (long.TryParse((o as string).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
					return l;
			}
			double d = DOULBE64(o);
			return d >= long.MaxValue ? long.MaxValue : d <= long.MinValue ? long.MinValue : (long)d;
		}

		public static float FLOAT(object o)
		{
			return (float)DOULBE64(o);
		}

		/// <summary>
		/// Text of a JSON value: strings as they are, numbers invariant, null "".
		/// </summary>
		public static string GetString(object o)
		{
			o = Raw(o);
			if (o == null)
				return string.Empty;
			if (o is bool)
				return (bool)o ? "true" : "false";
			return Convert.ToString(o, CultureInfo.InvariantCulture);
		}

		public static string ToString(object o)
		{
			return GetString(o);
		}

		/// <summary>
		/// True for true, a nonzero number, "true" or a nonzero numeric string.
		/// </summary>
		public static bool GetBoolean(object o)
		{
			o = Raw(o);
			if (o is bool)
				return (bool)o;
			if (o is string && string.Equals((o as string).Trim(), "true", StringComparison.OrdinalIgnoreCase))
				return true;
			return DOULBE64(o) != 0;
		}

		public static bool ToBool(object o)
		{
			return GetBoolean(o);
		}

		public static int Bool2INT(bool b)
		{
			return b ? 1 : 0;
		}

		/// <summary>
		/// Unix seconds from a number, a numeric string or a UTC date text "yyyy-MM-dd HH:mm:ss".
		/// </summary>
		public static long parseTime(object o)
		{
			o = Raw(o);
			string s = o as string;
			double d;
			if (s == null || double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return INT64(o);
			System.DateTime t;
			if (System.DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out t))
				return (long)(t - Epoch).TotalSeconds;
			return 0;
		}
		#endregion

		#region Numbers
		/// <summary>
		/// Whole number with thousands separators: 1234567.8 gives "1,234,567".
		/// </summary>
		public static string NumFormat(double n)
		{
			return Math.Floor(n).ToString("#,0", CultureInfo.InvariantCulture);
		}

		// 12345678 gives "12.3M", 123456 gives "123.4K"; below 100000 the full number.
		public static string NumSimlify(double n)
		{
			if (Math.Abs(n) >= 1000000)
				return Shorten(n / 1000000, true) + "M";
			if (Math.Abs(n) >= 100000)
				return Shorten(n / 1000, true) + "K";
			return NumFormat(n);
		}

		// As NumSimlify, without the decimal: 12345678 gives "12M".
		public static string NumSimlify2(double n)
		{
			if (Math.Abs(n) >= 1000000)
				return Shorten(n / 1000000, false) + "M";
			if (Math.Abs(n) >= 100000)
				return Shorten(n / 1000, false) + "K";
			return NumFormat(n);
		}

		// Only millions are shortened: 1234567 gives "1.2M", 999999 gives "999,999".
		public static string NumOnlyToMillion(double n)
		{
			if (Math.Abs(n) >= 1000000)
				return Shorten(n / 1000000, true) + "M";
			return NumFormat(n);
		}

		private static string Shorten(double n, bool oneDecimal)
		{
			if (!oneDecimal)
				return Math.Truncate(n).ToString("#,0", CultureInfo.InvariantCulture);
			return (Math.Truncate(n * 10) / 10).ToString("#,0.#", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Only the digits of the text: "1a2 3" gives "123".
		/// </summary>
		public static string FilterStringToNumberStr(string s)
		{
			if (s == null)
				return string.Empty;
			StringBuilder sb = new StringBuilder();
			foreach (char c in s)
				if (c >= '0' && c <= '9')
					sb.Append(c);
			return sb.ToString();
		}
		#endregion

		#region Time
		private static readonly System.DateTime Epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private static System.DateTime LocalTime(long unixtime)
		{
			return Epoch.AddSeconds(unixtime).ToLocalTime();
		}

		/// <summary>
		/// "HH:MM:SS" with the hours not folded into days: 93784 gives "26:03:04". Negative spans
		/// show as "00:00:00".
		/// </summary>
		public static string timeFormatStr(double seconds)
		{
			long s = Math.Max(0, (long)seconds);
			return string.Format("{0:00}:{1:00}:{2:00}", s / 3600, s / 60 % 60, s % 60);
		}

		/// <summary>
		/// As timeFormatStr, with whole days in front: 93784 gives "1d 02:03:04".
		/// </summary>
		public static string timeFormatStrPlus(double seconds)
		{
			long s = Math.Max(0, (long)seconds);
			if (s < 86400)
				return timeFormatStr(s);
			return s / 86400 + "d " + timeFormatStr(s % 86400);
		}

		/// <summary>
		/// The two largest units: "1d 2h", "2h 3m", "3m 4s", "4s". Without seconds, a span under an
		/// hour shows as minutes only ("3m"). Negative spans show as "0s" / "0m".
		/// </summary>
		public static string timeFormatShortStr(double seconds, bool showSeconds)
		{
			long s = Math.Max(0, (long)seconds);
			if (s >= 86400)
				return s / 86400 + "d " + s / 3600 % 24 + "h";
			return timeFormatShortStrEx(s, showSeconds);
		}

		/// <summary>
		/// As timeFormatShortStr with the hours not folded into days: 93784 gives "26h 3m".
		/// </summary>
		public static string timeFormatShortStrEx(double seconds, bool showSeconds)
		{
			long s = Math.Max(0, (long)seconds);
			if (s >= 3600)
				return s / 3600 + "h " + s / 60 % 60 + "m";
			if (!showSeconds)
				return s / 60 + "m";
			if (s >= 60)
				return s / 60 + "m " + s % 60 + "s";
			return s + "s";
		}

		// Local clock time of a unix time: "14:05".
		public static string HourTime24WithoutSecond(long unixtime)
		{
			return LocalTime(unixtime).ToString("HH:mm", CultureInfo.InvariantCulture);
		}

		// Local 12-hour clock time: "02:05 PM".
		public static string HourTimeWithoutSecond(long unixtime)
		{
			return LocalTime(unixtime).ToString("hh:mm tt", CultureInfo.InvariantCulture);
		}

		// Local date and time of a unix time: "05/31/2013 14:05".
		public static string DateTime(long unixtime)
		{
			return LocalTime(unixtime).ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture);
		}

		private const string ChatDateFormat = "yyyy-MM-dd HH:mm:ss";

		public static string DateTimeChatFormat(long unixtime)
		{
			return LocalTime(unixtime).ToString(ChatDateFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Ticks of a DateTimeChatFormat text, so chat lines sort by time; -1 for any other text.
		/// </summary>
		public static long DateTimeChatToTicks(string text)
		{
			System.DateTime t;
			if (text != null && System.DateTime.TryParseExact(text, ChatDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
				return t.Ticks;
			return -1;
		}
		#endregion

		#region Colors
		public static Color RGB(int r, int g, int b)
		{
			return new Color(r / 255f, g / 255f, b / 255f, 1f);
		}

		/// <summary>
		/// "0xAARRGGBB" (also "#AARRGGBB"; six digits are opaque RRGGBB): "0xFFFB3C48" is opaque red.
		/// </summary>
		public static Color ARGB(string hex)
		{
			string s = hex == null ? string.Empty : hex.Trim();
			if (s.StartsWith("0x") || s.StartsWith("0X"))
				s = s.Substring(2);
			else if (s.StartsWith("#"))
				s = s.Substring(1);
			uint v;
			if (!uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
				return Color.white;
			if (s.Length <= 6)
				v |= 0xFF000000;
			return new Color((v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f, (v >> 24 & 0xFF) / 255f);
		}
		#endregion

		#region Tables and arrays
		private static Hashtable TableOf(object o)
		{
			HashObject h = o as HashObject;
			return h != null ? h.Table : o as Hashtable;
		}

		/// <summary>
		/// The keys of an object node (or Hashtable) in its order; none for null or a leaf.
		/// </summary>
		public static Array GetObjectKeys(object o)
		{
			Array keys = new Array();
			Hashtable table = TableOf(o);
			if (table != null)
				foreach (DictionaryEntry e in table)
					keys.Add(e.Key);
			return keys;
		}

		public static Array GetObjectValues(object o)
		{
			Array values = new Array();
			Hashtable table = TableOf(o);
			if (table != null)
				foreach (DictionaryEntry e in table)
					values.Add(e.Value);
			return values;
		}

		private static bool SameValue(object a, object b)
		{
			if (object.Equals(a, b))
				return true;
			return a is IConvertible && b is IConvertible && !(a is string) && !(b is string) && Convert.ToDouble(a) == Convert.ToDouble(b);
		}

		/// <summary>
		/// Index of the value in the list (numbers compare by value, 3 matches 3L), or -1.
		/// </summary>
		public static int indexOfValueInArray(IEnumerable list, object value)
		{
			int i = 0;
			if (list != null)
				foreach (object item in list)
				{
					if (SameValue(item, value))
						return i;
					i++;
				}
			return -1;
		}

		public static bool IsValueInArray(IEnumerable list, object value)
		{
			return indexOfValueInArray(list, value) >= 0;
		}

		public static int IndexOf(IEnumerable list, object value)
		{
			return indexOfValueInArray(list, value);
		}

		/// <summary>
		/// Index of the value in the array, or -1. The arrays the callers pass (table keys) are in no
		/// order, so every element is looked at.
		/// </summary>
		public static int binarySearch(object value, Array array)
		{
			return indexOfValueInArray(array, value);
		}

		/// <summary>
		/// The elements for which the filter answers something other than null or false.
		/// </summary>
		public static Array SelectArray(Array array, ICallable filter)
		{
			Array result = new Array();
			foreach (object item in array)
			{
				object keep = filter.Call(new object[] { item });
				if (keep != null && !(keep is bool && !(bool)keep))
					result.Add(item);
			}
			return result;
		}

		// What the selector answers for each element, in order.
		public static Array CollectArray(Array array, ICallable selector)
		{
			Array result = new Array();
			foreach (object item in array)
				result.Add(selector.Call(new object[] { item }));
			return result;
		}

		// The largest number in the array, 0 for an empty one.
		public static int MaxValue(Array array)
		{
			int max = 0;
			for (int i = 0; i < array.length; i++)
				if (i == 0 || INT32(array[i]) > max)
					max = INT32(array[i]);
			return max;
		}
		#endregion

		#region Screen and GUI
		public static void setGUIMatrix()
		{
			setGUIMatrix(MenuMgr.SCREEN_WIDTH, MenuMgr.SCREEN_HEIGHT);
		}

		/// <summary>
		/// Scales the GUI so a width x height layout fills the screen.
		/// </summary>
		public static void setGUIMatrix(float width, float height)
		{
			GUI.matrix = Matrix4x4.Scale(new Vector3(Screen.width / width, Screen.height / height, 1f));
		}

		// Tablet-size screens (2048x1536 class) get the "high" layouts.
		public static bool IsLargeResolution()
		{
			return Screen.width >= 1536;
		}

		// Screens lower than the 960 reference.
		public static bool IsMiniResolution()
		{
			return Screen.height < MenuMgr.SCREEN_HEIGHT;
		}

		public static bool IsLowEndProduct()
		{
			return LOWENDPRODUCT;
		}

		/// <summary>
		/// A rect in UI units (640x960) given in screen pixels.
		/// </summary>
		public static Rect UnitySizeToReal(Rect rect)
		{
			float h = Screen.width / (float)MenuMgr.SCREEN_WIDTH;
			float v = Screen.height / (float)MenuMgr.SCREEN_HEIGHT;
			return new Rect(rect.x * h, rect.y * v, rect.width * h, rect.height * v);
		}

		/// <summary>
		/// The rect whose x, y is the touch point, centred on it across and lifted so its bottom
		/// sits on it: x 100, y 200, 40x80 gives 80, 120.
		/// </summary>
		public static Rect CalculateLeftTopFromCenter(Rect rect)
		{
			return new Rect(rect.x - rect.width / 2, rect.y - rect.height, rect.width, rect.height);
		}

		/// <summary>
		/// Step size of the chat bar's slide when the device gives no keyboard height: the
		/// keyboard is taken to cover the lower two fifths of the 960-unit screen.
		/// </summary>
		public static int CalculateKeyboardSpeed(int maxStep)
		{
			return MenuMgr.SCREEN_HEIGHT * 2 / 5 / Math.Max(1, maxStep);
		}

		public static float GUICalcWidth(GUIStyle style, string text)
		{
			return style.CalcSize(new GUIContent(text)).x;
		}

		/// <summary>
		/// The longest start of the text that fits the width in the style.
		/// </summary>
		public static string GUIClipToWidth(GUIStyle style, string text, float width)
		{
			if (text == null)
				return string.Empty;
			int n = text.Length;
			while (n > 0 && GUICalcWidth(style, text.Substring(0, n)) > width)
				n--;
			return text.Substring(0, n);
		}

		/// <summary>
		/// The text as is when it fits the width, else its longest start that fits with the suffix
		/// ("...") after it. A font, when given, is the one the text is measured in.
		/// </summary>
		public static string CalculateLength(string text, string suffix, Font font, GUIStyle style, int width)
		{
			if (font != null)
			{
				style = new GUIStyle(style);
				style.font = font;
			}
			if (text == null || GUICalcWidth(style, text) <= width)
				return text;
			return GUIClipToWidth(style, text, width - GUICalcWidth(style, suffix)) + suffix;
		}
		#endregion
	}
}
