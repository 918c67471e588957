using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// Moves TheObject (a UIObject) in a straight line: its rect goes from From to To (Rects) as S goes
/// from the s given to Begin to 1, with Begin's speed and acceleration (GUIAnimationManager.Start).
/// At the end the rect is To and the end callable is called with no arguments. From, To and
/// TheObject are objects: WheelGameChestPopMenu assigns them boxed.
/// </summary>
[Serializable]
public class LineGUIAnimation : IScreenplay
{
	public object From;
	public object To;
	public object TheObject;
	protected ICallable mEndDel;

	public LineGUIAnimation(ICallable endDel)
	{
		mEndDel = endDel;
	}

	/// <summary>
	/// true: back to a fresh line (stopped, S 0) before From, To and TheObject are set again.
	/// </summary>
	public virtual void SetDefault(bool reset)
	{
		if (!reset)
			return;
		Stop();
		data = new Data();
	}

	public override void Update()
	{
		base.Update();
		Place();
	}

	protected override void UpdateAcc()
	{
		if (data.S < 1)
			return;
		data.S = 1;
		UpdateFinish();
	}

	protected override void UpdateFinish()
	{
		Place();
		base.UpdateFinish();
		if (mEndDel != null)
			mEndDel.Call(new object[0]);
	}

	private void Place()
	{
		UIObject obj = TheObject as UIObject;
		if (obj == null || !(From is Rect) || !(To is Rect))
			return;
		Rect from = (Rect)From;
		Rect to = (Rect)To;
		float k = (float)data.S;
		obj.rect = new Rect(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k, from.width + (to.width - from.width) * k, from.height + (to.height - from.height) * k);
	}
}
