using UnityEngine;

/// <summary>
/// All lifecycle overrides are empty; this type only adds OnSetTitle.
/// </summary>
[System.Serializable]
public class TabContentUIObject : UIObject {
	public Boo.Lang.ICallable OnSetTitle;


	public override void OnPush (object param)
	{
		
	}

	public override void OnPop ()
	{
		
	}

	public override void OnSelect ()
	{		
    }
	
	public override void OnInActive ()
	{
				
	}
}
