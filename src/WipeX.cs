/*
 * Slides the target horizontally from fromX to toX by linear interpolation of the effect's
 * progress.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class WipeX : Effect
{
	protected int fromX ;
	protected int toX ;

	public  override void Init ( object data  )
	{
		base.Init(data);
		fromX = getInt("fromX");
		toX = getInt("toX");
	}
	
	public override void doEffect ( float percent  )
	{
		// For example, fromX 0, toX 100 and percent 0.3 set x to 30.
		target.rect.x = func_linear(fromX, toX, percent);
	}
}
