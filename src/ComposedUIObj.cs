using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of UI objects drawn inside this object's rect: the fixed parts in component, then the
/// ones added at run time with addUIObject, in that order. AutoLayout stacks them all from the top
/// and gives this object their total height.
/// </summary>
[System.Serializable]
public class ComposedUIObj : UIObject
{
	public UIObject[] component = new UIObject[0];
	public List<UIObject> newComponent = new List<UIObject>();
	public bool show = true;

	public override int Draw()
	{
		if (!visible || !show)
			return -1;
		GUI.BeginGroup(rect);
		DrawBackGround();
		for (int i = 0; i < component.Length; i++)
			if (component[i])
				component[i].Draw();
		for (int i = 0; i < newComponent.Count; i++)
			if (newComponent[i])
				newComponent[i].Draw();
		GUI.EndGroup();
		return 0;
	}

	public virtual void DrawBackGround() { }

	public override void Update()
	{
		for (int i = 0; i < component.Length; i++)
			if (component[i])
				component[i].Update();
		for (int i = 0; i < newComponent.Count; i++)
			if (newComponent[i])
				newComponent[i].Update();
	}

	public virtual void addUIObject(UIObject obj)
	{
		newComponent.Add(obj);
	}

	/// <summary>
	/// Lets go of the added objects (they stay alive: most belong to the caller and are added again);
	/// with clearObj each is told it is dropped (OnClear). resetScroll is for a ScrollView: it goes
	/// back to the top of its now empty column.
	/// </summary>
	public virtual void clearUIObject(bool clearObj = true, bool resetScroll = true)
	{
		if (clearObj)
			for (int i = 0; i < newComponent.Count; i++)
				if (newComponent[i])
					newComponent[i].OnClear();
		newComponent.Clear();
	}

	public UnityScript.Lang.Array getUIObject()
	{
		return new UnityScript.Lang.Array(newComponent.ToArray());
	}

	public UIObject getUIObjectAt(int index)
	{
		return newComponent[index];
	}

	/// <summary>
	/// The child whose object name is id, among the fixed parts and the added ones; null if none.
	/// </summary>
	public UIObject getChildByID(string id)
	{
		for (int i = 0; i < component.Length; i++)
			if (component[i] && component[i].name == id)
				return component[i];
		for (int i = 0; i < newComponent.Count; i++)
			if (newComponent[i] && newComponent[i].name == id)
				return newComponent[i];
		return null;
	}

	/// <summary>
	/// Stacks the children top-down, each right below the one before, and sets this object's height
	/// to the bottom of the last.
	/// </summary>
	public virtual void AutoLayout()
	{
		float y = 0;
		for (int i = 0; i < component.Length; i++)
			y = priv_place(component[i], y);
		for (int i = 0; i < newComponent.Count; i++)
			y = priv_place(newComponent[i], y);
		rect.height = y;
	}

	private float priv_place(UIObject obj, float y)
	{
		if (!obj)
			return y;
		obj.rect.y = y;
		return y + obj.rect.height;
	}
}
