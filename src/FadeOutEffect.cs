/*
 * Fades the target's alpha linearly from fa to ta as progress runs from 0 to 1, with both values
 * read in Init.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FadeOutEffect : Effect
{
	protected float fa = 1 ;
	protected float ta ;
	protected float time = 1 ;

	public override void Init ( object data  )
	{
		base.Init(data);
		fa = getFloat("fa");
		ta = getFloat("ta");
		time = getFloat("time");
	}
	
	public override void doEffect ( float percent  )
	{
		// For example, fa 1, ta 0 and percent 0.4 give alpha 0.6.
		target.alpha = func_linear(fa, ta, percent);
	}
}
