/*
 * A list row for an alliance member showing name, cities and might. The name and mail buttons both
 * forward their action constant, together with the row's member, to the list's handler delegate.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LeadersItem : ListItem
{
	public Label l_line;
	public Button btn_name;
	public Label l_cities;
	public Label l_might;
	public Button btn_mail;
	
	protected AllianceMemberVO amvo;
	public LeadersItem()
	{
	}

	public override void Init ()
	{
		btn_mail.setNorAndActBG("button_mail_normal", "button_mail_down");
		
		btn_name.OnClick = new System.Action<object>(buttonHandler);
		btn_mail.OnClick = new System.Action<object>(buttonHandler);
		
		btn_name.clickParam = Constant.Action.ALLIANCE_LDITEM_NAME;
		btn_mail.clickParam = Constant.Action.ALLIANCE_LDITEM_MAIL;
	}
	

	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		
		l_line.Draw();
		btn_name.Draw();
		l_cities.Draw();
		l_might.Draw();
		btn_mail.Draw();
		
		GUI.EndGroup();
		return 0;
	}

	public override void SetRowData(object data)
	{
		// Init runs on every data assignment, so the handlers and mail icons are set again
		// whenever the row shows new data.
		Init();
		amvo = data as AllianceMemberVO;
		
		btn_name.txt = amvo.name;
		l_might.txt = "" + amvo.might;
		l_cities.txt = "" + amvo.cities;
	}
	
	/// <summary>
	/// clickParam is the action constant assigned to the pressed button in Init.
	/// </summary>
	protected virtual void buttonHandler(object clickParam)
	{
		if(handlerDelegate != null)
			handlerDelegate.handleItemAction(clickParam as string, amvo);
	}
}
