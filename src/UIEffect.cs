using System;
using UnityEngine;

/// <summary>
/// Base of the effects on a UI part that CombinationController plays together (Fade, Turnover,
/// Rotate, Move, Scale): state 0 is the part as it starts, 1 the effect done. playEffect runs it to
/// 1, revertEffect back to 0, in effectTime seconds of the engine's Time (updateEffect advances it,
/// once or more a frame); resetEffectState jumps. drawItems draws the part as the state says.
/// </summary>
[Serializable]
public class UIEffect
{
	protected UIObject target;
	protected float progress;
	protected int direction;
	protected float effectTime = 0.3f;
	protected float lastTime;

	public virtual void playEffect()
	{
		direction = 1;
		lastTime = Time.time;
	}

	public virtual void revertEffect()
	{
		direction = -1;
		lastTime = Time.time;
	}

	public virtual void resetEffectState(int state)
	{
		progress = state;
		direction = 0;
	}

	public virtual void updateEffect()
	{
		if (direction == 0)
			return;
		progress += direction * (Time.time - lastTime) / effectTime;
		lastTime = Time.time;
		if (progress >= 1 || progress <= 0)
		{
			progress = Mathf.Clamp01(progress);
			direction = 0;
		}
	}

	public virtual void drawItems()
	{
		if (target != null)
			target.Draw();
	}
}
