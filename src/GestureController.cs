using System;
using UnityEngine;

/// <summary>
/// Base of the scene controllers (city, fields, world map): a finger or the mouse dragged inside
/// viewRect pans the scene (move, limited by edgeCheck), two fingers pinch the zoom curScaleFactor
/// (MIN_SCALE_FACTOR .. MAX_SCALE_FACTOR, 1 = closest; actScale applies it to curCamera's size).
/// Nothing moves while a menu covers the map or the press starts on the main chrome's UI.
/// onTouchBegin / onMoveEnd tell subclasses about a press and the end of a drag; a tap on a device goes
/// to the subclass's hitSlot with what it hits;
/// getInputMoveWorldDis is the last frame's drag in world units (x and z).
/// </summary>
[Serializable]
public class GestureController : MonoBehaviour
{
	public const float MAX_SCALE_FACTOR = 1f;
	protected const float MIN_SCALE_FACTOR = 0.5f;

	public Camera curCamera;
	public Rect viewRect;
	public float curScaleFactor = MAX_SCALE_FACTOR;

	protected bool mTouching;
	protected bool mMoved;
	protected Vector2 mLastPos;
	protected float mLastPinch;
	protected Vector3 mMoveWorldDis;
	private float mBaseSize;

	public virtual void Awake()
	{
		ResetState();
	}

	public Camera getCurCamera()
	{
		return curCamera;
	}

	public float getCurScaleFactor()
	{
		return curScaleFactor;
	}

	public virtual void Update()
	{
		if (curCamera == null)
			return;
		if (MenuMgr.instance == null || !MenuMgr.instance.CanTouchMap())
		{
			ResetState();
			return;
		}
		Touch[] touches = Input.touches;
		if (touches.Length >= 2)
		{
			float pinch = (touches[0].position - touches[1].position).magnitude;
			if (mLastPinch > 0 && pinch > 0)
			{
				curScaleFactor = Mathf.Clamp(curScaleFactor * pinch / mLastPinch, MIN_SCALE_FACTOR, MAX_SCALE_FACTOR);
				actScale();
			}
			mLastPinch = pinch;
			mTouching = false;
			return;
		}
		mLastPinch = 0;
		if (touches.Length == 1)
			UpdateTouch(touches[0]);
	}

	private void UpdateTouch(Touch touch)
	{
		if (touch.phase == TouchPhase.Began)
		{
			if (!viewRect.Contains(touch.position))
				return;
			if (MenuMgr.instance.MainChrom != null && MenuMgr.instance.MainChrom.isHitUI(touch.position))
				return;
			mTouching = true;
			mMoved = false;
			mLastPos = touch.position;
			mMoveWorldDis = Vector3.zero;
			onTouchBegin(touch);
			return;
		}
		if (!mTouching)
			return;
		if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
		{
			mTouching = false;
			if (mMoved)
				onMoveEnd(touch);
			else if (touch.phase == TouchPhase.Ended)
				onTap(touch);
			return;
		}
		Vector3 from = curCamera.ScreenToWorldPoint(new Vector3(mLastPos.x, mLastPos.y, curCamera.nearClipPlane));
		Vector3 to = curCamera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, curCamera.nearClipPlane));
		mLastPos = touch.position;
		mMoveWorldDis = new Vector3(to.x - from.x, 0f, to.z - from.z);
		if (mMoveWorldDis.magnitude <= 0f)
			return;
		mMoved = true;
		move(mMoveWorldDis);
	}

	/// <summary>
	/// The camera goes the other way, so the scene follows the finger.
	/// </summary>
	protected virtual void move(Vector3 touchTrans)
	{
		Vector3 step = edgeCheck(touchTrans);
		if (step.magnitude > 0f)
			curCamera.transform.Translate(-step, Space.World);
	}

	protected virtual Vector3 edgeCheck(Vector3 trans)
	{
		return trans;
	}

	protected virtual void actScale()
	{
		if (curCamera == null)
			return;
		if (mBaseSize <= 0)
			mBaseSize = curCamera.orthographicSize;
		curCamera.orthographicSize = mBaseSize / curScaleFactor;
	}

	protected virtual void onTouchBegin(Touch touch)
	{
	}

	protected virtual void onMoveEnd(Touch touch)
	{
	}

	// A touch that ends where it began, on a device (GameMain picks mouse clicks on the other platforms):
	// what it hits in the scene goes to the controller's hitSlot (the slot controllers have one).
	private void onTap(Touch touch)
	{
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;
		RaycastHit hit;
		if (Physics.Raycast(curCamera.ScreenPointToRay(touch.position), out hit))
			gameObject.SendMessage("hitSlot", hit, SendMessageOptions.DontRequireReceiver);
	}

	protected Vector3 getInputMoveWorldDis()
	{
		return mMoveWorldDis;
	}

	public void ResetState()
	{
		mTouching = false;
		mMoved = false;
		mLastPinch = 0;
		mMoveWorldDis = Vector3.zero;
	}

	public virtual void toFront()
	{
		ResetState();
		gameObject.SetActiveRecursively(true);
	}

	public virtual void toBack()
	{
		ResetState();
		gameObject.SetActiveRecursively(false);
	}
}
