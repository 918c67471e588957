/*
 * Popup showing a localized download message; Init fills the title, message and OK texts after
 * base setup, OK pops the menu, and DrawItem draws message and button.
 */
using System;
using UnityEngine;
[System.Serializable]
public class Download : PopMenu
{
	public Label message;
	public Button btnConfirm;
	// Use this for initialization
	public Download () 
	{
			
	}
	public override void Init () 
	{
		base.Init();
		
		btnConfirm.txt = Datas.getArString ("Common.OK_Button");
		message.txt = Datas.getArString ("Loading.Download_Message");
		
		title.txt = Datas.getArString ("Loading.Download_Title");
		
		btnConfirm.OnClick = delegate(){
			MenuMgr.instance.PopMenu("");

		};
		
	}
	public override void DrawItem () 
	{
		message.Draw();
		btnConfirm.Draw();
	}
	
}
