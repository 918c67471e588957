using System;
using UnityEngine;

/// <summary>
/// A lightweight element made with new (not from a prefab): after new, Sys_Constructor sets its
/// fields to their starting values. SimpleLabel and SimpleButton derive from it.
/// </summary>
[Serializable]
public class SimpleUIElement : UIElement
{
	public string tips = string.Empty;
	public string category = string.Empty;
	public string content = string.Empty;

	public virtual void Sys_Constructor()
	{
		rect = new Rect();
		visible = true;
		disabled = false;
		alpha = 1f;
		mystyle = new GUIStyle();
		txt = string.Empty;
		tips = string.Empty;
		category = string.Empty;
		content = string.Empty;
	}
}
