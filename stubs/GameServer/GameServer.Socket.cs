// Stands in for the game server's socket, which the client (SocketAdapter) connects to in test worlds
// (the seed's player.inTestWorld): a TCP listener on 127.0.0.1 beside the HTTP one, its address given in
// the seed (player.socketIp, socketPort). A client subscribes ({"type":"subscribe","data":...}) and hears
// {"type":"job_completed"} when a timed job of the player's ends: a building, a training batch, a
// research, a march arriving or coming home (checked once a second).
// Setting: GAME_SERVER_SOCKET_PORT (default: a free port).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
	/// <summary>The HTTP requests and the socket's clock take turns with the state.</summary>
	public static readonly object stateLock = new object();
	static List<NetworkStream> subscribers = new List<NetworkStream>();
	static readonly string[] timedJobs = { "queue_con", "training_queue", "fortify_queue", "queue_tch", "outgoing_marches" };

	static void StartSocket()
	{
		string portText = Environment.GetEnvironmentVariable("GAME_SERVER_SOCKET_PORT");
		TcpListener listener = new TcpListener(IPAddress.Loopback, string.IsNullOrEmpty(portText) ? 0 : int.Parse(portText));
		listener.Start();
		JObject player = (JObject)Seed["player"];
		if (L(player["inTestWorld"]) != 0)
		{
			player["socketIp"] = "127.0.0.1";
			player["socketPort"] = ((IPEndPoint)listener.LocalEndpoint).Port;
		}
		new Thread(delegate() { while (true) Subscribe(listener.AcceptTcpClient()); }) { IsBackground = true }.Start();
		new Thread(Clock) { IsBackground = true }.Start();
	}

	static void Subscribe(TcpClient client)
	{
		try
		{
			NetworkStream stream = client.GetStream();
			byte[] buffer = new byte[8192];
			int n = stream.Read(buffer, 0, buffer.Length);
			if ((string)JObject.Parse(Encoding.UTF8.GetString(buffer, 0, n))["type"] != "subscribe")
				throw new BadRequest("not a subscription");
			lock (subscribers)
				subscribers.Add(stream);
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("GameServer socket: " + e.Message);
			client.Close();
		}
	}

	/// <summary>Time passes for the seed (Settle); a timed job that ends then is told at the clock's next tick.</summary>
	static void SettleJobs()
	{
		JObject before = new JObject();
		foreach (string job in timedJobs)
			before[job] = Seed[job] == null ? null : Seed[job].DeepClone();
		Settle();
		foreach (string job in timedJobs)
			jobEnded |= !JToken.DeepEquals(before[job], Seed[job]);
	}

	static bool jobEnded;

	/// <summary>Once a second time passes; when a timed job has ended, the subscribers hear it.</summary>
	static void Clock()
	{
		while (true)
		{
			Thread.Sleep(1000);
			lock (stateLock)
			{
				SettleJobs();
				if (!jobEnded)
					continue;
				jobEnded = false;
				Save();
			}
			byte[] push = Encoding.UTF8.GetBytes("{\"type\":\"job_completed\"}");
			lock (subscribers)
				foreach (NetworkStream stream in subscribers.ToArray())
				{
					try
					{
						stream.Write(push, 0, push.Length);
					}
					catch (Exception)
					{
						subscribers.Remove(stream);
					}
				}
		}
	}
}
