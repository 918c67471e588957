/*
 * Wraps UI objects, UI elements and tiles in matching IUIElement adapters, returning null for null
 * input; CreateNullElement supplies an element that draws nothing.
 */
using Boo.Lang.Runtime;

public static class ObjToUI
{
    public static IUIElement Cast(UIObject uiObj)
    {
        return uiObj == null ? null : new CUIWithUIObject(uiObj);
    }

    public static IUIElement Cast(UIElement uiElement)
    {
        return RuntimeServices.EqualityOperator(uiElement, null) ? null : new CUIWithUIElement(uiElement);
    }

    public static IUIElement Cast(Tile tile)
    {
        return RuntimeServices.EqualityOperator(tile, null) ? null : new CUIWithTile(tile);
    }

    public static IUIElement CreateNullElement()
    {
        return new UINullElement();            
    }
}
