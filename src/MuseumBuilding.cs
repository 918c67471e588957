/*
 * Building menu for the museum, with three toolbar tabs. Tab 0 shows the standard building
 * details. Tab 1 shows a scroll view of up to five artifacts. Tab 2 shows museum events. Artifacts
 * and events are fetched through Museum callbacks. Events are fetched only after the inventory
 * load started in OnPush has finished. The menu head and building content are instantiated from
 * clone templates in Init and destroyed in OnPopOver.
 */
using UnityEngine;

[System.Serializable]
public class MuseumBuilding : Menu {
	public MenuHead clone_menuHead;
	
	public MenuHead menuHead;
	public ToolBar toolBar;
	public StandardBuildingContent clone_content;
	private StandardBuildingContent buildingContent;
	public Label lblTips;
	public Label lblLine;
	public Label lblComing;
	public ScrollView scrollView;
	public ComposedUIObj comUIObjList;//for Label which shows "more artifacts coming soon"; lbtTips; lblLine; scrollView
	public EventDetail eventDetail;
	public ArtifactItemDetail artifact1;
	public ArtifactItemDetail artifact2;
	public ArtifactItemDetail artifact3;
	public ArtifactItemDetail artifact4;
	public ArtifactItemDetail artifact5;
	/// <summary>
	/// Holds the same three controls as comUIObjList. Update uses it to update tab 1.
	/// </summary>
	private UIObject[] controls2;
	
	private int selectedIndex;
	private Building.BuildingInfo buildInfo;
	private ArtifactItemDetail[] artifacts;
	private bool showDetail;
	private int startIndex;
	/// <summary>
	/// Stays false from OnPush until the inventory callback runs. Until then, switching to the
	/// events tab does not request events.
	/// </summary>
	private bool canGetEvent;
	
	public override void Init(){
		base.Init();
		
		menuHead = (MenuHead)Instantiate(clone_menuHead);
		menuHead.Init();
		
		eventDetail.Init();
		
		toolBar.Init();
		lblLine.setBackground("between line", TextureType.DECORATION);
		toolBar.indexChangedFunc = indexChange;
		selectedIndex = 0;
		
		
		buildingContent = (StandardBuildingContent)Instantiate(clone_content);
		buildingContent.Init();
		
		lblTips.txt = Datas.getArString("artifactCategory.c20400");
		lblComing.txt = Datas.getArString("Museum.ArtifactComingSoon");
		lblComing.SetFont(FontSize.small);
		controls2 = new UIObject[3]{lblTips, lblLine, scrollView};
		
		// Slots that are not assigned are skipped in Init. artifactDelegate and resetArtifacts,
		// however, index the slots without that check.
		artifacts = new ArtifactItemDetail[5]{artifact1, artifact2, artifact3, artifact4, artifact5};
		for(int i = 0; i < artifacts.Length; i++){
			if(artifacts[i])
				artifacts[i].Init();
		}
		comUIObjList.component = new UIObject[3]{lblTips, lblLine, scrollView};
		
		// Pins the top frame at y = 146.
		frameTop.rect = new Rect(0f, 146f, frameTop.rect.width, frameTop.rect.height);
	}
	
	
	public override void DrawItem(){
		
		switch(selectedIndex){
		case 0: buildingContent.Draw(); break;
		case 1: comUIObjList.Draw(); break;
		case 2: eventDetail.Draw(); break;
		}
		
	}
	
	/// <summary>
	/// Switching to tab 1 requests artifacts again on each switch. Switching to tab 2 hides or
	/// shows the event description depending on Museum.HasEvent, and requests events only once
	/// canGetEvent is set.
	/// </summary>
	private void indexChange(int index){
		selectedIndex = index;
		switch(selectedIndex){
		case 0: break;
		case 1: 
			Museum.GetArtifacts(artifactDelegate);
			break;
		case 2: 
			if(Museum.HasEvent){
				eventDetail.hideSelf();
			}else{
				eventDetail.showDescription();
			}
			
			if(canGetEvent){
				Museum.GetEvents(eventDetailDelegate);
			}
			break;
		default:break;
		}
	}
	
	/// <summary>
	/// Fills slots in order up to the smaller of the result length and 5. It then appends the
	/// coming-soon label and hides the remaining slots. For example, with 2 results, slots 0 and 1
	/// are shown, followed by the label, and slots 2 to 4 are hidden.
	/// </summary>
	private void artifactDelegate(UnityScript.Lang.Array arr){
		scrollView.clearUIObject();
		int i = 0;
		for(; i < arr.length && i < artifacts.Length; i++){
			artifacts[i].SetData(arr[i]);
			artifacts[i].SetVisible(true);
			scrollView.addUIObject(artifacts[i]);
		}
		
		scrollView.addUIObject(lblComing);
		for(int j = arr.length; j < artifacts.Length; j++){
			if(artifacts[j])
				artifacts[j].SetVisible(false);
		}
				
		scrollView.AutoLayout();
	}
	
