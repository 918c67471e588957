/*
 * Sends each game request as a form POST to getBaseURL() plus a script name, adds the session
 * fields held in this class's statics, and waits for the reply on a coroutine before passing it to
 * the callbacks. The many req and Send wrappers only choose a script, field names, reply mode and
 * whether the screen blocks; they go through post, postArray or formOf into request. init should
 * run first so the mobile id, credentials and coroutine runner are set; until then coroutines
 * start on GameMain.instance(). A static blocking count drives MenuMgr.netBlock, and a generation
 * number that free bumps lets waits still pending drop their replies. During the tutorial some
 * requests are answered locally one frame later and never sent.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using Boo.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The client's side of the game server: every request is a POST of a WWWForm to
/// getBaseURL() + "<name>.php", its JSON reply parsed into a HashObject. A reply with "ok" true goes
/// to okFunc(result); any other reply to errorFunc(msg, error_code), a failed connection to
/// errorFunc(www.error, NET_ERROR), a reply the client cannot handle to errorFunc(message,
/// CLIENT_EXCEPTION). Callbacks are ICallables or delegates. With no errorFunc the error is shown
/// (ErrorMgr); a request with neither callback is sent and forgotten (BI and error reports).
/// The address is a setting (serverUrl); the server names the code knows are only labels.
/// </summary>
public class UnityNet
{
	/// <summary>
	/// The default serverName and the only key DebugServers returns; it is a label, not an address.
	/// </summary>
	public static string URL_US_OFFICIAL = "US_OFFICIAL";
	/// <summary>
	/// Error codes the client itself passes to errorFunc where a server reply would give
	/// error_code; fail compares with ==, which for strings compares text.
	/// </summary>
	public static string NET_ERROR = "NET_ERROR";
	public static string CLIENT_EXCEPTION = "CLIENT_EXCEPTION";

	// The game server's address: env GAME_SERVER_URL, else the stand-in (stubs/GameServer) on this machine.
	public const int DEFAULT_PORT = 8470;
	/// <summary>
	/// Read once when the type is initialized, but it is public, so it can be replaced later;
	/// getBaseURL reads it on every request.
	/// </summary>
	public static string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:" + DEFAULT_PORT + "/";

	static string serverName = URL_US_OFFICIAL;
	static string subDomain, mainDomain;
	/// <summary>
	/// Never null: init and changeMobileId turn null into an empty string, so the mobileId field
	/// always gets a string.
	/// </summary>
	static string mobileId = string.Empty;
	/// <summary>
	/// Set by init; the tests "runner ? runner : GameMain.instance()" use Unity's object truth
	/// test, so a runner that is null or destroyed falls back to GameMain.
	/// </summary>
	static MonoBehaviour runner;
	/// <summary>
	/// Sent as the worldId field with every request; 0 until setWorldId, and reset to 0 by free.
	/// </summary>
	static int worldId;
	/// <summary>
	/// Sent as text with every request; reset to 0 by free.
	/// </summary>
	static long gameNumber;
	/// <summary>
	/// Starts true, so no request blocks the screen until setInLoadingScene(false) is called, even
	/// one asked to block.
	/// </summary>
	static bool inLoadingScene = true;
	/// <summary>
	/// When false, reportErrorToServer drops reports marked normal; other reports are still sent.
	/// </summary>
	static bool reportNormalError = true;
	/// <summary>
	/// Cached copies of the credentials in Datas, refreshed only by InitPlayerPrefs; empty when
	/// Datas has none.
	/// </summary>
	static string privetorId = string.Empty, naid = string.Empty, accessToken = string.Empty;
	/// <summary>
	/// Number of blocking requests still waiting for a reply; MenuMgr.netBlock is cleared when it
	/// returns to 0.
	/// </summary>
	static int blocking;
	/// <summary>
	/// Each waitReply and localReply records this before yielding and compares after; a different
	/// value means free ran meanwhile.
	/// </summary>
	static int generation;

	/// <summary>
	/// The reply is parsed as JSON and routed by its "ok" value.
	/// </summary>
	const int REPLY_HASH = 0;	// okFunc(HashObject)
	/// <summary>
	/// The reply's bytes and text go to okFunc unparsed, with no "ok" check and no seed checkpoint.
	/// </summary>
	const int REPLY_RAW = 1;	// okFunc(bytes, text): downloaded data files

	#region settings and state

	/// <summary>
	/// One entry, label to the current base address, built afresh on each call.
	/// </summary>
	public static Hashtable DebugServers()
	{
		Hashtable servers = new Hashtable();
		servers[URL_US_OFFICIAL] = getBaseURL();
		return servers;
	}

	public static void selectServer(string name) { serverName = name; }
	/// <summary>
	/// Adds a trailing slash when serverUrl lacks one, so action names can be appended directly; a
	/// value already ending in "/" is used as is.
	/// </summary>
	public static string getBaseURL() { return serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/"; }

	/// <summary>runner: the behaviour whose coroutines wait for the replies (it outlives the scenes).</summary>
	public static void init(string mid, MonoBehaviour r)
	{
		// null becomes empty, as in changeMobileId.
		mobileId = mid ?? string.Empty;
		runner = r;
		// Reads the credentials from Datas, so Datas must be ready before init is called.
		InitPlayerPrefs();
	}

	/// <summary>Forgets the session (game restart); replies still on the way are dropped.</summary>
	public static void free()
	{
		worldId = 0;
		gameNumber = 0;
		// Old blocking waits return at their generation check before decrementing, so the count
		// restarts from zero rather than keeping theirs.
		blocking = 0;
		// Every wait or local reply started before this call sees a changed generation after its
		// yield and returns without calling back.
		generation++;
	}

	public static void InitPlayerPrefs()
	{
		Datas datas = Datas.instance();
		// A privetor id of 0 means none and is sent as an empty field; any other value is sent as
		// its decimal text.
		privetorId = datas.getPrivetorId() == 0 ? string.Empty : datas.getPrivetorId().ToString();
		naid = datas.getNaid() ?? string.Empty;
		accessToken = datas.getAccessToken() ?? string.Empty;
	}

	public static void setWorldId(int wid) { worldId = wid; }
	public static void initGameNumber(long n) { gameNumber = n; }
	/// <summary>
	/// While true, request never blocks the screen for any call.
	/// </summary>
	public static void setInLoadingScene(bool b) { inLoadingScene = b; }
	public static void setReportNormalErrorToServer(bool b) { reportNormalError = b; }
	public static void changeMobileId(string mid) { mobileId = mid ?? string.Empty; }

	/// <summary>The server's own domains are kept for reference; requests go to serverUrl.</summary>
	public static void initByServerSetting(string sub, string main)
	{
		subDomain = sub;
		mainDomain = main;
	}

	public static string getMD5Hash(string s)
	{
		// null hashes like an empty string.
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s ?? string.Empty));
		StringBuilder sb = new StringBuilder();
		// Two lowercase hex digits per byte (10 becomes "0a"), so the 16-byte hash gives a
		// 32-character string.
		for (int i = 0; i < hash.Length; i++)
			sb.Append(hash[i].ToString("x2"));
		return sb.ToString();
	}

	#endregion

	#region request path

	/// <summary>
	/// The caller's form is sent with the session fields added to it; the reply is parsed and the
	/// screen may block.
	/// </summary>
	public static void DoRequest(string action, WWWForm form, object okFunc, object errorFunc) { request(action, form, okFunc, errorFunc, REPLY_HASH, true); }

	/// <summary>fields: name -> value; a value is sent as its text (see text()).</summary>
	public static void reqWWW(string action, Hashtable fields, object okFunc, object errorFunc) { request(action, formOf(fields), okFunc, errorFunc, REPLY_HASH, true); }

	/// <summary>A parsed reply (from the server or the tutorial's local answers) to its callback.</summary>
	public static void okFuncWrapper(string url, WWWForm form, HashObject result, object okFunc, object errorFunc)
	{
		// PopupMgr sees every parsed reply first; when it returns true the reply is taken and
		// neither callback runs.
		if (PopupMgr.getInstance().checkPointOfSeed(url, result))
			return;
		// Only the reply's "ok" decides; on failure its "msg" and "error_code" are read as strings
		// and passed to fail.
		if (_Global.GetBoolean(result["ok"]))
			call(okFunc, result);
		else
			fail(okFunc, errorFunc, _Global.GetString(result["msg"]), _Global.GetString(result["error_code"]));
	}

	static void request(string action, WWWForm form, object okFunc, object errorFunc, int mode, bool block)
	{
		// For example action "construct.php" is appended to the base address that ends in "/".
		string url = getBaseURL() + action;
		// During the tutorial its steps answer some requests themselves.
		if (mode == REPLY_HASH && okFunc != null)
		{
			// The tutorial check needs an okFunc to answer; callable wraps delegates and returns
			// null for a null errorFunc.
			NewFteMgr fte = NewFteMgr.Instance();
			// true means the tutorial manager has taken the request and will answer it; nothing is
			// sent.
			if (fte != null && fte.CheckNeedFteLocalServer(url, form, callable(okFunc), callable(errorFunc)))
				return;
			// In the old tutorial a local server may have an answer; when it returns none the
			// request goes out as usual.
			if (FTEMgr.isFTERuning())
			{
				HashObject local = FTELocalServer.getInstance().doRequest(url, form) as HashObject;
				if (local != null)
				{
					// The local answer waits a frame on the same runner a real reply would,
					// falling back to GameMain when runner is gone.
					MonoBehaviour lr = runner ? runner : GameMain.instance();
					lr.StartCoroutine(localReply(local, okFunc));
					return;
				}
			}
		}
		// The session, after the request's own fields (a name sent twice: the server keeps the first).
		form.AddField("mobileId", mobileId);
		// tvuid is read from Datas at send time, unlike privetorId, naid and accessToken, which
		// are the copies cached by InitPlayerPrefs.
		form.AddField("tvuid", Datas.instance().tvuid());
		form.AddField("worldId", worldId);
		// long values go out as their text; int values use AddField's int overload.
		form.AddField("gameNumber", gameNumber.ToString());
		form.AddField("privetorId", privetorId);
		form.AddField("naid", naid);
		form.AddField("accessToken", accessToken);
		form.AddField(PopupMgr.REQUEST_GAME_VERSION, BuildSetting.CLIENT_VERSION);
		// Unity's WWW starts the POST as soon as it is constructed, before any coroutine waits on
		// it.
		WWW www = new WWW(url, form);
		// Fire and forget: no coroutine runs, so the request never blocks the screen and no error
		// is shown or reported.
		if (okFunc == null && errorFunc == null)
			return;
		MonoBehaviour r = runner ? runner : GameMain.instance();
		// Blocks only when the caller asked, the loading scene is over and MenuMgr exists, since
		// waitReply sets netBlock on MenuMgr.instance.
		r.StartCoroutine(waitReply(www, url, form, okFunc, errorFunc, mode, block && !inLoadingScene && MenuMgr.instance != null));
	}

	static IEnumerator waitReply(WWW www, string url, WWWForm form, object okFunc, object errorFunc, int mode, bool block)
	{
		// Taken before the yield so a free during the wait is noticed when the reply arrives.
		int gen = generation;
		if (block)
		{
			blocking++;
			MenuMgr.instance.netBlock = true;
		}
		// Waits until the download finishes or fails.
		yield return www;
		// A reply from before free is dropped without touching blocking, which free has already
		// reset.
		if (gen != generation)
			yield break;
		// The screen stays blocked until the last blocking reply: two blocking requests count 2,
		// the first reply leaves 1 and netBlock set, the second reaches 0 and clears it.
		if (block && --blocking <= 0 && MenuMgr.instance != null)
			MenuMgr.instance.netBlock = false;
		// A transport failure skips parsing and goes to fail with NET_ERROR and WWW's own error
		// text.
		if (www.error != null)
		{
			fail(okFunc, errorFunc, www.error, NET_ERROR);
			yield break;
		}
		// The callbacks run inside this try, so an exception thrown by okFunc also lands in the
		// catch below.
		try
		{
			if (mode == REPLY_RAW)
				call(okFunc, www.bytes, www.text);
			else
				okFuncWrapper(url, form, JSONParse.defaultInst().Parse(www.text), okFunc, errorFunc);
		}
		catch (Exception e)
		{
			// Any parse error or callback exception is logged, then given to fail as
			// CLIENT_EXCEPTION; errorFunc can therefore run after okFunc has started.
			Debug.LogException(e);
			fail(okFunc, errorFunc, e.Message, CLIENT_EXCEPTION);
		}
	}

	// A tutorial's local answer arrives in the next frame, as a reply would. okFunc reads "ok"
	// itself: the local updateSeed (ok false, error_code "0") is no error, and the quest checks
	// that wait for an updateSeed reply still run.
	static IEnumerator localReply(HashObject local, object okFunc)
	{
		// Same generation check as waitReply, so a tutorial answer pending across free is dropped.
		int gen = generation;
		// Waits one frame so the answer comes after the caller returns, as a server reply would.
		yield return null;
		if (gen == generation)
			call(okFunc, local);
	}

	/// <summary>
	/// errorFunc, when given, takes every failure and nothing is shown.
	/// </summary>
	static void fail(object okFunc, object errorFunc, string msg, string errorCode)
	{
		if (errorFunc != null)
		{
			call(errorFunc, msg, errorCode);
			return;
		}
		// No errorFunc and no okFunc means a fire-and-forget request, which stays silent; without
		// an ErrorMgr nothing can be shown either.
		if (okFunc == null || ErrorMgr.instance() == null)
			return;
		// NET_ERROR shows the string table's network error; any other code goes through localError
		// with no default, so it can be null.
		string text = errorCode == NET_ERROR ? Datas.getArString("Error.Network_error") : localError(errorCode, msg, null);
		// null means neither the table nor the server gave text, and no error is pushed.
		if (text != null)
			ErrorMgr.instance().PushError(string.Empty, text);
	}

	/// <summary>Calls an ICallable or a delegate; a delegate gets as many of args as it takes.</summary>
	static void call(object f, params object[] args)
	{
		// An ICallable gets all args unchanged, however many it uses.
		if (f is ICallable)
		{
			((ICallable)f).Call(args);
			return;
		}
		Delegate d = f as Delegate;
		if (d == null)
			return;
		// A delegate gets exactly as many values as it has parameters: okFunc(bytes) called with
		// (bytes, text) gets only bytes, and a three-parameter errorFunc called with (msg, code)
		// gets null as its third.
		System.Reflection.ParameterInfo[] ps = d.Method.GetParameters();
		object[] values = new object[ps.Length];
		for (int i = 0; i < ps.Length && i < args.Length; i++)
			values[i] = args[i];
		try
		{
			// DynamicInvoke wraps anything the delegate throws in TargetInvocationException.
			d.DynamicInvoke(values);
		}
		catch (System.Reflection.TargetInvocationException e)
		{
			// Rethrows the delegate's own exception, keeping its stack trace, so waitReply logs it
			// and passes its real message to fail.
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	/// <summary>
	/// Delegates are wrapped in CallableDelegate, an ICallable is returned as is, and anything
	/// else, null included, gives null.
	/// </summary>
	static ICallable callable(object f) { return f is Delegate ? new CallableDelegate((Delegate)f) : f as ICallable; }

	/// <summary>A value as a form field: numbers invariant, bools 1/0, lists comma-joined.</summary>
	static string text(object v)
	{
		// A HashObject holding a table is sent as its ToString text; one holding a single value is
		// sent as that value's text.
		if (v is HashObject)
			return ((HashObject)v).Table != null ? v.ToString() : text(((HashObject)v).Value);
		// null becomes an empty field, so an omitted optional argument such as a missing alias is
		// still sent, empty.
		if (v == null)
			return string.Empty;
		if (v is string)
			return (string)v;
		// Booleans go out as "1" or "0", not "True" or "False".
		if (v is bool)
			return (bool)v ? "1" : "0";
		// Lists and arrays, such as the int[] stone ids, are comma-joined with each element
		// converted by this same method: [3, true, "a"] gives "3,1,a", and an empty list gives an
		// empty string.
		if (v is IList)
		{
			StringBuilder sb = new StringBuilder();
			foreach (object o in (IList)v)
				sb.Append(sb.Length > 0 ? "," : string.Empty).Append(text(o));
			return sb.ToString();
		}
		// Invariant culture keeps numbers the same on every device: 1.5 is sent as "1.5" even
		// where the locale writes a decimal comma.
		return Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
	}

	static WWWForm formOf(IDictionary fields)
	{
		// A null table gives a form with no fields of its own; request still adds the session
		// fields.
		WWWForm form = new WWWForm();
		if (fields != null)
			foreach (DictionaryEntry e in fields)
				form.AddField(e.Key.ToString(), text(e.Value));
		return form;
	}

	/// <summary>names: "a,b,c" (comma-separated) and values alternately.</summary>
	static void post(string action, object okFunc, object errorFunc, string names, params object[] values) { postArray(action, names, new Array(values), okFunc, errorFunc, true); }

	/// <summary>The caller's array, element i sent as the i-th of names ("a,b,c").</summary>
	static void postArray(string action, string names, Array values, object okFunc, object errorFunc, bool block = true, int mode = REPLY_HASH)
	{
		// The form is built here, so each call gets its own form before request adds the session
		// fields.
		WWWForm form = new WWWForm();
		// For example "cid,pos,lv" splits into three names that pair with values 0, 1 and 2.
		string[] n = names.Split(',');
		// Pairs stop at the shorter side: extra values are not sent, and names beyond the last
		// value are not sent; null values send no pairs at all.
		for (int i = 0; values != null && i < values.length && i < n.Length; i++)
			form.AddField(n[i], text(values[i]));
		request(action, form, okFunc, errorFunc, mode, block);
	}

	#endregion

	#region errors

	/// <summary>The player's text for an error: the string table's "Error.err_<code>", else the
	/// server's message, else defaultMsg (null when there is nothing to show).</summary>
	public static string localError(string errorCode, string msg, string defaultMsg)
	{
		// For example error_code "5" looks up "Error.err_5"; a missing or empty entry falls back
		// to the server's msg.
		string s = Datas.getArString("Error.err_" + errorCode);
		if (string.IsNullOrEmpty(s))
			s = string.IsNullOrEmpty(msg) ? defaultMsg : msg;
		return s;
	}

	/// <summary>normal: an error from the log (sent only while the server wants them).</summary>
	public static void reportErrorToServer(string errorType, string url, string errorCode, string msg, bool normal)
	{
		// Normal reports are dropped while the server has turned them off; other reports always
		// go.
		if (normal && !reportNormalError)
			return;
		// No callbacks, so the request is sent and forgotten and a failed report raises nothing.
		post("reportError.php", null, null, "type,url,error_code,msg", errorType, url, errorCode, msg);
	}

	/// <summary>
	/// The int code goes out as its invariant decimal text.
	/// </summary>
	public static void reportPaymentErrorToServer(int errorCode, string msg) { post("reportError.php", null, null, "type,error_code,msg", "PAYMENT_ERROR", errorCode, msg); }

	#endregion

	#region BI (all to bi.php, told apart by "kind")

	/// <summary>
	/// Every BI call has null callbacks, so request returns right after sending: no tutorial
	/// answer, no coroutine, no screen block, no error shown.
	/// </summary>
	public static void SendBI(int biType, int step, int code) { post("bi.php", null, null, "kind,biType,step,code", "load", biType, step, code); }
	public static void SendPreLoadBI(int biType, int uid, int step, int code) { post("bi.php", null, null, "kind,biType,uid,step,code", "preload", biType, uid, step, code); }
	public static void SendPaymentBI(int code) { post("bi.php", null, null, "kind,code", "payment", code); }
	public static void SendDirectPaymentBI(int biType, int itemId, string productId) { post("bi.php", null, null, "kind,biType,itemId,productId", "directPayment", biType, itemId, productId); }
	public static void SendNoticeBI(int noticeId) { post("bi.php", null, null, "kind,noticeId", "notice", noticeId); }
	public static void SendPrivetorBI(int position, int code) { post("bi.php", null, null, "kind,position,code", "privetor", position, code); }
	public static void SendPushBI(string bi, int pushType) { post("bi.php", null, null, "kind,bi,pushType", "push", bi, pushType); }
	public static void SendRaterBI(string raterAction) { post("bi.php", null, null, "kind,raterAction", "rater", raterAction); }
	public static void SendAllianceInvitationClickBI(string viewFrom) { post("bi.php", null, null, "kind,viewFrom", "allianceInvitationClick", viewFrom); }

	#endregion

	#region sign-in and session

	/// <summary>
	/// Empty names with null values send only the session fields; the screen does not block.
	/// </summary>
	public static void reqLoadingTips(object okFunc, object errorFunc) { postArray("loadingTips.php", string.Empty, null, okFunc, errorFunc, false); }
	/// <summary>
	/// The client's game config version is the request's one field.
	/// </summary>
	public static void reqServerTime(object okFunc, object errorFunc, string gameConfigVersion) { post("getServerTime.php", okFunc, errorFunc, "gameConfigVersion", gameConfigVersion); }

	/// <summary>toWorldId -1: the player's own world. A Game Center id and alias bind that account.</summary>
	public static void signup(int toWorldId, object okFunc, object errorFunc, string gcPlayerId = null, string gcAlias = null)
	{
		// The become-user id and password go only when Datas says the player is becoming another
		// user; otherwise those fields are sent empty.
		Datas datas = Datas.instance();
		bool become = datas.IsBecomeUser();
		post("signup.php", okFunc, errorFunc, "toWorldId,gcuid,gcunick,becomeUserId,becomePassword", toWorldId, gcPlayerId, gcAlias,
			become ? datas.GetBecomeUserId() : null, become ? datas.GetBecomeUserPassword() : null);
	}

	/// <summary>
	/// tvuid is also a session field; this one is added first, so the server keeps the given value.
	/// </summary>
	public static void getSeed(int tvuid, object okFunc, object errorFunc) { post("getSeed.php", okFunc, errorFunc, "tvuid", tvuid); }
	public static void reqWarmStart(object okFunc, object errorFunc) { postArray("warmStart.php", string.Empty, null, okFunc, errorFunc, false); }
	/// <summary>
	/// p holds, in order, session time, first-session flag and cold-start flag; booleans in it go
	/// out as "1" or "0".
	/// </summary>
	public static void sessionTime(Array p, object okFunc, object errorFunc) { postArray("sessionTime.php", "sessionTime,firstSession,coldStart", p, okFunc, errorFunc, false); }
	public static void loginSuccess(Array p, object okFunc, object errorFunc) { postArray("loginSuccess.php", "loginCnt,loadTime,firstLogin,wifi", p, okFunc, errorFunc, false); }
	/// <summary>
	/// The flag goes out as "1" or "0"; the call never blocks the screen.
	/// </summary>
	public static void UpdateSeed(bool forceMarchUpdate, object okFunc, object errorFunc) { postArray("updateSeed.php", "forceMarchUpdate", new Array(new object[] { forceMarchUpdate }), okFunc, errorFunc, false); }

	/// <summary>["string", lang, version]: okFunc(bytes, text) gets the string table the server has.</summary>
	public static void checkString(Array p, object okFunc, object errorFunc) { postArray("checkString.php", "type,lang,ver", p, okFunc, errorFunc, false, REPLY_RAW); }

	/// <summary>["data", version]: okFunc(bytes, text) gets {"ok", "version", "data"}.</summary>
	public static void checkData(Array p, object okFunc, object errorFunc) { postArray("checkData.php", "type,ver", p, okFunc, errorFunc, false, REPLY_RAW); }

	/// <summary>[table, version]: okFunc(bytes, text) gets {"ok", "ver", "data"} of that table.</summary>
	public static void checkGDS_Building(Array p, object okFunc, object errorFunc) { postArray("checkGDS.php", "type,ver", p, okFunc, errorFunc, false, REPLY_RAW); }
	/// <summary>
	/// Same script as checkGDS_Building; the table is named by p[0], so all three calls differ only
	/// by p.
	/// </summary>
	public static void checkGDS_Troop(Array p, object okFunc, object errorFunc) { postArray("checkGDS.php", "type,ver", p, okFunc, errorFunc, false, REPLY_RAW); }
	/// <summary>
	/// Raw reply mode: okFunc parses the data itself.
	/// </summary>
	public static void checkGDS_Gear(Array p, object okFunc, object errorFunc) { postArray("checkGDS.php", "type,ver", p, okFunc, errorFunc, false, REPLY_RAW); }

	/// <summary>The client's versions; the reply's data[table]["load"] says which to download.</summary>
	public static void checkGDSVersion(Array p, object okFunc, object errorFunc) { postArray("checkGDSVersion.php", "building,troop,gear,gearLevelUp,sysConfig,gearItemChest,gearSkill,d", p, okFunc, errorFunc, false); }
	/// <summary>
	/// Non-blocking; p holds the message id.
	/// </summary>
	public static void reqPopupMessage(Array p, object okFunc, object errorFunc) { postArray("popupMessage.php", "messageId", p, okFunc, errorFunc, false); }

	/// <summary>Accepts the terms at the address the seed gave (its script name, on this server).</summary>
	public static void TOSNotice(string url, object okFunc, object errorFunc)
	{
		// Only the last path segment is kept: "a/b/terms.php" gives "terms.php"; with no "/"
		// LastIndexOf gives -1 and the whole string is used; null gives "tos.php".
		string action = url == null ? "tos.php" : url.Substring(url.LastIndexOf('/') + 1);
		postArray(action, string.Empty, null, okFunc, errorFunc);
	}

	#endregion

	#region buildings, troops, city

	/// <summary>
	/// These city calls block the screen by default; p must list values in the order of the names.
	/// </summary>
	public static void reqBuild(Array p, object okFunc, object errorFunc) { postArray("construct.php", "cid,pos,lv,type,bid", p, okFunc, errorFunc); }
	public static void reqInstantBuild(Array p, object okFunc, object errorFunc) { postArray("instantBuild.php", "cid,gems,items,lv,pos,type,bid", p, okFunc, errorFunc); }
	public static void reqDelete(Array p, object okFunc, object errorFunc) { postArray("deleteBuilding.php", "cid,pos,lv,type,bid", p, okFunc, errorFunc); }
	/// <summary>
	/// p[0] is the action field that the server reads first.
	/// </summary>
	public static void reqCancelBuild(Array p, object okFunc, object errorFunc) { postArray("cancelConstruction.php", "action,cid,pos,bid", p, okFunc, errorFunc); }
	public static void reqDestruct(Array p, object okFunc, object errorFunc) { postArray("destruct.php", "action,cid,bid,pos", p, okFunc, errorFunc); }
	public static void reqTrainUnit(Array p, object okFunc, object errorFunc) { postArray("train.php", "cid,type,quant,itemId,slotId", p, okFunc, errorFunc); }
	/// <summary>
	/// The values after quant are the training entry's own timing and id, passed through as given.
	/// </summary>
	public static void reqRemoveTraining(Array p, object okFunc, object errorFunc) { postArray("cancelTraining.php", "action,cid,type,quant,eta,ticker,needed,trainingId", p, okFunc, errorFunc); }
	public static void reqDismissUnits(Array p, object okFunc, object errorFunc) { postArray("dismissUnits.php", "cid,type,quant", p, okFunc, errorFunc); }
	public static void reqTrainDefense(Array p, object okFunc, object errorFunc) { postArray("fortify.php", "cid,type,quant,itemId,slotId", p, okFunc, errorFunc); }
	public static void reqRemoveFortifications(Array p, object okFunc, object errorFunc) { postArray("cancelFortify.php", "action,cid,type,quant,eta,ticker,needed,queueId", p, okFunc, errorFunc); }
	public static void reqSanctuaryChange(Array p, object okFunc, object errorFunc) { postArray("changeSanctuary.php", "cid,type", p, okFunc, errorFunc); }
	public static void reqraiseGoldModal(Array p, object okFunc, object errorFunc) { postArray("raiseGold.php", "cid", p, okFunc, errorFunc); }
	public static void reqChangeTaxModal(Array p, object okFunc, object errorFunc) { postArray("changeTax.php", "cid,taxRate", p, okFunc, errorFunc); }
	public static void reqIncreaseHappinessModal(Array p, object okFunc, object errorFunc) { postArray("increaseHappiness.php", "cid,type", p, okFunc, errorFunc); }
	public static void reqChariotRaceModal(Array p, object okFunc, object errorFunc) { postArray("chariotRace.php", "cid,type", p, okFunc, errorFunc); }
	/// <summary>
	/// The city's coordinates and tile id go with its id.
	/// </summary>
	public static void reqCityActionAbandon(Array p, object okFunc, object errorFunc) { postArray("abandonCity.php", "cid,xcoord,ycoord,tileId", p, okFunc, errorFunc); }
	public static void reqCityWilds(Array p, object okFunc, object errorFunc) { postArray("cityWilds.php", "cid", p, okFunc, errorFunc); }
	public static void reqUseHide(Array p, object okFunc, object errorFunc) { postArray("useHide.php", "cid", p, okFunc, errorFunc); }
	/// <summary>
	/// Sent with post, so the arguments pair with the names in order.
	/// </summary>
	public static void BuildCity(int cid, int plainId, string cityName, int citySequence, object okFunc, object errorFunc) { post("buildCity.php", okFunc, errorFunc, "cid,plainId,cityName,citySequence", cid, plainId, cityName, citySequence); }
	public static void reqQuestRewards(Array p, object okFunc, object errorFunc) { postArray("quest.php", "cid,toCid,qid", p, okFunc, errorFunc); }
	public static void reqClaimLevelUp(Array p, object okFunc, object errorFunc) { postArray("claimLevelUp.php", "cid,toCid,qid", p, okFunc, errorFunc); }

	#endregion

	#region speed-ups

	/// <summary>Marches and wilderness send the target's id after the items.</summary>
	public static void reqGemsInstantSpeedUp(Array p, object okFunc, object errorFunc) { postArray("speedupUseGems.php", p.length > 6 ? "cid,typeId,gems,items,targetId,directBuy,dollar" : "cid,typeId,gems,items,directBuy,dollar", p, okFunc, errorFunc); }
	/// <summary>
	/// The speed-up calls below all send cid, item id and the target's id; scouting sends no
	/// target.
	/// </summary>
	public static void reqConstructionApplySpeedUp(Array p, object okFunc, object errorFunc) { postArray("speedupConstruction.php", "cid,itemId,targetId", p, okFunc, errorFunc); }
	public static void reqResearchApplySpeedUp(Array p, object okFunc, object errorFunc) { postArray("speedupResearch.php", "cid,itemId,targetId", p, okFunc, errorFunc); }
	public static void reqTrainingApplySpeedUp(Array p, object okFunc, object errorFunc) { postArray("speedupTraining.php", "cid,itemId,targetId", p, okFunc, errorFunc); }
	public static void reqFortifyingApplySpeedUp(Array p, object okFunc, object errorFunc) { postArray("speedupFortifying.php", "cid,itemId,targetId", p, okFunc, errorFunc); }
	public static void reqMarchApplySpeedUp(Array p, object okFunc, object errorFunc) { postArray("speedupMarch.php", "cid,itemId,targetId", p, okFunc, errorFunc); }
	public static void reqTileApplySpeedUp(Array p, object okFunc, object errorFunc) { postArray("speedupTile.php", "cid,itemId,targetId", p, okFunc, errorFunc); }
	/// <summary>
	/// Only cid and item id; a third value in p would be dropped.
	/// </summary>
	public static void reqScoutApplySpeedUp(Array p, object okFunc, object errorFunc) { postArray("speedupScout.php", "cid,itemId", p, okFunc, errorFunc); }

	#endregion

	#region marches, wilderness, knights

	/// <summary>fields: the march menu's table (type, xcoord, ycoord, u<unit>, r<res>, gold, kid, cid, mid, alRequestId).</summary>
	public static void reqExecuteMarch(object fields, object okFunc, object errorFunc) { request("march.php", formOf(fields as IDictionary), okFunc, errorFunc, REPLY_HASH, true); }
	/// <summary>
	/// The caller's table becomes the form through formOf, so its values follow text's rules; the
	/// screen blocks.
	/// </summary>
	public static void reqSurvey(Hashtable fields, object okFunc, object errorFunc) { request("survey.php", formOf(fields), okFunc, errorFunc, REPLY_HASH, true); }
	public static void reqCancelSurvey(Hashtable fields, object okFunc, object errorFunc) { request("cancelSurvey.php", formOf(fields), okFunc, errorFunc, REPLY_HASH, true); }
	/// <summary>
	/// p holds city id then march id.
	/// </summary>
	public static void reqUndefend(Array p, object okFunc, object errorFunc) { postArray("undefend.php", "cid,mid", p, okFunc, errorFunc); }
	public static void reqFetchMarch(Array p, object okFunc, object errorFunc) { postArray("fetchMarch.php", "mid", p, okFunc, errorFunc); }
	public static void reqWildernessView(Array p, object okFunc, object errorFunc) { postArray("viewWilderness.php", "tileId", p, okFunc, errorFunc); }
	public static void reqWildernessAbandon(Array p, object okFunc, object errorFunc) { postArray("abandonWilderness.php", "tileId,xcoord,ycoord,cid", p, okFunc, errorFunc); }
	/// <summary>
	/// gems is sent with the item id; the two knight experience calls share this field layout.
	/// </summary>
	public static void reqGeneralExpBoost(Array p, object okFunc, object errorFunc) { postArray("knightExpBoost.php", "itemId,cid,kid,gems", p, okFunc, errorFunc); }
	public static void reqGeneralExpLevelUp(Array p, object okFunc, object errorFunc) { postArray("knightLevelUp.php", "itemId,cid,kid,gems", p, okFunc, errorFunc); }
	public static void reqGeneralAssignJob(Array p, object okFunc, object errorFunc) { postArray("assignKnight.php", "cid,kid,pos", p, okFunc, errorFunc); }
	/// <summary>
	/// Note the order: knight id before city id, unlike assignKnight.
	/// </summary>
	public static void reqUnassignKnight(Array p, object okFunc, object errorFunc) { postArray("unassignKnight.php", "kid,cid", p, okFunc, errorFunc); }

	#endregion

	#region gear

	/// <summary>
	/// No errorFunc, so a failure is shown through ErrorMgr; the call never blocks the screen.
	/// </summary>
	public static void knightGearList(object okFunc) { postArray("gearList.php", string.Empty, null, okFunc, null, false); }

	/// <summary>arms: the unique ids of the knight's gear, slot by slot (0 for an empty slot).</summary>
	public static void KnightGearSave(Knight knight, object okFunc, object errorFunc)
	{
		// Built as a list so text comma-joins it: slots holding gear 12, none and 7 give "12,0,7".
		Array arms = new Array();
		// A knight with no Arms sends an empty arms field.
		if (knight.Arms != null)
			foreach (Arm arm in knight.Arms)
				arms.Add(arm == null ? 0 : arm.PlayerID);
		post("gearSave.php", okFunc, errorFunc, "kid,cid,arms", knight.KnightID, knight.CityID, arms);
	}

	/// <summary>
	/// The stone ids are comma-joined; a null array sends an empty field.
	/// </summary>
	public static void knightGearMount(int uniqId, int[] stoneIds, object okFunc, object errorFunc) { post("gearMount.php", okFunc, errorFunc, "uniqId,stones", uniqId, stoneIds); }
	public static void knightGearUnlockSkill(int uniqId, int[] stoneIds, object okFunc, object errorFunc) { post("gearUnlockSkill.php", okFunc, errorFunc, "uniqId,stones", uniqId, stoneIds); }
	/// <summary>
	/// Table fields through formOf; blocking, like the strengthen call below.
	/// </summary>
	public static void ReqGearLockEquip(Hashtable fields, object okFunc, object errorFunc) { request("gearLock.php", formOf(fields), okFunc, errorFunc, REPLY_HASH, true); }
	public static void ReqGearStrengthen(Hashtable fields, object okFunc, object errorFunc) { request("gearStrengthen.php", formOf(fields), okFunc, errorFunc, REPLY_HASH, true); }

	#endregion

	#region items and shop

	public static void GetInventoryList(object okFunc, object errorFunc, bool noConnectMenu = false)
	{
		// noConnectMenu true turns off the screen block for this call.
		postArray("showShop.php", string.Empty, null, okFunc, errorFunc, !noConnectMenu);
	}

	/// <summary>
	/// Item calls send the item id first, then the quantity or city the item acts on.
	/// </summary>
	public static void BuyInventory(int itemId, int quant, object okFunc, object errorFunc) { post("buyItem.php", okFunc, errorFunc, "itemId,quant", itemId, quant); }
	public static void BoostProduction(int itemId, int cid, object okFunc, object errorFunc) { post("boostProduction.php", okFunc, errorFunc, "itemId,cid", itemId, cid); }
	public static void BoostCombat(int itemId, int cid, object okFunc, object errorFunc) { post("boostCombat.php", okFunc, errorFunc, "itemId,cid", itemId, cid); }
	public static void UseRandomChest(int itemId, int cid, object okFunc, object errorFunc) { post("randomChest.php", okFunc, errorFunc, "itemId,cid", itemId, cid); }
	public static void Volunteer(int itemId, int cid, object okFunc, object errorFunc) { post("volunteer.php", okFunc, errorFunc, "itemId,cid", itemId, cid); }
	public static void UseResourceItem(int itemId, int cid, object okFunc, object errorFunc) { post("useResourceItem.php", okFunc, errorFunc, "itemId,cid", itemId, cid); }
	public static void UseItem2AddGems(int itemId, int cid, object okFunc, object errorFunc) { post("useGemItem.php", okFunc, errorFunc, "itemId,cid", itemId, cid); }
	public static void UseTroopItem(int itemId, int cid, object okFunc, object errorFunc) { post("useTroopItem.php", okFunc, errorFunc, "itemId,cid", itemId, cid); }
	public static void FertilizePeople(int itemId, int cid, object okFunc, object errorFunc) { post("fertilize.php", okFunc, errorFunc, "itemId,cid", itemId, cid); }
	public static void UseItemChest(int itemId, object okFunc, object errorFunc) { post("itemChest.php", okFunc, errorFunc, "itemId", itemId); }
	public static void UseSRMap(int itemId, object okFunc, object errorFunc) { post("useSRMap.php", okFunc, errorFunc, "itemId", itemId); }
	public static void UsePeaceDove(int itemId, object okFunc, object errorFunc) { post("peaceDove.php", okFunc, errorFunc, "itemId", itemId); }
	public static void Hypnotize(int cid, object okFunc, object errorFunc) { post("hypnotize.php", okFunc, errorFunc, "cid", cid); }
	/// <summary>
	/// The new city position is left to the server within the given province.
	/// </summary>
	public static void RadomRelocate(int itemId, int cid, int provinceId, object okFunc, object errorFunc) { post("randomRelocate.php", okFunc, errorFunc, "itemId,cid,provinceId", itemId, cid, provinceId); }
	public static void Relocate(int itemId, int cid, int xcoord, int ycoord, object okFunc, object errorFunc) { post("relocate.php", okFunc, errorFunc, "itemId,cid,xcoord,ycoord", itemId, cid, xcoord, ycoord); }
	public static void RnameCity(int itemId, int cid, string cityName, object okFunc, object errorFunc) { post("renameCity.php", okFunc, errorFunc, "itemId,cid,cityName", itemId, cid, cityName); }
	public static void ChangeName(int itemId, int cid, string name, object okFunc, object errorFunc) { post("changeName.php", okFunc, errorFunc, "itemId,cid,name", itemId, cid, name); }
	public static void reqOpenTreasureChest(Array p, object okFunc, object errorFunc) { postArray("openTreasureChest.php", "chestId,itemId,mid,cid", p, okFunc, errorFunc); }
	public static void reqGetStakeDescription(Array p, object okFunc, object errorFunc) { postArray("stakeDescription.php", "chestId,stakeIds", p, okFunc, errorFunc); }
	public static void reqChooseMmbCard(Array p, object okFunc, object errorFunc) { postArray("gamble.php", "type,seniorNum", p, okFunc, errorFunc); }
	public static void reqGetToken(Array p, object okFunc, object errorFunc) { postArray("buyToken.php", "itemId", p, okFunc, errorFunc); }
	public static void reqGetTokens(Array p, object okFunc, object errorFunc) { postArray("buyTokens.php", "itemId,quant", p, okFunc, errorFunc); }
	public static void WheelGamesGetDetailInfo(int wheelGameId, object okFunc, object errorFunc) { post("wheelGameInfo.php", okFunc, errorFunc, "wheelGameId", wheelGameId); }
	/// <summary>
	/// useGems goes out as "1" or "0".
	/// </summary>
	public static void WheelGameBeginRoll(int wheelGameId, bool useGems, int cost, object okFunc, object errorFunc) { post("wheelGameRoll.php", okFunc, errorFunc, "wheelGameId,useGems,cost", wheelGameId, useGems, cost); }
	public static void WheelGameReward(int wheelGameId, object okFunc, object errorFunc) { post("wheelGameReward.php", okFunc, errorFunc, "wheelGameId", wheelGameId); }
	/// <summary>
	/// eventId is sent as given, a string.
	/// </summary>
	public static void SlotRequest(string eventId, object okFunc, object errorFunc) { post("slotMachine.php", okFunc, errorFunc, "eventId", eventId); }
	public static void ClaimArtifact(int artifactId, object okFunc, object errorFunc) { post("claimArtifact.php", okFunc, errorFunc, "artifactId", artifactId); }

	#endregion

	#region payment (billing answers unpaid: the server verifies)

	/// <summary>Blocks the screen only when the caller did: Payment.reqPaymentList sets MenuMgr.netBlock from its own argument just before.</summary>
	public static void reqPaymentList(Array p, object okFunc, object errorFunc) { postArray("paymentList.php", "tvuid", p, okFunc, errorFunc, MenuMgr.instance != null && MenuMgr.instance.netBlock); }

	/// <summary>form: the recorder's fields (type "verifyamazon", payoutid, cents, ...).</summary>
	public static void AmazonVerifyProduct(WWWForm form, object okFunc, object errorFunc) { request("payment.php", form, okFunc, errorFunc, REPLY_HASH, true); }
	/// <summary>
	/// Blocks the screen by default.
	/// </summary>
	public static void reqAmazonOrderList(Array p, object okFunc, object errorFunc) { postArray("amazonOrderList.php", string.Empty, p, okFunc, errorFunc); }
	/// <summary>
	/// A payment verification with type set first; the receipt data and signature are passed
	/// through unchanged.
	/// </summary>
	public static void GooglePlayBuyProduct(string data, string signature, string trk, string payoutId, object okFunc, object errorFunc) { post("payment.php", okFunc, errorFunc, "type,data,signature,externalTrkid,payoutid", "verifygoogle", data, signature, trk, payoutId); }
	/// <summary>
	/// Non-blocking.
	/// </summary>
	public static void OpenXRequest(object okFunc, object errorFunc) { postArray("openX.php", string.Empty, null, okFunc, errorFunc, false); }

	#endregion

	#region players, alliance, settings

	/// <summary>
	/// Blocks the screen by default.
	/// </summary>
	public static void Register(string email, string password, object okFunc, object errorFunc) { post("register.php", okFunc, errorFunc, "email,password", email, password); }

	public static void CheckGameCenerIdStatus(string gcPlayerId, object okFunc, object errorFunc = null)
	{
		// With the default null errorFunc, failures are shown through ErrorMgr.
		post("gameCenterStatus.php", okFunc, errorFunc, "gcuid", gcPlayerId);
	}

	/// <summary>
	/// Non-blocking; only the session fields go.
	/// </summary>
	public static void reqGameCenterLeaderBoardData(object okFunc, object errorFunc) { postArray("gameCenterLeaderboard.php", string.Empty, null, okFunc, errorFunc, false); }

	public static void GetUserInfo(int userId, object okFunc, object errorFunc, bool noConnectMenu = false)
	{
		// Same pattern as GetInventoryList: noConnectMenu true means no screen block.
		postArray("getUserInfo.php", "userId", new Array(new object[] { userId }), okFunc, errorFunc, !noConnectMenu);
	}

	/// <summary>
	/// helpType is sent under the name "type".
	/// </summary>
	public static void GetHelp(int helpType, object okFunc, object errorFunc) { post("getHelp.php", okFunc, errorFunc, "type", helpType); }
	public static void GetWorldsInfo(object okFunc, object errorFunc) { postArray("worldsInfo.php", string.Empty, null, okFunc, errorFunc); }
	public static void GetNewWorld(object okFunc, object errorFunc) { postArray("newWorlds.php", string.Empty, null, okFunc, errorFunc); }
	public static void ChangeUserSetting(int settingId, string value, object okFunc, object errorFunc) { post("userSetting.php", okFunc, errorFunc, "settingId,value", settingId, value); }
	/// <summary>
	/// Each push setting is its own int field.
	/// </summary>
	public static void UpdateContentPushSetting(int citySet, int marchSet, int mailSet, object okFunc, object errorFunc) { post("pushSetting.php", okFunc, errorFunc, "city_set,march_set,mail_set", citySet, marchSet, mailSet); }

	/// <summary>The device's push token: the one the push client (KPush) keeps.</summary>
	public static void SendPushToKen(object okFunc, object errorFunc) { post("pushToken.php", okFunc, errorFunc, "token,platform", PlayerPrefs.GetString("token_key", string.Empty), Application.platform.ToString()); }

	public static void GetAllianceInfo(int allianceId, object okFunc, object errorFunc, bool noConnectMenu = false)
	{
		// noConnectMenu true means no screen block, as in GetUserInfo.
		postArray("allianceInfo.php", "allianceId", new Array(new object[] { allianceId }), okFunc, errorFunc, !noConnectMenu);
	}

	/// <summary>
	/// No errorFunc, so failures show through ErrorMgr.
	/// </summary>
	public static void UpdateAllianceDes(int allianceId, string description, object okFunc) { post("allianceDescription.php", okFunc, null, "allianceId,description", allianceId, description); }
	/// <summary>
	/// minMight is a long and goes out as invariant digits.
	/// </summary>
	public static void UpdateAllianceJoinLimit(long minMight, int minLevel, object okFunc, object errorFunc) { post("allianceJoinLimit.php", okFunc, errorFunc, "minMight,minLevel", minMight, minLevel); }

	/// <summary>resources: gold, food, lumber, stone, iron asked of the alliance.</summary>
	public static void AllianceResourceRequest(int cid, long[] resources, object okFunc) { post("allianceResourceRequest.php", okFunc, null, "cid,r0,r1,r2,r3,r4", cid, resources[0], resources[1], resources[2], resources[3], resources[4]); }
	/// <summary>
	/// No errorFunc, so failures show through ErrorMgr.
	/// </summary>
	public static void AllianceReinforceRequest(int cid, object okFunc) { post("allianceReinforceRequest.php", okFunc, null, "cid", cid); }
	public static void reqGiveHelp(Array p, object okFunc, object errorFunc) { postArray("giveHelp.php", "inviterId,cid,type,dataId,dataLv,dataType", p, okFunc, errorFunc); }
	public static void reqLeaderboardInfo(Array p, object okFunc, object errorFunc) { postArray("leaderboard.php", "mode,page,keyword,type,date", p, okFunc, errorFunc); }
	/// <summary>
	/// Non-blocking, and as a hashed reply with an okFunc it can be answered by the tutorial's
	/// local server.
	/// </summary>
	public static void ReqNewFteData(Hashtable fields, object okFunc, object errorFunc) { request("newFte.php", formOf(fields), okFunc, errorFunc, REPLY_HASH, false); }

	#endregion

	#region chat and blocking

	/// <summary>
	/// Non-blocking, so chat polling never blocks the screen.
	/// </summary>
	public static void reqGetChat(Array p, object okFunc, object errorFunc) { postArray("getChat.php", "type,typeId,c1,c2,c3,c5,serverId", p, okFunc, errorFunc, false); }

	/// <summary>Whisper and alliance sends carry the recipient's name after the channel; global ones do not.</summary>
	public static void reqSendChat(Array p, object okFunc, object errorFunc, string additionalInfo)
	{
		// More than six values means the send names a recipient, so toName is the third field; a
		// global send has six.
		string names = p.length > 6 ? "type,sub,toName,comment,typeId,recipient,serverId" : "type,sub,comment,typeId,recipient,serverId";
		// additionalInfo is appended as the last value, so a six-value global send posts seven
		// pairs ending in additionalInfo.
		postArray("sendChat.php", names + ",additionalInfo", p.concat(new Array(new object[] { additionalInfo })), okFunc, errorFunc, false);
	}

	public static void reqReportUser(Array p, object okFunc, object errorFunc) { postArray("reportUser.php", "userId,chatType,chatId", p, okFunc, errorFunc); }
	/// <summary>
	/// Shares its script with the send below; the first value, act, tells them apart.
	/// </summary>
	public static void reqGetMaintenanceChat(Array p, object okFunc, object errorFunc) { postArray("maintenanceChat.php", "act,author,serverId,chatId", p, okFunc, errorFunc, false); }
	public static void reqSendMaintenanceChat(Array p, object okFunc, object errorFunc) { postArray("maintenanceChat.php", "act,author,serverId,comment", p, okFunc, errorFunc, false); }

	/// <summary>fields: "type" (detail, send) and its fields.</summary>
	public static void reqGetOne2OneChat(Hashtable fields, object okFunc, object errorFunc) { request("privateChat.php", formOf(fields), okFunc, errorFunc, REPLY_HASH, false); }
	/// <summary>
	/// Same script as the get call; the table's "type" field tells the server which action it is.
	/// </summary>
	public static void reqSendOne2OneChat(Hashtable fields, object okFunc, object errorFunc) { request("privateChat.php", formOf(fields), okFunc, errorFunc, REPLY_HASH, false); }

	/// <summary>fields: "type" (list or delete), conversationCount, recipient<i>, chatId<i>.</summary>
	public static void reqGetConversationDatas(Hashtable fields, object okFunc, object errorFunc) { request("privateChat.php", formOf(fields), okFunc, errorFunc, REPLY_HASH, false); }
	/// <summary>
	/// Only the session fields go; the screen blocks.
	/// </summary>
	public static void reqBlockUserList(object okFunc, object errorFunc) { postArray("blockUserList.php", string.Empty, null, okFunc, errorFunc); }
	/// <summary>
	/// p holds the user id to unblock.
	/// </summary>
	public static void reqUnblockUser(Array p, object okFunc, object errorFunc) { postArray("unblockUser.php", "userId", p, okFunc, errorFunc); }
	/// <summary>
	/// Only the session fields go; the screen blocks.
	/// </summary>
	public static void reqIgnoreUserList(object okFunc, object errorFunc) { postArray("ignoreUserList.php", string.Empty, null, okFunc, errorFunc); }

	/// <summary>[userId, 1 ignore / 0 stop ignoring].</summary>
	public static void reqIgnoreUser(Array p, object okFunc, object errorFunc) { postArray("ignoreUser.php", "userId,ignore", p, okFunc, errorFunc); }

	/// <summary>[action, messageId, boxType]: an action on a message (e.g. blockUser on an inbox letter).</summary>
	public static void reqAction(Array p, object okFunc, object errorFunc) { postArray("messageAction.php", "act,messageId,boxType", p, okFunc, errorFunc); }

	#endregion
}
