/*
 * Drives the bookmark list screen: a scroll list of saved locations that can be filtered into All,
 * Favorite, Friendly or Hostile, plus an edit mode for selecting several bookmarks and deleting
 * them. Init wires every button once, and OnPush resets the filter to All and asks the server for
 * bookmarks, which arrive in onBookMarkLoaded. Filter clicks set menuType, restyle the tabs
 * through buttonsBottomSetting, then rebuild curDataSource in ResetDataSource from
 * Bookmark.instance(). Edit state is shared with the rows through the static BookmarkItem.editMode
 * and through selectedFlag on each bookmark info.
 */
using System;

using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class BookmarkMenu : Menu, IEventHandler
{
	public Label headBgLabel;
	public Label bottomBgLabel;
	
	public Label l_title;

	public Button btn_home;
	public Button btn_edit;
	public Button btn_del;
	
	public Button btnAll;
	public Button btnFriendly;
	public Button btnHostile;
	public Button btnFavorite;
	
	public Label lblAll;
	public Label lblFriendly;
	public Label lblHostile;
	public Label lblFavorite;
	
	public ToggleButton togbtSelectedAll;
		
	public ScrollList scrollList;
	public ListItem listItem;
	public Label lblEmpty;
	
	private Array bookmarkInfo;
	
	public BookMarkMenuType menuType = BookMarkMenuType.All;
	private SimpleUIObj[] uiBottoms;
	
	private Bookmark.BookmarkItemInfo editItem = null;
	private Array curDataSource;
	private Rotate m_rotate;
	
	public override void  Init()
	{	
		// The restart hook calls BookmarkItem.reset() so the rows' static state, such as editMode,
		// does not survive a game restart.
		GameMain.instance().resgisterRestartFunc(new CompilerGenerated.NoArgHandler(delegate () {
			BookmarkItem.reset();
		}));
		
		editItem = null;
		scrollList.Init(listItem);
		scrollList.itemDelegate = this;
		// Groups the filter buttons and their ring labels so OnPush can make them all visible in
		// one loop.
		uiBottoms = new SimpleUIObj[]{btnAll, btnFavorite, btnHostile, btnFriendly, lblAll, lblFavorite, lblHostile, lblFriendly};
		
		//UI文字元素初始化
		l_title.txt = Datas.getArString("Bookmark.Bookmarks");
		btn_edit.txt = Datas.getArString("Common.Edit");
		btn_del.txt = Datas.getArString("Common.Delete");
		lblEmpty.txt = Datas.getArString("Bookmark.Empty");
		
		
		//执行否操作部分初始化
		btn_del.SetVisible(false);
		togbtSelectedAll.SetVisible(false);
		
		//事件绑定
		btn_home.OnClick = delegate(object param) {
            Bookmark.onChanged callback = delegate(bool changed) {
                MenuMgr.instance.PopMenu("");
                if (changed)
                {
                    string sMsg = Datas.getArString("bookmark.BookmarkSaved");
                    MenuMgr.instance.PushMessage(sMsg);
                }
            };
            
           	Bookmark.onLocationsChangedException exceptionCallback = delegate(string errorMsg, string errorCode) {
				string sMsg = UnityNet.localError(errorCode, errorMsg, null);
				ErrorMgr.instance().PushError("", sMsg);
				
				MenuMgr.instance.PopMenu("");
			};
            Bookmark.instance().setLocationsChanged(callback, exceptionCallback);
		};
		
		// Toggling edit mode flips the static BookmarkItem.editMode, clears select-all and any row
		// in inline edit, and sets each row's background button disabled exactly while edit mode
		// is on.
		btn_edit.OnClick = delegate(object param) {
			BookmarkItem.editMode = !BookmarkItem.editMode;
			togbtSelectedAll.selected = false;
			if (editItem != null)
				editItem.editing = false;
			
			Array items = scrollList.items;
			for (int i = 0; i < items.length; ++i)
			{
				BookmarkItem item = items[i] as BookmarkItem;
				
				item.bgButton.SetDisabled(BookmarkItem.editMode);
			}
			
			if (BookmarkItem.editMode)
			{
				btn_edit.txt = Datas.getArString("Common.Done");
				btn_del.SetVisible(true);
				togbtSelectedAll.SetVisible(true);
                bottomBgLabel.SetVisible(true);
			}
			else
			{
				btn_edit.txt = Datas.getArString("Common.Edit");
				btn_del.SetVisible(false);
				togbtSelectedAll.SetVisible(false);
				// Leaving edit mode unticks every visible row toggle; the bookmarks' selectedFlag
				// values are not touched here.
				for (int i = 0; i < items.length; ++i)
				{
					BookmarkItem item = items[i] as BookmarkItem;
					
					item.toggle.selected = false;
				}
                bottomBgLabel.SetVisible(false);
            }
		};

		// Ids are gathered from the full bookmarkInfo, not the filtered curDataSource, so a
		// flagged bookmark hidden by the current filter is deleted too. Nothing is sent when no
		// flag is set; after deletion the list is rebuilt and select-all is cleared.
		btn_del.OnClick = delegate(object param) {
			if (bookmarkInfo == null || bookmarkInfo.length <= 0)
            {
				return;
            }

			Array arr = new Array ();
			for (int i = 0; i < bookmarkInfo.length; i++) {
                Bookmark.BookmarkItemInfo info = bookmarkInfo[i] as Bookmark.BookmarkItemInfo ;
                if ((info as Bookmark.BookmarkItemInfo).selectedFlag){
					arr.Add ((info as Bookmark.BookmarkItemInfo).id);
				}
			}
			if (arr.length>0){
                Callback callback = delegate()
                {
                    ResetDataSource();
                    togbtSelectedAll.selected = false;
                };
                
				Bookmark.instance().deleteBookmark (arr, callback);		
			}
		};
		
		// Select-all sets selectedFlag only on bookmarks in the current filter whose permitDel is
		// true, then rebuilds the list so the rows show the new flags.
		togbtSelectedAll.valueChangedFunc = delegate(bool val) {
			if (curDataSource != null && curDataSource.length>0){
				foreach(Bookmark.BookmarkItemInfo bii in curDataSource){
					if(bii.permitDel){
						bii.selectedFlag =val; 
					}
				}
			}
			ResetDataSource();
		};
		
		//画面元素设置
		headBgLabel.useTile = false;
		headBgLabel.setBackground("tool bar_bottom", TextureType.BACKGROUND);
		// The header background is drawn through m_rotate, and DrawTitle calls
		// m_rotate.drawItems() instead of drawing headBgLabel itself.
		m_rotate = new Rotate();
		m_rotate.init(headBgLabel, 2 ,0, 0, 180);
		m_rotate.playEffect();
		
		
		bottomBgLabel.useTile = false;
		bottomBgLabel.setBackground("tool bar_bottom", TextureType.BACKGROUND);
		bottomBgLabel.SetVisible(false);
		
		// These starting textures are replaced by buttonsBottomSetting whenever the filter
		// changes, including in OnPush.
		btnHostile.mystyle.normal.background = TextureMgr.instance().LoadTexture("Type_Hostility", TextureType.BUTTON);
		btnAll.mystyle.normal.background = TextureMgr.instance().LoadTexture("Type_book", TextureType.BUTTON);
		btnFavorite.mystyle.normal.background = TextureMgr.instance().LoadTexture("Type_xingdi", TextureType.BUTTON);
		btnFriendly.mystyle.normal.background = TextureMgr.instance().LoadTexture("Type_Peace", TextureType.BUTTON);
		btnHostile.mystyle.active.background = TextureMgr.instance().LoadTexture("Type_Hostility2", TextureType.BUTTON);
		btnAll.mystyle.active.background = TextureMgr.instance().LoadTexture("Type_book2", TextureType.BUTTON);
		btnFavorite.mystyle.active.background = TextureMgr.instance().LoadTexture("Type_xingdi2", TextureType.BUTTON);
		btnFriendly.mystyle.active.background = TextureMgr.instance().LoadTexture("Type_Peace2", TextureType.BUTTON);
		
		Texture2D icon = TextureMgr.instance().LoadTexture("Type_ring_dark", TextureType.DECORATION);
		
		lblAll.mystyle.normal.background = icon;
		lblFavorite.mystyle.normal.background = icon;
		lblHostile.mystyle.normal.background = icon;
		lblFriendly.mystyle.normal.background = icon;
		
		initButtonsBottomClickHandler();
	}
	
	/// <summary>
	/// Each push sets the paper background tile, starts the body at y 86, restores the Edit caption
	/// and forces the All filter before the server request; the list is filled later by
	/// onBookMarkLoaded.
	/// </summary>
	public override void OnPush (object param)
	{
		base.OnPush(param);

        Texture2D icon = TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);
        this.bgMiddleBodyPic = TileSprite.CreateTile(icon, "ui_paper_bottom");
        bgStartY = 86;
		
		btn_edit.txt = Datas.getArString("Common.Edit");
		
		//默认情况下显示全部书签信息
		menuType = BookMarkMenuType.All;
		buttonsBottomSetting();
		for(int i=0;i<uiBottoms.Length;i++){
			uiBottoms[i].SetVisible(true);
		}
		Bookmark.instance().reqServerBookmarks(onBookMarkLoaded);
	}
	
	/// <summary>
	/// Clears selectedFlag on every loaded bookmark so no earlier selection carries over, then
	/// shows the whole list unfiltered, which matches the All filter OnPush has just set. A null
	/// result leaves the list and empty label as they were.
	/// </summary>
	protected virtual void onBookMarkLoaded() {
		bookmarkInfo = Bookmark.instance().getBookmarks();
		if (bookmarkInfo != null) {
			foreach(Bookmark.BookmarkItemInfo info in bookmarkInfo){
                info.selectedFlag = false;
            }
                
		    curDataSource = bookmarkInfo;
		    scrollList.SetData(bookmarkInfo);
		    scrollList.ResetPos();
		    
		    lblEmpty.SetVisible(false);
		}
	}

	/// <summary>
	/// Refilters from the current bookmark store. For example, with Hostile selected and three
	/// bookmarks of which one has isHostile, curDataSource holds that one; if none match, lblEmpty
	/// is shown. A menuType outside the four cases adds nothing.
	/// </summary>
	public virtual void  ResetDataSource()
	{
        bookmarkInfo = Bookmark.instance().getBookmarks();
        curDataSource = new Array ();
        if (bookmarkInfo != null) {
            for (int i=0; i<bookmarkInfo.length; i++) {
					Bookmark.BookmarkItemInfo curInfo = bookmarkInfo[i] as Bookmark.BookmarkItemInfo;
					switch(menuType){
					case BookMarkMenuType.All:
						curDataSource.Add(curInfo);
						break;
					case BookMarkMenuType.Favorite: 	
						if(curInfo.isFavorite){
							curDataSource.Add(curInfo);
						}
						break;
					case BookMarkMenuType.Friendly:
						if(curInfo.isFriendly){
							curDataSource.Add(curInfo);	
						}
						break;
					case BookMarkMenuType.Hostile:
						if(curInfo.isHostile){
							curDataSource.Add(curInfo);	
						}
						break;
					}
            }
            
            scrollList.SetData(curDataSource);
            scrollList.ResetPos();
            
            if(curDataSource.length > 0)
            {
				lblEmpty.SetVisible(false);
			}
			else
			{
				lblEmpty.SetVisible(true);
			}
		}
	}
	
	/// <summary>
	/// Only BOOKMARK_EDIT_ITEM is handled: the previous row's editing flag is cleared before the
	/// new one is set, so at most one bookmark is in inline edit at a time.
	/// </summary>
	public override void  handleItemAction(string action, object param)
	{
		switch (action)
		{
		case Constant.Action.BOOKMARK_EDIT_ITEM:
		{
			if (editItem != null)
				editItem.editing = false;
			editItem = param as Bookmark.BookmarkItemInfo;
			editItem.editing = true;
			
			break;
		}
		default:
		{
			break;
		}
		}
	}
	
    /// <summary>
    /// Popping the menu, even from edit mode, resets the rows' static state, hides the edit
    /// controls and re-enables every row's background button.
    /// </summary>
    public override void OnPop()
    {
        BookmarkItem.reset();
        btn_del.SetVisible(false);
        togbtSelectedAll.SetVisible(false);
        togbtSelectedAll.selected = false;
        
		Array items = scrollList.items;
		for (int i = 0; i < items.length; ++i)
		{
			BookmarkItem item = items[i] as BookmarkItem;
			
			item.bgButton.SetDisabled(false);
		}
	}
    
    public override void OnPopOver()
    {
        // The list's rows are cleared only once the pop has finished.
        scrollList.Clear();
    }

	public override void Update()
	{
		scrollList.Update();
	}
	
	/// <summary>
	/// Backgrounds are drawn first so the title and buttons paint on top of them.
	/// </summary>
	public override void DrawTitle()
	{
		m_rotate.drawItems();
        bottomBgLabel.Draw();
		l_title.Draw();
		
		//按钮绘制
		btn_home.Draw();
		btn_edit.Draw();
		btn_del.Draw();
		togbtSelectedAll.Draw();
	}	
	
	public override void DrawItem()
	{
		// The list is drawn before the empty label and filter tabs, so those appear above the
		// rows.
		scrollList.Draw();
        
		lblEmpty.Draw();
		lblAll.Draw();
		btnAll.Draw();
		lblFavorite.Draw();
		btnFavorite.Draw();
		lblFriendly.Draw();
		btnFriendly.Draw();
		lblHostile.Draw();
		btnHostile.Draw();
	}
	
	#region private functions
	/// <summary>
	/// Each filter button sets menuType, restyles the tabs and refilters the list, in that order.
	/// </summary>
	private void initButtonsBottomClickHandler(){
		btnFavorite.OnClick = delegate() {
			menuType = BookMarkMenuType.Favorite;
			buttonsBottomSetting();
			ResetDataSource();
		};
		
		btnFriendly.OnClick = delegate() {
			menuType = BookMarkMenuType.Friendly;
			buttonsBottomSetting();
			ResetDataSource();
		};
		
		btnHostile.OnClick = delegate() {
			menuType = BookMarkMenuType.Hostile;
			buttonsBottomSetting();
			ResetDataSource();
		};
		
		btnAll.OnClick = delegate() {
			menuType = BookMarkMenuType.All;
			buttonsBottomSetting();
			ResetDataSource();
		};	
	}
	
	/// <summary>
	/// Only the active filter gets the texture with the "2" suffix and the lit ring. For example,
	/// with Hostile active btnHostile uses Type_Hostility2 and lblHostile uses Type_ring, while the
	/// other three keep their plain textures and Type_ring_dark.
	/// </summary>
	private void buttonsBottomSetting() {
		bool bFavorite = (menuType == BookMarkMenuType.Favorite);
		bool bAll = (menuType == BookMarkMenuType.All);
		bool bHostile = (menuType == BookMarkMenuType.Hostile);
		bool bFriendly = (menuType == BookMarkMenuType.Friendly);
		
		btnHostile.mystyle.normal.background = (!bHostile) ? TextureMgr.instance().LoadTexture("Type_Hostility", TextureType.BUTTON) : TextureMgr.instance().LoadTexture("Type_Hostility2", TextureType.BUTTON);
		btnAll.mystyle.normal.background = (!bAll) ? TextureMgr.instance().LoadTexture("Type_book", TextureType.BUTTON) : TextureMgr.instance().LoadTexture("Type_book2", TextureType.BUTTON);
		btnFavorite.mystyle.normal.background = (!bFavorite) ? TextureMgr.instance().LoadTexture("Type_xingdi", TextureType.BUTTON) : TextureMgr.instance().LoadTexture("Type_xingdi2", TextureType.BUTTON);
		btnFriendly.mystyle.normal.background = (!bFriendly) ? TextureMgr.instance().LoadTexture("Type_Peace", TextureType.BUTTON) : TextureMgr.instance().LoadTexture("Type_Peace2", TextureType.BUTTON);
		
		Texture2D icon = TextureMgr.instance().LoadTexture("Type_ring_dark", TextureType.DECORATION);
		Texture2D iconOn = TextureMgr.instance().LoadTexture("Type_ring", TextureType.DECORATION);
		lblAll.mystyle.normal.background = (!bAll) ? icon : iconOn;
		lblFavorite.mystyle.normal.background = (!bFavorite) ? icon : iconOn;
		lblHostile.mystyle.normal.background = (!bHostile) ? icon : iconOn;
		lblFriendly.mystyle.normal.background = (!bFriendly) ? icon : iconOn;
	}
	#endregion
}
