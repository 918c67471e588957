using System;
using UnityEngine;

/// <summary>
/// Advances a value from one number to another in half a second, fast at first and settling at the
/// end: update gets every value on the way, finish is called at the end.
/// </summary>
[Serializable]
public class AdvancedValueAnim : IAnimation
{
	protected float fromValue;
	protected float toValue;
	protected Action<float> updateDel;
	protected float animTime = 0.5f;

	public static AdvancedValueAnim StartAnim(UIObject obj, float from, float to, Action<float> update, Action finish)
	{
		AdvancedValueAnim anim = Attach<AdvancedValueAnim>(obj);
		anim.fromValue = from;
		anim.toValue = to;
		anim.updateDel = update;
		anim.PlayAnim(false, ToCallable(finish));
		return anim;
	}

	public override void Update()
	{
		if (isFinish)
			return;
		float k = Mathf.Min(1f, (Time.time - beginTime) / animTime);
		if (updateDel != null)
			updateDel(fromValue + (toValue - fromValue) * (1 - (1 - k) * (1 - k)));
		if (k >= 1)
			Finish();
	}
}
