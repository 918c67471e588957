/*
 * Drives a map coordinate bar with two numeric fields for X and Y, plus search, my-city and
 * bookmark buttons. Search and my-city each turn their coordinates into ints with _Global.INT32,
 * hide the tile info popup and then call GameMain.searchWorldMap. Bookmark only pushes
 * BookmarkMenu. While the user types, handlerFilterInputFunc clamps each field, and when input
 * finishes, an entry with no number becomes "1". Init must run first: it wires the handlers, gives
 * the buttons shared textures and builds m_topFrame from a layout file, which the UIFrame property
 * then returns.
 */
using System;
using KBN;
using UnityEngine;
using UILayout;
using System.Collections.Generic;
using Boo.Lang;

[System.Serializable]
public class CoordinateBar : UIObject
{
	public Label bgLabel;
	
	public Label xLabel;
	public Label yLabel;
	
	public InputText textInputX;
	public InputText textInputY;
	
	public Button searchBtn;
	public Button myCityBtn;
	public Button bookmarkBtn;
	
	UIFrame m_topFrame;
	
	public override void Init ()
	{
		xLabel.txt = Datas.getArString("Common.X");
		yLabel.txt = Datas.getArString("Common.Y");
		
		// Binds the search, bookmark and my-city handlers; none of them uses its click parameter.
		searchBtn.OnClick = new System.Action<object>( onSearchBtnClick );
		bookmarkBtn.OnClick = new System.Action<object>( onBookmarkBtnClick );
		myCityBtn.OnClick = new System.Action<object>( onMyCityBtnClick );
		
		TextureMgr tx_mgr = TextureMgr.instance();
		// All three buttons share one normal texture and one pressed texture. The as-cast leaves a
		// background null if the loaded texture is not a Texture2D.
		Texture btn_tx_normal = tx_mgr.LoadTexture("map_icon_button", TextureType.BUTTON);
		Texture btn_tx_down = tx_mgr.LoadTexture("map_icon_button_down", TextureType.BUTTON);
		searchBtn.mystyle.normal.background = btn_tx_normal as Texture2D;
		myCityBtn.mystyle.normal.background = btn_tx_normal as Texture2D;
		bookmarkBtn.mystyle.normal.background = btn_tx_normal as Texture2D;
		searchBtn.mystyle.active.background = btn_tx_down as Texture2D;
		myCityBtn.mystyle.active.background = btn_tx_down as Texture2D;
		bookmarkBtn.mystyle.active.background = btn_tx_down as Texture2D;
		
		// The filter, the done handler and the keyboard type are all set before InputText.Init is
		// called on each field.
		textInputX.filterInputFunc = handlerFilterInputFunc;
		textInputY.filterInputFunc = handlerFilterInputFunc;
		
		textInputX.inputDoneFunc = handlerInputDoneFunc;
		textInputY.inputDoneFunc = handlerInputDoneFunc;
		
		textInputX.type = TouchScreenKeyboardType.NumbersAndPunctuation;
		textInputY.type = TouchScreenKeyboardType.NumbersAndPunctuation;
		
		textInputX.Init();
		textInputY.Init();
		
		priv_initFrame();
	}
	
	public virtual void setXFieldContent (string str)
	{
		textInputX.txt = str;
	}

	public virtual void setYFieldContent (string str)
	{
		textInputY.txt = str;
	}
	
	public virtual void onSearchBtnClick(object clickParam)
	{
		int tmp_x = 0;
		int tmp_y = 0;
		// The fields hold text that has already passed through handlerFilterInputFunc while typing
		// and handlerInputDoneFunc on finish.
		tmp_x = _Global.INT32(textInputX.txt);
		tmp_y = _Global.INT32(textInputY.txt);
		
		// The popup is hidden before the map search, the same order the my-city button uses.
		GameMain.instance().hideTileInfoPopup();
		GameMain.instance().searchWorldMap(tmp_x, tmp_y );
	}
	
	private void onBookmarkBtnClick(object clickParam)
	{
		MenuMgr.instance.PushMenu("BookmarkMenu", null);
	}
	
