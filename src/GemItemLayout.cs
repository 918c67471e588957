/*
 * Builds a gearstone icon from an item id over up to three labels: a hidden base label, the stone
 * picture and a small level badge. setData first decodes level and type from the id's decimal
 * digits, then fills labels in index order, returning at the first index the array lacks.
 */
using System;
using UnityEngine;

[Serializable]
public class GemItemLayout : MyItemLayout
{
    private int level;
    private int type;

    public GemItemLayout()
    {
        visibleElementsNum = 3;
    }

    public override void setData()
    {
        string strLevel = id + "";
        // Needs an id of at least five digits, or Substring throws before the element checks run.
        // Digits four and five give the level with a leading zero dropped: 12305 yields "5", 12315
        // yields "15".
        strLevel = (strLevel.Substring(3, 1) == "0") ? strLevel.Substring(4, 1) : strLevel.Substring(3, 2);
        level = _Global.INT32(strLevel);
        // Integer division clears the last two digits, so 12305 becomes type 12300; setName then
        // gives "g12300" and setNumberName gives "gearstone_6".
        type = id / 100 * 100;
        if (elements == null)
            return;
        if (elements.Length < 1)
            return;
        Label element;
        element = elements[0] as Label;
        if (element != null)
        {
            element.useTile = true;
            element.tile = TextureMgr.instance().ElseIconSpt().GetTile(null);
            element.rect = new Rect(0, 0, standardRect.width, standardRect.height);
            // reset showed this label first; it is hidden again here and keeps a tile fetched with
            // a null name.
            element.SetVisible(false);
        }

        if (elements.Length < 2)
            return;
        element = elements[1] as Label;
        if (element != null)
        {
            element.useTile = true;
            element.tile = TextureMgr.instance().ElseIconSpt().GetTile(setName());
            element.rect = setSize();
        }

        if (elements.Length < 3)
            return;
        element = elements[2] as Label;
        if (element != null)
        {
            element.useTile = true;
            element.tile = TextureMgr.instance().ElseIconSpt().GetTile(setNumberName());
            element.rect = setNumberSize();
        }
    }

    public override void setSize(Rect _rect)
    {
        standardRect = _rect;
        // Only labels 0 and 1 are resized here; the badge keeps the rectangle setNumberSize gave
        // it during setData.
        if (elements != null && elements.Length > 1)
        {
            Label element = elements[0] as Label;
            if (element != null)
                element.rect = new Rect(0, 0, standardRect.width, standardRect.height);
            element = elements[1] as Label;
            if (element != null)
                element.rect = setSize();
        }
    }

    private Rect setSize()
    {
        return new Rect(0, 0, standardRect.width, standardRect.height);
    }

    private Rect setNumberSize()
    {
        // Centered badge covering the middle fifth in width and 30% in height: a 100×100 slot
        // gives x 40, y 35, width 20, height 30.
        return new Rect(standardRect.width * 0.4f, standardRect.height * 0.35f, standardRect.width * 0.2f, standardRect.height * 0.3f);
    }

    private string setName()
    {        
        return "g" + type;
    }

    private string setNumberName()
    {
        return "gearstone_" + (level+1);
    }

}
