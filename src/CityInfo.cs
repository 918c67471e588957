using System;

/// <summary>
/// A city of the player as the city selectors show it: id, name, map coordinates and whether it is
/// the selected one.
/// </summary>
[Serializable]
public class CityInfo
{
	public int Id;
	public string Name;
	public int X;
	public int Y;
	public bool Selected;
}
