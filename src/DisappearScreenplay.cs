using System;

/// <summary>
/// SlotPort's exit: S grows from 0 to 1 gathering speed (about 0.8 s), then it finishes.
/// </summary>
[Serializable]
public class DisappearScreenplay : IScreenplay
{
	protected override void UpdateStart()
	{
		data.V = 0;
		data.A = 3;
		base.UpdateStart();
	}

	protected override void UpdateAcc()
	{
		if (data.S < 1)
			return;
		data.S = 1;
		UpdateFinish();
	}
}