	private void onMyCityBtnClick(object clickParam)
	{
		GameMain ma = GameMain.instance();
		
		// The coordinates come from the current city's info hash: X at key _Global.ap + 2 and Y at
		// key _Global.ap + 3.
		HashObject city_hash = ma.GetCityInfo(ma.getCurCityId());
		int tmp_x = _Global.INT32(city_hash[_Global.ap + 2]);
		int tmp_y = _Global.INT32(city_hash[_Global.ap + 3]);
		
		ma.hideTileInfoPopup();
		ma.searchWorldMap(tmp_x, tmp_y );
	}

	public virtual string handlerFilterInputFunc (string oldStr, string newStr)
	{
		// The filtered text is converted and clamped to 0..Constant.Map.WIDTH inclusive, so a
		// value above WIDTH becomes WIDTH and a negative value becomes 0. An empty filtered string
		// also counts as 0. A result of 0 is returned as an empty string, so typing "0" leaves the
		// field blank instead of showing 0.
		int max_len = Constant.Map.WIDTH;
		
		string input_str = _Global.FilterStringToNumberStr(newStr);
		int receive_len = 0 ;
		if (input_str == string.Empty)
		{
			receive_len = 0;
		}
		else
		{
			receive_len = _Global.INT32(input_str);
		}
		receive_len = receive_len >= 0 ? receive_len : 0;
		receive_len = receive_len <  max_len ? receive_len : max_len;
		return receive_len != 0 ? string.Empty + receive_len : string.Empty;
	}

	public virtual string handlerInputDoneFunc (string input)
	{
		// Only checks whether the filtered text is empty. Non-empty input is returned unfiltered;
		// an empty entry becomes "1", so the search always gets a coordinate.
		if (_Global.FilterStringToNumberStr(input) == string.Empty)
		{
			return "1";
		}
		else
		{
			return input;
		}
	}
	
	/// <summary>
	/// Null until Init has run priv_initFrame.
	/// </summary>
	public virtual UIFrame UIFrame {
		get {
			return m_topFrame;
		}
	}
	
	private void priv_initFrame()
	{
		TextureMgr tx_mgr = TextureMgr.instance();
		TextAsset layout_xml_text = null;
		// Picks the high- or low-resolution layout asset, then reads its bytes through a memory
		// stream.
		if (KBN._Global.IsLargeResolution())
			layout_xml_text = tx_mgr.LoadUILayout("CoordinateBar.high");
		else
			layout_xml_text = tx_mgr.LoadUILayout("CoordinateBar.low");
		System.IO.Stream layout_xml_stream = new System.IO.MemoryStream(layout_xml_text.bytes);
		Dictionary<string,object> dict = new Dictionary<string, object>();
		// The layout reader receives this bar under the "@ThisMenu" key. The result is kept only
		// if it is a UIFrame; otherwise m_topFrame ends up null.
		dict["@ThisMenu"] = this;
		
		m_topFrame = XAMLResReader.ReadFile(layout_xml_stream, dict) as UIFrame;
	}
	
	/// <summary>
	/// Wraps uiObj in a container that keeps its minimum size on both axes and adds it to the grid
	/// at index. For the width-locking lock types, it also sets that grid column's value to the
	/// object's width, truncated to uint.
	/// </summary>
	private UIObjContainForLayout priv_addUIObj(Grid uiPnt, 
	                                            UIObject uiObj, 
	                                            uint index, 
	                                            UIObjContainForLayout.LockType lockType )
	{
		UIObjContainForLayout obj_box = new UIObjContainForLayout();
		obj_box.AddItem( ObjToUI.Cast(uiObj), 0, UIObjContainForLayout.FillHorizon.KEEP_MIN_SIZE, UIObjContainForLayout.FillVertical.KEEP_MIN_SIZE, lockType );
		uiPnt.AddItem( obj_box, index, 1);
		if (lockType == UIObjContainForLayout.LockType.LOCK_WIDTH || 
			lockType == UIObjContainForLayout.LockType.LOCK_WIDTH_HEIGHT) {
			uiPnt.Col((int)index).Value = (uint)uiObj.rect.width;
		}
		
		return obj_box;
	}
}
