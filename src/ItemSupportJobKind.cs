/*
 * Holds the troop-kind codes and builds a texture name by mapping a kind code to a label (99 maps
 * to "Troops") and appending "_dark"; a code that matches no case leaves the label empty.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class ItemSupportJobKind
 {
	[NonSerialized]public const int Archers = 1;	//弓手/Stoneman
	[NonSerialized]public const int Infantry = 2;	//步兵/Halberdman
	[NonSerialized]public const int Cavalry = 3;	//骑兵/Rider
	[NonSerialized]public const int All = 99;
	
	public static String GetTextureByArmSkill(ArmSkill arm) 
	{
		String type = String.Empty;
		int kind =0;
		switch (kind)
		{
			case Archers:
				type = "Archers";
				break;
			case Infantry:
				type = "Infantry";
				break;
			case Cavalry:
				type = "Cavalry";
				break;
		 case All:
				type = "Troops";
				break;
		}

		type = type + "_" + "dark";
		return type;
	}
}
