using System;
using UnityEngine;

/// <summary>
/// Leaves the part as it is for a while, then calls endDel (the toasts' stay before they hide).
/// </summary>
[Serializable]
public class TimeStayAnimation : IAnimation
{
	protected float stayTime;

	public static TimeStayAnimation StartAnim(UIObject obj, float time, Action endDel)
	{
		TimeStayAnimation anim = Attach<TimeStayAnimation>(obj);
		anim.stayTime = time;
		anim.PlayAnim(false, ToCallable(endDel));
		return anim;
	}

	public override void Update()
	{
		if (isFinish)
			return;
		if (Time.time - beginTime >= stayTime)
			Finish();
	}
}
