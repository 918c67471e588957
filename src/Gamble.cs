using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// The gamble's server state: whether the advanced gamble has an activity (updateSeed's
/// "magicalBoxHasEvent", shown on the main chrome's button) and its settings (seniorGamble.php,
/// reply "data").
/// </summary>
[Serializable]
public class Gamble
{
	[NonSerialized]
	private static Gamble sInstance;

	public static Gamble getInstance()
	{
		if (sInstance == null)
			sInstance = new Gamble();
		return sInstance;
	}

	private bool hasActivity;

	public virtual bool HasActivity
	{
		get { return hasActivity; }
	}

	public virtual void updateActivity(HashObject hasEvent)
	{
		hasActivity = _Global.GetBoolean(hasEvent);
		MenuMgr.instance.MainChrom.setSeniorGambleState(hasActivity);
	}

	/// <summary>
	/// okFunc gets the SeniorGambleInfor, errorFunc (message, error code).
	/// </summary>
	public virtual void getSeniorGambleSetting(ICallable okFunc, ICallable errorFunc)
	{
		UnityNet.DoRequest("seniorGamble.php", new WWWForm(), new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			SeniorGambleInfor infor = new SeniorGambleInfor();
			infor.Parse(result["data"]);
			hasActivity = infor.hasActivity;
			if (okFunc != null)
				okFunc.Call(new object[] { infor });
		}), errorFunc);
	}
}
