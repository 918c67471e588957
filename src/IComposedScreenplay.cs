using System;
using System.Collections.Generic;

/// <summary>
/// Plays the screenplays added to it one after another, each begun with the values given to
/// Begin; data follows the one playing, GetCurrentValue reads its values. OnBegin runs at Begin,
/// OnPlayFinish once the last one has finished. Clear drops them but keeps the values set here.
/// </summary>
[Serializable]
public class IComposedScreenplay : IScreenplay
{
	protected List<IScreenplay> mScreenplays = new List<IScreenplay>();
	protected int mCurrent = -1;
	private double mS, mV, mA;

	public virtual void Add(IScreenplay screenplay)
	{
		mScreenplays.Add(screenplay);
	}

	public virtual void Clear()
	{
		mScreenplays.Clear();
		mCurrent = -1;
		mState = State.None;
	}

	public override void Begin(double s, double v, double a)
	{
		mS = s;
		mV = v;
		mA = a;
		base.Begin(s, v, a);
		mCurrent = -1;
		Next();
	}

	public virtual object GetCurrentValue(string name)
	{
		if (mCurrent < 0 || mCurrent >= mScreenplays.Count)
			return null;
		return mScreenplays[mCurrent].GetValue(name);
	}

	public override void Update()
	{
		if (mState == State.None || mCurrent < 0 || mCurrent >= mScreenplays.Count)
			return;
		IScreenplay current = mScreenplays[mCurrent];
		current.Update();
		data.S = current.data.S;
		data.V = current.data.V;
		data.A = current.data.A;
		data.deltaS = current.data.deltaS;
		if (current.mState == State.None)
			Next();
	}

	private void Next()
	{
		mCurrent++;
		if (mCurrent >= mScreenplays.Count)
		{
			UpdateFinish();
			return;
		}
		mScreenplays[mCurrent].Begin(mS, mV, mA);
	}
}
