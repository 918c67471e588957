/*
 * Shows the reward from an opened chest: SetRowData takes an array of reward hashes and displays
 * the first entry's item icon and its localized name with the count, or hides those controls when
 * the array is empty. Init wires the child controls and makes the OK button pop the current menu.
 */
using System;
using UnityEngine;

[Serializable]
public class BoxContent : UIObject
{
	public Button btnOK;

	public Label bg;	
	
	public ItemPic icon;
	
	public Label nameLabel;
	
	public Label countLabel;

	public Label splashLabel;	

	private IEventHandler eventHandler ;


	public override void Init ()
	{
		btnOK.Init();
		bg.Init();
		icon.Init() ;
		nameLabel.Init();
		countLabel.Init();
		splashLabel.Init();
		btnOK.OnClick = new Action(handleClick);	

		bg.setBackground("square_black2",TextureType.DECORATION) ;
	}



	void handleClick()
	{
		MenuMgr.instance.PopMenu (string.Empty);
	}

	public virtual void SetRowData(object _data )
	{	
		UnityScript.Lang.Array boxRewardArray = _data as UnityScript.Lang.Array ;

		btnOK.txt =global::Datas.getArString("Common.OK_Button");
		// An empty array leaves only the background and the OK button showing; otherwise only
		// element 0 is used and any further rewards are ignored.
		if(boxRewardArray.length==0/*box is empty!*/)
		{
			icon.SetVisible(false) ;
			nameLabel.SetVisible (false); 
			countLabel.SetVisible (false); 
			splashLabel.SetVisible (false);
		}
		else
		{
			HashObject reward= boxRewardArray[0] as  HashObject ;
			icon.SetVisible(true) ;
			nameLabel.SetVisible (true); 
			countLabel.SetVisible (true); 
			splashLabel.SetVisible (true);
			icon.SetId(_Global.INT32(reward["itemId"].Value));		
			// The count is shown inside the name text, for example a count of 5 reads as the
			// localized name followed by " ( x 5 )", which is why countLabel is cleared.
			nameLabel.txt =global::Datas.getArString("itemName.i"+reward["itemId"].Value) + " ( x " + reward["count"].Value + " )";
			countLabel.txt = string.Empty ;
		}
	}
	
	public override int Draw ()
	{
		GUI.BeginGroup(rect);		
		bg.Draw();
		splashLabel.Draw();		
		icon.Draw();
		nameLabel.Draw();
		countLabel.Draw();
		btnOK.Draw();
		GUI.EndGroup();		
		return 0;
	}
}