	/// <summary>
	/// Resets only the slots currently visible.
	/// </summary>
	public virtual void resetArtifacts(){
		for( int i = 0; i < artifacts.Length; i++ ){
			if( artifacts[i].isVisible() )
				artifacts[i].resetArtifactItem();
		}
	}
	
	
	/// <summary>
	/// Rebuilds the toolbar labels once events arrive. When events exist, the event count is
	/// appended, for example "(3)" after the events label.
	/// </summary>
	private void eventDetailDelegate(){
		if(Museum.HasEvent){
			toolBar.toolbarStrings = new string[3]{Datas.getArString("Common.Details"), Datas.getArString("Common.Artifacts"), Datas.getArString("Common.Events") + "(" + Museum.eventNum + ")"};
		}else{
			toolBar.toolbarStrings = new string[3]{Datas.getArString("Common.Details"), Datas.getArString("Common.Artifacts"), Datas.getArString("Common.Events")};
		}
		eventDetail.setDisplay();
	}
	
	
	public override void DrawTitle(){
		menuHead.Draw();
		toolBar.Draw();
	}
	
	
	
	
	public override void FixedUpdate(){}
	
	public override void Update(){
		toolBar.Update();
		menuHead.Update();
		switch(selectedIndex){
		case 0:
			buildingContent.Update(); break;
		case 1:
			foreach(UIObject ui in controls2)
				ui.Update();
			break;
		case 2:
			eventDetail.Update(); 
			break;
		default: break;
		}
	}
	
	public override void OnPopOver(){

		buildingContent.Clear();
		UIObject.TryDestroy(buildingContent);
		buildingContent = null;
		scrollView.clearUIObject();
		eventDetail.Clear();
		UIObject.TryDestroy(menuHead);
		menuHead = null;

	}
	
	//param---> index(int), infor(Building.BuildingInfo)
	public override void OnPush(System.Object param){
		if(param is Building.BuildingInfo){
			buildInfo = param as Building.BuildingInfo;
			startIndex = 0;
		}else{
			var ht = param as HashObject;
			startIndex = _Global.INT32(ht["toolbarIndex"].Value);
			buildInfo = ht["infor"].Value as Building.BuildingInfo;
			eventDetail.SetVisible(false);
		}
		if(Museum.HasEvent){
			toolBar.toolbarStrings = new string[3]{Datas.getArString("Common.Details"), Datas.getArString("Common.Artifacts"), Datas.getArString("Common.Events") + "(" + Museum.eventNum + ")"};
		}else{
			toolBar.toolbarStrings = new string[3]{Datas.getArString("Common.Details"), Datas.getArString("Common.Artifacts"), Datas.getArString("Common.Events")};
		}
		// Reset on every push so that no events are requested before Resetting runs.
		canGetEvent = false;
		base.OnPush(buildInfo);
		// The building content is placed directly below the menu head, so the head height must be
		// set first.
		menuHead.rect.height = Constant.UIRect.MENUHEAD_H2;
		buildingContent.rect.y = menuHead.rect.height;
		toolBar.selectedIndex = startIndex;
		selectedIndex = startIndex;
		
		buildingContent.UpdateData(buildInfo);
		var hash = GDS_Building.instance().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
		
		menuHead.setTitle(buildInfo.buildName, System.Convert.ToInt32(hash["level"].Value), System.Convert.ToInt32(hash["prestige"].Value));
		MyItems.instance().getInventoryData(new CompilerGenerated.NoArgHandler(Resetting));
			
		SoundMgr.instance().PlayOpenBuildMenu(buildInfo.typeId);
	}
	
	/// <summary>
	/// Runs when the inventory data has loaded. It enables event requests and, if the menu opened
	/// on the events tab, fetches events immediately.
	/// </summary>
	private void Resetting(){
		canGetEvent = true;
		if( startIndex == 2 ){
			Museum.GetEvents(eventDetailDelegate);
		}
	}
	
	
	public override void DrawBackground(){
		base.DrawBackground();
		frameTop.Draw();
	}
	
	
	/// <summary>
	/// Expects a BuildingInfo and casts it directly. It refreshes both the content and the title's
	/// level and prestige.
	/// </summary>
	public override void UpdateData(System.Object param){
		buildInfo = (Building.BuildingInfo)param;
		buildingContent.UpdateData(param);
		var hash = GDS_Building.instance().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
		menuHead.setTitle(buildInfo.buildName, System.Convert.ToInt32(hash["level"].Value), System.Convert.ToInt32(hash["prestige"].Value));
	}
	
	
	public override void handleNotification(string type, object body){
		switch(type){
		case Constant.Notice.PREVIOUS_PROGRESS_COMPLETE:
			buildingContent.setWaitingFlagTrue();//prevent the selected artifact in StandardContent being disable
			break;
		case Constant.Notice.BUILDING_PROGRESS_COMPLETE:
			handleComplete(body as BuildingQueueMgr.QueueElement);
			break;
		}	
	}
	
	/// <summary>
	/// A completed queue item with level 0 in this building's slot closes the menu. Any other
	/// completion reloads this slot's building info and refreshes the display.
	/// </summary>
	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem){
		if(buildInfo == null || qItem == null)
			return;
		if( qItem.level == 0 && qItem.slotId == buildInfo.slotId ){//to destroy building
			close();
		}else{
			UpdateData(Building.instance().buildingInfo(buildInfo.slotId, buildInfo.typeId));
		}
	}

}
