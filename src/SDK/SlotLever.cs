using System;
using UnityEngine;

namespace SDK
{
	/// <summary>
	/// The slot machine's lever knob, a label on the strip SlotMachineConstance.SlideRect runs along
	/// (y from SlideMin, up, to SlideMax, down). SetY follows the finger; Begin(v) pulls it down to
	/// SlideMax and lets it spring back to SlideMin at v pixels a second, then calls OnFinish.
	/// Locked, it takes neither.
	/// </summary>
	[Serializable]
	public class SlotLever : Label
	{
		public Delegate OnFinish;
		protected bool mIsLock;
		protected bool mPlaying;
		protected bool mGoingDown;
		protected double mSpeed;
		protected float mY;
		protected float mLastTime;

		public override void Init()
		{
			base.Init();
			mIsLock = false;
			mPlaying = false;
			mY = (float)SlotMachineConstance.SlideMin;
			Place();
		}

		public virtual void SetY(float y)
		{
			if (mIsLock || mPlaying)
				return;
			mY = Mathf.Clamp(y, (float)SlotMachineConstance.SlideMin, (float)SlotMachineConstance.SlideMax);
			Place();
		}

		public virtual void Begin(double v)
		{
			if (mIsLock || v <= 0)
				return;
			mSpeed = v;
			mGoingDown = true;
			mPlaying = true;
			mLastTime = Time.time;
		}

		public virtual void Lock()
		{
			mIsLock = true;
		}

		public virtual void UnLock()
		{
			mIsLock = false;
		}

		public override void Update()
		{
			base.Update();
			if (!mPlaying)
				return;
			float step = (float)(mSpeed * (Time.time - mLastTime));
			mLastTime = Time.time;
			if (mGoingDown)
			{
				mY = Mathf.MoveTowards(mY, (float)SlotMachineConstance.SlideMax, step);
				mGoingDown = mY < (float)SlotMachineConstance.SlideMax;
			}
			else
			{
				mY = Mathf.MoveTowards(mY, (float)SlotMachineConstance.SlideMin, step);
				if (mY <= (float)SlotMachineConstance.SlideMin)
				{
					mPlaying = false;
					UIElement.CallHandler(OnFinish);
				}
			}
			Place();
		}

		private void Place()
		{
			rect = SlotMachineConstance.SlideRect;
			rect.y = mY;
		}
	}
}
