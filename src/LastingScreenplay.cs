using System;

/// <summary>
/// SlotPort's pile: deltaS is the fall of the icons this frame in pixels, falling faster up to
/// 600 a second, for as long as SlotPort lets it (it sets State.Des once all icons rest).
/// </summary>
[Serializable]
public class LastingScreenplay : IScreenplay
{
	protected override void UpdateStart()
	{
		data.V = 0;
		data.A = 1500;
		base.UpdateStart();
	}

	protected override void UpdateAcc()
	{
		if (data.V > 600)
			data.V = 600;
	}
}
