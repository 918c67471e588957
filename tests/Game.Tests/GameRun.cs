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

	/// <summary>edit: changes to the returning player's state (seed, arms...) before the server starts.</summary>
	public GameRun(bool newPlayer = false, Action<JObject> edit = null)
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
		PlayerLoop.Reset();
		Start.Setup("http://127.0.0.1:" + port + "/", Path.Combine(dir, "data"), Path.Combine(dir, "cache"), null);
		RunUntil(CityUp, 90);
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
