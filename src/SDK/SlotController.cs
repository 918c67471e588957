using System;
using UnityEngine;

namespace SDK
{
	/// <summary>
	/// The slot machine's finger on the lever: while a touch is down OnSlide gets it every frame;
	/// when it lifts OnSlideOver gets the pull (S pixels downwards, T seconds, V = S/T, A = V/T) and
	/// the last touch.
	/// </summary>
	[Serializable]
	public class SlotController
	{
		public Action<Touch> OnSlide;
		public Action<SlotMachineConstance.Movement, Touch> OnSlideOver;
		protected bool mSliding;
		protected Vector2 mBeginPos;
		protected float mBeginTime;

		public virtual void Init()
		{
			mSliding = false;
		}

		public virtual void Update()
		{
			Touch[] touches = Input.touches;
			if (touches.Length != 1)
				return;
			Touch touch = touches[0];
			if (touch.phase == TouchPhase.Began)
			{
				mSliding = true;
				mBeginPos = touch.position;
				mBeginTime = Time.time;
			}
			if (!mSliding)
				return;
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				mSliding = false;
				SlotMachineConstance.Movement movement = new SlotMachineConstance.Movement();
				movement.S = mBeginPos.y - touch.position.y;
				movement.T = Time.time - mBeginTime;
				movement.V = movement.T > 0 ? movement.S / movement.T : 0;
				movement.A = movement.T > 0 ? movement.V / movement.T : 0;
				if (OnSlideOver != null)
					OnSlideOver(movement, touch);
				return;
			}
			if (OnSlide != null)
				OnSlide(touch);
		}
	}
}
