/*
 * Detects a press held for timeSpan seconds inside area, where a zero Rect means anywhere, by
 * reading Event.current on each Update. Each press fires OnLongPress once, then OnMove on every
 * Update until mouse-up, then OnLongPressRelease; every callback gets this and the held time.
 * Within one Update the checks run press, move, release, so OnMove also fires in the same Update
 * as the press and the release.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class LongPressGesture
{
    public ICallable OnLongPress;
	public ICallable OnLongPressRelease;
	public ICallable OnMove;
	
	public UnityEngine.Rect area;
	
	public double timeSpan;
	
	bool mIsEnable;
	
	public virtual bool Enable
	{
		set
		{
			mIsEnable = value;
		}
		get{
			return mIsEnable;
		}
	}
	
	double mTime;
	int mLastFrame = -1;
	
	bool mIsDown;
	bool mIsReleased;
	
	public LongPressGesture()
	{
		 
	}
	
	public virtual void  Init ()
	{
		mTime = 0;
		// Init must run before Update, because a fresh instance has mIsReleased false, which would
		// make UpdateMove fire at once.
		mIsReleased = true;
		mIsDown = false;
		
	}
	
	public virtual void Update ()
	{
		if( !Enable )
		{
			return ;
		}
			
		UpdateLongPress();
		UpdateMove();
		UpdateLongPressRelease();
		
	}
	
	bool mPressedDown;
	
	void UpdateLongPressRelease()
	{
		if(Event.current.type == EventType.MouseUp)
		{
			if(!mIsReleased)
			{
				if(OnLongPressRelease != null)
				{
					OnLongPressRelease.Call(new object[] { this, mTime });
				}
				
			}
			
			mTime = 0f;
			mIsReleased = true;
			mPressedDown = false;
		}
	}
	
	void UpdateLongPress()
	{
		Vector2 abs = Event.current.mousePosition;
		
		// Unbraced: the area test guards only the MouseDown check.
		if(area == new Rect(0,0,0,0) || area.Contains(abs))
		if(Event.current.type == EventType.MouseDown)
		{
			mPressedDown = true;
		}
		
		if(mPressedDown)
		if(area == new Rect(0,0,0,0) || area.Contains(abs))
		{
			// Update can run for several GUI events in one frame, so deltaTime is added once per
			// frame; at 60 fps a 0.4 second timeSpan takes about 24 frames.
			if(mLastFrame != Time.frameCount)
			{
				mTime += Time.deltaTime;
				mLastFrame = Time.frameCount;
			}
			
			if(mTime >= timeSpan && mIsReleased)
			{
				if(OnLongPress != null)
				{
					OnLongPress.Call(new object[] { this, mTime });
				}
				
				mIsReleased = false;
			}
			
			return;
		}
		
		// Reached when not pressed or when the pointer is outside area, restarting the hold time.
		mTime = 0f;
	}
	
	void UpdateMove()
	{
		if(!mIsReleased)
		{
			if(OnMove != null)
			{
				OnMove.Call(new object[] { this, mTime });
			}
		}
	}
}
