/*
 * Adapts a Tile to the IUIElement interface: position and drawing pass straight through to the
 * wrapped tile, while the text and font members do nothing because a tile carries no text.
 */
using System;
using UnityEngine;

[Serializable]
public class CUIWithTile : IUIElement
{
    private Tile m_tile;

    public CUIWithTile(Tile tile)
    {
        m_tile = tile;
    }

    public virtual object RealObj 
    { 
        [Boo.Lang.DuckTyped]
        get 
        { 
            return m_tile; 
        } 
    }

    public virtual Rect rect
    {
        get
        {
            return m_tile.rect;
        }
        set
        {
            m_tile.rect = value;
        }
    }

    public virtual void Draw()
    {
        m_tile.Draw();
    }

    public virtual bool IsShow
    {
        get
        {
            // Visibility follows the tile's own validity flag rather than any stored show setting.
            return m_tile.IsValid;
        }
    }

    public virtual FontSize FontSizeEnum
    {
        set {  }
    }

    public virtual FontType FontTypeEnum
    {
        set { }
    }

    public virtual FontColor NormalTextColorEnum
    {
        set { }
    }

    public virtual TextAnchor Alignment
    {
        get{
            // Fixed answer for every tile; the setter below discards whatever is assigned.
            return TextAnchor.MiddleCenter;
        }
        set{ }
    }

    public virtual string Text
    {
        get { return null; }
        set { }
    }
}
