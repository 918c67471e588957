/*
 * A label that draws through its tile when tiling is on and the tile is valid, and otherwise
 * through GUI.Label with its text, image and tips. Both Copy overloads take rect, style, category
 * and content, but not image, tile or rotation. The measuring methods rely on the style's font
 * settings.
 */
using UnityEngine;

[System.Serializable]
public class SimpleLabel : SimpleUIElement {
	
    public Rect sourceRect = new Rect();
    public UIRotation rotation = null;
	public Texture image = null;
	
	public bool useTile = false;
	public Tile tile;
	
	public SimpleLabel() : base (){}

    public override void Sys_Constructor()
    {
        base.Sys_Constructor();
		 sourceRect = new Rect();
    }
    //-- classMember(start) --//
	
	public virtual void Copy(Label src)
	{
		 rect = src.rect;
        mystyle = src.mystyle;

      	category = src.category;
      	content = src.content;	
	}
	
	public virtual void Copy(SimpleLabel src)
    {
        rect = src.rect;
        mystyle = src.mystyle;

      	category = src.category;
      	content = src.content;	
    }
	//-- classMember(end) --//
	
    public override void Update () 
    {
    }
    
    public override int Draw()
    {
        if (!visible)
        {
        }
        else
        {  
            //> Set	
            SetFont();
            SetNormalTxtColor();
            
            //> Draw			
            if( useTile && tile.IsValid )
            {
                // The tile is given the label's rect before it draws.
                tile.rect = this.rect;
                tile.Draw( rect );	
            }
            else
            	GUI.Label(rect, new GUIContent(txt, image, tips), mystyle );
            
            // Visible labels return -1; hidden ones fall through to return 0.
            return -1;
        }
        return(0);
    }
    
    public virtual void setBackground(string picPath, string textureType) {
        mystyle.normal.background =  TextureMgr.instance().LoadTexture(picPath, textureType);
    }
    
	/// <summary>
	/// Wrapped text height at the label's width, measured from the text alone, whereas GetWidth
	/// also counts the image and tips.
	/// </summary>
	public virtual int GetTxtHeight()
	{
		return (int)mystyle.CalcHeight(new GUIContent(txt, null, null), rect.width);	
	}
	
	public virtual int GetWidth()
	{
		return (int)mystyle.CalcSize(new GUIContent(txt, image, tips)).x;	
	}
}
