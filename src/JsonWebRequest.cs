/*
 * Performs one HTTP POST with the .NET web classes. The constructor opens the request stream, the
 * caller writes the body through writer, and commitWrite closes it and starts an asynchronous
 * response fetch. On callback threads the body is read into ms in chunks of up to 1024 bytes until
 * a read returns zero bytes; then done becomes true with code 0. Failures set done with code 1, or
 * with the status when it is not OK. A polling caller waits on done, then calls readCompleted,
 * which invokes receiveDataComplete on the caller's thread.
 */
using UnityEngine;
using System;
using System.Net;
using System.IO;
using JsonFx.Json;

public class JsonWebRequest<T>
{
	public const int BufferSize = 1024;
	public CompleteCallBack<T> completeCallBack;
	public ErrorCallBack errorCallBack;
	public ReceiveDataComplete<T> receiveDataComplete;

	public StreamWriter writer;
	protected Stream responseStream;
	protected byte[] Buffer;
	public MemoryStream ms;

	protected HttpWebRequest request;
	protected HttpWebResponse response;
	/// <summary>
	/// Volatile so that the polling thread sees a write made on a callback thread.
	/// </summary>
	private volatile bool _done = false;
	private int _code;

	public JsonWebRequest(string server, int callId = 0)
	{
		Buffer = new byte[BufferSize];
		ms = new MemoryStream();
		request = WebRequest.Create(new Uri(server)) as HttpWebRequest;
		request.Method = "POST";
		request.ContentType = "application/json-rpc";
		request.Proxy = null;
		writer = new StreamWriter(request.GetRequestStream());
	}

	public bool done {
		get {
			return _done;
		}
	}

	public int code {
		get {
			return _code;
		}
	}

	public void commitWrite()
	{
		writer.Flush();
		writer.Close();
		startRead();
	}

	protected void startRead()
	{
		request.BeginGetResponse(new AsyncCallback(responseCallback), request);
	}

	public void readCompleted()
	{
		if (receiveDataComplete != null) {
			receiveDataComplete.Invoke(this);
		}
	}

	//Async call
	protected void readDataCallback(IAsyncResult ar)
	{
		int byte_count = responseStream.EndRead(ar);
		if (byte_count > 0) {
			ms.Write(Buffer, 0, byte_count);
			responseStream.BeginRead(Buffer, 0, BufferSize, new AsyncCallback(readDataCallback), this);
		} else {
			responseStream.Close();
			response.Close();
			_code = 0;
			// _code is written before the volatile _done, so a reader that sees done also sees the
			// final code.
			_done = true;
		}
	}

	protected void responseCallback(IAsyncResult ar)
	{
		HttpWebRequest request_ = ar.AsyncState as HttpWebRequest;

		if (request_ == null) {
			_code = 1;
			_done = true;
			return;
		}
		// EndGetResponse throws on HTTP errors; the exception is caught on the callback thread
		// and the request is marked done with code 1.
		try {
			response = request_.EndGetResponse(ar) as HttpWebResponse;
		} catch (Exception) {
			_code = 1;
			_done = true;
			return;
		}

		if (response.StatusCode != HttpStatusCode.OK) {
			_code = (int)response.StatusCode;
			response.Close();
			_done = true;
			return;
		}
		responseStream = response.GetResponseStream();
		responseStream.BeginRead(Buffer, 0, BufferSize, new AsyncCallback(readDataCallback), this);
	}



}
