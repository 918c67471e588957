using System;
using UnityEngine;

/// <summary>
/// The tutorial's guide speaking (element type "NpcView"): the portrait ("texturePath" in the FTE
/// textures, the guide's own when not given) at the left of rect and the element's text typed
/// out in a bubble beside it.
/// </summary>
[Serializable]
public class NPCView : SimpleLabel
{
	public TypingText words;

	public virtual void Init(ElementVO elvo)
	{
		rect = elvo.rect.width > 0 ? elvo.rect : new Rect(0, 600, 640, 300);
		string portrait = elvo.getString("texturePath");
		image = TextureMgr.instance().LoadTexture(string.IsNullOrEmpty(portrait) ? "character_Morgause" : portrait, TextureType.FTE);
		mystyle.normal.background = TextureMgr.instance().LoadTexture("npc_bubble", TextureType.FTE);
		words = new TypingText();
		words.Sys_Constructor();
		words.wholeText = elvo.text;
		words.mystyle.wordWrap = true;
		words.SetFont(FontSize.FONT_32, FontType.NORMAL);
		words.rect = new Rect(rect.x + 220, rect.y + 30, rect.width - 240, rect.height - 60);
	}

	public virtual bool IsTyping
	{
		get { return words.IsTyping; }
	}

	public virtual void ShowAll()
	{
		words.ShowAll();
	}

	public override void Update()
	{
		words.Update();
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		if (Event.current.type == EventType.Repaint)
		{
			GUI.DrawTexture(new Rect(rect.x + 200, rect.y, rect.width - 200, rect.height), mystyle.normal.background);
			if (image != null)
				GUI.DrawTexture(new Rect(rect.x, rect.y, 200, rect.height), image);
		}
		return words.Draw();
	}
}
