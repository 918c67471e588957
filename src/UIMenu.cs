/*
 * A layout panel registered under the type name "Menu". Its constructor registers a "@ThisMenu"
 * property for modifying a Menu.
 */
using System;

using UILayout;

[Serializable]
[UIFrameLayoutAttribute( TypeName = "Menu" )]
public class UIMenu : Panel
{
    public UIMenu():base()
    {
        RegistProperty("@ThisMenu", new UIMenu.MenuProp());
    }

    [NonSerialized]
    private static UIMenu.MenuProp gm_thisMenuProp = new UIMenu.MenuProp();
	[Serializable] public class MenuProp			: ModifyProperty<Menu>			{	}
}
