/*
 * Swings a Label like a hammer. A Rotate effect turns it from beginAngle toward endAngle in
 * phaseCount equal steps, scaling rotateMultiple by accelerateRate at each step, and when looping
 * it swings back the other way. StartAnim and StopAnim find or add the component on a UIObject's
 * gameObject and forward to the instance. PlayAnim must run before Update and Draw do anything,
 * since it fetches the Label and creates the Rotate.
 */
using System;
using Boo.Lang;
using UnityEngine;


[Serializable]
public class HammerProceduralAnim : IAnimation
{
	public float beginAngle;

	public float endAngle;

	public int phaseCount;

	public float accelerateRate;

	private Label uiObject;

	private Rotate rotate;

	private float anglePerPhase;

	private int phaseIndex;

	private float phaseTargetAngle;

	private float phaseAccelerate;

	private bool isForward;

	public HammerProceduralAnim()
	{
		beginAngle = 20f;
		endAngle = 320f;
		phaseCount = 3;
		accelerateRate = 1.4f;
		phaseAccelerate = 1f;
	}

	public static HammerProceduralAnim StartAnim(UIObject obj, bool isLoop, ICallable endDel)
	{
		HammerProceduralAnim hammerProceduralAnim = obj.gameObject.GetComponent(typeof(HammerProceduralAnim)) as HammerProceduralAnim;
		if (null == hammerProceduralAnim)
		{
			hammerProceduralAnim = obj.gameObject.AddComponent(typeof(HammerProceduralAnim)) as HammerProceduralAnim;
		}
		hammerProceduralAnim.PlayAnim(isLoop, endDel);
		return hammerProceduralAnim;
	}

	public static object StopAnim(UIObject obj, bool destroy)
	{
		HammerProceduralAnim hammerProceduralAnim = obj.gameObject.GetComponent(typeof(HammerProceduralAnim)) as HammerProceduralAnim;
		object result;
		if (null == hammerProceduralAnim)
		{
			result = null;
		}
		else
		{
			hammerProceduralAnim.StopAnim(destroy);
			result = null;
		}
		return result;
	}

	public override void PlayAnim(bool isLoop, ICallable endDel)
	{
		base.PlayAnim(isLoop, endDel);

		uiObject = gameObject.GetComponent(typeof(Label)) as Label;
		// The sweep is beginAngle minus endAngle, wrapped to a positive value and split per phase;
		// with the defaults, (20 − 320 + 360) / 3 gives 20 degrees.
		anglePerPhase = beginAngle - endAngle;
		if (anglePerPhase < 0)
		{
			anglePerPhase += 360;
		}
		anglePerPhase /= phaseCount;
		phaseIndex = 0;
		// Forward steps lower the target: with the defaults the targets are 0, −20, then −40.
		phaseTargetAngle = beginAngle - anglePerPhase;
		phaseAccelerate = 1f;
		isForward = true;
		rotate = new Rotate();
		rotate.init(uiObject, 1, 1, beginAngle, anglePerPhase);
		rotate.createPivotPoint(5);
		rotate.playEffect();
		rotate.rotateMultiple = 50;
	}

	public override void StopAnim(bool destroy)
	{
		base.StopAnim(destroy);
	}

	public override void Update()
	{
		HammerProceduralAnim hammerProceduralAnim = this;

		if (isFinish)
		{
			return;
		}
		if (null == uiObject)
		{
			return;
		}
		if (null == rotate)
		{
			return;
		}
		// A step counts as done once the effect is within one degree of its target.
		if (Mathf.Abs(rotate.currentAngle - phaseTargetAngle) <= 1f)
		{
			phaseIndex++;
			// Without looping, the last step leaves the method before updateEffect, so the effect
			// stops advancing.
			if (phaseIndex >= phaseCount && !isLoop)
			{
				return;
			}
			if (phaseIndex >= phaseCount)
			{
				if (isForward)
				{
					hammerProceduralAnim.BeginBackwardRotate();
				}
				else
				{
					hammerProceduralAnim.BeginForwardRotate();
				}
				phaseIndex = 0;
				isForward = !isForward;
				rotate.rotateMultiple = 50;
			}
			else
			{
				// Each step scales rotateMultiple by accelerateRate, truncated to int: 50, 70, 98
				// with the defaults; a direction change resets it to 50.
				rotate.rotateMultiple = (int)(rotate.rotateMultiple * accelerateRate);
				rotate.setBeginAndRotateAngle(rotate.currentAngle, anglePerPhase);
				if (isForward)
				{
					phaseTargetAngle -= anglePerPhase;
				}
				else
				{
					phaseTargetAngle += anglePerPhase;
				}
			}
		}
		rotate.updateEffect();
	}

	public override void Draw()
	{
		if (null != rotate)
		{
			rotate.drawItems();
		}
	}

	private void BeginForwardRotate()
	{
		phaseIndex = 0;
		phaseTargetAngle = beginAngle - anglePerPhase;
		phaseAccelerate = 1f;
		rotate.setRotateDirection(1);
		rotate.setBeginAndRotateAngle(beginAngle, anglePerPhase);
		rotate.playEffect();
	}

	private void BeginBackwardRotate()
	{
		phaseIndex = 0;
		// Backward steps raise the target from endAngle, e.g. 340, 360, 380 with the defaults.
		phaseTargetAngle = endAngle + anglePerPhase;
		phaseAccelerate = 1f;
		rotate.setRotateDirection(0);
		rotate.setBeginAndRotateAngle(endAngle, anglePerPhase);
		rotate.playEffect();
	}
}
