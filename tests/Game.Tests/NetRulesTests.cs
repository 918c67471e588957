using System;
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// UnityNet's request and reply rules, against the game server's stand-in started by the test: an ok
// reply reaches okFunc, an error reply reaches errorFunc with the server's message and code, and the
// screen is blocked while a request waits; with no errorFunc the player sees the error's text (the
// string table's for the code, else the server's message); an unreachable server is a network error.
public class NetRulesTests
{
	[Fact]
	public void RepliesReachTheirCallbackAndErrorsTurnIntoThePlayersText()
	{
		using (GameRun run = new GameRun())
		{
			HashObject ok = null;
			string[] error = null;
			Action<HashObject> onOk = delegate(HashObject r) { ok = r; };
			Action<string, string> onError = delegate(string msg, string code) { error = new string[] { msg, code }; };

			UnityNet.reqWWW("getServerTime.php", new Hashtable(), onOk, onError);
			Assert.True(MenuMgr.getInstance().netBlock);
			run.RunUntil(() => ok != null || error != null);
			Assert.Null(error);
			Assert.True(_Global.GetBoolean(ok["ok"]));
			Assert.False(MenuMgr.getInstance().netBlock);

			ok = null;
			UnityNet.reqWWW("noSuchAction.php", new Hashtable(), onOk, onError);
			run.RunUntil(() => ok != null || error != null);
			Assert.Null(ok);
			Assert.Equal(new string[] { "unknown action noSuchAction", "404" }, error);

			// No errorFunc: the player is told.
			UnityNet.reqWWW("noSuchAction.php", new Hashtable(), onOk, null);
			run.RunUntil(() => ErrorMgr.instance().IsShowError());
			PlayerLoop.RunFrames(2);
			Assert.Contains("unknown action noSuchAction", PlayerLoop.DrawnTexts());
			Assert.Null(ok);
			ErrorMgr.instance().PopError();

			Assert.Equal(Datas.getArString("Error.err_1600"), UnityNet.localError("1600", "the server's words", null));
			Assert.Equal("the server's words", UnityNet.localError("99999", "the server's words", null));
			Assert.Equal("default", UnityNet.localError("99999", string.Empty, "default"));

			string server = UnityNet.serverUrl;
			UnityNet.serverUrl = "http://127.0.0.1:1/";
			try
			{
				error = null;
				UnityNet.reqWWW("getServerTime.php", new Hashtable(), onOk, onError);
				run.RunUntil(() => error != null);
				Assert.Equal(UnityNet.NET_ERROR, error[1]);
				Assert.Null(ok);
			}
			finally
			{
				UnityNet.serverUrl = server;
			}
		}
	}

	// The socket's messages follow one another with nothing between: one that comes over two reads, and
	// two that come in one, are each heard once, whole.
	[Fact]
	public void SocketMessagesSplitOverReadsOrSharingOneAreEachHeard()
	{
		System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		System.Net.Sockets.TcpClient server = null;
		try
		{
			SocketCallBack heard = new SocketCallBack();
			heard.Operation = "job_completed";
			SocketAdapter.RegisterHandler(heard);
			SocketAdapter.Connect("127.0.0.1", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port, "{}");
			server = listener.AcceptTcpClient();
			System.Net.Sockets.NetworkStream stream = server.GetStream();
			byte[] subscription = new byte[100];
			Assert.Equal("{\"type\":\"subscribe\", \"data\":{}}", System.Text.Encoding.UTF8.GetString(subscription, 0, stream.Read(subscription, 0, 100)));
			foreach (string part in new string[] { "{\"type\":\"job_com", "pleted\", \"n\": 1}{\"type\":\"job_completed\", \"n\": \"}{\"}" })
			{
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(part);
				stream.Write(bytes, 0, bytes.Length);
				stream.Flush();
			}
			DateTime until = DateTime.UtcNow.AddSeconds(20);
			while ((SocketAdapter.HandlersQueue == null || SocketAdapter.HandlersQueue.length < 2) && DateTime.UtcNow < until)
				System.Threading.Thread.Sleep(10);
			Assert.Equal(2, SocketAdapter.HandlersQueue.length);
			Assert.Equal("}{", ((HashObject)heard.Param)["n"].Value);
		}
		finally
		{
			// The socket is let go before the server hangs up, so its last read ends quietly.
			foreach (string field in new string[] { "client", "stream", "hostAddress", "curPlayer", "handlers", "handlersQueue" })
				typeof(SocketAdapter).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			if (server != null)
				server.Close();
			listener.Stop();
		}
	}

	// In a test world the client subscribes to the server's socket and no longer asks for the seed when
	// a queue ends: the server tells it (job_completed), and it updates its seed then.
	[Fact]
	public void ATestWorldsClientHearsThroughTheSocketThatAJobEndedAndUpdatesItsSeed()
	{
		long end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 15;
		try
		{
			using (GameRun run = new GameRun(false, delegate(JObject s)
			{
				s["seed"]["player"]["inTestWorld"] = true;
				s["seed"]["queue_tch"]["city10001"] = JArray.Parse("[[\"1\", \"1\", \"" + (end - 60) + "\", \"" + end + "\", 0, 60, \"\", 0, 0]]");
			}))
			{
				Assert.True(SocketAdapter.Ready());
				// GameMain logs which of the two started an update.
				System.IO.StringWriter log = new System.IO.StringWriter();
				System.IO.TextWriter console = Console.Out;
				Console.SetOut(System.IO.TextWriter.Synchronized(log));
				try
				{
					run.RunUntil(() => log.ToString().Contains("Update start by Socket server"), 25);
				}
				finally
				{
					Console.SetOut(console);
				}
				Assert.True(DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= end);
				Assert.DoesNotContain("Update start by Local", log.ToString());
			}
		}
		finally
		{
			// The socket is the process's: the next game, with a server of its own, starts without it.
			foreach (string field in new string[] { "client", "stream", "hostAddress", "curPlayer", "handlers" })
				typeof(SocketAdapter).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		}
	}
}
