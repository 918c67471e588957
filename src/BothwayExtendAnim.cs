using System;
using UnityEngine;

/// <summary>
/// Opens a part from its middle line: with UpDown its rect grows from height 0 to the height it
/// had at StartAnim, both ways about the same centre, in the given seconds; then endDel.
/// </summary>
[Serializable]
public class BothwayExtendAnim : IAnimation
{
	public enum ExtendStyle
	{
		UpDown
	}

	protected ExtendStyle style;
	protected float extendTime;
	protected Rect fullRect;

	public static BothwayExtendAnim StartAnim(UIObject obj, ExtendStyle style, float time, Action endDel)
	{
		BothwayExtendAnim anim = Attach<BothwayExtendAnim>(obj);
		anim.style = style;
		anim.extendTime = time;
		anim.fullRect = obj.rect;
		anim.PlayAnim(false, ToCallable(endDel));
		anim.Place(0);
		return anim;
	}

	public override void Update()
	{
		if (isFinish || target == null)
			return;
		float k = extendTime > 0 ? (Time.time - beginTime) / extendTime : 1;
		if (k < 1)
		{
			Place(k);
			return;
		}
		Place(1);
		Finish();
	}

	private void Place(float k)
	{
		Rect r = fullRect;
		r.height = fullRect.height * k;
		r.y = fullRect.center.y - r.height / 2;
		target.rect = r;
	}
}
