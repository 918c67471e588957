using System;

/// <summary>
/// Plays S from its start to 1 (the share of an arc of the gear's experience ring), moved by the
/// speed and acceleration given to Begin, then finishes with S at exactly 1.
/// </summary>
[Serializable]
public class ArcOutScreenplay : IScreenplay
{
	protected override void UpdateAcc()
	{
		if (data.S < 1)
			return;
		data.S = 1;
		UpdateFinish();
	}
}
