/*
 * Checks the JSON-RPC envelope KPush builds and the round trip through a local HttpListener
 * endpoint. The request goes out on a background thread, and the reply reaches the callback only
 * as engine frames run, so RunFramesUntil both runs frames and sleeps. RpcEndpoint keeps every
 * body it receives; the tests read them back through Bodies or Find to see what was really sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The push client (KPush): the JSON-RPC envelope it sends, and the reply reaching the caller's
/// callback, against a JSON-RPC endpoint on this machine that answers each call with its id.
/// </summary>
public class PushClientTests
{
	/// <summary>
	/// Its field names match the keys of the endpoint's reply, so rpcCall can fill them from the
	/// JSON.
	/// </summary>
	public class PingReply
	{
		public string jsonrpc;
		public string id;
		public bool result;
	}

	[Fact]
	public void EnvelopeIsJsonRpc2WithStringIdMethodAndParams()
	{
		JsonRequest request = new JsonRequest();
		request.method = "iosPing";
		// The list goes out as a params object with keys a0, a1, and so on, in list order.
		request.Params = new List<string> { "token-1", "2", "0", "English", "PAY" };
		HashObject sent = new JSONParse().Parse(request.toJsonString());

		Assert.Equal("2.0", sent["jsonrpc"].Value);
		Assert.Equal("iosPing", sent["method"].Value);
		Assert.Equal(request.id.ToString(), sent["id"].Value);
		Assert.Equal("token-1", sent["params"]["a0"].Value);
		Assert.Equal("PAY", sent["params"]["a4"].Value);
		// Each new request takes the next id from a shared counter.
		Assert.Equal(request.id + 1, new JsonRequest().id);
	}

	[Fact]
	public void ReplyReachesTheCallbackOfTheCall()
	{
		using (RpcEndpoint endpoint = new RpcEndpoint())
		{
			JsonRPC rpc = new JsonRPC();
			rpc.endPoint = endpoint.url;
			rpc.container = new GameObject("push_test").AddComponent<PushBehaviour>();
			PingReply reply = null;
			rpc.rpcCall<PingReply>("iosPingTest", new List<string> { "token-2" }, delegate(PingReply vo) { reply = vo; });
			RunFramesUntil(delegate { return reply != null; });

			Assert.NotNull(reply);
			Assert.True(reply.result);
			HashObject sent = new JSONParse().Parse(endpoint.Bodies()[0]);
			// The ids match because the endpoint echoes the id it was sent.
			Assert.Equal(sent["id"].Value, reply.id);
			Assert.Equal("iosPingTest", sent["method"].Value);
			Assert.Equal("token-2", sent["params"]["a0"].Value);
		}
	}

	[Fact]
	public void KPushSendsItsPingWithTokenAndDeviceParams()
	{
		using (RpcEndpoint endpoint = new RpcEndpoint())
		{
			// Only sets a token when none is stored, so a token saved earlier is kept.
			if (string.IsNullOrEmpty(PlayerPrefs.GetString("token_key", null)))
				PlayerPrefs.SetString("token_key", "token-3");
			KPushHelp push = KPushHelp.getInstance();
			push.DebugOn = false;
			push.ReleaseEndPoint = endpoint.url;
			push.Start();
			// True here means only that the call was sent; its body arrives later, hence the wait.
			Assert.True(KPush.getInstance().iosPingTest());
			RunFramesUntil(delegate { return endpoint.Find("iosPingTest") != null; });

			HashObject sent = endpoint.Find("iosPingTest");
			Assert.NotNull(sent);
			// The token KPush read from PlayerPrefs when it was made (a game run before may have made it).
			Assert.False(string.IsNullOrEmpty((string)sent["params"]["a0"].Value));
			Assert.Equal("2", sent["params"]["a1"].Value);
			Assert.Equal(Application.systemLanguage.ToString(), sent["params"]["a3"].Value);
			// Unlike the PAY built by hand above, KPush sends an empty fifth parameter.
			Assert.Equal(string.Empty, sent["params"]["a4"].Value);
		}
	}

	static void RunFramesUntil(Func<bool> done)
	{
		// 500 frames at 10 ms each give the reply about five seconds to arrive.
		for (int i = 0; i < 500 && !done(); i++)
		{
			PlayerLoop.RunFrame();
			Thread.Sleep(10);
		}
	}

	/// <summary>
	/// A JSON-RPC endpoint on 127.0.0.1: keeps each request's body, answers {"jsonrpc","id","result":true}.
	/// </summary>
	class RpcEndpoint : IDisposable
	{
		public string url;
		HttpListener listener = new HttpListener();
		List<string> bodies = new List<string>();

		public RpcEndpoint()
		{
			// Binding port 0 lets the system pick a free port; the probe is stopped so
			// HttpListener can take that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			url = "http://127.0.0.1:" + port + "/push";
			// The prefix is the root, so the /push path in url also reaches this listener.
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			listener.BeginGetContext(OnRequest, null);
		}

		void OnRequest(IAsyncResult ar)
		{
			HttpListenerContext ctx;
			try
			{
				ctx = listener.EndGetContext(ar);
				// Waiting for the next request starts before this one is handled, so calls that
				// come close together are all accepted.
				listener.BeginGetContext(OnRequest, null);
			}
			catch (Exception)
			{
				// EndGetContext throws once Dispose has closed the listener; returning here ends
				// the chain of waits.
				return;
			}
			string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
			lock (bodies)
				bodies.Add(body);
			HashObject call = new JSONParse().Parse(body);
			// The id goes back as a JSON string, matching the string id field of PingReply.
			byte[] reply = Encoding.UTF8.GetBytes("{\"jsonrpc\":\"2.0\",\"id\":\"" + call["id"] + "\",\"result\":true}");
			ctx.Response.ContentType = "application/json";
			ctx.Response.OutputStream.Write(reply, 0, reply.Length);
			ctx.Response.Close();
		}

		public List<string> Bodies()
		{
			// Returns a copy made under the lock, because OnRequest adds to the list from a
			// listener thread.
			lock (bodies)
				return new List<string>(bodies);
		}

		/// <summary>The last call of that method, null when none came.</summary>
		public HashObject Find(string method)
		{
			// Every body is scanned, so a later call of the same method replaces an earlier match.
			HashObject found = null;
			foreach (string body in Bodies())
			{
				HashObject call = new JSONParse().Parse(body);
				if ((string)call["method"].Value == method)
					found = call;
			}
			return found;
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
