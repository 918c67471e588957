/*
 * Fills a scroll list with the shop entries whose IDs match crest description keys, then adds one
 * extra open-chest row. Init hands the event handler to the list, so each StakeItem row reports
 * its clicks there. resetDisplay rebuilds the data, resets the list position and re-enables the
 * row buttons.
 */
using System;
using UnityEngine;
using Boo.Lang;
using System.Collections;

[Serializable]
public class StakeContent : UIObject
{
	
	public ScrollList scrollList;
	
	public StakeItem stakeItem;
	
	private object data ;

	TreasurePopmenu eventHandler;

	public virtual void Init (IEventHandler _delegate)
	{
		stakeItem.Init();
		scrollList.itemDelegate = _delegate;
		scrollList.Init(stakeItem);
	}

	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		scrollList.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void Update()
	{
		scrollList.Update();
	}
	
	/// <summary>
	/// The argument is passed straight to SetDisabled, so true disables every row's button and
	/// false enables them; each list item must be a StakeItem.
	/// </summary>
	public virtual void disableButtons(bool enable)
	{
		UnityScript.Lang.Array items = scrollList.items ;
		StakeItem item = null ;
		for(int i = 0 ; i < items.length ; i++)
		{			
			item = items[i] as StakeItem;
			item.btnSelect.SetDisabled(enable) ;
		}
	}

	public virtual void resetDisplay()
	{
		UnityScript.Lang.Array sevenday = Shop.instance().dataGeneral ;
		UnityScript.Lang.Array sevendayBox = new UnityScript.Lang.Array();

		Hashtable temp = null ;
		
		int tempshopID = 0 ;
		
		HashObject crestDescription = Treasure.getInstance().crestDescription ;
		UnityScript.Lang.Array crestID  = _Global.GetObjectKeys(crestDescription) ;

		int t = 0 ;
		// Rows follow the key order of crestDescription, and every shop entry whose ID matches a
		// key is added, so duplicate IDs in the shop data produce duplicate rows.
		for(int i = 0 ; i < crestID.length ; i ++)
		{	
			t  = _Global.INT32(crestID[i]);
			for(int j = 0 ; j < sevenday.length ; j ++)
			{			
				temp = sevenday[j] as Hashtable ;
				tempshopID = _Global.INT32(temp["ID"]) ;
				if(tempshopID ==t )
					sevendayBox.Push(temp) ;
			}
		}

		// A truthy "type" marks the open-chest row, which StakeItem draws with a collect button;
		// this row is always appended last.
		Hash hashTable_open = new Hash() ;
		hashTable_open.Add("type",1) ;
		hashTable_open.Add("ID",0) ;
		Hashtable openBox = hashTable_open;
		
		sevendayBox.Push(openBox);

		scrollList.SetData(sevendayBox);	
		scrollList.ResetPos();
		
		disableButtons(false);		
	}
	public virtual void Clear ()
	{
		scrollList.Clear();
	}
}
