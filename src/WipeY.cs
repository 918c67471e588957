/*
 * Slides the target vertically from fromY to toY by linear interpolation of the effect's progress.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class WipeY : Effect
{
	protected int fromY ;
	protected int toY ;
	

	public  override void Init ( object data  )
	{
		base.Init(data);
		fromY = getInt("fromY");
		toY = getInt("toY");
	}
	
	public  override void doEffect ( float percent  )
	{
		// For example, fromY 200, toY 0 and percent 0.5 set y to 100.
		target.rect.y = func_linear(fromY, toY, percent);
	}
}
