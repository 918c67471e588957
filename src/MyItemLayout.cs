/*
 * Base layout that maps an item id onto an array of labels, with subclasses overriding setData and
 * setSize to fill particular labels. init stores the id and slot rectangle, then runs reset and
 * setData in that order.
 */
using System;
using UnityEngine;

[Serializable]
public class MyItemLayout
{
    /// <summary>
    /// Count of leading labels reset makes visible; each subclass constructor sets its own value.
    /// </summary>
    protected int visibleElementsNum = 1;
    protected Label[] elements;
    protected int id;
    protected Rect standardRect;

    public virtual void init(UIObject[] _elements, int _id, Rect _rect)
    {
        // Entries that are not labels become null.
        elements = _elements == null ? null : Array.ConvertAll(_elements, e => e as Label);
        id = _id;
        standardRect = _rect;
        // reset must run first so setData can hide labels that reset has just shown, as
        // GemItemLayout does with label 0.
        reset();
        setData();
    }

    public virtual void reset()
    {        
        Label element;
        for(int i = 0; i < elements.Length; i++)
        {            
            element = elements[i] as Label;
            if(element == null)
            {
                continue;
            }

            // With visibleElementsNum 3 and five labels, indices 0 to 2 are shown and 3 to 4
            // hidden.
            if(i >= visibleElementsNum)
                element.SetVisible(false);
            else
                element.SetVisible(true);
        }
    }

    public virtual void setData()
    {
        if (elements == null || elements.Length <= 0)
            return;
        Label element = elements[0] as Label;
        string tileName = TextureMgr.instance().LoadTileNameOfItem(id);
        element.useTile = true;
        element.tile = TextureMgr.instance().ElseIconSpt().GetTile(tileName);
        element.rect = new Rect(0, 0, standardRect.width, standardRect.height);
    }

    public virtual void setSize(Rect _rect)
    {
        standardRect = _rect;
        if (elements != null && elements.Length > 0)
        {
            Label element = elements[0] as Label;
            element.rect = new Rect(0, 0, standardRect.width, standardRect.height);
        }
    }
}
