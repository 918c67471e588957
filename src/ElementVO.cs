/*
 * Holds one UI element's description parsed from a raw table. mergeDataFrom fills type, rect,
 * genRect, action, group, alignment, localised text and belowMask, which ElementFactory then
 * reads.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ElementVO : FTEBaseVO
{
	public string type ;
	public Rect rect ;
	public GenRect genRect ;
	public string action ;
	public string group ;
	public bool visible =  true ;
	public string text ;
	public TextAnchor textAlignment = TextAnchor.UpperLeft ;
	public FontSize font ;
	public bool belowMask ; //是否在遮罩下方

	public override void mergeDataFrom ( object src  )
	{
		base.mergeDataFrom(src);
		type = getString("type");
		// FTERectLoader returns a two-slot array of Rect and GenRect. Each slot is copied only
		// when non-null, so a missing one keeps the field's previous value.
		HashObject rectTable = new HashObject(rawData["rect"]);
		UnityScript.Lang.Array rectInfo = FTERectLoader.GetRectInfo(rectTable);
		if (rectInfo[0]!=null)
			rect = (Rect)rectInfo[0];
		if (rectInfo[1]!=null)
			genRect = (GenRect)rectInfo[1];
		action = getString("action");
		group = getString("group");
		resetTextAlign();
		// textPath is a localisation key that is resolved to display text here.
		text = Datas.getArString((string)rawData["textPath"]);
		
		// Only a boolean true sets belowMask, so a string "true" or a number gives false.
		belowMask = object.Equals(getValue("belowMask"), true);
	}
	
	public virtual void resetTextAlign ()
	{
		// Matching is case-insensitive. Values outside the five handled names leave textAlignment
		// unchanged.
		string align = getString("textAligh");
		if (!(string.IsNullOrEmpty(align)))
		{
			align = align.ToLower();
		}
		switch (align) {
		case "middlecenter":
		{
			textAlignment = TextAnchor.MiddleCenter;
			break;
		}
		case "middleright":
		{
			textAlignment = TextAnchor.MiddleRight;
			break;
		}
		case "middleleft":
		{
			textAlignment = TextAnchor.MiddleLeft;
			break;
		}
		case "upperleft":
		{
			textAlignment = TextAnchor.UpperLeft;
			break;
		}
		case "uppercenter":
		{
			textAlignment = TextAnchor.UpperCenter;
			break;
		}
		}
	}
	
	public virtual void initDefaultGroup ( string defv  )
	{
		// Only a null group is replaced, so an empty string from the data is kept.
		if (group == null)
		{
			group = defv;
		}
	}
}
