/*
 * Lays out an equipment item: a shared helper sets the first label's icon from the item id, then
 * that label is stretched over the full slot.
 */
using System;
using UnityEngine;

[Serializable]
public class MyGearItemLayout : MyItemLayout
{
    public MyGearItemLayout()
    {
        visibleElementsNum = 1;
    }

    public override void setData()
    {
        if (elements == null || elements.Length <= 0)
            return;
        Label element = elements[0] as Label;
        GearSysHelpUtils.SetEquipItemIcon(element, id);        
        element.rect = new Rect(0, 0, standardRect.width, standardRect.height);
    }
}
