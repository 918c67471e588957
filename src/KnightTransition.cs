using System;
using UnityEngine;

/// <summary>
/// Swipes between the previous, current and next knight or arm of a gear screen. Begin(template,
/// previous, current, next) makes a copy of the template for each one given (Instantiate, Init,
/// then SetUIData(value) by message, as the panels take their data) laid one screen width (640)
/// apart; InputCurrent drags them with the pointer; Finish() lets go: past a quarter width towards
/// a side that has one, they slide on to it, else back; Finish(1) / Finish(-1) slide to the next /
/// previous one at once. At the end OnTransitionFinish gets the side (1 next, -1 previous, 0 none)
/// and the copies are dropped. The owner hides its own panel while IsTransiting.
/// </summary>
[Serializable]
public class KnightTransition
{
	public Action<int> OnTransitionFinish;
	protected UIObject[] mCopies;
	protected Rect mRect;
	protected float mBeginX;
	protected float mOffset;
	protected float mTarget;
	protected bool mTransiting;
	protected bool mFinishing;
	protected float mLastTime;
	private const float WIDTH = 640f;

	public bool IsTransiting
	{
		get { return mTransiting; }
	}

	public virtual void Init()
	{
		OnPopOver();
	}

	public virtual void Begin(UIObject template, params object[] values)
	{
		if (mTransiting || template == null)
			return;
		mCopies = new UIObject[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] == null)
				continue;
			mCopies[i] = UnityEngine.Object.Instantiate(template) as UIObject;
			mCopies[i].Init();
			mCopies[i].gameObject.SendMessage("SetUIData", values[i], SendMessageOptions.DontRequireReceiver);
			mCopies[i].SetVisible(true);
		}
		mRect = template.rect;
		mBeginX = PointerX();
		mOffset = 0;
		mFinishing = false;
		mTransiting = true;
	}

	public virtual void InputCurrent()
	{
		if (!mTransiting || mFinishing)
			return;
		mOffset = PointerX() - mBeginX;
	}

	public virtual void Finish()
	{
		int side = 0;
		if (mOffset < -WIDTH / 4)
			side = 1;
		else if (mOffset > WIDTH / 4)
			side = -1;
		Finish(side);
	}

	public virtual void Finish(double destination)
	{
		if (!mTransiting || mFinishing)
			return;
		int side = destination > 0 ? 1 : destination < 0 ? -1 : 0;
		if (Copy(1 + side) == null)
			side = 0;
		mTarget = -side * WIDTH;
		mFinishing = true;
		mLastTime = Time.time;
	}

	public virtual void Update()
	{
		if (!mFinishing)
			return;
		mOffset = Mathf.MoveTowards(mOffset, mTarget, WIDTH * 3 * (Time.time - mLastTime));
		mLastTime = Time.time;
		if (mOffset != mTarget)
			return;
		int side = (int)(-mTarget / WIDTH);
		OnPopOver();
		if (OnTransitionFinish != null)
			OnTransitionFinish(side);
	}

	public virtual void Draw()
	{
		if (!mTransiting)
			return;
		for (int i = 0; i < mCopies.Length; i++)
		{
			UIObject copy = mCopies[i];
			if (copy == null)
				continue;
			copy.rect = mRect;
			copy.rect.x = mRect.x + (i - 1) * WIDTH + mOffset;
			copy.Draw();
		}
	}

	/// <summary>
	/// Drops the copies at once (the owner leaves, or the transition ended).
	/// </summary>
	public virtual void OnPopOver()
	{
		if (mCopies != null)
		{
			for (int i = 0; i < mCopies.Length; i++)
			{
				if (mCopies[i] == null)
					continue;
				mCopies[i].OnPopOver();
				if (mCopies[i])
					UIObject.TryDestroy(mCopies[i]);
			}
		}
		mCopies = null;
		mTransiting = false;
		mFinishing = false;
		mOffset = 0;
	}

	private UIObject Copy(int index)
	{
		if (mCopies == null || index < 0 || index >= mCopies.Length)
			return null;
		return mCopies[index];
	}

	private float PointerX()
	{
		return GestureManager.AbsoluteVectore2(Input.mousePosition).x;
	}
}
