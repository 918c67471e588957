using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The start (issue 20): set up through Start's own code against the game server's stand-in (its build
// output, GameServer.exe, comes beside the tests through the project reference), the game runs from the
// loading screen through server time, sign-in and seed to the seed's city with MainChrom on top.
public class StartTests
{
	[Fact]
	public void TheGameRunsFromTheLoadingScreenToTheSeedsCityWithMainChromOnTop()
	{
		string dir = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		int port = FreePort();
		Process server = StartServer(port, Path.Combine(dir, "state.json"));
		try
		{
			PlayerLoop.Reset();
			Start.Setup("http://127.0.0.1:" + port + "/", Path.Combine(dir, "data"), Path.Combine(dir, "cache"), null);
			Assert.NotNull(GameObject.Find("LoadingCamera"));
			Stopwatch clock = Stopwatch.StartNew();
			while (!CityUp() && clock.Elapsed.TotalSeconds < 90)
			{
				PlayerLoop.RunFrame();
				Thread.Sleep(5);
			}
			// Some frames more: the city's first frames are drawn.
			PlayerLoop.RunFrames(5);

			Assert.True(CityUp(), "no city with MainChrom on top after " + Time.frameCount + " frames");
			MenuMgr menus = MenuMgr.getInstance();
			Assert.Same(menus.MainChrom, menus.menuStack[menus.menuStack.length - 1]);
			Assert.Null(GameObject.Find("LoadingCamera"));
			Assert.Equal(GameMain.CITY_SCENCE_LEVEL, GameMain.instance().getScenceLevel());
			// The seed's one city: 10001 "New City" at (100, 100).
			Assert.Equal(10001, GameMain.instance().getCurCityId());
			Assert.Equal("New City", GameMain.instance().getCityNameById(10001));
			Assert.NotNull(GameObject.Find("City"));
			Assert.Contains("New City", PlayerLoop.DrawnTexts());
			Assert.Contains("(100, 100)", PlayerLoop.DrawnTexts());
		}
		finally
		{
			if (GameMain.instance())
				GameMain.instance().restartGame();
			PlayerLoop.Reset();
			server.Kill();
			server.WaitForExit();
		}
	}

	static bool CityUp()
	{
		MenuMgr menus = MenuMgr.getInstance();
		return menus != null && menus.getStackNum() > 0 && menus.menuStack[menus.menuStack.length - 1] == (object)menus.MainChrom
			&& GameMain.instance().getScenceLevel() == GameMain.CITY_SCENCE_LEVEL;
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// mono GameServer.exe <port>, with a new player's state in its own file; returns once it listens.
	static Process StartServer(int port, string statePath)
	{
		ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameServer.exe") + "\" " + port);
		info.UseShellExecute = false;
		info.RedirectStandardOutput = true;
		info.EnvironmentVariables["GAME_SERVER_STATE"] = statePath;
		Process server = Process.Start(info);
		string line = server.StandardOutput.ReadLine();
		Assert.StartsWith("GameServer:", line);
		// Its request log is not read: drain it so the server never blocks on a full pipe.
		server.StandardOutput.ReadToEndAsync();
		return server;
	}
}
