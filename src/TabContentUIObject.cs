/*
 * Base for tab content objects, giving empty virtual push, pop, select and deactivate hooks that
 * subclasses override.
 */
using UnityEngine;

[System.Serializable]
public class TabContentUIObject : UIObject {
	public Boo.Lang.ICallable OnSetTitle;


	public virtual void OnPush (object param)
	{
		
	}

	public virtual void OnPop ()
	{
		
	}

	public virtual void OnSelect ()
	{		
    }
	
	public virtual void OnInActive ()
	{
				
	}
}
