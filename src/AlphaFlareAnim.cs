using System;
using UnityEngine;

/// <summary>
/// Makes a part glow: its alpha swings from UpperLimit down to a fifth of it and back once a
/// second, times times (-1: until stopped), then rests at UpperLimit and calls endDel.
/// </summary>
[Serializable]
public class AlphaFlareAnim : IAnimation
{
	public float UpperLimit = 1f;
	protected int times;

	public static AlphaFlareAnim StartAnim(UIObject obj, int times, Action endDel)
	{
		AlphaFlareAnim anim = Attach<AlphaFlareAnim>(obj);
		anim.times = times;
		Label label = obj as Label;
		if (label != null)
			label.alphaEnable = true;
		anim.PlayAnim(times < 0, ToCallable(endDel));
		return anim;
	}

	public static void StopAnim(UIObject obj, bool destroy)
	{
		AlphaFlareAnim anim = obj.gameObject.GetComponent(typeof(AlphaFlareAnim)) as AlphaFlareAnim;
		if (anim != null)
			anim.StopAnim(destroy);
	}

	public override void Update()
	{
		if (isFinish || target == null)
			return;
		float t = Time.time - beginTime;
		if (!isLoop && t >= times)
		{
			target.alpha = UpperLimit;
			Finish();
			return;
		}
		float low = UpperLimit * 0.2f;
		target.alpha = low + (UpperLimit - low) * (1 + Mathf.Cos(2 * Mathf.PI * t)) / 2;
	}
}
