using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// A one-shot timer of the tutorial's display: NewFteDisplayMgr ticks it every frame, and once
/// its seconds have passed it calls its callable, once.
/// </summary>
[Serializable]
public class TimerSimulator
{
	public float time;
	public float elapsed;
	public ICallable onDone;

	public TimerSimulator(float time, ICallable onDone)
	{
		this.time = time;
		this.onDone = onDone;
	}

	/// <summary>
	/// Adds this frame's time; true once the timer has fired.
	/// </summary>
	public virtual bool Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < time)
			return false;
		if (onDone != null)
			onDone.Call(new object[0]);
		return true;
	}
}
