using System;

/// <summary>
/// A UIObject seen as an IUIElement; a UIObject is a UIElement, so the element wrapper does it all.
/// </summary>
[Serializable]
public class CUIWithUIObject : CUIWithUIElement
{
	public CUIWithUIObject(UIObject uiObject) : base(uiObject)
	{
	}
}
