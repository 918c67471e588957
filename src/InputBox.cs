/*
 * A GUI button stands in for a text field; clicking it opens a native input box over the button's
 * rect and moves the text there. While focused, GetText and SetText go to NativeCaller instead of
 * the button. Done copies the native text back and hides the native box. A static field holds the
 * focused box so OutInputBox_OnPop can end its editing from outside.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class InputBox : SimpleUIObj
{
	protected string activeBackground = "Textures/UI/decoration/type_box2";
	protected string normalBackground = "Textures/UI/decoration/type_box";

	public Button button;
	public Boo.Lang.ICallable ActiveClick;
	
	[NonSerialized]
	public static Boo.Lang.ICallable OnOutInputBox;
	
	public int Guid;
	
	protected bool onfocus;
	
	[NonSerialized]
	static InputBox currentInputBox;
	
	/// <summary>
	/// Nothing is raised when no box is focused; otherwise editing ends first and OnOutInputBox
	/// then gets an empty argument array.
	/// </summary>
	public static void OutInputBox_OnPop()
	{
		if(currentInputBox != null)
		{
			currentInputBox.Done();
			
			if(OnOutInputBox != null)
			{
				OnOutInputBox.Call(new object[0]);
			}
		}	
	}
	
	public override void Init()
	{
		onfocus = false;
		
		button.SetDisabled(false);
		
		// button must be assigned before Init, which wires its click to inner_Click.
		button.OnClick = new Action(inner_Click);
		button.SetFont(FontSize.BIG_2, FontType.STORKE);
	}
	
	public virtual bool OnFocus
	{
		get
		{
			return onfocus;
		}
	}
	
	public override int Draw ()
	{
		if(!visible)
		{
			return 0;
		}
		
		if(Event.current.type == EventType.Repaint || !disabled)
		{
		
			SetFont();
			SetNormalTxtColor();
			button.rect = rect;

		
			// On Android the button is never drawn, leaving the native box as the only visible
			// input.
			if(Application.platform != RuntimePlatform.Android)
			{
				button.Draw ();
			}
		}
		
		return 0;
	}
	
	public virtual string GetText ()
	{
		if(onfocus)
		{
			return NativeCaller.GetInputBoxText();
		}
		else
		{
			return button.txt;
		}
	}
	
	public virtual void SetText (string txt)
	{
		if(onfocus)
		{
			NativeCaller.SetInputBoxText(txt);
		}
		else
		{
			button.txt = txt;
		}
	}
	
	void inner_Click ()
	{
		currentInputBox = this;

		onfocus = true;

		button.mystyle.normal.background = TextureMgr.instance().LoadTexture("type_box2",TextureType.DECORATION);

		// The button stays disabled while focused so it cannot reopen the native box.
		button.SetDisabled(true);

		Rect realRect = _Global.UnitySizeToReal(rect);
		
		NativeCaller.ShowInputBoxAt(realRect.x, realRect.y, realRect.width, realRect.height,Guid);
		
		// The native box is seeded before the button is cleared, so the text moves over rather
		// than showing twice.
		NativeCaller.SetInputBoxText(button.txt);
		
		button.txt = string.Empty;
		
		if(ActiveClick != null)
		{
			ActiveClick.Call(null);
		}
	}
	
	public override void SetVisible (bool visible)
	{
		base.SetVisible (visible);

		if(!visible && onfocus)
		{
			// Hiding a focused box ends editing and hides the native input.
			Done();
		}
	}
	
	public virtual void Done ()
	{
		currentInputBox = null;
		
		// Read while onfocus is still true, so GetText returns the native box's text.
		button.txt = GetText();
		
		onfocus = false;
		
		button.mystyle.normal.background = TextureMgr.instance().LoadTexture("type_box",TextureType.DECORATION);
		
		button.SetDisabled(false);
		
		NativeCaller.HideInputBox();
	}
	
	public virtual void ChangeInputBoxAt (float x, float y, float width, float height)
	{
		NativeCaller.ChangeInputBoxAt(x,y,width,height);
	}
	
	public virtual void SetFocus ()
	{
		inner_Click();
	}
	
	public virtual void SetInputBoxMaxChars (int max)
	{
		NativeCaller.SetInputBoxMaxChars(max);
	}
}
