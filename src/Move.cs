using System;

/// <summary>
/// The move effect of a list row (InventoryObj2 keeps one, unused).
/// </summary>
[Serializable]
public class Move : UIEffect
{
}
