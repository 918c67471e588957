using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A value played over the engine's Time: Begin(s, v, a) sets the distance S, speed V and
/// acceleration A; every Update (before the state's step) adds V += A dt, deltaS = V dt, S += deltaS
/// while the play runs (Start, Acc, Idle, Des). The state steps the base gives move on one state a
/// frame (Start -> Acc -> Idle -> Des -> Finish -> None); subclasses call them when their condition
/// is met. Reaching None from Finish calls OnFinish and OnPlayFinish (void() or void(IScreenplay)).
/// SetValue/GetValue keep named values for the callbacks; Stop and Begin keep them. A plain
/// IScreenplay (FlashLabel's) thus ends five frames after Begin. It steps once a frame, however
/// often Update is called (the UI parts' Update runs from the engine and from their parent).
/// </summary>
[Serializable]
public class IScreenplay
{
	public enum State
	{
		Start,
		Acc,
		Idle,
		Des,
		Finish,
		None
	}

	[Serializable]
	public class Data
	{
		public double S;
		public double V;
		public double A;
		public double deltaS;
		public double T;
	}

	public Data data = new Data();
	public Delegate OnBegin;
	public Delegate OnPlayFinish;
	public Delegate OnFinish;
	protected internal State mState = State.None;
	protected Hashtable mValues = new Hashtable();
	private int mLastFrame = -1;

	public virtual void Init()
	{
	}

	public virtual void Begin(double s, double v, double a)
	{
		data.S = s;
		data.V = v;
		data.A = a;
		data.deltaS = 0;
		data.T = 0;
		mState = State.Start;
		UIElement.CallHandler(OnBegin, this);
	}

	public virtual void Stop()
	{
		mState = State.None;
	}

	public virtual void SetState(State state)
	{
		mState = state;
	}

	public virtual void SetValue(string name, object o)
	{
		mValues[name] = o;
	}

	public virtual object GetValue(string name)
	{
		return mValues[name];
	}

	protected virtual bool IsValid()
	{
		return mState != State.None;
	}

	public virtual void Update()
	{
		if (!IsValid() || mLastFrame == Time.frameCount)
			return;
		mLastFrame = Time.frameCount;
		if (mState != State.Finish)
		{
			double dt = Time.deltaTime;
			data.V += data.A * dt;
			data.deltaS = data.V * dt;
			data.S += data.deltaS;
			data.T += dt;
		}
		else
			data.deltaS = 0;
		switch (mState)
		{
		case State.Start:
			UpdateStart();
			break;
		case State.Acc:
			UpdateAcc();
			break;
		case State.Idle:
			UpdateIdle();
			break;
		case State.Des:
			UpdateDes();
			break;
		case State.Finish:
			UpdateFinish();
			break;
		default:
			UpdateNone();
			break;
		}
	}

	protected virtual void UpdateStart()
	{
		mState = State.Acc;
	}

	protected virtual void UpdateAcc()
	{
		mState = State.Idle;
	}

	protected virtual void UpdateIdle()
	{
		mState = State.Des;
	}

	protected virtual void UpdateDes()
	{
		mState = State.Finish;
	}

	protected virtual void UpdateFinish()
	{
		mState = State.None;
		UIElement.CallHandler(OnFinish, this);
		UIElement.CallHandler(OnPlayFinish, this);
	}

	protected virtual void UpdateNone()
	{
	}
}
