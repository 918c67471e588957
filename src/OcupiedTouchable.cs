using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// An invisible touchable area (rect, in the GUI space it is drawn in) that the gear screens lay
/// over their window so that swipes there reach them. Draw nothing but keeps it active and its
/// absolute rect (640x960 space, as GestureManager compares) current. tag: the owner's object
/// for the area (GearSkillEnhancement reads a StonePanel from it).
/// </summary>
[Serializable]
public class OcupiedTouchable : ITouchable
{
	public Rect rect;
	public object tag;
	protected string mName = string.Empty;
	protected int mZOrder;
	protected Rect mAbsoluteRect;
	protected ICallable mActivated;

	public virtual void SetName(string name)
	{
		mName = name;
	}

	public virtual string GetName()
	{
		return mName;
	}

	public virtual void SetZOrder(int zOrder)
	{
		mZOrder = zOrder;
	}

	public virtual int GetZOrder()
	{
		return mZOrder;
	}

	public virtual bool IsVisible()
	{
		return true;
	}

	public virtual Rect GetAbsoluteRect()
	{
		return mAbsoluteRect;
	}

	public virtual void SetTouchableActiveFunction(ICallable activated)
	{
		mActivated = activated;
	}

	public virtual void Draw()
	{
		Vector2 a = GUIUtility.GUIToScreenPoint(new Vector2(rect.xMin, rect.yMin));
		Vector2 b = GUIUtility.GUIToScreenPoint(new Vector2(rect.xMax, rect.yMax));
		mAbsoluteRect = GestureManager.AbsoluteRect(Rect.MinMaxRect(a.x, a.y, b.x, b.y));
		if (mActivated != null)
			mActivated.Call(new object[] { this });
	}
}
