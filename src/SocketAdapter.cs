using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

public static class SocketAdapter
{

	[NonSerialized()]
	private static TcpClient client = null;

	[NonSerialized()]
	private static string hostAddress;
	
	[NonSerialized()]
	private static int hostPort;
	
	[NonSerialized()]
	private static int size = 8192;
	
	[NonSerialized()]
	private static NetworkStream stream = null;
	
	[NonSerialized()]
	private static float poll_inverval = 5f;
	
	[NonSerialized()]
	private static byte[] buffer = null;

	[NonSerialized()]
	private static string curPlayer = null;

	// The bytes read that end no message yet: a message may come over several reads, and one read
	// may bring several.
	[NonSerialized()]
	private static System.IO.MemoryStream pending = new System.IO.MemoryStream();

	[NonSerialized()]
	private static JSONParse jsonPaser = null;

	[NonSerialized()]
	private static AsyncCallback asyncCallback = null;

	[NonSerialized()]
	private static Array handlers = null;
	
	[NonSerialized()]
	private static Array handlersQueue = null;
	
	public static Array HandlersQueue
	{
		get
		{
			return handlersQueue;
		}
	}

	public static bool RegisterHandler(SocketCallBack handler)
	{
		if (RuntimeServices.EqualityOperator(handlers, null))
		{
			handlers = new Array();
		}
		bool exist = false;
		for (int i = 0; i < handlers.length; i++)
		{
			if ((handlers[i] as SocketCallBack).Operation == handler.Operation)
			{
				exist = true;
				break;
			}
		}
		// A type that is already registered is ignored, so the first handler registered for each
		// Operation stays.
		if (!exist)
		{
			handlers.Add(handler);
		}
		return false;
	}

	public static bool RemoveHandler(string handler)
	{
		int index = -1;
		for (int i = 0; i < handlers.length; i++)
		{
			if ((handlers[i] as SocketCallBack).Operation == handler)
			{
				index = i;
				break;
			}
		}
		if (index >= 0)
		{
			handlers.splice(index, 1, new object[] { });
		}
		return false;
	}

	private static SocketCallBack FindCallback(string handler)
	{
		SocketCallBack result = null;
		for (int i = 0; i < handlers.length; i++)
		{
			if ((handlers[i] as SocketCallBack).Operation == handler)
			{
				object tmp = handlers[i];
				if (!(tmp is SocketCallBack))
				{
					tmp = RuntimeServices.Coerce(tmp, typeof(SocketCallBack));
				}
				result = (SocketCallBack)tmp;
				break;
			}
		}
		return result;
	}

	public static void Connect(string ip, int port, string player)
	{
		try
		{
			IPAddress host = null;
			// Only a literal IP address is accepted; a host name fails TryParse and nothing is
			// stored or connected.
			if (IPAddress.TryParse(ip, out host))
			{
				hostAddress = ip;
				curPlayer = player;
				hostPort = port;
				pending.SetLength(0);
	
				client = new TcpClient();
				client.Connect(host, hostPort);
				stream = client.GetStream();
				authenticateUser(player);
				StartRead();
	
			}
		}
		catch (Exception ex)
		{
			// A null client makes Update skip its checks.
			client = null;
			_Global.Log(ex.Message);
		}
	}

	private static void authenticateUser(string player)
	{
		stream = client.GetStream();
		if (stream.CanWrite)
		{
			// Sends {"type":"subscribe", "data":<player>}; player is inserted as raw text, so it
			// must already be valid JSON.
			string cmd = RuntimeServices.op_Addition(RuntimeServices.op_Addition("{\"type\":\"subscribe\", \"data\":", player), "}");
			byte[] bb = Encoding.UTF8.GetBytes(cmd);
			stream.Write(bb, 0, bb.Length);
			stream.Flush();
		}
	}
	
	private static void StartRead()
	{
		if (asyncCallback == null)
		{
			asyncCallback = new AsyncCallback(ReadMessage);
		}
		if (!RuntimeServices.EqualityOperator(stream, null) && stream.CanRead)
		{
			buffer = new byte[size];
			stream.BeginRead(buffer, 0, size, asyncCallback, stream);
		}
	}

	private static JSONParse JSONParser
	{
		get
		{
			if (RuntimeServices.EqualityOperator(jsonPaser, null))
			{
				jsonPaser = new JSONParse();
			}
			return jsonPaser;
		}
	}

