/*
 * Runs the push client as a lazily created singleton. The constructor loads the stored token from
 * PlayerPrefs and points its JsonRPC at the release endpoint. getInstance makes sure that a
 * persistent PushBehaviour exists to carry requests and forward frame and pause events. A send
 * needs a non-empty token, enabled set to true and an endpoint set; otherwise jsonSend logs the
 * state and returns false. Activity pings succeed at most once per day of real time since startup.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class KPush
{
	/// <summary>
	/// Seconds in one day (60*60*24 = 86400), compared with Time.realtimeSinceStartup.
	/// </summary>
	private const float ACTIVE_TIME = 60 * 60 * 24;
	private const string DEF_TOKEN = null;
	private const string TOKEN_KEY = "token_key";
	private const string TRACKID_KEY = "tid";

	// The push service's address is a setting: env PUSH_SERVER_URL, else the game server's stand-in.
	private string _RELEASE_ENDPOINT = Environment.GetEnvironmentVariable("PUSH_SERVER_URL") ?? UnityNet.getBaseURL() + "push";
	private string _DEBUG_ENDPOINT = Environment.GetEnvironmentVariable("PUSH_SERVER_URL") ?? UnityNet.getBaseURL() + "push";

	private static KPush _instance;
	protected JsonRPC jsonRPC;
	protected PushBehaviour behaviour;
	protected bool debugMode;
	protected bool _enabled;
	protected bool _endPointSetted;
	protected float _nextActiveTime;
	protected int iconNumber;
	private bool tokenSent;
	private string token;

	private KPush()
	{
		jsonRPC = new JsonRPC();
		token = PlayerPrefs.GetString(TOKEN_KEY, DEF_TOKEN);
		setEndPoint(ReleaseEndPoint);
	}

	public static KPush getInstance()
	{
		if (_instance == null) {
			_instance = new KPush();
		}
		_instance.checkBehaviour();
		return _instance;
	}

	public string DebugEndPoint {
		get {
			return _DEBUG_ENDPOINT;
		}
		set {
			_DEBUG_ENDPOINT = value;
			// Reapplying the current mode repoints jsonRPC. Setting the debug address while
			// release mode is active leaves the used endpoint unchanged.
			debugOn = debugMode;
		}
	}

	public string ReleaseEndPoint {
		get {
			return _RELEASE_ENDPOINT;
		}
		set {
			_RELEASE_ENDPOINT = value;
			debugOn = debugMode;
		}
	}

	private void checkBehaviour()
	{
		if (behaviour == null) {
			GameObject gameObject = new GameObject("push_rpc");
			behaviour = gameObject.AddComponent<PushBehaviour>();
			behaviour.kPush = this;

			jsonRPC.container = behaviour;

			// Remote registration is requested only when a new behaviour is created and no token
			// was stored.
			if (token == null || token.Length < 1) {
				behaviour.RegisterRemoteNotification();
			}
		}
	}

	public void behaviourDestroyed()
	{
		// Lets the next getInstance call create a fresh behaviour and rewire jsonRPC.container to
		// it.
		behaviour = null;
	}

	public bool debugOn {
		get {
			return debugMode;
		}
		set {
			debugMode = value;
			if (value) {
				setEndPoint(DebugEndPoint);
			} else {
				setEndPoint(ReleaseEndPoint);
			}
		}
	}

	public bool enabled {
		get {
			return _enabled;
		}
		set {
			_enabled = value;
			if (value) {
				// handleNotification returns false, so turning the client on attempts a startup
				// ping that is still subject to the daily limit.
				if (!handleNotification()) {
					iosActivePing("KPUHS STARTED");
				}
			}
		}
	}

	protected void setEndPoint(string endPoint)
	{
		jsonRPC.endPoint = endPoint;
		_endPointSetted = true;
	}

	public void localPush(string body, DateTime dt, IDictionary userInfo = null)
	{
	}

	public void localPush(string body, int delay, IDictionary userInfo = null)
	{
		localPush(body, System.DateTime.Now.AddSeconds(delay), userInfo);
	}

	public bool iosPingTest()
	{
		return jsonRPCCall("iosPingTest", string.Empty);
	}

	public bool iosPaymentPing()
	{
		return iosPing("PAY");
	}

	public bool jsonRPCCall(string method, string trackId = "")
	{
		try
		{
			List<string> list = new List<string>();
			createParams(list);
			// The track id follows the four fields from createParams, so each call carries five
			// parameters.
			list.Add(trackId);
			return jsonSend(method, list);
		}
		catch (System.Exception e)
		{
			Debug.Log(e.StackTrace);
		}

		return false;
	}

	public bool iosPing(string trackId = "")
	{
		return jsonRPCCall("iosPing", trackId);
	}

	protected void iosActivePing(string w = "")
	{
		Debug.Log("KPUSH: BOOT from:" + w + " NEXT Time:" + _nextActiveTime + " Current Time: " + Time.realtimeSinceStartup);
		if (Time.realtimeSinceStartup >= _nextActiveTime) {
			// The next allowed time moves only when the send was queued. For example, a ping at 10
			// s allows the next one at 86410 s, while a refused send lets the next activation try
			// again.
			if (iosPing()) {
				_nextActiveTime = Time.realtimeSinceStartup + ACTIVE_TIME;
			}
		}
	}

	protected void createParams(List<string> para)
	{
		int gmtTimeZone = 0;
		int device_type = 2;
		{
			System.TimeZone localZone = System.TimeZone.CurrentTimeZone;
			// Only the whole hours are kept: an offset of +5:30 gives 5, and -3:30 gives -3.
			gmtTimeZone = localZone.GetUtcOffset(DateTime.Now).Hours;  
		}

		para.Add(token);
		para.Add(device_type.ToString());
		para.Add(gmtTimeZone.ToString());
		para.Add(Application.systemLanguage.ToString());
	}

	protected bool jsonSend(string method, List<string> para)
	{
		if (token == null || token.Length == 0 || !_enabled || !_endPointSetted) {
			Debug.Log("json send fail: Token:" + token + " eanble:" + _enabled + " endPointSetted:" + _endPointSetted);
			return false;
		}
		jsonRPC.jsonSend(method, para);
		return true;
	}

	public void doUpdate()
	{
		try
		{
			if (!_endPointSetted || !_enabled) {
				return;
			}
			checkToken();
			handleNotification();
		}
		catch (System.Exception e)
		{
			Debug.Log(e.StackTrace);
		}
	}

	public void doApplicationPause(bool b)
	{
		// b is false when the application resumes, and only that case may trigger a rate-limited
		// ping.
		if (!b) {
			Debug.Log("KPUSH  BecameActive:");
			if (handleNotification()) {
				Debug.Log("KPUSH BecameActive with no Push!");
			} else {
				iosActivePing("Active");
			}
		}
	}

	protected void checkToken()
	{
	}

	/// <summary>
	/// remote Push Hanler
	/// </summary>
	protected void remoteTokenRegisted(string token)
	{
		// The token is kept in the field and persisted.
		this.token = token;
		// Persisting the token lets later sessions send without registering again, because
		// jsonSend refuses an empty token.
		PlayerPrefs.SetString(TOKEN_KEY, token);
		iosActivePing("Token SET");
		Debug.Log("Token:" + this.token);
	}

	protected bool handleNotification()
	{
		bool localHandled = false;
		return localHandled;
	}

	/// <summary>
	/// local push Hanlder
	/// </summary>
	public void wrap_lab_clearNotifications()
	{
	}

	protected string getTrackId(IDictionary dic)
	{
		// Returns null when the dictionary is null or has no tid entry; otherwise returns the
		// value converted with ToString.
		if (dic != null && dic.Contains(TRACKID_KEY)) {
			return dic [TRACKID_KEY].ToString();
		}
		return null;
	}
}
/// <summary>
/// Empty type that threadWork uses as its deserialization target, so the content of a response is
/// not kept.
/// </summary>
public class RPCResultVO
{
	public RPCResultVO()
	{
		
	}
}
