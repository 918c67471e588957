/*
 * Lazily created singleton facade over KPush.getInstance that passes endpoint and debug settings
 * straight through. Start and Close toggle KPush.enabled, and IOsPingPayment sends a ping with
 * track id PAY without reporting whether it was queued.
 */
using UnityEngine;

public class KPushHelp
{
	private KPush m_kPush;
	private static KPushHelp _instance;

	public KPushHelp()
	{
		m_kPush = KPush.getInstance();
	}
	public static KPushHelp getInstance()
	{
		if (_instance == null) {
			_instance = new KPushHelp();
		}
		return _instance;
	}

	public string ReleaseEndPoint {
		get {
			return m_kPush.ReleaseEndPoint;
		}
		set {
			m_kPush.ReleaseEndPoint = value;
		}
	}

	public string DebugEndPoint {
		get {
			return m_kPush.DebugEndPoint;
		}
		set {
			m_kPush.DebugEndPoint = value;
		}
	}

	public bool DebugOn {
		set {
			m_kPush.debugOn = value;
		}
		get {
			return m_kPush.debugOn;
		}
	}

	public void Close()
	{
		m_kPush.enabled = false;
	}

	public void Start()
	{
		m_kPush.enabled = true;
	}

	public void IOsPingPayment()
	{
		m_kPush.iosPaymentPing();
	}
}
