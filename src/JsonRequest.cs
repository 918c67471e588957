/*
 * Represents one JSON-RPC 2.0 call: each new instance takes the next value of a shared static
 * counter as its id, starting at 1. toJsonString emits the id as a string, along with method,
 * version and params.
 */
using System.Collections.Generic;

public class JsonRequest
{
	public int id;
	public string method;
	public string jsonrpc = "2.0";
	public List<string> Params;


	private static int callId = 0;

	public JsonRequest()
	{
		id = ++callId;
	}

	public string toJsonString()
	{
		Dictionary<string, object> obj = new Dictionary<string, object>();
		obj.Add("id", id.ToString());
		obj.Add("method", method);
		obj.Add("jsonrpc", jsonrpc);
		obj.Add("params", Params);
		return JsonFx.Json.JsonWriter.Serialize(obj);
	}
		

}
