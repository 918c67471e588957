/*
 * Builds JSON-RPC request text and hands it, with the endpoint and callbacks, to a PushBehaviour
 * component that makes the HTTP call. Creating an instance installs a new GamePolicy as the
 * process-wide certificate policy. jsonSend wraps the method and parameters in a CallNode and runs
 * threadWork on the caller's thread; threadWork calls rpcCall with no callbacks and logs any
 * exception. commitRequest and createRequest offer a second path through JsonWebRequest, where
 * SuccessReceiveData decodes the buffered response.
 */
using System.Collections.Generic;

public class JsonRPC
{
	protected static JsonRPC _instance;
	public PushBehaviour container;
	protected string _endPoint;

	public JsonRPC()
	{
		System.Net.ServicePointManager.CertificatePolicy = new GamePolicy();
	}

	public static JsonRPC instance {
		get {
			if (JsonRPC._instance == null) {
				JsonRPC._instance = new JsonRPC();
			}
			return JsonRPC._instance;
		}
	}

	public string endPoint {
		get {
			return _endPoint;
		}
		set {
			_endPoint = value;
		}
	}

	public void jsonSend(string method, List<string> para)
	{
		CallNode node = new CallNode(method, para);
		threadWork(node);
	}

	protected void threadWork(object obj)
	{
		try {
			CallNode node = obj as CallNode;
			if (node != null) {
				rpcCall<RPCResultVO>(node.method, node.Params);
			}
		} catch (System.Exception e) {
			UnityEngine.Debug.Log("Thread Error:" + e.StackTrace);
		}
	}

	public void rpcCall<T>(string method, List<string> varList, CompleteCallBack<T> completeCallBack = null, ErrorCallBack errorCallBack = null)
	{
		JsonRequest request = new JsonRequest();
		request.method = method;
		request.Params = varList;
		string data = request.toJsonString();
		UnityEngine.Debug.Log("json call:" + data);
		// container must already be assigned (KPush.checkBehaviour does this). The request is only
		// queued here, so no result or error returns to this caller.
		container.commitRequest<T>(endPoint, data, completeCallBack, errorCallBack);
	}

	/// <summary>
	/// Blocks the calling thread, polling every 100 ms until the response is read or has failed; the
	/// response is handed on once, whole.
	/// </summary>
	protected void commitRequest<T>(string json_str, CompleteCallBack<T> completeCallBack = null, ErrorCallBack errorCallBack = null)
	{
		JsonWebRequest<T> req = createRequest<T>(endPoint, completeCallBack, errorCallBack);
		req.writer.Write(json_str);
		req.commitWrite();

		// The 100 ms sleeps run on the calling thread, so using this on Unity's main thread stalls
		// frames until the response arrives.
		while (!req.done) {
			System.Threading.Thread.Sleep(100);
		}
		req.readCompleted();
	}

	protected JsonWebRequest<T> createRequest<T>(string url, CompleteCallBack<T> completeCallBack = null, ErrorCallBack errorCallBack = null)
	{
		return new JsonWebRequest<T>(endPoint)
		{
			completeCallBack = completeCallBack,
			errorCallBack = errorCallBack,
			receiveDataComplete = new ReceiveDataComplete<T>(this.SuccessReceiveData<T>)
		};

	}

	protected void SuccessReceiveData<T>(JsonWebRequest<T> req)
	{
		try {
			byte[] recv_bytes = req.ms.ToArray();
			// Decoded as UTF-8.
			string recv_str = System.Text.Encoding.UTF8.GetString(recv_bytes);
			UnityEngine.Debug.Log("json Call Rec:" + recv_str);
			T vo = JsonFx.Json.JsonReader.Deserialize<T>(recv_str);
			// A response that deserializes to null is dropped without invoking the complete
			// callback.
			if (vo == null) {
				return;
			}
			if (req.completeCallBack != null) {
				req.completeCallBack(vo);
			}
		} catch (System.Exception e) {
			UnityEngine.Debug.Log(e);
		}
	}
}
