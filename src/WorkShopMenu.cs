/*
 * Runs the workshop building menu with two main tabs: building details, drawn by a
 * StandardBuildingContent, and crafting, drawn through a NavigatorController. The crafting side
 * holds four CraftList pages (ruby, sapphire, emerald, diamond) chosen by a sub toolbar, plus
 * StudyContent and CraftContent pages that are pushed on the navigator when a list item is picked.
 * Several fields are shared across methods: selectedIndex is the main tab, sub_index the sub tab,
 * t_index the crafting page (0 list, 1 study, 2 craft) and craftList the current list. Both pages
 * return through IntCallback to showCraftList, which pops them and reloads the list data fetched
 * in Init.
 */
using System;
using KBN;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class WorkShopMenu : Menu, IEventHandler {
	public MenuHead clone_menuHead;
	public MenuHead menuHead;
	public ToolBar toolBar;
	public ToolBar craftSubToolBar;
	
	public StandardBuildingContent clone_content;
	
	public CraftList craftList;
	public CraftList rubyList;
	public CraftList sapphireList;
	public CraftList emeraldList;
	public CraftList diamondList;
	
	public Label l_right1;
	public Label l_right2;
	public Label l_right3;
	public Label l_right4;
	
	public StudyContent studyContect;
	
	public CraftContent craftContent;
	
	protected StandardBuildingContent buildingContent;
	
	private Building.BuildingInfo buildInfo;
	
	protected UIObject _curShowObject;
	
	protected int selectedIndex;
	protected int sub_index;
	protected int t_index;
	protected NavigatorController nc;
	
	private System.Threading.Thread updateTListThread;
	private bool isUpdateTList = false;
	
	private UnityScript.Lang.Array m_RubyListData;
	private UnityScript.Lang.Array m_SapphireListData;
	private UnityScript.Lang.Array m_EmeraldListData;
	private UnityScript.Lang.Array m_DiamondListData;

	/// <summary>
	/// Adapts an int handler to ICallable. args[0] is read without a length check, so callers must
	/// pass at least one argument that Convert.ToInt32 accepts.
	/// </summary>
	private class IntCallback : ICallable
	{
		private System.Action<int> m_handler;

		public IntCallback(System.Action<int> handler)
		{
			m_handler = handler;
		}

		public object Call(object[] args)
		{
			m_handler( System.Convert.ToInt32( args[0] ) );
			return null;
		}
	}
	
	public override void Init() {
		base.Init();
		
		// The head and the building content are instantiated copies of their templates; OnPopOver
		// destroys these copies.
		menuHead = UnityEngine.Object.Instantiate( clone_menuHead ) as MenuHead;
		buildingContent = UnityEngine.Object.Instantiate( clone_content ) as StandardBuildingContent;
		menuHead.Init();
		menuHead.SetVisible( true );
		
		toolBar.Init ();
		toolBar.toolbarStrings = new string[]{Datas.getArString("Common.Details"), Datas.getArString("Common.Crafting")};
		toolBar.indexChangedFunc = ChangeMainTab;
		
		craftSubToolBar.Init();
		craftSubToolBar.toolbarStrings = new string[]{Datas.getArString("Common.Ruby"), Datas.getArString("Common.Sapphire"),Datas.getArString("Common.Emerald"),Datas.getArString("Common.Diamond")};
		craftSubToolBar.indexChangedFunc = ChangeSubTab;
		
		buildingContent.Init();
		nc = new NavigatorController();
		
		// Makes this menu the scroll item delegate of each list. craftList is afterwards pointed
		// at the ruby list to match sub_index 0.
		craftList.scroll.itemDelegate = this;
		craftList.Init();
		rubyList.scroll.itemDelegate = this;
		rubyList.Init();
		sapphireList.scroll.itemDelegate = this;
		sapphireList.Init();
		emeraldList.scroll.itemDelegate = this;
		emeraldList.Init();
		diamondList.scroll.itemDelegate = this;
		diamondList.Init();
		
		craftList = rubyList;
		// clear craft list
		rubyList.Clear();
		sapphireList.Clear();
		emeraldList.Clear();
		diamondList.Clear();
		
		studyContect.Init();
		studyContect.f_click_callBack = new IntCallback( showCraftList );
		
		craftContent.Init();
		craftContent.f_click_callBack = new IntCallback( showCraftList );
		
		// The four recipe arrays are fetched here and reused by UpdateCraftData and by the ready
		// marks in Update.
		m_RubyListData = WorkShop.instance().getRubyListData();
		m_SapphireListData = WorkShop.instance().getSapphireListData();
		m_EmeraldListData = WorkShop.instance().getEmeraldListData();
		m_DiamondListData = WorkShop.instance().getDiamondListData();
		
		frameTop.rect = new Rect(0, 146, frameTop.rect.width, frameTop.rect.height);
		l_right1.SetVisible(false);
		l_right2.SetVisible(false);
		l_right3.SetVisible(false);
		l_right4.SetVisible(false);
	}
	
	public override void DrawBackground() {
		
		base.DrawBackground();
		frameTop.Draw();
		
	}
	
	public override void DrawItem() {
		// selectedIndex is whatever toolBar.Draw returned in DrawTitle: 0 draws the details, 1 the
		// navigator, and any other value draws nothing.
		int index = selectedIndex;
		switch( index )
		{
		case 0:
			buildingContent.Draw();
			break;
		case 1:
			nc.DrawItems ();
			break;
		}
		
	}
	
	public override void DrawTitle() {

		menuHead.Draw();
		
		// The main tab is read back from the toolbar on every title draw.
		selectedIndex = toolBar.Draw();
		craftSubToolBar.Draw();
		l_right1.Draw();
		l_right2.Draw();
		l_right3.Draw();
		l_right4.Draw();
	}
	
	public override void FixedUpdate ()
	{
		nc.u_FixedUpdate ();
	}
    
	public override void Update() {
		menuHead.Update ();
		nc.u_Update ();
		// The sub toolbar and marks show only on the crafting tab at its list page. Each mark is
		// recomputed every frame by scanning its gem's recipes with hasSatisfyItem.
		if( selectedIndex == 1 && t_index == 0)
        {
			craftSubToolBar.SetVisible(true);
		// get info to see if there are some crafts are ready.
			l_right1.SetVisible( hasSatisfyItem(m_RubyListData));
			l_right2.SetVisible(hasSatisfyItem(m_SapphireListData));
			l_right3.SetVisible(hasSatisfyItem(m_EmeraldListData));
			l_right4.SetVisible(hasSatisfyItem(m_DiamondListData));
		}
		else
		{
			// Building content is updated only while the details tab is selected.
			if( selectedIndex == 0 )
				buildingContent.Update ();
			
			craftSubToolBar.SetVisible(false);
			l_right1.SetVisible(false);
			l_right2.SetVisible(false);
			l_right3.SetVisible(false);
			l_right4.SetVisible(false);
		}
	}


	public override void OnPush (object param)
	{
		base.OnPush (param);
		// param is expected to be a Building.BuildingInfo, since buildInfo.typeId is read at the
		// end to play the open sound.
		buildInfo = param as Building.BuildingInfo;
		menuHead.rect.height = Constant.UIRect.MENUHEAD_H2;
		buildingContent.rect.y = menuHead.rect.height;
		
		// Every push starts on the details tab with the sub toolbar hidden.
		toolBar.selectedIndex = 0;
		craftSubToolBar.SetVisible(false);

		// navigator to the root page
		t_index = 0;
		sub_index = 0;
		nc.pop2Root ();
		
		// update data
		UpdateCraftData();
		// With sub_index just reset to 0, UpdateList points craftList back at the ruby list.
		UpdateList();
		UpdateData(param);
		
		SoundMgr.instance().PlayOpenBuildMenu (buildInfo.typeId);
		
	}
	
	protected virtual void ChangeMainTab( int index ){
		selectedIndex = index;
		t_index = 0;
		
		// Switching to details empties the navigator. Switching to crafting selects the list for
		// sub_index, reloads all four lists and pushes the selected one.
		switch( index )
		{
		case 0:
			nc.clear();
			break;
		case 1:
			UpdateList();
			UpdateCraftData();
			nc.push( craftList );
			break;
		}
		
	}
	
	protected virtual void ChangeSubTab( int index )
	{
		// The chosen list replaces the navigator root instead of being pushed on top.
		sub_index = index;
		UpdateList();
		nc.switchRootUI(craftList);
	}
	
	public virtual void UpdateList() {
	
		// Indexes 0 to 3 pick ruby, sapphire, emerald or diamond; any other value falls back to
		// ruby.
		switch( sub_index )
		{
		case 0:
			craftList = rubyList;
			break;
		case 1:
			craftList = sapphireList;
			break;
		case 2:
			craftList = emeraldList;
			break;
		case 3:
			craftList = diamondList;
			break;
		default:
			craftList = rubyList;
			break;
		}
	}
	
	public virtual void UpdateCraftData() {
		rubyList.updateData(m_RubyListData);
		sapphireList.updateData(m_SapphireListData);
		emeraldList.updateData(m_EmeraldListData);
		diamondList.updateData(m_DiamondListData);
	}
	
	public override void UpdateData(object param) {
		// A null param leaves the title and the content unchanged.
		if (param != null) {
			buildInfo = param as Building.BuildingInfo;
			
			HashObject data = GDS_Building.instance().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
			// The title shows the building name with the level and prestige that GDS_Building
			// gives for the building's real level.
			menuHead.setTitle(buildInfo.buildName, Boo.Lang.Runtime.RuntimeServices.UnboxInt32(data["level"].Value), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(data["prestige"].Value));
			
			buildingContent.UpdateData(param);
		}
	}
	
	public override void handleItemAction(string action, object param)
	{
		var flag = true;
		// Only CRAFT_ITEM_NEXT with a recipe hash is handled. A recipe goes to the craft page when
		// it needs no study or has already been studied, otherwise to the study page; flag is
		// true, so has_study == flag is just has_study.
		if( action == Constant.Action.CRAFT_ITEM_NEXT )
		{
			var recipeItem = param as HashObject;
			if( recipeItem!= null && recipeItem["recipeId"] !=null )
			{
				var id = _Global.GetString( recipeItem["recipeId"] );
				bool need_study = WorkShop.instance().needStudyRecipe( id );
				bool has_study = WorkShop.instance().hasStudyRecipe( id );
				if( !need_study || (need_study && has_study == flag) )
				{
					showCraftContent(param);
				}
				else
				{
					showStudyContent(param);
				}
			}
		}
	}

	public override void handleNotification (string type, object body)
	{
		if( type == Constant.Notice.PREVIOUS_PROGRESS_COMPLETE )
		{
			buildingContent.setWaitingFlagTrue();
		}
		else if( type == Constant.Notice.CRAFTRECIPE_STUDY_COMPLETE )
		{
			UpdateData( null );	// update
		}
		else if( type == Constant.Notice.BUILDING_PROGRESS_COMPLETE )
		{
			handleComplete( body as BuildingQueueMgr.QueueElement );
		}
	}

	protected override void handleComplete ( BuildingQueueMgr.QueueElement qItem )
	{
		if (null == buildInfo || null == qItem) return;
		// close the upgrade menu if specified building is done with upgrade
		if ( qItem.level == 0 && qItem.slotId == buildInfo.slotId ) {
			close ();
		} else {
			// A queue element for another slot, or any level other than 0, refreshes the header
			// and content from Building's current info for this slot.
			UpdateData (Building.instance ().buildingInfo (buildInfo.slotId, buildInfo.typeId));
		}
	}
	
	public virtual void showCraftList (int param)
	{
		// 1 comes from StudyContent and 2 from CraftContent; any other value pops nothing. In
		// every case t_index returns to the list page and the list data reloads.
		switch( param )
		{
		case 1:
			nc.pop(studyContect);
			break;
		case 2:
			nc.pop(craftContent);
			break;
		}
		t_index = 0;
		
		UpdateCraftData();
	}
	
	protected virtual void showStudyContent(object param)
	{
		// t_index is set before the push, so Update hides the sub toolbar and marks while this
		// page is shown.
		t_index = 1;
		curShowObject = studyContect;
		studyContect.updateData((HashObject) param );
		nc.push(studyContect);
	}
	
	protected virtual void showCraftContent(object param)
	{
		t_index = 2;
		curShowObject = craftContent;
		craftContent.updateData((HashObject) param );
		nc.push(craftContent);
	}

	protected virtual UIObject curShowObject
	{
		get
		{
			return _curShowObject;
		}
		set
		{
			_curShowObject = value;
		}	
	}

	public override void OnPopOver ()
	{
		// Destroys the copies made in Init and empties every list and page; menuHead and
		// buildingContent are null afterwards.
		buildingContent.Clear();
		TryDestroy(buildingContent);
		buildingContent = null;
		// clear craft list
		craftList.Clear();
		rubyList.Clear();
		sapphireList.Clear();
		emeraldList.Clear();
		diamondList.Clear();
		
		studyContect.Clear();
		craftContent.Clear();
		
		TryDestroy(menuHead);
		menuHead = null;

	}
	
	public virtual bool hasSatisfyItem(UnityScript.Lang.Array list)
	{
		// Returns true at the first HashObject recipe that is usable (no study needed, or already
		// studied) and whose resources and items are both enough. A null list, or a list with no
		// such recipe, returns false.
		var hasItem = false;
		HashObject obj = null;
		string recipeId = null;
		
		if(list != null)
		{
			for(var i = 0;i < list.length; i ++)
			{
				obj = list[i] as HashObject;
				if( obj != null )
				{
					recipeId = _Global.GetString( obj["recipeId"] );
					bool need_study = WorkShop.instance().needStudyRecipe( recipeId );
					bool has_study = WorkShop.instance().hasStudyRecipe( recipeId );
					if( (!need_study || (need_study && has_study != false ) )
					   && WorkShop.instance().isCraftCostResEnough( recipeId )
					   && WorkShop.instance().isCraftCostItemsEnough( recipeId ) )
					{
						hasItem = true;
						break;
					}
				}
			}
		}
		
		
		return hasItem;
	}
}
