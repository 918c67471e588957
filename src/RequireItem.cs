using System;
using UnityEngine;

/// <summary>
/// One row of a RequireContent list: what is needed (title), how much, how much the player owns and
/// a mark for met or not. Building levels past a prestige show one star per prestige in front.
/// </summary>
[Serializable]
public class RequireItem : ListItem
{
	public Label l_required;
	public Label l_own;
	public Label l_ok;

	public override void Init()
	{
		rect = new Rect(0, 0, 560, 36);
		title.rect = new Rect(10, 0, 200, 36);
		l_required.rect = new Rect(210, 0, 150, 36);
		l_own.rect = new Rect(360, 0, 150, 36);
		l_ok.rect = new Rect(520, 6, 24, 24);
	}

	public override int Draw()
	{
		GUI.BeginGroup(rect);
		title.Draw();
		l_required.Draw();
		l_own.Draw();
		l_ok.Draw();
		GUI.EndGroup();
		return -1;
	}

	public override void SetRowData(object data)
	{
		Requirement req = data as Requirement;
		title.txt = req.type;
		l_required.txt = new string('*', req.reqPrestige) + req.required;
		l_own.txt = new string('*', req.ownPrestige) + req.own;
		l_own.SetNormalTxtColor(req.ok ? FontColor.FC_GREEN : FontColor.FC_RED);
		l_ok.Background = TextureMgr.instance().LoadTexture(req.ok ? "icon_satisfactory" : "icon_unsatisfactory", TextureType.ICON);
	}
}
