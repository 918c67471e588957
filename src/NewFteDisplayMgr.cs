using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// What the tutorials (NewFte) show over the menus: the background mask, the guide dialog, arrows,
/// highlight borders, flag icons and the drag hint; the traced objects (the controls a step
/// guides) drawn again above the mask, so they stay visible and take the clicks the mask keeps
/// from the menus; the timers of the steps. NewFteMgr updates and draws it each frame. The parts
/// are the prefabs "NewFte/<class>" (placeholders here), laid out in screen units (640x960).
/// </summary>
[Serializable]
public class NewFteDisplayMgr
{
	[NonSerialized]
	private static NewFteDisplayMgr instance;

	private NewFteDialog dialog;
	private NewFteDragIndicator dragIndicator;
	private bool maskVisible;
	private List<UIObject> traceObjs = new List<UIObject>();
	private List<UIObject> parts = new List<UIObject>();
	// Pairs of (traced object, tracer): the tracer's GetTraceRect gets the traced object's screen
	// rect every frame.
	private List<KeyValuePair<UIObject, object>> tracers = new List<KeyValuePair<UIObject, object>>();
	private List<TimerSimulator> timers = new List<TimerSimulator>();

	/// <summary>
	/// [FieldInfo, owner] of the object being dragged in a drag-drop step (drawn above the mask).
	/// </summary>
	public Array TopObjPairInfo;

	public static NewFteDisplayMgr Instance()
	{
		if (instance == null)
		{
			instance = new NewFteDisplayMgr();
			GameMain.instance().resgisterRestartFunc(new CompilerGenerated.NoArgHandler(ResetInstance));
		}
		return instance;
	}

	internal static void ResetInstance()
	{
		instance.Clear();
		instance = null;
	}

	/// <summary>
	/// A press began this frame (a tap anywhere).
	/// </summary>
	public static bool IsTouched()
	{
		return Input.GetMouseButtonDown(0);
	}

	private static UIObject MakePart(string className)
	{
		GameObject prefab = TextureMgr.instance().LoadPrefab("NewFte/" + className) as GameObject;
		UIObject part = UnityEngine.Object.Instantiate(prefab.GetComponent(className)) as UIObject;
		// This manager updates and draws it, not the engine.
		part.enabled = false;
		part.Init();
		return part;
	}

	//---------------- dialog, mask, drag hint ----------------//

	public virtual NewFteDialog ShowDialog(bool show)
	{
		if (show && dialog == null)
		{
			dialog = MakePart("NewFteDialog") as NewFteDialog;
			dialog.rect = new Rect(20, 0, 600, 240);
			dialog.backgroundLabel.rect = new Rect(0, 0, 600, 240);
			dialog.frameLabel.rect = new Rect(0, 0, 600, 240);
			dialog.guiderAvatar.rect = new Rect(10, 20, 140, 200);
			dialog.guiderContent.rect = new Rect(160, 20, 420, 150);
			dialog.guiderContent.mystyle.wordWrap = true;
			dialog.nextTextPageBtn.rect = new Rect(460, 180, 120, 50);
			dialog.nextTextPageBtn.txt = Datas.getArString("Common.Next_Button");
			dialog.prevTextPageBtn.rect = new Rect(160, 180, 120, 50);
			dialog.bgEventBtn.rect = new Rect(0, 0, 600, 240);
		}
		if (dialog != null)
			dialog.SetVisible(show);
		return dialog;
	}

	public virtual void ShowBGMask(bool show)
	{
		maskVisible = show;
	}

	public virtual NewFteDragIndicator ShowDragIndicator(bool show)
	{
		if (show && dragIndicator == null)
			dragIndicator = MakePart("NewFteDragIndicator") as NewFteDragIndicator;
		if (dragIndicator != null)
			dragIndicator.SetVisible(show);
		return dragIndicator;
	}

	//---------------- arrows, borders, flags ----------------//

	public virtual UIObject CreateGuideArrow(NewFteDisplayData data)
	{
		NewFteGuideArrow arrow = MakePart("NewFteGuideArrow") as NewFteGuideArrow;
		arrow.Data = data;
		parts.Add(arrow);
		return arrow;
	}

	/// <summary>
	/// A border round the step's traced object; none when the step asks for no highlight.
	/// </summary>
	public virtual UIObject CreateHighLightBorder(NewFteDisplayData data)
	{
		if (!data.hasHighlight)
			return null;
		NewFteHighlightBorder border = MakePart("NewFteHighlightBorder") as NewFteHighlightBorder;
		border.Data = data;
		parts.Add(border);
		return border;
	}

	public virtual UIObject CreateHighLightBorder(UIObject traceObj)
	{
		NewFteHighlightBorder border = MakePart("NewFteHighlightBorder") as NewFteHighlightBorder;
		border.SetTraceObject(traceObj);
		parts.Add(border);
		AddTraceUIObject(traceObj);
		return border;
	}

