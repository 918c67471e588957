using System;

/// <summary>
/// What each officer type may do in an alliance: Rights[officerType].haveRights[(int)RightsType].
/// Index 0 is the player outside an alliance (no rights). The server's alliancePermission (seed and
/// updateSeed) replaces the defaults: { "officerType": [1/0 for each RightsType in order], ... }.
/// </summary>
[Serializable]
public class AllianceRights
{
	// Two names share a value where the screens name the same right twice.
	public enum RightsType
	{
		View_Info = 0,
		Accept_Disband_Request = 1, applyJoin = 1,
		bulletinTab = 2,
		Set_Info = 3,
		Change_Diplomacy_With_Other_Alliance = 4, diplomacyTab = 4,
		Remove_Member = 5,
		Set_MVP = 6,
		Set_Rights = 7,
		Huddle = 8,
		ALLIANCE_SYSTEM_MAIL = 9
	}

	private const int RIGHTS_COUNT = 10;

	// Defaults by officer type, one bit a RightsType: the chancellor has all, a vice chancellor all
	// but setting rights, an officer views, handles join requests, talks in the officers' channel
	// and mails for the alliance, a member only views.
	private static readonly int[] DEFAULT_RIGHTS = { 0, 0x3FF, 0x37F, 0x303, 0x001 };

	public static AllianceRights[] Rights = DefaultRights();

	public bool[] haveRights = new bool[RIGHTS_COUNT];

	private static AllianceRights[] DefaultRights()
	{
		AllianceRights[] rights = new AllianceRights[DEFAULT_RIGHTS.Length];
		for (int type = 0; type < rights.Length; type++)
		{
			rights[type] = new AllianceRights();
			for (int i = 0; i < RIGHTS_COUNT; i++)
				rights[type].haveRights[i] = (DEFAULT_RIGHTS[type] & (1 << i)) != 0;
		}
		return rights;
	}

	public static bool IsHaveRights(int officerType, RightsType type)
	{
		return officerType > 0 && officerType < Rights.Length && Rights[officerType].haveRights[(int)type];
	}

	public static void UpdateBySeed(HashObject permission)
	{
		foreach (object key in _Global.GetObjectKeys(permission))
		{
			int officerType = _Global.INT32(key);
			if (officerType <= 0 || officerType >= Rights.Length)
				continue;
			UnityScript.Lang.Array flags = _Global.GetObjectValues(permission[key.ToString()]);
			for (int i = 0; i < flags.length && i < RIGHTS_COUNT; i++)
				Rights[officerType].haveRights[i] = _Global.GetBoolean(flags[i]);
		}
	}
}
