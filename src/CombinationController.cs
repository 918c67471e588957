using System;
using System.Collections.Generic;

/// <summary>
/// Plays several effects of one part together (a row turning to its details). The state given to
/// the constructor is the one each added effect is put in.
/// </summary>
[Serializable]
public class CombinationController
{
	protected List<UIEffect> effects = new List<UIEffect>();
	protected int state;

	public CombinationController(int state)
	{
		this.state = state;
	}

	public virtual void add(UIEffect effect)
	{
		effect.resetEffectState(state);
		effects.Add(effect);
	}

	public virtual void playEffect()
	{
		foreach (UIEffect effect in effects)
			effect.playEffect();
	}

	public virtual void revertEffect()
	{
		foreach (UIEffect effect in effects)
			effect.revertEffect();
	}

	public virtual void resetEffectState(int state)
	{
		foreach (UIEffect effect in effects)
			effect.resetEffectState(state);
	}

	public virtual void updateEffect()
	{
		foreach (UIEffect effect in effects)
			effect.updateEffect();
	}
}