	/// <summary>
	/// A flag icon at the traced object's top right corner (over the chosen tab of a toolbar).
	/// </summary>
	public virtual NewFteFlagIcon CreateFlagIcon(UIObject traceObj)
	{
		NewFteFlagIcon flag = MakePart("NewFteFlagIcon") as NewFteFlagIcon;
		flag.iconLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("flag", TextureType.FTE);
		if (traceObj != null)
			flag.iconLabel.rect = new Rect(traceObj.ScreenRect.xMax - 24, traceObj.ScreenRect.y - 24, 48, 48);
		else
			flag.iconLabel.rect = new Rect(0, 0, 48, 48);
		flag.SetTraceObject(traceObj);
		parts.Add(flag);
		return flag;
	}

	public virtual void DeleteGuideArrow(UIObject arrow)
	{
		DeletePart(arrow);
	}

	public virtual void DeleteHighLightBorder(UIObject border)
	{
		DeletePart(border);
	}

	public virtual void DeleteFlagIcon(NewFteFlagIcon flag)
	{
		DeletePart(flag);
	}

	private void DeletePart(UIObject part)
	{
		parts.Remove(part);
		tracers.RemoveAll(delegate(KeyValuePair<UIObject, object> p) { return p.Value == (object)part; });
		UIObject.TryDestroy(part);
	}

	//---------------- traced objects, tracers, timers ----------------//

	public virtual void AddTraceUIObject(UIObject obj)
	{
		if (obj == null || traceObjs.Contains(obj))
			return;
		obj.NeedScreenRect = true;
		traceObjs.Add(obj);
	}

	public virtual void RemoveTraceUIObject(UIObject obj)
	{
		traceObjs.Remove(obj);
	}

	public virtual void AddTracerGetRect(UIObject traced, object tracer)
	{
		traced.NeedScreenRect = true;
		tracers.Add(new KeyValuePair<UIObject, object>(traced, tracer));
	}

	public virtual void AddTimer(TimerSimulator timer)
	{
		timers.Add(timer);
	}

	//---------------- state ----------------//

	/// <summary>
	/// A flag icon is showing on a toolbar's tab: menu input is then kept to the top band where
	/// the tabs are (NewFteMgr.BeginDraw).
	/// </summary>
	public virtual bool IsClickMenuForbidRect
	{
		get
		{
			foreach (KeyValuePair<UIObject, object> p in tracers)
			{
				NewFteFlagIcon flag = p.Value as NewFteFlagIcon;
				if (flag != null && flag.isVisible() && p.Key is ToolBar)
					return true;
			}
			return false;
		}
	}

	public virtual bool IsBGMaskVisible()
	{
		return maskVisible;
	}

	public virtual bool IsUIObjsVisible()
	{
		if (maskVisible || (dialog != null && dialog.isVisible()) || (dragIndicator != null && dragIndicator.isVisible()))
			return true;
		foreach (UIObject part in parts)
		{
			if (part.isVisible())
				return true;
		}
		return false;
	}

	/// <summary>
	/// Takes everything off the screen: a finished tutorial leaves nothing behind.
	/// </summary>
	public virtual void Clear()
	{
		ShowDialog(false);
		ShowDragIndicator(false);
		maskVisible = false;
		foreach (UIObject part in parts)
			UIObject.TryDestroy(part);
		parts.Clear();
		tracers.Clear();
		traceObjs.Clear();
		timers.Clear();
		TopObjPairInfo = null;
	}

	public virtual void Update()
	{
		// A timer's callable may add or clear timers.
		foreach (TimerSimulator timer in timers.ToArray())
		{
			if (timers.Contains(timer) && timer.Update())
				timers.Remove(timer);
		}
		foreach (KeyValuePair<UIObject, object> p in tracers.ToArray())
		{
			MethodInfo method = p.Value.GetType().GetMethod("GetTraceRect", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && p.Key != null)
				method.Invoke(p.Value, new object[] { p.Key.ScreenRect });
		}
		foreach (UIObject part in parts.ToArray())
			part.Update();
		if (dialog != null)
			dialog.Update();
	}

	/// <summary>
	/// Drawn after the menus, in screen units: the mask, the traced objects at their screen rects,
	/// the dragged object, then the guides.
	/// </summary>
	public virtual void Draw()
	{
		Matrix4x4 oldMatrix = GUI.matrix;
		GUI.matrix = Matrix4x4.identity;
		if (maskVisible && Event.current.type == EventType.Repaint)
		{
			Color oldColor = GUI.color;
			GUI.color = new Color(0, 0, 0, 0.5f);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), TextureMgr.instance().LoadTexture("mask", TextureType.FTE));
			GUI.color = oldColor;
		}
		foreach (UIObject obj in traceObjs.ToArray())
		{
			if (obj == null || !obj.isVisible())
				continue;
			Rect old = obj.rect;
			obj.rect = obj.ScreenRect;
			obj.Draw();
			obj.rect = old;
		}
		if (TopObjPairInfo != null)
		{
			UIObject top = (TopObjPairInfo[0] as FieldInfo).GetValue(TopObjPairInfo[1]) as UIObject;
			if (top != null)
				top.Draw();
		}
		foreach (UIObject part in parts.ToArray())
			part.Draw();
		if (dialog != null)
			dialog.Draw();
		if (dragIndicator != null)
			dragIndicator.Draw();
		GUI.matrix = oldMatrix;
	}
}
