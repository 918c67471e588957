/*
 * Unity component that persists across scene loads and forwards each frame's Update and each pause
 * change to its KPush. It also runs JSON-RPC posts as coroutines. A request encodes the JSON with
 * the platform default encoding, posts it with WWW and waits for it to finish. It then
 * deserializes the text and passes it to the complete callback; on an error it only logs, and the
 * error callback is never invoked.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;

public class PushBehaviour : MonoBehaviour
{
	public KPush kPush;

	public PushBehaviour()
	{	
	}

	public void RegisterRemoteNotification()
	{
	}

	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);		
	}

	void Update()
	{
		if (kPush != null) {
			kPush.doUpdate();
		}
	}

	void OnDestory()
	{
		if (kPush != null) {
			kPush.behaviourDestroyed();
		}
	}

	void OnApplicationPause(bool b)
	{
		if (kPush != null) {
			kPush.doApplicationPause(b);
		}
	}

	public void commitRequest<T>(string endPoint, string json_str, CompleteCallBack<T> completeCallBack = null, ErrorCallBack errorCallBack = null)
	{
		StartCoroutine(reql_commitRequest<T>(endPoint, json_str, completeCallBack, errorCallBack));
	}

	public IEnumerator reql_commitRequest<T>(string endPoint, string json_str, CompleteCallBack<T> completeCallBack = null, ErrorCallBack errorCallBack = null)
	{
		Hashtable header = new Hashtable();
		header.Add("ContentType", "application/json-rpc");
		WWW wreq = new WWW(endPoint, System.Text.Encoding.Default.GetBytes(json_str));
		yield return wreq;
		if (wreq.error == null) {
			Debug.Log("json call Rec:" + wreq.text);
			T vo = JsonReader.Deserialize<T>(wreq.text);
			if (completeCallBack != null) {
				completeCallBack(vo);
			}
		} else {
			Debug.Log("json call error:" + wreq.error);
		}
	}
}
