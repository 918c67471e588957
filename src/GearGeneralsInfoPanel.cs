/*
 * Shows the current knight's gear info as a tab panel and lets the player move to the previous or
 * next knight by swiping or by pressing the forward and backward buttons. Init sets up the child
 * info menu, gesture registration, the touch rect and a KnightTransition, then subscribes to
 * GearData knight changes; OnClear undoes the child menu, the receiver registration and the
 * subscription. Slide gestures drive the transition through Begin, InputCurrent and Finish. When
 * the transition ends it calls OnFinish, which shifts GearData's current knight.
 * OnCurrentKnightChanged then pushes the new knight into the info menu and dims any button with no
 * knight in its direction.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GearGeneralsInfoPanel : TabContentUIObject, GestureReceiver, ITouchable
{
	public GearKnightInfoMenu prefabKnightInfo;

	/// <summary>
	/// Called with this panel at the start of each visible Draw, through UpdateGestures.
	/// </summary>
	private Boo.Lang.ICallable receiverActivated;

	private readonly float DragDisThreshold;

	private GearKnightInfoMenu dragUIObj;

	public Button forwardButton;

	public Button backwardButton;

	private KnightTransition transition;

	/// <summary>
	/// False while a swipe transition runs, so Draw paints only the transition and not the static
	/// info menu; InitTransition and OnFinish set it back to true.
	/// </summary>
	private bool canShowPanel;

	/// <summary>
	/// Touch area reported to the gesture manager through GetAbsoluteRect; InitAbsoluteRect fixes
	/// it to 640x960.
	/// </summary>
	private Rect mAbsoluteRect;

	/// <summary>
	/// Called with this panel after everything else is drawn, through DrawInterface.
	/// </summary>
	private Boo.Lang.ICallable mActivated;

	public GearGeneralsInfoPanel()
	{
		DragDisThreshold = 8f;
	}

	/// <summary>
	/// The knight listener is added last, so any knight-change callback finds the info menu, the
	/// buttons and the transition already set up.
	/// </summary>
	public override void Init()
	{
		GearGeneralsInfoPanel gearGeneralsInfoPanel = this;
		base.Init();
		gearGeneralsInfoPanel.prefabKnightInfo.Init();
		gearGeneralsInfoPanel.prefabKnightInfo.RegisterGesture();
		gearGeneralsInfoPanel.InitKnightInfoList();
		gearGeneralsInfoPanel.RegisterGUIEvents();
		gearGeneralsInfoPanel.RegisterGesture();
		gearGeneralsInfoPanel.InitVariables();
		gearGeneralsInfoPanel.InitAbsoluteRect();
		gearGeneralsInfoPanel.InitTransition();
		GearData.Instance().AddKnightListener(this);
	}

	private void InitKnightInfoList()
	{
	}

	private void RegisterGUIEvents()
	{
	}

	/// <summary>
	/// Registers the panel both as a gesture receiver and as a touchable; UnregisterGesture removes
	/// only the receiver.
	/// </summary>
	private void RegisterGesture()
	{
		GestureManager.Instance().RegistReceiver(this);
		GestureManager.Instance().RegistTouchable(this);
	}

	private void UnregisterGesture()
	{
		GestureManager.Instance().RemoveReceiver(this);
	}

	private void InitVariables()
	{
	}

	/// <summary>
	/// Returns 0 in every case, and skips the gesture callback when hidden. Drawing inside the
	/// group makes child rects relative to this panel's rect: first the info menu, then the
	/// transition with its buttons over it, then the touchable callback.
	/// </summary>
	public override int Draw()
	{
		GearGeneralsInfoPanel gearGeneralsInfoPanel = this;
		if (!base.visible)
		{
			return default(int);
		}
		gearGeneralsInfoPanel.UpdateGestures();
		GUI.BeginGroup(base.rect);
		if (gearGeneralsInfoPanel.canShowPanel)
		{
			gearGeneralsInfoPanel.prefabKnightInfo.Draw();
		}
		gearGeneralsInfoPanel.DrawTransition();
		gearGeneralsInfoPanel.DrawInterface();
		GUI.EndGroup();
		return default(int);
	}

	public override void Update()
	{
		GearGeneralsInfoPanel gearGeneralsInfoPanel = this;
		gearGeneralsInfoPanel.prefabKnightInfo.Update();
		gearGeneralsInfoPanel.UpdateTransition();
	}

	public override void OnClear()
	{
		GearGeneralsInfoPanel gearGeneralsInfoPanel = this;
		gearGeneralsInfoPanel.prefabKnightInfo.OnClear();
		gearGeneralsInfoPanel.UnregisterGesture();
		GearData.Instance().RemoveKnightListener(this);
	}

	public virtual void UpdateKnightInfo()
	{
		prefabKnightInfo.Data = GearData.Instance().CurrentKnight;
	}

	/// <summary>
	/// Refreshes the knight's level from the game seed at knights, "city" plus CityID, "knt" plus
	/// KnightID; for example CityID 3 and KnightID 12 give the keys "city3" and "knt12". If that
	/// entry is missing, Level is left as it was, but the knight is still pushed to the info menu.
	/// </summary>
	public virtual void UpdateKnightBaseInfo()
	{
		if (RuntimeServices.EqualityOperator(null, GearData.Instance().CurrentKnight))
		{
			return;
		}
		HashObject seed = GameMain.instance().getSeed();
		int cityID = GearData.Instance().CurrentKnight.CityID;
		int knightID = GearData.Instance().CurrentKnight.KnightID;
		HashObject hashObject = seed["knights"]["city" + cityID]["knt" + knightID];
		if (hashObject != null)
		{
			GearData.Instance().CurrentKnight.Level = _Global.INT32(hashObject["knightLevel"]);
		}
		prefabKnightInfo.SetKnightInfo(GearData.Instance().CurrentKnight);
	}

	public virtual void SetReceiverActiveFunction(Boo.Lang.ICallable activated)
	{
		receiverActivated = activated;
	}

	private void UpdateGestures()
	{
		if (!RuntimeServices.EqualityOperator(receiverActivated, null))
		{
			receiverActivated.Call(new object[1] { this });
		}
	}

	/// <summary>
	/// Reacts only while the top menu is "GearMenu" and the touched list holds a
	/// GearGeneralsInfoPanel. The action always runs on this panel, once for each matching entry.
	/// Slide press, move and release map to Begin, InputCurrent and Finish, and long-press events
	/// are ignored.
	/// </summary>
	public virtual void OnGesture(GestureManager.GestureEventType type, System.Collections.Generic.List<ITouchable> touchables, object time)
	{
		GearGeneralsInfoPanel gearGeneralsInfoPanel = this;
		if (MenuMgr.instance.Top() == null)
		{
			return;
		}
		if (MenuMgr.instance.Top().menuName != "GearMenu")
		{
			return;
		}
		if (RuntimeServices.EqualityOperator(touchables, null))
		{
			return;
		}
		if (touchables.Count == 0)
		{
			return;
		}
		for (int i = 0; i < touchables.Count; i++)
		{
			if (RuntimeServices.EqualityOperator(touchables[i], null))
			{
				continue;
			}
			GearGeneralsInfoPanel touchedPanel = touchables[i] as GearGeneralsInfoPanel;
			if (touchedPanel != null)
			{
				switch (type)
				{
				default:
					if (type == GestureManager.GestureEventType.SlidePress)
					{
						gearGeneralsInfoPanel.Begin();
					}
					else if (type == GestureManager.GestureEventType.SlideMove)
					{
						gearGeneralsInfoPanel.InputCurrent();
					}
					else if (type == GestureManager.GestureEventType.SlideOver)
					{
						gearGeneralsInfoPanel.Finish();
					}
					break;
				case GestureManager.GestureEventType.LongPress:
				case GestureManager.GestureEventType.LongRelease:
				case GestureManager.GestureEventType.LongMove:
					break;
				}
			}
		}
	}

	private void OnDragDropEvent()
	{
	}

	public override void OnSelect()
	{
		SetVisible(true);
		prefabKnightInfo.Data = GearData.Instance().CurrentKnight;
	}

	/// <summary>
	/// Hooks OnFinish as the transition's end callback and starts both buttons at full alpha, with
	/// alpha blending enabled.
	/// </summary>
	private void InitTransition()
	{
		transition = new KnightTransition();
		transition.OnTransitionFinish = OnFinish;
		canShowPanel = true;
		transition.Init();
		forwardButton.OnClick = new Action(ForwardClick);
		backwardButton.OnClick = new Action(BackwardClick);
		forwardButton.alphaEnable = true;
		backwardButton.alphaEnable = true;
		forwardButton.alpha = 1f;
		backwardButton.alpha = 1f;
	}

	/// <summary>
	/// Hands the transition the previous, current and next knights, where either neighbour may be
	/// null at the end of the list. The info menu is hidden only when no transition is already
	/// running.
	/// </summary>
	private void Begin()
	{
		Knight previousKnight = GearData.Instance().PreviousKnight;
		Knight nextKnight = GearData.Instance().NextKnight;
		Knight currentKnight = GearData.Instance().CurrentKnight;
		if (!transition.IsTransiting)
		{
			canShowPanel = false;
		}
		transition.Begin(prefabKnightInfo, new Knight[] { previousKnight, currentKnight, nextKnight });
	}

	private void Finish()
	{
		transition.Finish();
	}

	private void Finish(double destination)
	{
		transition.Finish(destination);
	}

	/// <summary>
	/// Does nothing without a next knight; otherwise it runs the same path as a swipe and finishes
	/// at once with destination 1.0, as BackwardClick does with -1.0.
	/// </summary>
	private void ForwardClick()
	{
		GearGeneralsInfoPanel gearGeneralsInfoPanel = this;
		if (RuntimeServices.EqualityOperator(GearData.Instance().NextKnight, null))
		{
			return;
		}
		gearGeneralsInfoPanel.Begin();
		gearGeneralsInfoPanel.Finish(1.0);
	}

	private void BackwardClick()
	{
		GearGeneralsInfoPanel gearGeneralsInfoPanel = this;
		if (RuntimeServices.EqualityOperator(GearData.Instance().PreviousKnight, null))
		{
			return;
		}
		gearGeneralsInfoPanel.Begin();
		gearGeneralsInfoPanel.Finish(-1.0);
	}

	/// <summary>
	/// Dims a button to 0.2 alpha when there is no knight in its direction, and restores it to 1
	/// otherwise.
	/// </summary>
	private void TransitionOnKnightChanged()
	{
		if (RuntimeServices.EqualityOperator(GearData.Instance().NextKnight, null))
		{
			forwardButton.alpha = 0.2f;
		}
		else
		{
			forwardButton.alpha = 1f;
		}
		if (RuntimeServices.EqualityOperator(GearData.Instance().PreviousKnight, null))
		{
			backwardButton.alpha = 0.2f;
		}
		else
		{
			backwardButton.alpha = 1f;
		}
	}

	/// <summary>
	/// A side of -1 moves GearData to the previous knight and 1 to the next; any other value only
	/// shows the info menu again.
	/// </summary>
	private void OnFinish(int side)
	{
		canShowPanel = true;
		if (side == -1)
		{
			GearData.Instance().ShiftPreviousKnight();
		}
		if (side == 1)
		{
			GearData.Instance().ShiftNextKnight();
		}
	}

	private void UpdateTransition()
	{
		transition.Update();
	}

	private void DrawTransition()
	{
		transition.Draw();
		forwardButton.Draw();
		backwardButton.Draw();
	}

	private void InputCurrent()
	{
		transition.InputCurrent();
	}

	private void InitAbsoluteRect()
	{
		mAbsoluteRect = new Rect(0f, 0f, 640f, 960f);
	}

	public virtual Rect GetAbsoluteRect()
	{
		return mAbsoluteRect;
	}

	/// <summary>
	/// ITouchable members: an empty name, z-order 0, and visibility taken from the base flag.
	/// </summary>
	public virtual string GetName()
	{
		return string.Empty;
	}

	public virtual bool IsVisible()
	{
		return base.visible;
	}

	public virtual int GetZOrder()
	{
		return 0;
	}

	public virtual void SetTouchableActiveFunction(Boo.Lang.ICallable Activated)
	{
		mActivated = Activated;
	}

	private void DrawInterface()
	{
		if (!RuntimeServices.EqualityOperator(mActivated, null))
		{
			mActivated.Call(new object[1] { this });
		}
	}

	/// <summary>
	/// A null new knight leaves the info menu on its old data, but the button alphas are still
	/// recomputed.
	/// </summary>
	public virtual void OnCurrentKnightChanged(Knight o, Knight n)
	{
		GearGeneralsInfoPanel gearGeneralsInfoPanel = this;
		if (!RuntimeServices.EqualityOperator(n, null))
		{
			gearGeneralsInfoPanel.prefabKnightInfo.Data = n;
		}
		gearGeneralsInfoPanel.TransitionOnKnightChanged();
	}
}
