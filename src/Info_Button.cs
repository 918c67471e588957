/*
 * A clickable info row with a title, a content line and a next button. A click on either the row
 * area or the button calls nextHandler with clickParam. Init sizes the area button to the row and
 * gives it default nine-slice backgrounds when it has no pressed background.
 */
using UnityEngine;
[System.Serializable]
public class Info_Button : UIObject
{
	public Label l_title;
	public Label l_content;
	public Button btn_next;
	public Texture2D texture_line;

	public Boo.Lang.ICallable nextHandler;
	public System.Object clickParam;
	public SimpleButton area_Btn;

	public Info_Button()
	{
	}
	
	public override void Init ()
	{
		area_Btn.OnClick = onClick;
		btn_next.OnClick = new System.Action<object>(onClick);
		
		// The area is inset 10 px from the left and starts 5 px above the row's top.
		area_Btn.rect.height = rect.height - 5;
		area_Btn.rect.x = 10;
		area_Btn.rect.y = -5;
		area_Btn.rect.width = rect.width - area_Btn.rect.x;
		
		if ( area_Btn.mystyle.active.background == null )
		{
			area_Btn.mystyle.normal.background = TextureMgr.instance().LoadTexture("a_0_square",TextureType.BACKGROUND);
			area_Btn.mystyle.active.background = TextureMgr.instance().LoadTexture("square_black",TextureType.BACKGROUND);			
			area_Btn.mystyle.border.left = 14;
			area_Btn.mystyle.border.right = 14;
			area_Btn.mystyle.border.top = 14;
			area_Btn.mystyle.border.bottom = 14;
		}		
	}

	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		drawTexture(texture_line, 13, 87, 620, 4);
		
		var c = GUI.color;
		// The area button is drawn under a 40% black tint, and the colour is restored so the
		// labels and next button draw untinted.
		GUI.color = new Color(0, 0, 0, 0.4f);
		area_Btn.Draw();
		GUI.color = c;
		l_title.Draw();
		l_content.Draw();
		btn_next.Draw();
		
		GUI.EndGroup();
		return 0;
	}
	
	public virtual void setStrings(string title, string content)
	{
		l_title.txt = title;
		l_content.txt = content;
	}
	
	void onClick(object obj)
	{
		// A row with no nextHandler ignores clicks.
		if(nextHandler != null)
			nextHandler.Call(new object[]{clickParam});
	}
}
