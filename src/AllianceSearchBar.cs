/*
 * Search field with a clear button and a search button. Clicks are forwarded to caller-set
 * ICallable callbacks, called with an empty argument array, which read the text through
 * getSearchText.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class AllianceSearchBar : UIObject{
	public InputText it_search;
	public Button btn_x;
	public Button btn_search;
	
	public ICallable callback_x;
	public ICallable callback_search;
	
	public override void Init() {
		base.Init();
		btn_x.OnClick = new Action<object>(click_x);
		btn_search.OnClick = new Action<object>(click_search);
		it_search.SetNormalTxtColor(FontColor.ORANGE);
		it_search.maxChar=20;
		
		btn_search.txt = Datas.getArString("Common.Search");

		it_search.txt = String.Empty;
	}
	
	public override int Draw() {
		// Children are positioned relative to rect inside the group.
		GUI.BeginGroup(rect);
		it_search.Draw();
		btn_x.Draw();
		btn_search.Draw();
		GUI.EndGroup();
		return 0;
	}
	public virtual string getSearchText(){ return it_search.txt; }
	
	private void click_x(object cparam){
		it_search.setKeyboardTxt(String.Empty);
		it_search.txt = String.Empty;
		
		if(callback_x != null) callback_x.Call(new object[0]);
	}
	private void click_search(object cparam){
		string txt = getSearchText() ;
		InputText.closeActiveInput();
		// A null query or one under 3 characters, such as "ab", shows an error and skips the
		// callback; the keyboard is closed either way.
		if(txt == null || txt.Length < 3) {
			ErrorMgr.instance().PushError( "",Datas.getArString("GetAllianceSearchResults.EntryAtleast"));
			return;
		}
		if(callback_search != null) callback_search.Call(new object[0]);
	}	
}
