/// <summary>
/// Definitions of the gear screens.
/// </summary>
public class GearDef
{
	// The properties of the knight information screen (the numbers of ItemPropertyKind).
	public class InformationPropertyType
	{
		public const int LEVEL = ItemPropertyKind.Level;
		public const int ATTACK = ItemPropertyKind.Attack;
		public const int LIFE = ItemPropertyKind.Life;
		public const int TROOP_LIMIT = ItemPropertyKind.Force;
	}
}
