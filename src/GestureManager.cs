/*
 * A single shared manager owns four recognizers (long press, click, large-area click and slide)
 * and turns each recognized gesture into one dispatch to the registered receivers. Each dispatch
 * carries a list of active touchables under the pointer. Draw must be called repeatedly, as it is
 * the only place the recognizers are updated. In each call it resets the suppression flags,
 * updates the recognizers in a fixed order, then ages every activation counter. Touchables and
 * receivers take part only while their counter, refreshed through the callback handed to them at
 * registration, is above zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GestureManager
	{
		bool mCanInvoke;
		bool mCanClick;
		
		LongPressGesture longPress;
		ClickGesture click;
		ClickGesture largeAreaClick;
		SlideGesture slide;
		List<ITouchable> mTouchables;
		List<GestureReceiver> mReceivers;
		
		/// <summary>
		/// Activation counters, keyed by item: the registration callbacks set an entry to 5 and
		/// every valid Draw lowers each entry by one.
		/// </summary>
		private Dictionary<ITouchable,int> mActiveTouchables;
		private Dictionary<GestureReceiver,int> mActiveReceivers;

		bool enable;
		
		/// <summary>
		/// Built during type initialization, so the constructor's Init steps, which query _Global
		/// and Application.platform, run on first use of the class.
		/// </summary>
		[NonSerialized]
		static GestureManager sInstance = new GestureManager();
		
		private GestureManager()
		{
			longPress = new LongPressGesture();
			click = new ClickGesture();
			largeAreaClick = new ClickGesture();
			slide = new SlideGesture();
			mTouchables = new List<ITouchable>();
			mReceivers = new List<GestureReceiver>();

			mActiveTouchables = new Dictionary<ITouchable,int>();
			mActiveReceivers = new Dictionary<GestureReceiver, int>();

			InitLongPress();
			InitClick();
			InitSlide();
			InitLargeAreaClick();
			
			mCanInvoke = true;

			mCanClick = true;

			Enable = true;
		}

		void InitLongPress()
		{
			longPress.Init();
			
			longPress.OnLongPress = new CallableDelegate(new Action<LongPressGesture, object>(OnLongPress));
			longPress.OnLongPressRelease = new CallableDelegate(new Action<LongPressGesture, object>(OnLongRelease));
			longPress.OnMove = new CallableDelegate(new Action<LongPressGesture, object>(OnLongMove));
			longPress.Enable = true;
			// A zero Rect makes LongPressGesture accept presses anywhere on screen.
			longPress.area = new Rect(0,0,0,0);
			
			longPress.timeSpan = 0.4f;
			
			if(_Global.IsLowEndProduct())
			{
				longPress.timeSpan = 1f;
			}
			
			// The Android check runs last, so an Android device also reported as low end gets 0.5
			// seconds, not 1.
			if(Application.platform == RuntimePlatform.Android)
			{
				longPress.timeSpan = 0.5f;
			}
		}

		void InitSlide()
		{
			slide.Init();
			
			slide.OnSlidePress = new CallableDelegate(new Action<SlideGesture, object>(OnSlidePress));
			slide.OnSlideOver = new CallableDelegate(new Action<SlideGesture, object>(OnSlideRelease));
			slide.OnSlide = new CallableDelegate(new Action<SlideGesture, object>(OnSlideMove));
			slide.Enable = true;
		}
		
		void InitClick()
		{
			click.Init(default(Rect));
			
			click.OnClicked = new CallableDelegate(new Action<ClickGesture>(OnClicked));
			click.Enable = true;
			click.Diff = 6f;
			
			click.OnDoubleClicked = new CallableDelegate(new Action<ClickGesture>(OnDoubleClicked));
			
			click.ReleaseTime = 0.4f;
			click.doubleClickTimeSpan = 0.8f;
			
			
			if(_Global.IsLowEndProduct())
			{
				click.ReleaseTime = 1f;
				click.doubleClickTimeSpan = 2f;
			}
			
			// Android again overrides the low-end values, giving 0.5 and 1.5 seconds.
			if(Application.platform == RuntimePlatform.Android)
			{
				click.ReleaseTime = 0.5f;
				click.doubleClickTimeSpan = 1.5f;
			}
		}

		void InitLargeAreaClick()
		{
			largeAreaClick.Init(default(Rect));
			largeAreaClick.OnClicked = new CallableDelegate(new Action<ClickGesture>(OnLargeAreaClicked));
			largeAreaClick.Enable = true;
			// Unlike click, no Diff or timing values are set here, so this recognizer keeps what
			// Init leaves.
			largeAreaClick.OnDoubleClicked = new CallableDelegate(new Action<ClickGesture>(OnLargeAreaDoubleClicked));
		}
		
		public static GestureManager Instance()
		{
			return sInstance;	
		}
		
		public virtual void RegistTouchable(ITouchable touch)
		{
			if(touch == null)
			{
				return ;
			}
			
			// Removing first keeps a touchable listed once, and re-adding lets the sort place it
			// by its current z-order.
			if(mTouchables.Contains(touch))
			{
				mTouchables.Remove(touch);
			}
			
			mTouchables.Add(touch);
			// SortDes puts higher z-order first, so the hit list built in OnGesture runs from top
			// to bottom.
			mTouchables.Sort(delegate(ITouchable t1, ITouchable t2) { return SortDes(t1,t2); });
			// The touchable calls ActivatedTouchable through this callable to stay eligible for
			// gestures.
			touch.SetTouchableActiveFunction(new CallableDelegate(new Action<ITouchable>(ActivatedTouchable)));
		}
		
		public virtual void RegistReceiver(GestureReceiver receiver)
		{
			if(receiver == null)
			{
				return ;
			}
			
			// A receiver already listed is ignored and its activation callback is not set again.
			if(!mReceivers.Contains(receiver))
			{
				mReceivers.Add(receiver);
				receiver.SetReceiverActiveFunction(new CallableDelegate(new Action<GestureReceiver>(ActivatedReceiver)));
			}
		}

		private void ActivatedTouchable(ITouchable touchable)
		{
			if(touchable == null)
			{
				return ;
			}
			
			// Gestures are dispatched inside Draw before the counters drop, so a count of 5 is
			// seen as 5, 4, 3, 2, 1 over the next five Draw calls; the sixth sees 0 and skips the
			// item unless it was activated again.
			mActiveTouchables[touchable] = 5 ;
		}

		private void ActivatedReceiver(GestureReceiver receiver)
		{
			if(receiver == null)
			{
				return ;
			}
			
			mActiveReceivers[receiver] = 5 ;
		}

		/// <summary>
		/// Items never activated get an entry at 0 that falls to -1, and every count keeps falling
		/// each Draw until an activation resets it to 5.
		/// </summary>
		private void UpdateActivated()
		{
			foreach (ITouchable touchable in mTouchables)
			{
				if(!mActiveTouchables.ContainsKey(touchable))
				{
					mActiveTouchables[touchable] = 0;
				}

				int activatedTimes = mActiveTouchables[touchable];
				mActiveTouchables[touchable] = activatedTimes - 1;
			}


			foreach (GestureReceiver receiver in mReceivers)
			{
				if(!mActiveReceivers.ContainsKey(receiver))
				{
					mActiveReceivers[receiver] = 0;
				}

				int activatedTimes = mActiveReceivers[receiver];
				mActiveReceivers[receiver] = activatedTimes - 1;
			}
		}
		
		public virtual void RemoveReceiver(GestureReceiver receiver)
		{
			if(receiver != null)
			{
				mReceivers.Remove(receiver);
			}

			if(mActiveReceivers != null)
			{
				mActiveReceivers.Remove(receiver);
			}
		}
		
		public virtual void RemoveTouchable(ITouchable touchable)
		{
			if(touchable != null)
			{
				mTouchables.Remove(touchable);
			}

			if(mActiveTouchables != null)
			{
				mActiveTouchables.Remove(touchable);
			}
		}
		
		public virtual void Clear()
		{
			mTouchables.Clear();
			mReceivers.Clear();
			mList.Clear();
			mToDelete.Clear();
		}
		
		List<ITouchable> mToDelete = new List<ITouchable>();
		
		List<ITouchable> mList = new List<ITouchable>();
		
		/// <summary>
		/// Hit-tests active touchables against the pointer, hands the same list to every active
		/// receiver, then drops null touchables.
		/// </summary>
		void OnGesture(GestureEventType gesture, object t)
		{
			// mList is reused for every gesture, so receivers get a list that is cleared at the
			// next gesture.
			mList.Clear();
			foreach (ITouchable touch in mTouchables)
			{
				if(touch == null)
				{
					// Null entries are removed only after both loops, since removing from
					// mTouchables inside this foreach would throw.
					mToDelete.Add(touch);
					continue;
				}
				
				Rect r = touch.GetAbsoluteRect();
				
				if(mActiveTouchables == null)
				{
					continue ;
				}

				// The pointer is mapped into the 640 by 960 top-left space before the rect test.
				Vector2 abs = AbsoluteVectore2(Input.mousePosition);

				if(!mActiveTouchables.ContainsKey(touch))
				{
					continue ;
				}
				else if(mActiveTouchables[touch] <= 0)
				{
					continue ;
				}
				
				if(mList == null)
				{
					continue ; 
				}
				else if(r.Contains(abs))
				{
					mList.Add(touch);
				}
			}
			
			
		
			foreach (GestureReceiver rece in mReceivers)
			{
				if(rece == null)
				{
					continue ;
				}
				else if(mActiveReceivers == null)
				{
					continue ;
				}
				else if(!mActiveReceivers.ContainsKey(rece))
				{
					continue ;
				}
				else if(mActiveReceivers[rece] <= 0)
				{
					continue ;
				}
				else if(mList == null)
				{
					continue ;
				}

				// Receivers get the gesture even when the hit list is empty, along with the
				// recognizer's payload t, which is null for clicks.
				rece.OnGesture(gesture, mList, t);
			}
			
			int num = mToDelete.Count;
			for (int i = 0; i < num; i++)
			{
				mTouchables.Remove(mToDelete[i]);
			}
			
			mToDelete.Clear();
		}
		
		int SortDes(ITouchable t1, ITouchable t2)
		{
			int ot1 = t1.GetZOrder();
			int ot2 = t2.GetZOrder();

			if(ot1 > ot2)
			{ 
				// Negative means t1 sorts first, giving descending z-order.
				return -1;
			}
			else if(ot1 < ot2)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
		
		void OnLongPress(LongPressGesture longpress, object t)
		{
			OnGesture(GestureEventType.LongPress, t);
			// Cleared after dispatch so a slide press later in the same Draw is dropped; Draw sets
			// it back to true.
			mCanInvoke = false;
		}
		
		void OnLongRelease(LongPressGesture longpress, object t)
		{
			OnGesture(GestureEventType.LongRelease, t);
		}
		
		void OnLongMove(LongPressGesture longpress, object t)
		{
			OnGesture(GestureEventType.LongMove, t);
		}
		
		void OnSlidePress(SlideGesture longpress, object t)
		{
			if(!mCanInvoke)
			{
				return ;
			}
			
			OnGesture(GestureEventType.SlidePress, t);

		}
		
		void OnSlideRelease(SlideGesture longpress, object t)
		{
			OnGesture(GestureEventType.SlideOver, t);
		}
		
		void OnSlideMove(SlideGesture longpress, object t)
		{
			OnGesture(GestureEventType.SlideMove, t);
		}
		
		void OnClicked(ClickGesture sender)
		{
			OnGesture(GestureEventType.Clicked, null);
			// largeAreaClick is updated after click in Draw, so this stops it from also reporting
			// the same tap.
			mCanClick = false;
		}
		
		void OnDoubleClicked(ClickGesture sender)
		{
			OnGesture(GestureEventType.DoubleClicked, null);
		}
		
		void OnLargeAreaClicked(ClickGesture sender)
		{
			if(!mCanClick)
			{
				return ;
			}
			OnGesture(GestureEventType.LargeAreaClicked, null);
		}
		
		void OnLargeAreaDoubleClicked(ClickGesture sender)
		{
			if(!mCanClick)
			{
				return ;
			}
			OnGesture(GestureEventType.LargeAreaDoubleClicked, null);
		}
		
		public virtual void Draw()
		{
			// When invalid, recognizers and counters are not touched, so activation counts keep
			// their values.
			if(!IsValid())
			{
				return ;
			}

			// Flags reset before the updates; longPress must update before slide and click before
			// largeAreaClick for these flags to suppress anything.
			mCanInvoke = true;

			mCanClick = true;
			
			longPress.Update();
			click.Update();
			largeAreaClick.Update();
			slide.Update();

			UpdateActivated();

		}
		
		/// <summary>
		/// Flips y from bottom-left to top-left origin, then scales to 640 by 960. On a 1280x1920
		/// screen, (640, 1920) becomes (640, 0), then (320, 0).
		/// </summary>
		public static Vector2 AbsoluteVectore2(Vector2 v2)
		{
			v2.y = Screen.height - v2.y;
			
			double yy = v2.y;
			double xx = v2.x;
			
			
			v2.y = (float)(yy * 960f / Screen.height);
			v2.x = (float)(xx * 640f / Screen.width);
			
			return v2;
		}
		
		/// <summary>
		/// Scales only, with no y flip. On a 1280x1920 screen, (100, 200, 300, 400) becomes (50,
		/// 100, 150, 200).
		/// </summary>
		public static Rect AbsoluteRect(Rect r)
		{
			Rect rc = new Rect(r);
			
			rc.x = r.x * 640f / (float)Screen.width;
			rc.y = r.y * 960f / (float)Screen.height;
			
			rc.width = r.width * 640f / (float)Screen.width;
			rc.height = r.height * 960f / (float)Screen.height;
			
			return rc;
		}
		
		public virtual bool Enable
		{
			set
			{
				enable = value;
			}
			get
			{
				return enable;
			}
		}
		
		bool IsValid()
		{
			// Needs a menu manager that is not net-blocked, Enable set, and at least one receiver
			// and one touchable.
			return (MenuMgr.instance != null
					&& !MenuMgr.instance.netBlock
					&& Enable)
					&& mReceivers.Count > 0
					&& mTouchables.Count > 0;
		}
		
		[Serializable]
		public enum GestureEventType
		{
			LongPress,
			LongRelease,
			LongMove,
			Clicked,
			DoubleClicked,
			LargeAreaClicked,
			LargeAreaDoubleClicked,
			SlidePress,
			SlideMove,
			SlideOver,
		}

	}
