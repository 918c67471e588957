using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The program as a player runs it, for the job tests: the game server's stand-in (GameServer.exe,
/// beside the tests through the project reference) on a free port with a state file of its own, the
/// game set up through Start's own code, frames run until the seed's city shows with MainChrom on top.
/// A new player gets the tutorial; a returning one (the default) has finished it. Dispose cleans up.
/// </summary>
public class GameRun : IDisposable
{
	public string dir;
	Process server;

	/// <summary>edit: changes to the returning player's state (seed, arms...) before the server starts; up: what
	/// the start ends on (the city, unless told).</summary>
	public GameRun(bool newPlayer = false, Action<JObject> edit = null, Func<bool> up = null)
	{
		dir = Path.Combine(Path.GetTempPath(), "GameRun-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string home = AppDomain.CurrentDomain.BaseDirectory;
		string state = Path.Combine(dir, "state.json");
		if (!newPlayer)
		{
			JObject returning = JObject.Parse(File.ReadAllText(Path.Combine(home, "default-seed.json")).Replace("\"fteFinishTime\": \"0\"", "\"fteFinishTime\": \"1\""));
			if (edit != null)
				edit(returning);
			File.WriteAllText(state, returning.ToString());
		}
		int port = FreePort();
		ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(home, "GameServer.exe") + "\" " + port);
		info.UseShellExecute = false;
		info.RedirectStandardOutput = true;
		info.EnvironmentVariables["GAME_SERVER_STATE"] = state;
		server = Process.Start(info);
		Assert.StartsWith("GameServer:", server.StandardOutput.ReadLine());
		// The request log is not read: drained so the server never blocks on a full pipe.
		server.StandardOutput.ReadToEndAsync();

		// A GameMain a model test left behind is restarted first: the singletons that registered their
		// restart hooks with it (the newer tutorials' manager...) do not carry over into this game.
		if (GameMain.instance())
			GameMain.instance().restartGame();
		// A program starts with no world in maintenance (PopupMgr keeps the flag for the process).
		PopupMgr.getInstance().setMaintanceFlag(false);
		PlayerLoop.Reset();
		Start.Setup("http://127.0.0.1:" + port + "/", Path.Combine(dir, "data"), Path.Combine(dir, "cache"), null);
		RunUntil(up ?? CityUp, 90);
		// Some frames more: the city's first frames are drawn.
		PlayerLoop.RunFrames(5);
	}

	public static bool CityUp()
	{
		MenuMgr menus = MenuMgr.getInstance();
		return menus != null && menus.getStackNum() > 0 && menus.menuStack[menus.menuStack.length - 1] == (object)menus.MainChrom
			&& GameMain.instance().getScenceLevel() == GameMain.CITY_SCENCE_LEVEL;
	}

	/// <summary>Runs frames (as the start does, letting the network answer) until done, or fails.</summary>
	public void RunUntil(Func<bool> done, double seconds = 30)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.Elapsed.TotalSeconds < seconds, "not reached after " + Time.frameCount + " frames; the screen shows: " + string.Join(" | ", PlayerLoop.DrawnTexts()));
			PlayerLoop.RunFrame();
			Thread.Sleep(5);
		}
	}

	/// <summary>Clicks the control drawn in the last frame whose text is this, as a player's tap.</summary>
	public void Click(string text)
	{
		DrawnControl control = PlayerLoop.drawn.FindLast(delegate(DrawnControl c) { return c.text == text; });
		Assert.True(control != null, "no \"" + text + "\" on the screen: " + string.Join(" | ", PlayerLoop.DrawnTexts()));
		Input.Click(control.rect.center);
		PlayerLoop.RunFrames(4);
	}

	/// <summary>The server's state file, rewritten after each request: read until a whole one is there.</summary>
	public JObject ServerState()
	{
		JObject state = null;
		RunUntil(delegate() {
			try { state = JObject.Parse(File.ReadAllText(Path.Combine(dir, "state.json"))); }
			catch (Newtonsoft.Json.JsonException) { }
			catch (IOException) { }
			return state != null; });
		return state;
	}

	public Menu TopMenu()
	{
		MenuMgr menus = MenuMgr.getInstance();
		return menus.menuStack[menus.menuStack.length - 1] as Menu;
	}

	public void Dispose()
	{
		if (GameMain.instance())
			GameMain.instance().restartGame();
		PlayerLoop.Reset();
		server.Kill();
		server.WaitForExit();
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}
}

/// <summary>What a player does on the screen, for the job tests (`using static Player;`): each waits
/// until the menus take input.</summary>
public static class Player
{
	static readonly System.Reflection.FieldInfo menuState = typeof(MenuMgr).GetField("state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

	// MenuMgr passes no input on while a menu moves in or out, or while a request blocks the screen;
	// then some frames while a page slides in (a navigator's slide, a quarter of a second), and again
	// until the screen takes taps: a request sent meanwhile (the page's own, the gear's saves) blocks it.
	public static void Ready(GameRun run)
	{
		MenuMgr menus = MenuMgr.getInstance();
		Func<bool> takesTaps = () => !menus.netBlock && (MENUSTATE)menuState.GetValue(menus) == MENUSTATE.Show;
		run.RunUntil(takesTaps);
		PlayerLoop.RunFrames(10);
		run.RunUntil(takesTaps);
	}

	public static void Click(GameRun run, string text)
	{
		Ready(run);
		run.Click(text);
	}

	// A tap on a part drawn without a text (an icon button, a field), at a point on the screen.
	public static void Tap(GameRun run, Vector2 at)
	{
		Ready(run);
		Input.Click(at);
		PlayerLoop.RunFrames(4);
	}

	// A field tapped and a text typed into it.
	public static void TypeInto(GameRun run, Vector2 field, string text)
	{
		Tap(run, field);
		Input.TypeText(text);
		PlayerLoop.RunFrames(text.Length + 2);
	}

	// What the game wrote to the error stream (each exception it logs, and reports) while it did this.
	public static string Errors(Action frames)
	{
		System.IO.StringWriter errors = new System.IO.StringWriter();
		System.IO.TextWriter stderr = Console.Error;
		Console.SetError(errors);
		try { frames(); }
		finally { Console.SetError(stderr); }
		return errors.ToString();
	}

	// Runs frames until the screen shows this text (and the menus take input).
	public static void See(GameRun run, string text)
	{
		run.RunUntil(() => PlayerLoop.DrawnTexts().Contains(text));
		Ready(run);
	}
}
