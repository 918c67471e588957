/*
 * Builds one UI element from an ElementVO by matching its type string against the
 * FTEConstant.ElementType values. Each branch constructs the matching widget and calls
 * Sys_Constructor. It then either copies text, font, style and rect from the VO or hands the whole
 * VO to the widget's Init. Button, hand, light and blue-next elements also give the VO the group
 * "next" when the data named none. An unmatched type returns null. fillGUIStyle copies border,
 * padding, overflow, alignment and state textures and colours from the VO's raw data into a
 * GUIStyle.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ElementFactory
{
	[NonSerialized]
	private static ElementFactory _instance ;

    /// <summary>
    /// Created on first call and reused by later calls.
    /// </summary>
    public static ElementFactory getInstance()
    {
        if (_instance == null)
        {
            _instance = new ElementFactory();
        }
        return _instance;
    }
	
	public virtual UIElement creatElement ( ElementVO elvo  )
	{
		UIElement E = null;
		SimpleUIElement ue = null;
		string type = elvo.type;
		if (type == FTEConstant.ElementType.ET_Label)
		{
			ue = new SimpleLabel();
			ue.Sys_Constructor();
			ue.txt = elvo.text;
			fillGUIStyle(ue.mystyle,elvo);
			E = ue;
			ue.rect = elvo.rect;
			// fontType is optional, and without it the label's font is not assigned here.
			if (elvo.rawData["fontType"] != null)
			{
				ue.font = FontMgr.GetFontSize((string)elvo.rawData["fontType"]);
			}
		}
		else if (type == FTEConstant.ElementType.ET_Texture)
		{
			// Textures take position and size from the flat x, y, w and h keys rather than the
			// VO's rect, and get no GUIStyle.
			SimpleTexture2D t2d = null;
			t2d = new SimpleTexture2D();
			t2d.texturePath = elvo.getString("texturePath");
			t2d.rect.x = elvo.getInt("x");
			t2d.rect.y = elvo.getInt("y");
			t2d.setWH(elvo.getInt("w"), elvo.getInt("h"));
			E = t2d;
		}
		else if (type == FTEConstant.ElementType.ET_Button)
		{
			FTEActionButton btn2 = null;
			ue = new FTEActionButton();
			ue.Sys_Constructor();
			ue.txt = elvo.text;
			btn2 = ue as FTEActionButton;
			btn2.clickParam = elvo.getString("action");
			// Alignment is reset to MiddleCenter before resetTextAlign, so a recognised alignment
			// in the data still overrides it. A missing or unrecognised value leaves buttons
			// centred.
			elvo.textAlignment = TextAnchor.MiddleCenter;
			elvo.resetTextAlign();
			fillGUIStyle(ue.mystyle,elvo);
			// Buttons fall back to FONT_32 when the data gives no fontType.
			if (elvo.rawData["fontType"] != null)
			    btn2.SetFont(FontMgr.GetFontSize((string)elvo.rawData["fontType"]), FontType.NORMAL);
			else
			    btn2.SetFont(FontSize.FONT_32, FontType.NORMAL);
			btn2.SetNormalTxtColor(FontColor.COLOR_WHITE);
			btn2.SetOnNormalTxtColor(FontColor.COLOR_WHITE);

			E = ue;
			ue.rect = elvo.rect;
			btn2.RectGen = elvo.genRect;
			// Fills the group only if the data left it null, so an explicit group is kept.
			elvo.initDefaultGroup("next");
		}
		else if (type == FTEConstant.ElementType.ET_FloatText)
		{
			var flt = new FloatText();
			flt.Sys_Constructor();
			flt.wholeText = elvo.text;
			if (elvo.rawData["fontType"] != null)
			{
				flt.font = FontMgr.GetFontSize((string)elvo.rawData["fontType"]);
			}
			// Style and rect are set before Init, which receives the whole VO.
			fillGUIStyle(flt.mystyle,elvo);

			flt.rect = elvo.rect;
			flt.Init(elvo);
			E = flt;
		}
		else if (type == FTEConstant.ElementType.ET_StoreText)
		{
			var flt2 = new FTEStoryText();
			flt2.Sys_Constructor();
			flt2.txt = elvo.text;
			if (elvo.rawData["fontType"] != null)
			{
				flt2.font = FontMgr.GetFontSize((string)elvo.rawData["fontType"]);
			}
			fillGUIStyle(flt2.mystyle,elvo);
			
			flt2.rect = elvo.rect;
			flt2.Init(elvo);
			E = flt2;
		}
		else if (type == FTEConstant.ElementType.ET_TypingText)
		{
			var tt = new TypingText();
			tt.Sys_Constructor();
			tt.wholeText = elvo.text;
			if (elvo.rawData["fontType"] != null)
				tt.font = FontMgr.GetFontSize((string)elvo.rawData["fontType"]);
			fillGUIStyle(tt.mystyle,elvo);
			tt.rect = elvo.rect;
			E = tt;
		}
		else if (type == FTEConstant.ElementType.ET_NpcView)
		{
			var npcv = new NPCView();
			npcv.Sys_Constructor();
			npcv.Init(elvo);
			E = npcv;
		}
		else if (type == FTEConstant.ElementType.ET_Hand)
		{
			var hv = new HandView();
			hv.Sys_Constructor();
			hv.Init(elvo);
			E = hv;
			elvo.initDefaultGroup("next");
		}
		else if (type == FTEConstant.ElementType.ET_Light)
		{
			var lt = new FTELight();
			lt.Sys_Constructor();
			lt.Init(elvo);
			elvo.initDefaultGroup("next");
			E = lt;
			lt.RectGen = elvo.genRect;
		}
		else if (type == FTEConstant.ElementType.ET_BlueNext)
		{
			var nt = new FTEBlueNextButton();
			nt.Sys_Constructor();
			nt.Init(elvo);
			// Empty or missing text uses the localised Common.Next_Button string.
			if (!string.IsNullOrEmpty(elvo.text))
				nt.txt = elvo.text;
			else
				nt.txt = Datas.getArString("Common.Next_Button");
			elvo.initDefaultGroup("next");
			E = nt;
		}
		else if (type == FTEConstant.ElementType.ET_END)
		{
			var end_view = new FTEEndView();
			end_view.Sys_Constructor();
			end_view.Init(elvo);
			E = end_view;
		}
		else if (type == FTEConstant.ElementType.ET_EffectTexture)
		{
			var effectT2d = new EffectTexture2D();
			effectT2d.Sys_Constructor();
			effectT2d.Init(elvo);
			E = effectT2d;
		}
		return E;
	}
	
	protected virtual void fillGUIStyle ( GUIStyle gs, ElementVO evo  )
	{
		// Each block runs only when its parent key exists, and the dotted keys then read its four
		// sides.
		if (evo.rawData["border"] != null)
		{
			gs.border.left = evo.getInt("border.left");
			gs.border.right = evo.getInt("border.right");
			gs.border.top = evo.getInt("border.top");
			gs.border.bottom = evo.getInt("border.bottom");
		}
		if (evo.rawData["padding"] != null)
		{
			gs.padding.left = evo.getInt("padding.left");
			gs.padding.right = evo.getInt("padding.right");
			gs.padding.top = evo.getInt("padding.top");
			gs.padding.bottom = evo.getInt("padding.bottom");
		}
		if (evo.rawData["overflow"] != null)
		{
			gs.overflow.left = evo.getInt("overflow.left");
			gs.overflow.right = evo.getInt("overflow.right");
			gs.overflow.top = evo.getInt("overflow.top");
			gs.overflow.bottom = evo.getInt("overflow.bottom");
		}
		
		// Applied unconditionally, so the VO's current textAlignment always reaches the style,
		// including the MiddleCenter forced for buttons.
		gs.alignment = evo.textAlignment;
		if (evo.rawData["active"] != null)
		{
			// Textures are loaded by absolute path, and the colour string is converted through
			// _Global.ARGB.
			gs.active.background = TextureMgr.instance().LoadTexture(evo.getString("active.background"),TextureType.ABSPATH);
			gs.active.textColor = _Global.ARGB(evo.getString("active.textColor"));
		}
		if (evo.rawData["normal"] != null)
		{
			gs.normal.background = TextureMgr.instance().LoadTexture(evo.getString("normal.background"), TextureType.ABSPATH);
			gs.normal.textColor = _Global.ARGB(evo.getString("normal.textColor"));
		}
		// Word wrap is forced on for every style filled here.
		gs.wordWrap = true;
	}
}
