// Stands in for the game's server: the "<name>.php" scripts that the client's UnityNet posts its
// requests to (a form, answered with JSON). A plain stand-in for one player: the player's account and
// seed live in a JSON state file beside the program, made from default-seed.json when missing; each
// answer carries the fields the client's handlers read. Requests are answered one at a time.
// Here: the core and sign-in; the other actions by area in GameServer.Seed.cs (time passing,
// updateSeed), .City.cs, .World.cs, .Items.cs and .Social.cs (also the push service's /push), and
// .Socket.cs (the socket that test worlds' clients subscribe to).
//
//   mono GameServer.exe [port]
// Settings: port (argument, or env GAME_SERVER_PORT; default 8470, UnityNet's default too),
// GAME_SERVER_STATE (the state file; default state.json beside the program),
// GAME_DATA_DIR (the bundled data files whose versions checkString/checkGDS* answer with;
// default the Resources/Data folder beside Game.sln, found upwards from the program and the current folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
	public const int DEFAULT_PORT = 8470;

	/// <summary>One request: the script name without ".php" and its form fields. A name sent twice keeps its
	/// first value: the request's own fields come before the session fields UnityNet adds to every request.</summary>
	public class Request
	{
		public string action;
		/// <summary>The raw body (the push client posts JSON, not a form).</summary>
		public string body = string.Empty;
		/// <summary>This server's address as the client called it ("http://host:port/").</summary>
		public string baseUrl;
		public Dictionary<string, string> fields = new Dictionary<string, string>();

		public string Get(string name, string def = null)
		{
			string v;
			return fields.TryGetValue(name, out v) ? v : def;
		}

		/// <summary>A required field: missing, the request is malformed.</summary>
		public string Need(string name)
		{
			string v = Get(name);
			if (v == null)
				throw new BadRequest("missing field " + name);
			return v;
		}

		public int Int(string name, int def = 0)
		{
			int n;
			return int.TryParse(Get(name), out n) ? n : def;
		}

		/// <summary>A required number: missing or not a number, the request is malformed.</summary>
		public int NeedInt(string name)
		{
			int n;
			if (!int.TryParse(Need(name), out n))
				throw new BadRequest("bad field " + name);
			return n;
		}
	}

	public class BadRequest : Exception
	{
		public BadRequest(string msg) : base(msg) { }
	}

	/// <summary>An answer: a JToken is sent as JSON, a string as it is.</summary>
	public delegate object Handler(Request req);

	/// <summary>Action name (the script name without ".php") -> its handler.</summary>
	public static Dictionary<string, Handler> handlers = new Dictionary<string, Handler>();

	/// <summary>The player: tvuid, worldId, gameNumber, name, loadingTips, seed (what getSeed sends).</summary>
	public static JObject state;
	public static string statePath;
	public static string dataDir;

	public static JObject Seed { get { return (JObject)state["seed"]; } }

	public static int Main(string[] args)
	{
		string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		int port = string.IsNullOrEmpty(portText) ? DEFAULT_PORT : int.Parse(portText);
		string home = AppDomain.CurrentDomain.BaseDirectory;
		statePath = Environment.GetEnvironmentVariable("GAME_SERVER_STATE") ?? Path.Combine(home, "state.json");
		dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? FindDataDir(home) ?? FindDataDir(Directory.GetCurrentDirectory());
		LoadState(Path.Combine(home, "default-seed.json"));
		RegisterSignIn();
		RegisterSession();
		RegisterCity();
		RegisterWorld();
		RegisterItems();
		RegisterSocial();
		StartSocket();
		foreach (JArray city in Cities)
			CityFigures((string)city[0]);
		Save();

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("GameServer: http://127.0.0.1:" + port + "/  state " + statePath + "  data " + dataDir);
		while (true)
		{
			HttpListenerContext ctx = listener.GetContext();
			try
			{
				lock (stateLock)
					Answer(ctx);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + e);
			}
		}
	}

	static void Answer(HttpListenerContext ctx)
	{
		Request req = new Request();
		string path = ctx.Request.Url.AbsolutePath;
		req.action = path.Substring(path.LastIndexOf('/') + 1);
		req.baseUrl = "http://" + ctx.Request.Url.Authority + "/";
		if (req.action.EndsWith(".php"))
			req.action = req.action.Substring(0, req.action.Length - 4);
		ReadForm(ctx.Request.Url.Query.TrimStart('?'), req.fields);
		if (ctx.Request.HasEntityBody)
			using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				req.body = r.ReadToEnd();
		if (req.action != "push")
			ReadForm(req.body, req.fields);

		object reply;
		Handler h;
		if (!handlers.TryGetValue(req.action, out h))
			reply = Error("unknown action " + req.action, "404");
		else
		{
			try
			{
				SettleJobs();
				reply = h(req);
				Save();
			}
			catch (BadRequest e)
			{
				reply = Error(e.Message, "400");
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + req.action + ": " + e);
				reply = Error(e.Message, "500");
			}
		}
		// The world in maintenance (state.maintenance: when it ends): every answer but the maintenance chat's says so.
		if (state != null && state["maintenance"] != null && reply is JObject && req.action != "maintenanceChat")
		{
			((JObject)reply)["maintenance"] = state["maintenance"];
			((JObject)reply)["worldid"] = new JArray(state["worldId"]);
		}
		string text = reply is string ? (string)reply : ((JToken)reply).ToString(Formatting.None);
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		ctx.Response.ContentType = "application/json; charset=utf-8";
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		ctx.Response.OutputStream.Close();
		Console.WriteLine(req.action + (req.action == "push" ? " " + req.body : string.Empty) + " -> " + (text.Length > 120 ? text.Substring(0, 120) + "..." : text));
	}

	static void ReadForm(string body, Dictionary<string, string> fields)
	{
		foreach (string pair in body.Split('&'))
		{
			if (pair.Length == 0)
				continue;
			int eq = pair.IndexOf('=');
			string name = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
			name = Uri.UnescapeDataString(name.Replace('+', ' '));
			if (!fields.ContainsKey(name))
				fields[name] = Uri.UnescapeDataString(value.Replace('+', ' '));
		}
	}

	public static JObject Ok(JObject fields)
	{
		JObject o = new JObject();
		o["ok"] = true;
		foreach (KeyValuePair<string, JToken> p in fields)
			o[p.Key] = p.Value;
		return o;
	}

	public static JObject Error(string msg, string errorCode)
	{
		return new JObject { { "ok", false }, { "msg", msg }, { "error_code", errorCode } };
	}

	public static long Now()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	#region state

	/// <summary>A new player starts from the default seed: joined now, under beginner protection for 3 days.</summary>
	static void LoadState(string defaultPath)
	{
		if (File.Exists(statePath))
		{
			state = JObject.Parse(File.ReadAllText(statePath));
			return;
		}
		state = JObject.Parse(File.ReadAllText(defaultPath));
		JObject player = (JObject)Seed["player"];
		player["datejoinUnixTime"] = Now().ToString();
		player["beginnerProtectionExpireUnixTime"] = (Now() + 3 * 86400).ToString();
		Save();
	}

	public static void Save()
	{
		File.WriteAllText(statePath, state.ToString(Formatting.Indented));
	}

	static string FindDataDir(string dir)
	{
		for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			if (File.Exists(Path.Combine(d.FullName, "Game.sln")) && Directory.Exists(Path.Combine(d.FullName, "Resources/Data")))
				return Path.Combine(d.FullName, "Resources/Data");
		return null;
	}

	/// <summary>A bundled data file's text, null when it is not there.</summary>
	static string DataFile(string name)
	{
		string path = dataDir == null ? null : Path.Combine(dataDir, name + ".txt");
		return path != null && File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : null;
	}

	#endregion

	#region sign-in: what GameMain asks from Start until the seed is in

	static void RegisterSignIn()
	{
		handlers["getServerTime"] = ServerTime;
		handlers["signup"] = Signup;
		handlers["getSeed"] = GetSeed;
		handlers["loadingTips"] = LoadingTips;
		handlers["checkGDSVersion"] = CheckGDSVersion;
		handlers["checkString"] = CheckString;
		handlers["checkData"] = CheckData;
		handlers["checkGDS"] = CheckGDS;
		handlers["reportError"] = Accept;
		handlers["bi"] = Accept;
	}

	static object ServerTime(Request r)
	{
		return Ok(new JObject {
			{ "restime", Now() }, { "timekind", "UTC" }, { "gameNumber", state["gameNumber"] },
			{ "irateurl", string.Empty }, { "fireworkTime", 0 }, { "enableAdX", false }, { "gameConfigStatus", 0 } });
	}

	/// <summary>toWorldId -1 keeps the player's world; a Game Center id and alias are bound to the player.</summary>
	static object Signup(Request r)
	{
		r.Need("mobileId");
		int to = r.Int("toWorldId", -1);
		if (to > 0)
			state["worldId"] = to;
		if (!string.IsNullOrEmpty(r.Get("gcuid")))
		{
			state["gcuid"] = r.Get("gcuid");
			state["gcunick"] = r.Get("gcunick", string.Empty);
		}
		bool newAccount = state["signedUp"] == null;
		state["signedUp"] = true;
		Save();
		return Ok(new JObject {
			{ "tvuid", state["tvuid"] }, { "worldid", new JArray(state["worldId"]) }, { "theme", 1 }, { "androidHeight", 0 },
			{ "logSwitcher", true }, { "newAccount", newAccount },
			{ "clientData", new JObject { { "gcuid", (string)state["gcuid"] ?? string.Empty }, { "gcunick", (string)state["gcunick"] ?? string.Empty } } },
			// The client checks its string table and table versions; checkString / checkGDSVersion say they are current.
			{ "fteFilterGDS", new JObject { { "stringUpgrade", 1 }, { "gdsVersion", 1 } } } });
	}

	static object GetSeed(Request r)
	{
		if (r.Int("tvuid") != (int)state["tvuid"])
			return Error("no player " + r.Need("tvuid"), "404");
		// The seed's static pages (About's privacy policy and terms) are pages of this server.
		JObject seed = (JObject)Seed.DeepClone();
		if (seed["staticUrl"] != null)
			foreach (JProperty page in ((JObject)seed["staticUrl"]).Properties())
				page.Value = r.baseUrl + (string)page.Value;
		return Ok(new JObject { { "restime", Now() }, { "seed", seed } });
	}

	static object LoadingTips(Request r)
	{
		JArray tips = (JArray)state["loadingTips"];
		int next = (int)(state["nextTip"] ?? 0);
		state["nextTip"] = (next + 1) % Math.Max(1, tips.Count);
		return Ok(new JObject { { "data", tips.Count > 0 ? tips[next % tips.Count] : string.Empty } });
	}

	static object Accept(Request r)
	{
		return Ok(new JObject());
	}

	// The client's table names -> the bundled files (Resources/Data/<file>.txt); "d" is the game data.
	static readonly string[][] TABLES = {
		new[] { "building", "building" }, new[] { "troop", "troop" }, new[] { "gear", "gear" },
		new[] { "gearLevelUp", "gearLevelUp" }, new[] { "sysConfig", "gearSysUnlock" },
		new[] { "gearItemChest", "gearItemChestList" }, new[] { "gearSkill", "gearSkill" }, new[] { "d", "d" } };

	static string TableFile(string name)
	{
		foreach (string[] t in TABLES)
			if (t[0] == name)
				return t[1];
		throw new BadRequest("unknown table " + name);
	}

	/// <summary>The version a bundled table says ("ver", for the game data "version"); null when not bundled.</summary>
	static string BundledVersion(string file)
	{
		string text = DataFile(file);
		return text == null ? null : (string)JObject.Parse(text)[file == "d" ? "version" : "ver"];
	}

	/// <summary>data[table].load is 1 where the bundled table is newer than the client's.</summary>
	static object CheckGDSVersion(Request r)
	{
		JObject data = new JObject();
		foreach (string[] t in TABLES)
		{
			string client = r.Need(t[0]);
			string bundled = BundledVersion(t[1]);
			data[t[0]] = new JObject { { "load", bundled != null && bundled != client ? 1 : 0 }, { "ver", bundled } };
		}
		return Ok(new JObject { { "data", data } });
	}

	/// <summary>The bundled string table of the language (else English); a client that has its version
	/// gets a table whose config says there is nothing new ("ok" false).</summary>
	static object CheckString(Request r)
	{
		string text = DataFile("s_" + r.Need("lang")) ?? DataFile("s_en");
		if (text == null)
			throw new BadRequest("no string table");
		string version = (string)JObject.Parse((string)JObject.Parse(text)["config"])["version"];
		if (version != r.Need("ver"))
			return text;
		JObject config = new JObject { { "version", version }, { "ok", false } };
		return new JObject { { "config", config.ToString(Formatting.None) } };
	}

	static object CheckData(Request r)
	{
		r.Need("ver");
		return BundledTable("d");
	}

	static object CheckGDS(Request r)
	{
		r.Need("ver");
		return BundledTable(TableFile(r.Need("type")));
	}

	static object BundledTable(string file)
	{
		string text = DataFile(file);
		if (text == null)
			throw new BadRequest("no table " + file);
		JObject table = JObject.Parse(text);
		table["ok"] = true;
		return table;
	}

	#endregion
}
