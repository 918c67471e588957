/*
 * Draws two boost items stacked in one GUI group: Init clones the first item to make the second, 5
 * units below it, and updateData gives both items fixed item ids once shop data arrives.
 */
using System;
using UnityEngine;

[Serializable]
public class MarchBoostCon : UIObject
{
	public MarchBoostItem b_item1;
	protected MarchBoostItem b_item2;
	
	public override void  Init ()
	{
		b_item1.Init();
		
		b_item2 = (MarchBoostItem)UnityEngine.Object.Instantiate(b_item1);
		b_item2.Init();
		b_item2.rect.y = b_item1.rect.y + b_item1.rect.height + 5 ;
	}
	
	
	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		b_item1.Draw();
		b_item2.Draw();
		GUI.EndGroup();
		
		return 0;
	}
	
	public virtual void updateData ()
	{
		Shop.instance().getShopData(new CompilerGenerated.NoArgHandler(resetDisplay));
	}
	
	private void resetDisplay()
	{
		b_item1.setItemId(261);
		b_item2.setItemId(271);
	}
	
	public virtual void  Clear ()
	{
		// Only the clone is destroyed here; b_item1 is kept.
		TryDestroy(b_item2);
		b_item2 = null ;
	}
	
	public override void  Update ()
	{
		b_item1.Update();
		b_item2.Update();
	}
}
