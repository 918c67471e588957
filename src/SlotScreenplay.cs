/*
 * Moves one slot reel through phase hooks inherited from IScreenplay: start, acceleration capped
 * at a top speed, an idle spin, deceleration, and a frame-based finish. Each override calls its
 * base hook only once its own condition holds. SetValue feeds in the reel count, current position
 * and destination, and setting a destination precomputes where braking must begin. The finish
 * tuning fields are shared by the deceleration and finish phases and are rewritten by the
 * constructor, Init and SetSlowFinish.
 */
using UnityEngine;
using System;

[Serializable]
public class SlotScreenplay : IScreenplay {
	
	private double mStopPos;

	protected double mNumber;
	protected double mMinIdleTime;
	protected double mIdleTime;
	protected double mCurrent;
	
	private double direction;

	private double mFinishStartFrames;
	private double mFinishEndFrames;
	
	private double mFinishBorderMin;
	private double mFinishBprderMax;
	private double mFinishSpeedBorderMax;
	
	
	protected double mDestination;
	protected bool mCanCalculate;
	
	private bool mIsSlowFinish;
	
	private double mLastS;
	
	public SlotScreenplay(){
		mMinIdleTime = 0.8f;
		mFinishStartFrames = 40f;
		mFinishEndFrames = 12f;
	
		mFinishBorderMin = 2f;
		mFinishBprderMax = 2.5f;
		mFinishSpeedBorderMax = 3f;
		
		mDestination = 999.0f;
	}
	
	protected override void UpdateStart(){
		if(!IsValid())
			return ;
		data.A = SlotMachineConstance.AccAcceleration;
		base.UpdateStart();
	}	
	
	protected override void UpdateFinish(){
		// The remaining distance is eased out over a fixed number of frames, e.g. 10 units over 20
		// frames gives a deltaS of 0.5, and is snapped exactly once within Tolerance.
		mLastS = SlotMachineProvider.Instance().GetCoodinates(mCurrent + mDestination, mNumber);
		
		double frames = 0f;
		if(mLastS <= mFinishBorderMin / 2)
			frames = mFinishStartFrames;
		else
			frames = mFinishEndFrames;
		
		if(mLastS > SlotMachineConstance.Tolerance){
			data.deltaS = mLastS / frames;
			mLastS -= data.deltaS;
		}else{
			data.deltaS = mLastS;
			Reset();	
		}
		
		base.UpdateFinish();
	}
	
	private void Reset(){
		// Setting the destination to mNumber puts it outside the idle range [0, mNumber), so no
		// new stop starts until SetValue supplies a destination.
		mDestination = mNumber;
		mIsSlowFinish = false;
		
		Init();
	}
	
	public override void Init ()
	{
		mFinishBorderMin = 0f;
		mFinishBprderMax = 50f;
		mFinishStartFrames = 20f;
		mFinishEndFrames = 20f;
		mFinishSpeedBorderMax = 1f;
	}
	
	private void SetSlowFinish()
	{
		mFinishBorderMin = 2f;
		mFinishBprderMax = 2.5f;
		mFinishSpeedBorderMax = 3f;
		
		mFinishStartFrames = 60f;
		mFinishEndFrames = 40f;
	}
	
	protected override void UpdateAcc(){
		// Resetting mIdleTime makes the idle wait count from the moment top speed is reached.
		if(data.V > SlotMachineConstance.ScreenMaxSpeed){
			data.V = SlotMachineConstance.ScreenMaxSpeed;
			data.A = 0.0f;
			base.UpdateAcc();
			mIdleTime = 0.0f;
		}
	}
	
	protected override void UpdateDes(){
		mLastS = SlotMachineProvider.Instance().GetCoodinates(mCurrent + mDestination, mNumber);
		// With Init values this stops at speed at most 1 and remaining distance between 0 and 50.
		if(data.V <= mFinishSpeedBorderMax && mLastS <= mFinishBprderMax && mLastS >= mFinishBorderMin){
		    data.A = 0f;
			data.V = 0f;
			base.UpdateDes();
		}
	}
	
	protected override void UpdateIdle(){
		mIdleTime += Time.deltaTime;
		// mCanCalculate is cleared below, so this jump runs once per destination.
		if(mIdleTime >= mMinIdleTime){
			if(mDestination >= 0 && mDestination < mNumber) {
				if (mCanCalculate) {
					double coodinate = ItemShown();
					direction = mStopPos - coodinate;
					data.deltaS = direction;
					
					mCanCalculate = false;
					data.A = SlotMachineConstance.DesAcceleration;
					base.UpdateIdle();
				}
			}
		}
	}

	protected virtual double CalculateStart(){
		// Braking distance from top speed is v²/(2|a|); e.g. v=10, a=-5 gives 10.
		double d = Math.Abs(SlotMachineConstance.ScreenMaxSpeed * SlotMachineConstance.ScreenMaxSpeed /
			(2 * SlotMachineConstance.DesAcceleration));
		double s = SlotMachineProvider.Instance().GetCoodinates(d, mNumber); 
		return SlotMachineProvider.Instance().GetCoodinates(mDestination - s, mNumber);    
	}
	
	protected override void UpdateNone(){
            base.UpdateNone();
	}
	
	public override void Begin (double s, double v, double a)
	{
		base.Begin (s, v, a);
		// The state is set after base.Begin, so Start is the state once Begin returns.
		mState = IScreenplay.State.Start;
	}
	
	protected virtual double ItemShown() {
		return mNumber >= 0 ? SlotMachineProvider.Instance().GetCoodinates(0 - mCurrent, mNumber) : -1;
	}
	
	protected override bool IsValid() {
		return base.IsValid() &&
			mNumber >= 0;
	}
	
	public override void SetValue(string name, object o){
		base.SetValue(name,o);
		if(name == "number")
			mNumber = (double)o;
		else if(name == "current")
			mCurrent = (double)o;
		else if(name == "destination"){
			mDestination = (double)o;
			mCanCalculate = true;
			// CalculateStart reads mNumber, so "number" must be set before "destination".
			mStopPos = CalculateStart();
		}else if(name == "slowfinish"){
			mIsSlowFinish = _Global.ToBool(o);
			if(mIsSlowFinish)
				SetSlowFinish();
		}
	}
}
