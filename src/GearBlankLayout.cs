/*
 * Lays out an empty equipment slot: the first label drops tile mode and shows a background texture
 * instead, stretched over the whole slot rectangle.
 */
using System;
using UnityEngine;

[Serializable]
public class GearBlankLayout : MyItemLayout
{
    public GearBlankLayout()
    {
        visibleElementsNum = 1;
    }

    public override void setData()
    {
        if (elements == null || elements.Length <= 0)
            return;
        Label element = elements[0] as Label;
        element.useTile = false;

        element.mystyle.normal.background =TextureMgr.instance().LoadTexture("Equipment_bg", TextureType.BUTTON);
        element.rect = new Rect(0, 0, standardRect.width, standardRect.height);
    }
}
