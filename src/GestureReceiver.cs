using System.Collections.Generic;
using Boo.Lang;

/// <summary>
/// A screen that takes GestureManager's gestures: OnGesture gets the gesture and the touchables
/// under the pointer (topmost first). While drawn it calls the function it was given with itself,
/// which keeps it receiving for the next few draws.
/// </summary>
public interface GestureReceiver
{
	void OnGesture(GestureManager.GestureEventType type, List<ITouchable> touchables, object time);
	void SetReceiverActiveFunction(ICallable activated);
}
