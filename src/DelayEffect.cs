/*
 * Hides the target while the effect's progress is below 0.99 and shows it from then on.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DelayEffect : Effect
{
	public override void Init ( object data  )
	{
		base.Init(data);
	}
	
	public override void doEffect ( float percent  )
	{
		if (percent < 0.99f)
		{
			target.SetVisible(false);
		}
		else
		{
			target.SetVisible(true);
		}
	}
}
