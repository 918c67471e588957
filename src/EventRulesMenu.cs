/*
 * Pop-up showing event rules. The title is localised in Init, and the string passed to OnPush
 * becomes the body.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EventRulesMenu : PopMenu
{
	public Label rulesContent;
	public Label bgLine ;
	
	public  override void Init ()
	{
		base.Init();
		rulesContent.Init();
		title.txt = Datas.getArString("EventCenter.Rules");
	}
	
	public  override void OnPush ( object param  )
	{
		// A non-string param sets the body text to null.
		string message = param as string;
		rulesContent.txt = message;
	}
	
	public  override void DrawItem ()
	{
		rulesContent.Draw();
		bgLine.Draw();
	}
}
