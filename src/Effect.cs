/*
 * Base for timed UI effects. createEffect picks a subclass from the table's "type" string and
 * initialises it from the same table. The caller then assigns target and calls doEffect(cur,
 * total). That call turns elapsed time into a clamped fraction, which each subclass applies to its
 * target.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Effect : FTEBaseVO
{
	[NonSerialized]
	public static string WIPEX ="wipex";
	
	[NonSerialized]
	public static string WIPEY ="wipey";
	
	[NonSerialized]
	public static string FADEOUT ="fadeout";
	
	[NonSerialized]
	public static string DEALY ="delay";

	protected UIElement _target ;

	
	public static Effect createEffect (System.Object data)
	{
		Effect value = null;
		if (data != null)
		{
			// data must be a Hashtable, because any other object makes the cast yield null and the
			// indexer throw.
			string type = (data as Hashtable)["type"] as string;
			if (type == WIPEX)
			{
				value = new WipeX();
			}
			else if (type == WIPEY)
			{
				value = new WipeY();
			}
			else if (type == FADEOUT)
			{
				value = new FadeOutEffect();
			}
			else if (type == DEALY)
			{
				value = new DelayEffect();
			}
			else
			{
				value = null;
			}
			// Unknown type strings leave value null, so Init is skipped and the caller gets null.
			if (value!=null)
				value.Init(data);
		}
		else
		{
			value = null;
		}
		return value;
	}
	
	public virtual void Init ( System.Object data  )
	{
		this.mergeDataFrom(data);
	}
	
	public virtual UIElement target
	{
		get
		{
			return _target;
		}
        set
        {
            _target = value;
        }
	}
	
	public virtual void doEffect ( float cur, float total  )
	{
		// A zero total counts as finished. For example, cur 3 and total 2 give 1.5, which is
		// clamped to 1, and negative ratios clamp to 0.
		float percent = 1;
		if (total != 0)
		{
			percent = cur / total;
		}
		percent = percent >= 1 ? 1 : percent;
		percent = percent <= 0 ? 0 : percent;
		doEffect(percent);
	}
	
	public virtual void doEffect ( float percent  )
	{
	}
	
	/// <summary>
	/// Linear interpolation: fx 10, tx 30 and percent 0.25 give 10*0.75 + 30*0.25 = 15.
	/// </summary>
	protected virtual float func_linear ( float fx, float tx, float percent  )
	{
		return fx * (1 - percent) + tx * percent;
	}
}
