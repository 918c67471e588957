/*
 * List item that draws through the base ListItem and stores each new ID as given.
 */
using UnityEngine;

[System.Serializable]
public class BuildingItem : ListItem
{
	public override int Draw()
	{
		base.Draw();
		return 0;
	}
	
    public override void SetID(int newId)
    {
        this.ID = newId;
    }
}
