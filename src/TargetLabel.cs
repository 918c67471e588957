using System;
using UnityEngine;

/// <summary>
/// A unit type a skill works on: its picture and, with DrawName, its name.
/// </summary>
[Serializable]
public class TargetLabel : UIObject
{
	public Label icon;
	public Label nameLabel;

	public int ID;
	public bool DrawName;

	public override void Init()
	{
		icon.Init();
		nameLabel.Init();
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		icon.useTile = true;
		icon.tile = TextureMgr.instance().UnitSpt().GetTile("ui_" + ID);
		icon.rect = new Rect(0, 0, rect.height, rect.height);
		GUI.BeginGroup(rect);
		icon.Draw();
		if (DrawName)
		{
			nameLabel.txt = Datas.getArString("unitName.u" + ID);
			nameLabel.rect = new Rect(rect.height + 4, 0, rect.width - rect.height - 4, rect.height);
			nameLabel.Draw();
		}
		GUI.EndGroup();
		return -1;
	}
}
