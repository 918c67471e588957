using System;
using UnityEngine;

/// <summary>
/// The alliance menu's wall tab: the alliance wall (wallCon) is its page. On Android the native
/// chat bar stands in for the wall's input while the wall is shown.
/// </summary>
[Serializable]
public class AllianceReportTab : BaseAllianceTab
{
	public AllianceWallCon wallCon;

	private AndroidChat androidChat;

	public override void Init()
	{
		base.Init();
		rect = new Rect(0, 150, 640, 800);
		wallCon.Init();
		nc.push(wallCon);
	}

	public void SetAndroidChat(AndroidChat chat)
	{
		androidChat = chat;
	}

	public bool CanShowChatBar()
	{
		return androidChat != null && nc.topUI == wallCon;
	}

	public void showWall()
	{
		nc.pop2Root();
		updateTitle();
	}

	protected override void updateTitle()
	{
		if (menuHead)
			menuHead.setTitle(Datas.getArString("Common.AllianceWall"));
	}

	public void Clear()
	{
		wallCon.Clear();
	}
}
