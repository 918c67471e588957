/*
 * An IUIElement that only keeps a rectangle: it draws nothing, reports itself hidden, exposes no
 * underlying object and ignores every text, font and alignment value.
 */
using System;
using UnityEngine;

[Serializable]
public class UINullElement : IUIElement
{
    public Rect m_rect;

    public UINullElement()
    {
        // Starts as the zero rectangle until a caller assigns rect.
        Rect rect = new Rect();
        this.m_rect = rect;
    }

    public virtual object RealObj 
    { 
        [Boo.Lang.DuckTyped]
        get 
        { 
            return null; 
        } 
    }

    public virtual Rect rect
    {
        get
        {
            return m_rect;
        }
        set
        {
            m_rect = value;
        }
    }

    public virtual void Draw()
    {
    }

    public virtual bool IsShow
    {
        get { return false; }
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
            // The enum's zero value, TextAnchor.UpperLeft.
            return new TextAnchor();
        }
        set{ }
    }

    public virtual string Text
    {
        get { return null; }
        set { }
    }
}
