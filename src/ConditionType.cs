/// <summary>
/// The "type" of an unlock condition of the gear system (SystemCfgCondition.type).
/// </summary>
public class ConditionType
{
	// key: a building type, val: the level it must reach in the current city.
	public const int Building = 1;
	// val: the player's level.
	public const int RoleLevel = 2;
}
