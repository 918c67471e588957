/*
 * Draws one row of the building list and sends taps back to the screen that owns it. SetRowData
 * takes a building entry, shows its name, description and image, and adds a lock when neither
 * normal nor instant requirements are met. Tapping the row or its right button calls the entry's
 * callBack with the entry.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CreatBuildingItem : FullClickItem
{
	public Label l_img;
	public Label l_title;
	public Label l_description;
	public Button btn_right;

	public Texture2D line_texture;

	public SimpleLabel sl_lock;
	protected ICallable f_right_callBack;
	protected Building.BuildingInfo buildingInfo;

	public override int Draw()
	{
		GUI.BeginGroup(rect);

		DrawDefaultBtn();

		l_img.Draw();
		sl_lock.Draw();

		l_title.Draw();
		l_description.Draw();
		btn_right.Draw();

		line.Draw();

		GUI.EndGroup();

		return 0;
	}

	//重载数据
	public override void SetRowData(System.Object data)
	{
		buildingInfo = data as Building.BuildingInfo;

		l_title.SetFont(FontSize.MEDIUM, FontType.ANTIQUA);
		l_title.txt = buildingInfo.buildName;

		l_description.txt = buildingInfo.curLevel_description;

		Init();

		// callBack is set by CreatBuilding.UpdateData; without it, taps do nothing.
		f_right_callBack = (object)buildingInfo.callBack as ICallable;

		btnDefault.setOnClick(onClick);

		btn_right.setOnClick(onClick);

		l_img.useTile = true;
		l_img.tile = TextureMgr.instance().BuildingSpt().GetTile(buildingInfo.buildingTexturePath);
		sl_lock.SetVisible(!(buildingInfo.req_ok || Utility.instance().checkInstantRequire(buildingInfo.requirements)));
	}

	public override void SetScrollPos(int pos, int listHeight)
	{
		if (l_img)
		{
			// Graphics drawing of the tile is turned off when the row sticks out of the visible
			// area: y 300, height 100, pos 0 and list height 350 give 400 > 350, so false.
			if (rect.y - pos < 0 || (rect.y + rect.height - pos > listHeight))
				l_img.drawTileByGraphics = false;
			else
				l_img.drawTileByGraphics = true;
		}

	}


	protected virtual void onClick(System.Object param)
	{
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(f_right_callBack, null) == false)
			f_right_callBack.Call(new object[] { buildingInfo });
	}

}
