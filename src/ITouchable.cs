using Boo.Lang;
using UnityEngine;

/// <summary>
/// Something GestureManager hit-tests. While drawn it calls the function it was given with itself,
/// which keeps it eligible for gestures for the next few frames.
/// </summary>
public interface ITouchable
{
	string GetName();
	bool IsVisible();
	Rect GetAbsoluteRect();
	int GetZOrder();
	void SetTouchableActiveFunction(ICallable activated);
}
