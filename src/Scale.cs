using System;

/// <summary>
/// The zoom effect of a list row (InventoryObj2 keeps one, unused).
/// </summary>
[Serializable]
public class Scale : UIEffect
{
}
