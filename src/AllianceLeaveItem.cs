/*
 * Draws one list row with a name, a might value, a separator line and a select button, and hands
 * its row hash to the list's handler when the button is clicked.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AllianceLeaveItem : ListItem
{
	public Label l_name;

	public Label l_might;

	public Texture2D line_texture;

	protected HashObject mdata;

	public override int Draw()
	{
		GUI.BeginGroup(rect);
		drawTexture(line_texture, 40f, 85f, 500f, 17f);
		l_name.Draw();
		l_might.Draw();
		btnSelect.Draw();
		GUI.EndGroup();
		return 0;
	}

	public override void SetRowData(object data)
	{
		mdata = data as HashObject;
		Init();
		l_name.txt = (string)mdata["displayName"].Value;
		// If the row has no might entry, l_might keeps whatever text it had before.
		if ((object)mdata["might"] != null)
		{
			l_might.txt = RuntimeServices.op_Addition(mdata["might"].Value, string.Empty);
		}
	}

	public override void Init()
	{
		btnSelect.txt = "Assign";
		btnSelect.OnClick = onClick;
	}

	protected virtual void onClick(object obj)
	{
		if (handlerDelegate != null)
		{
			handlerDelegate.handleItemAction(string.Empty, mdata);
		}
	}
}
