using System;

/// <summary>
/// One entry of the player's inventory lists (MyItems) and of reward lists: item id, count,
/// category (MyItems.Category) and the flags the lists use. belongFteId is the tutorial that granted
/// fteFakeCount of them (-1: none).
/// </summary>
[Serializable]
public class InventoryInfo
{
	public int id;
	public int quant;
	public int category;
	public string description = string.Empty;
	public bool useInList;
	public bool mayDropGear;
	public int belongFteId = -1;
	public int fteFakeCount;
}