	private static void ReadMessage(IAsyncResult result)
	{
		_Global.Log("read start");
		int bytesRead = 0;
		// A read of a connection that Connect has since replaced ends here, so that it neither
		// reads from the new stream nor starts a second read on it.
		if (RuntimeServices.EqualityOperator(stream, null) || result.AsyncState != stream)
		{
			return;
		}
		// The read's own stream: Connect may replace the shared one while this runs.
		NetworkStream readStream = (NetworkStream)result.AsyncState;
		try
		{
			if (readStream.CanRead)
			{
				bytesRead = readStream.EndRead(result);
				if (bytesRead == 0)
				{
					// Connection closed by server. The client is closed only while it is still
					// this stream's.
					if (readStream == stream)
						client.Close();
					readStream.Close();
				}
				else
				{
					pending.Write(buffer, 0, bytesRead);
					byte[] data = pending.ToArray();
					int start = 0;
					int end;
					while ((end = MessageEnd(data, start)) > 0)
					{
						string text = Encoding.UTF8.GetString(data, start, end - start);
						start = end;
						pending.SetLength(0);
						pending.Write(data, start, data.Length - start);
						_Global.Log(RuntimeServices.op_Addition("reading:", text));
						HashObject hashObject = JSONParser.Parse(text);
						// The "type" field picks the handler by Operation; a push with no matching
						// handler is dropped.
						object tmp = hashObject["type"].Value;
						if (!(tmp is string))
						{
							tmp = RuntimeServices.Coerce(tmp, typeof(string));
						}
						SocketCallBack t = FindCallback((string)tmp);
						if (!RuntimeServices.EqualityOperator(t, null))
						{
							t.Param = hashObject;
							if (RuntimeServices.EqualityOperator(handlersQueue, null))
							{
								handlersQueue = new Array();
							}
							// Unshift puts the newest push at the front. Each type has one callback
							// object, whose Param is overwritten by every push of that type. The main
							// thread pops under the same lock.
							lock (handlersQueue)
								handlersQueue.Unshift(t, new object[] { });
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			_Global.Log(ex.Message);
		}
		finally
		{
			// Re-arms the read after every callback, including parse errors. After a close,
			// CanRead is false and StartRead starts nothing; a connection that Connect replaced
			// meanwhile is not read again.
			if (result.AsyncState == stream)
			{
				buffer = new byte[size];
				StartRead();
			}
		}
	}

	/// <summary>
	/// Where the message that starts at start ends (just past its closing brace), or 0 while it has
	/// not all come. Braces and brackets are counted outside strings.
	/// </summary>
	private static int MessageEnd(byte[] data, int start)
	{
		int depth = 0;
		bool inString = false;
		for (int i = start; i < data.Length; i++)
		{
			if (inString)
			{
				if (data[i] == '\\')
					i++;
				else if (data[i] == '"')
					inString = false;
			}
			else if (data[i] == '"')
				inString = true;
			else if (data[i] == '{' || data[i] == '[')
				depth++;
			else if ((data[i] == '}' || data[i] == ']') && --depth == 0)
				return i + 1;
		}
		return 0;
	}

	public static void Update(float time)
	{
		if (!RuntimeServices.EqualityOperator(client, null))
		{
			poll_inverval = poll_inverval - time;
			// Counts down frame time and rechecks every 5 seconds; with 0.02 s frames, that is
			// about every 250 frames.
			if (!(poll_inverval > 0))
			{
				poll_inverval = 5f;
				checkSocket();
			}
		}
	}

	public static void checkSocket()
	{
		bool result = false;
		if (!RuntimeServices.EqualityOperator(client, null))
		{	
			try
			{
				bool poll = client.Client.Poll(-1, SelectMode.SelectWrite);
				result = poll;
			}
			catch (Exception ex)
			{
				_Global.Log(ex.Message);
			}
			
		}
		// Reconnects only once an earlier Connect has stored the address, port and player.
		if (!result && hostAddress != null && hostPort > 0 && curPlayer != null)
		{
			Connect(hostAddress, hostPort, curPlayer);
		}
	}

	public static bool Ready()
	{
		try
		{
			return !RuntimeServices.EqualityOperator(client, null) && client.Client.Poll(-1, SelectMode.SelectWrite);
		}
		catch (Exception ex)
		{
			_Global.Log(ex.Message);
			return false;
		}
	}
}
