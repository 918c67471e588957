using System;

/// <summary>
/// SlotPort's drop-in of one icon: S grows from 0 to 1 in a quarter second, then it finishes.
/// </summary>
[Serializable]
public class EnterScreenplay : IScreenplay
{
	protected override void UpdateStart()
	{
		data.V = 4;
		data.A = 0;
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
