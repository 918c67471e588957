/*
 * Detects slides using a LongPressGesture with zero delay, whose press fires on the first Update
 * after mouse down and records the origin. Each move computes displacement from the origin, the
 * step since the last move, and velocities over T, the seconds since the press. OnSlidePress fires
 * once CanBegin passes, OnSlide on later moves, and OnSlideOver on release if the slide began.
 * Each callback gets this and data.
 */
using System;
using UnityEngine;


[Serializable]
public class SlideGesture
{
	Data data;
	
	LongPressGesture gesture;
	
	public Boo.Lang.ICallable OnSlidePress;
	public Boo.Lang.ICallable OnSlide;
	public Boo.Lang.ICallable OnSlideOver;
	
	Vector2 origin;
	Vector2 lastPosition;
	Vector2 lastS, lastV;
	Vector2 S;
	Vector2 V;
	double T;
	int mLastFrame = -1;

	bool canBegin;
	bool isBegin;
	bool enable;
	
	/// <summary>
	/// Init must run before this is set, because the setter forwards to gesture, which Init
	/// creates.
	/// </summary>
	public virtual bool Enable
	{
		set
		{
			enable = value;
			gesture.Enable = enable;
		}
		get
		{
			return enable;
		}

	}	
	
	public virtual void Init()
	{
		gesture = new LongPressGesture();
		gesture.Init();
		
		gesture.OnLongPress = new CallableDelegate(new Action<LongPressGesture, object>(OnLongPress));
		gesture.OnLongPressRelease = new CallableDelegate(new Action<LongPressGesture, object>(OnLongRelease));
		gesture.OnMove = new CallableDelegate(new Action<LongPressGesture, object>(OnLongMove));
		gesture.Enable = true;
		gesture.area = new Rect(0,0,0,0);
		// With zero timeSpan, mTime >= timeSpan holds at once, so the press fires as soon as the
		// mouse is down.
		gesture.timeSpan = 0f;
		
		S = new Vector2();
		V = new Vector2();
		canBegin = false;
		
		origin = new Vector2();
		isBegin = false;
		data = new Data();
		
	}
	
	public virtual void Update()
	{
		if(mLastFrame != Time.frameCount)
		{
			T += Time.deltaTime;
			mLastFrame = Time.frameCount;
		}

		gesture.Update();
	}
	
	void OnLongPress(LongPressGesture longpress, object t)
	{

		origin = (Vector2)Input.mousePosition;
		lastPosition = (Vector2)Input.mousePosition;
		lastV.x = 0;
		lastV.y = 0;
		S = new Vector2();
		V = new Vector2();
		canBegin = false;

		// OnMove fires in the same gesture Update right after this, with T still zero; the T > 0
		// checks below keep V and lastV from dividing by zero.
		T = 0f;
	}
	
	void OnLongRelease(LongPressGesture longpress, object t)
	{
		if(isBegin)
		{
			if(OnSlideOver != null)
			{
				OnSlideOver.Call(new object[] { this, data });
			}
			
			isBegin = false;
		}

	}
	
	void OnLongMove(LongPressGesture longpress, object t)
	{
		S.x = (Input.mousePosition.x - origin.x);
		S.y = (Input.mousePosition.y - origin.y);
		
		lastS.x = (Input.mousePosition.x - lastPosition.x);
		lastS.y = (Input.mousePosition.y - lastPosition.y);
		
		if(T > 0)
		{
			V.x = (float)(S.x / T);
			V.y = (float)(S.y / T);
		}

		if(lastPosition.x == 0 && lastPosition.y == 0)
		{
			lastV.x = 0;
			lastV.y = 0;
		}
		else if(T > 0)
		{
			// The latest step is divided by the whole elapsed T, not by the time since the
			// previous move.
			lastV.x = (float)(lastS.x / T);
			lastV.y = (float)(lastS.y / T);
		}

		if(isBegin)
		{
			if(OnSlide != null)
			{
				OnSlide.Call(new object[] { this, data });
			}
		}
		else if(CanBegin())
		{
			if(OnSlidePress != null)
			{
				OnSlidePress.Call(new object[] { this, data });
			}
			
			isBegin = true;
		}
		
		lastPosition.x = Input.mousePosition.x;
		lastPosition.y = Input.mousePosition.y;

		// data is filled after the callbacks, so listeners see the values from the previous move.
		data.V = V;
		data.S = S;
		data.lastV = lastV;
		data.lastS = lastS;
	}
	
	/// <summary>
	/// All three must pass on at least one axis each. For example, 12 pixels in x over T = 0.2
	/// gives V.x = 60, and a 10 pixel last step gives lastV.x = 50, so the slide begins.
	/// </summary>
	bool CanBegin()
	{
		bool canBegin = true;
		
		if(!((Mathf.Abs(S.x) >= 10) || (Mathf.Abs(S.y) >= 10)))
		{
			canBegin = false;
		}
			
		if(!((Mathf.Abs(V.x) >= 50) || (Mathf.Abs(V.y) >= 50)))
		{
			canBegin = false;
		}

		if(!((Mathf.Abs(lastV.x) >= 50) || (Mathf.Abs(lastV.y) >= 50)))
		{
			canBegin = false;
		}
		
		return canBegin;
	}
	
	[Serializable]
	public class Data
	{
		public Vector2 V;
		public Vector2 S;
		public Vector2 lastV;
		public Vector2 lastS;

	}
}
