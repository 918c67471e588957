/*
 * A list row whose Draw shows only a line texture at a fixed spot in its rect; SetRowData ignores
 * the row object.
 */
using System;
using UnityEngine;

[Serializable]
public class MarchTroopItem2 : ListItem
{

	public Texture2D texture_line;
	public Label l_img;
	public Label l_name;
	public TextField tf_num;
	public Slider slider;
	public Label l_min;
	public Label l_max;
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);

		drawTexture(texture_line, 0, 140, 550, 17);
		GUI.EndGroup ();
		return 0;
	}

	public override void SetRowData (object obj)
	{
		return;
	}
}
