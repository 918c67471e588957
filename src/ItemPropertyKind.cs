using UnityEngine;

/// <summary>
/// The properties a knight or arm shows (same numbers as Constant.ItemPropType) and their icons.
/// </summary>
public class ItemPropertyKind
{
	public const int Null = 0;
	public const int Level = 1;
	public const int Attack = 2;
	public const int Life = 3;
	// Troop limit.
	public const int Force = 4;

	private static readonly string[] icons = { null, "prop_level", "prop_attack", "prop_life", "prop_troops" };

	/// <summary>
	/// The icon of a property, null for Null or an unknown kind.
	/// </summary>
	public static Texture2D GetTextureByKind(int kind)
	{
		if (kind <= Null || kind >= icons.Length)
			return null;
		return TextureMgr.instance().LoadTexture(icons[kind], TextureType.GEAR);
	}
}
