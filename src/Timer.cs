/*
 * Calls OnTime every interval of summed frame time, passing a running count and Begin's
 * parameters.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Timer 
{
	private double mTime;
	private double mInterval;
	private int mTimes;
	public ICallable OnTime;
	public object @params;
	public virtual void Begin(double interval, object ps)
	{
		Init ();
		mInterval = interval;		
		@params = ps;
	}
	public virtual void Stop()
	{
		Init ();
	}
	public virtual void Init()
	{
		mInterval = 0;
		mTime = 0;
		mTimes = 0;
	}
	public virtual void Update(){
		if (mInterval<=0) return;
		// mTime 0 fires at once; subtracting keeps leftover time, so interval 0.2 after 0.25
		// carries 0.05.
		if(mTime>=mInterval || mTime==0){
			if(mTime!=0) mTime-=mInterval;
			if(OnTime !=null){				
				this.OnTime.Call(new object[] { mTimes++, @params });
			}
		}
		mTime+=Time.deltaTime;
		
	}
}
