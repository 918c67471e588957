using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// Clicks in an area (zero rect: anywhere), read from Event.current during OnGUI: a press and a
/// release at most Diff apart and within ReleaseTime seconds is a click (OnClicked with this
/// gesture); a click within doubleClickTimeSpan of the previous one is a double click
/// (OnDoubleClicked instead).
/// </summary>
[Serializable]
public class ClickGesture
{
	public ICallable OnClicked;
	public ICallable OnDoubleClicked;
	public float Diff = 10f;
	public float ReleaseTime = 0.5f;
	public float doubleClickTimeSpan = 1f;
	protected Rect area;
	protected bool mEnable;
	protected bool mIsDown;
	protected Vector2 mDownPos;
	protected float mDownTime;
	protected float mLastClickTime = -100f;

	public virtual bool Enable
	{
		set { mEnable = value; }
		get { return mEnable; }
	}

	public virtual void Init(Rect area)
	{
		this.area = area;
		mIsDown = false;
		mLastClickTime = -100f;
	}

	public virtual void Update()
	{
		Event e = Event.current;
		if (!Enable || e == null)
			return;
		Vector2 pos = e.mousePosition;
		if (e.type == EventType.MouseDown)
		{
			if (area == new Rect(0, 0, 0, 0) || area.Contains(pos))
			{
				mIsDown = true;
				mDownPos = pos;
				mDownTime = Time.time;
			}
		}
		else if (e.type == EventType.MouseUp && mIsDown)
		{
			mIsDown = false;
			float now = Time.time;
			if ((pos - mDownPos).magnitude > Diff || now - mDownTime > ReleaseTime)
				return;
			if (now - mLastClickTime <= doubleClickTimeSpan)
			{
				mLastClickTime = -100f;
				if (OnDoubleClicked != null)
					OnDoubleClicked.Call(new object[] { this });
			}
			else
			{
				mLastClickTime = now;
				if (OnClicked != null)
					OnClicked.Call(new object[] { this });
			}
		}
	}
}
