/*
 * A list row whose description fills the width left of a select button pinned to the right edge,
 * both as tall as the row; hidden rows report themselves removable.
 */
using UnityEngine;


[System.Serializable]
public class ShortcutSlot : ListItem
{
	public ShortcutSlot():base(){}
	
	public override void Init()
	{
		description.rect.width = rect.width - btnSelect.rect.width;
		description.rect.height = rect.height;
		
		btnSelect.rect.x = rect.width - btnSelect.rect.width;
		btnSelect.rect.height = rect.height;
		
		btnSelect.Init();
	}
	
	public override bool willBeRemoved()
	{
		return !visible;
	}
	
	public override int Draw()
	{
		GUI.BeginGroup( rect );
        description.Draw();
        btnSelect.Draw();
        GUI.EndGroup();
        return(0);
	}
}
