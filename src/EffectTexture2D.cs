using System;
using UnityEngine;

/// <summary>
/// A picture of the tutorial that plays an effect over and over (element type "EffectTexture"):
/// "texturePath", "rect" and "effect" ({"type": "wipex" | "wipey" | "fadeout" | "delay", "time",
/// and the effect's own keys}, see Effect).
/// </summary>
[Serializable]
public class EffectTexture2D : SimpleTexture2D
{
	protected Effect effect;
	protected float effectTime = 1;
	protected float startTime;

	public virtual void Init(ElementVO elvo)
	{
		texturePath = elvo.getString("texturePath");
		rect = elvo.rect;
		effect = Effect.createEffect(elvo.getValue("effect"));
		if (effect != null)
		{
			effect.target = this;
			if (elvo.getFloat("effect.time") > 0)
				effectTime = elvo.getFloat("effect.time");
		}
		startTime = Time.time;
	}

	public override void Update()
	{
		if (effect != null)
			effect.doEffect((Time.time - startTime) % effectTime, effectTime);
	}
}
