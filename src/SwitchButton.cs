/*
 * A toggle button. Each click flips on and swaps the style's background between the on and off
 * textures, and the matching caption is drawn with its own rect and style inside the button's
 * area.
 */
using UnityEngine;

[System.Serializable]
public class SwitchButton : Button
{
	
    public Texture2D textureOn = null;
    public Texture2D textureOff = null;
    public GUIStyle styleOn = null;
    public GUIStyle styleOff = null;
	public Rect textRectOn;
	public Rect textRectOff;
	public string textOn;
	public string textOff;
	
    public bool on = false;
	public SwitchButton():base(){}

    //--------------- Button ---------------//

    public override void Start()
	{
	}
	
	public override void Update()
	{		
	}

    public virtual void SetOn(bool b)
    {
        on = b;
        if (on)
            mystyle.normal.background = textureOn;
        else
            mystyle.normal.background = textureOff;
    }

    public override int Draw()
    {
        if(!visible)
        {
        }
        else
        {
            // A disabled button still draws during Repaint but skips every other event, so it
            // shows yet cannot be clicked.
            if (Event.current.type != EventType.Repaint && disabled)
            {
            }
            else
            {
                if (GUI.Button(rect, string.Empty, mystyle))
                    Click();

                GUI.BeginGroup(rect);

                // Caption rects are relative to the button because they are drawn inside its
                // group.
                if (on)
                    GUI.Label(textRectOn, textOn, styleOn);
                else
                    GUI.Label(textRectOff, textOff, styleOff);

                GUI.EndGroup();
            }            
        }
        return(0);
    }

    public override int Click()
    {
        // The state flips before the callback, so Click(on) receives the new value.
        SetOn(!on);

        if (m_onClick != null)
            Click(on);
        return 0;
    }
}
