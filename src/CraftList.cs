/*
 * Wraps a ScrollList of CraftItem rows. Init prepares the template row and gives it to the scroll,
 * updateData loads recipe arrays into it, and Draw and Update pass through to the scroll inside
 * the list's rect.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class CraftList : UIObject {
	
	public CraftItem insItem;
	public ScrollList scroll;
	
	protected UnityScript.Lang.Array itemList;


	public CraftList()
	{
		itemList = new object[]{};
	}


	public override void Awake()
	{
		base.Awake();
		Init();
	}
	
	public override void Init () {
		
		insItem.Init();
		scroll.Init( insItem );

	}

		
	public override void Start () {
		
	}
	
	public override int Draw () {
		GUI.BeginGroup( rect );
		scroll.Draw ();

		GUI.EndGroup();
		return 0;
	}
	
	public override void Update() {
		scroll.Update();		
	}
	
	/// <summary>
	/// Null or empty data is ignored, leaving the current rows shown.
	/// </summary>
	public virtual void updateData( UnityScript.Lang.Array data ) {
		if( data != null && data.length > 0)
			scroll.SetData( data );
	}
	
	public virtual void Clear() {
		scroll.Clear();
	}

}
