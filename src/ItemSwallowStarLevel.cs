/*
 * Builds a texture name by joining "Aperture", "_dark" and the level number, for example
 * "Aperture_dark0" for level 0.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class ItemSwallowStarLevel 
{


	public static  String GetTextureByArmSkill(ArmSkill arm) 
	{
		String type = String.Empty;
		int level = 0;

		type ="Aperture";
		type = type + "_" + "dark"; 
		type = type + level;
		return type;
	}

	public ItemSwallowStarLevel()
	{
	}
}
