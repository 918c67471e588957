using System;

/// <summary>
/// The part of the alliance model that mail and profiles reach through a cast: the player's own
/// officer type in the alliance (0 = none, else Constant.Alliance.Chancellor .. Member).
/// </summary>
[Serializable]
public class AllianceBase
{
	protected int myOfficerType;

	public int MyOfficerType()
	{
		return myOfficerType;
	}

	public virtual void SetMyOfficerType(int officerType)
	{
		myOfficerType = officerType;
	}
}
