using System;
using UnityEngine;

/// <summary>
/// Moves a part's centre from one point to another in a second, over and over until StopAnim (the
/// tutorial's drag hint), so endDel is never reached.
/// </summary>
[Serializable]
public class PositionAnimation : IAnimation
{
	protected Vector2 fromPos;
	protected Vector2 toPos;
	protected float passTime = 1f;

	public static PositionAnimation StartAnim(UIObject obj, Vector2 from, Vector2 to, Action endDel)
	{
		PositionAnimation anim = Attach<PositionAnimation>(obj);
		anim.fromPos = from;
		anim.toPos = to;
		anim.PlayAnim(true, ToCallable(endDel));
		return anim;
	}

	public static void StopAnim(UIObject obj, bool destroy)
	{
		PositionAnimation anim = obj.gameObject.GetComponent(typeof(PositionAnimation)) as PositionAnimation;
		if (anim != null)
			anim.StopAnim(destroy);
	}

	public override void Update()
	{
		if (isFinish || target == null)
			return;
		float k = ((Time.time - beginTime) % passTime) / passTime;
		Vector2 p = fromPos + (toPos - fromPos) * k;
		target.rect.x = p.x - target.rect.width / 2;
		target.rect.y = p.y - target.rect.height / 2;
	}
}
