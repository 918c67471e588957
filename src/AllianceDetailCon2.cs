/*
 * Shows an alliance detail view under a navigation header with a send button, whose texts Init
 * fills from string keys.
 */
using System;
using UnityEngine;

[Serializable]
public class AllianceDetailCon2 : ComposedUIObj
{
	public NavigatorHead nav_head;

	public AllianceDetail detail;

	public Button btn_send;

	public Label l_bottom;

	public override void Init()
	{
		detail.Init();
		nav_head.Init();
		nav_head.titleTxt = Datas.getArString("Common.Details");
		btn_send.txt = Datas.getArString("Alliance.MessageLeader");
		nav_head.updateBackButton();
	}

	public override int Draw()
	{
		base.Draw();
		return 0;
	}

	/// <summary>
	/// Left empty so this container paints no background of its own.
	/// </summary>
	public override void DrawBackGround()
	{
	}
}
