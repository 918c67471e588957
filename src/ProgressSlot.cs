/*
 * A list row that shows the progress of one queue entry. Init binds the QueueItem, loads the
 * default button and star textures, builds a first title, and sets sizes by screen resolution and
 * queue type. UpdateData then refreshes the title, prestige stars, button skins, visibility and
 * progress bar width from the bound element. Draw fills the bar with elapsed time inside a GUI
 * group, and the two buttons act on the element's action strings. Draw and UpdateData read element
 * without a null check, so Init must set it first.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ProgressSlot : ListItem {
	public ProgressBar	progressBar;
	public int			level;									//建物的等級
	public string		buildingName;							//建物名稱
		
	public Button		btnExtra;								//選項內容圖像
	
	public Label l_star1;
	public Label l_star2;
	public Label l_star3;
	
	/// <summary>
	/// Set by Init and cleared by clearElement; every other method reads it.
	/// </summary>
	private QueueItem element;	//資料
	
	/// <summary>
	/// Used with STAR_OFFSET by UpdateData to push the title right and place up to three stars to
	/// its left.
	/// </summary>
	private static int STAR_WIDTH = 25;
	private static int STAR_OFFSET = 14;
	
	override public void Awake(){
		// Base setup runs first, then both buttons are wired to this row's handlers.
		base.Awake();
		btnSelect.OnClick = buttonHandler;
		btnExtra.OnClick = extraButtonHandler;
	}
	
	override public int Draw(){
		GUI.BeginGroup(rect);
		// The bar shows elapsed time, needed minus timeRemaining, against the range that Init
		// gives it.
		progressBar.SetCurValue(element.needed - element.timeRemaining);
		progressBar.Draw();
		title.Draw();
		btnSelect.Draw();
		if(btnExtra) btnExtra.Draw();
		
		l_star1.Draw();
		l_star2.Draw();
		l_star3.Draw();
		
		GUI.EndGroup();
		
		return -1;
	}
	
	override public bool willBeRemoved()
	{
		// A cleared element counts as removable; otherwise the element's own flag decides.
		bool result = element == null;
		if(!result)
		{
			result = element.willBeRemoveFromBar;
		}
		return result;
	}
	
	override public void UpdateData(){
		// The remaining time is truncated to whole units before it is formatted.
		int timeRemaining = (int)(element.timeRemaining);
		
		// A non-empty titleStr replaces all generated title text and skips the prestige star
		// layout.
		if(!string.IsNullOrEmpty(element.titleStr)){
			if( element.showTime ){
				title.txt = element.titleStr + " " + _Global.timeFormatStr(timeRemaining);
			}else{
				title.txt = element.titleStr;
			}
		}else{
			// Training entries carry a quantity, so element is read as the TrainInfo type that
			// matches its queue type.
			if(element.classType == QueueType.TrainningQueue || element.classType == QueueType.WallTrainingQueue){
				object data = element;
				int quant = 0;
				if(element.classType == QueueType.TrainningQueue) quant = (data as Barracks.TrainInfo).quant;
				else quant = (data as Walls.TrainInfo).quant;
				title.txt = element.itemName+" ("+quant+") "+_Global.timeFormatStr(timeRemaining);
			}else if(level > 0){
				title.txt = buildingName + " (" + Datas.getArString("Common.Lv") + level + ") " + _Global.timeFormatStr(timeRemaining);
			}else{
				title.txt = buildingName + " " + _Global.timeFormatStr(timeRemaining);
			}
			
			if(element.classType == QueueType.BuildingQueue)
			{
				int buildingId = element.itemType;
			    // The real building level maps to a prestige tier and a shown level, which
			    // replaces the raw level in the title.
			    HashObject info = GDS_Building.instance().getPrestigeDataFromRealLv(buildingId, level);
				
				int prestige = (int)info["prestige"].Value;
				int lv = (int)info["level"].Value;
				if(prestige >= 1)
				{
					title.txt = buildingName + " (" + Datas.getArString("Common.Lv") + lv + ") " + _Global.timeFormatStr(timeRemaining);
					// With prestige 3 the title moves to 25 + 2*14 + 5 = 58. The first star sits 5
					// left of the title, and each later star sits 14 further left.
					title.rect.x = STAR_WIDTH + (prestige-1) * STAR_OFFSET + 5;
					l_star1.rect.x = title.rect.x - l_star1.rect.width - 5;
					l_star2.rect.x = l_star1.rect.x - STAR_OFFSET;
					l_star3.rect.x = l_star2.rect.x - STAR_OFFSET;
				}
				else
				{
					// Without prestige the title goes back near the left edge. This overrides the
					// position Init chose for building queues.
					title.rect.x = 5;
				}
				// Each star shows once prestige reaches its rank; prestige 2 shows the first two
				// stars.
				l_star1.SetVisible(prestige >= 1);
				l_star2.SetVisible(prestige >= 2);
				l_star3.SetVisible(prestige >= 3);
			}
		}
		btnSelect.SetVisible(element.showSpeedUp);
		btnExtra.SetVisible(element.showExtraButton);
		TextureMgr tm = TextureMgr.instance();
		Texture2D texture;
		if(!string.IsNullOrEmpty(element.btnStr))
		{
			// March entries, and wilderness entries labelled Manage, use the brown skin. The
			// texture name is checked so the load is skipped when the skin is already in place.
			if( element.classType == QueueType.MarchQueue ||
				(element.classType == QueueType.WildernessQueue && element.btnStr == Datas.getArString("Common.ManageButton")))
			{
				if(btnSelect.mystyle.normal.background.name != "button_speed_up_Brown_normal")
				{
					texture = tm.LoadTexture("button_speed_up_Brown_normal",TextureType.BUTTON);
					btnSelect.mystyle.normal.background = texture;
					texture = tm.LoadTexture("button_speed_up_Brown_down",TextureType.BUTTON);
					btnSelect.mystyle.active.background = texture;
				}
				btnSelect.txt = element.btnStr;
			} else if (!string.IsNullOrEmpty(element.btnStr)&&(element.btnStr == Datas.getArString("Common.Speedup")) && element.classType == QueueType.WildernessQueue) { 
				if(btnSelect.mystyle.normal.background.name != "button_speed up_green_normal")
				{
					texture = tm.LoadTexture("button_speed up_green_normal",TextureType.DECORATION);
					btnSelect.mystyle.normal.background = texture;
					texture = tm.LoadTexture("button_speed up_green_down",TextureType.DECORATION);
					btnSelect.mystyle.active.background = texture;
				}
			}
		}

		// The button text is set for any non-empty btnStr, so the green branch above also gets its
		// label.
		if(!string.IsNullOrEmpty(element.btnStr)) btnSelect.txt = element.btnStr;
		if(!string.IsNullOrEmpty(element.extraBtnStr))
		{
			// The pressed image is always March_down. The normal image is Stop for the localized
			// Stop label and Survey for any other label, and it loads only when missing or
			// different.
			btnExtra.mystyle.active.background = tm.LoadTexture("March_down",TextureType.BUTTON);
			if(element.extraBtnStr == Datas.getArString("Common.Stop")) {
				if(btnExtra.mystyle.normal.background == null || btnExtra.mystyle.normal.background.name != "March_Stop") btnExtra.mystyle.normal.background = tm.LoadTexture("March_Stop",TextureType.BUTTON);
			}
			else{
				if(btnExtra.mystyle.normal.background == null || btnExtra.mystyle.normal.background.name != "March_Survey") btnExtra.mystyle.normal.background = tm.LoadTexture("March_Survey",TextureType.BUTTON);
			}
		}
		// Without speed-up the bar fills the row, less the extra button for march queues. With
		// speed-up it runs to 2 past the select button's x. For example, at small resolution a
		// non-march row is 490 wide with the select button at 380, so the bar is 382 wide.
		if(!element.showSpeedUp){
			progressBar.rect.width = rect.width;
			if(element.classType == QueueType.MarchQueue && btnExtra)progressBar.rect.width -= btnExtra.rect.width;
		}else{
			progressBar.rect.width = btnSelect.rect.x+2;
			if(element.classType == QueueType.MarchQueue && btnExtra) progressBar.rect.width = btnSelect.rect.x+2-btnExtra.rect.width;
		}
		
	}
		
	//=======================================================
	//function for initial bar
	//=  初始化 進度條 的 函數
	//=======================================================
	
	virtual public void Init(QueueItem updateData){
		
		element = updateData;
		buildingName = updateData.itemName;
		level = updateData.level;
		
		// Each slot starts with the localized Speedup label and the green skin; UpdateData may
		// change both.
		btnSelect.txt = Datas.getArString("Common.Speedup");
		
		Texture2D	texture = TextureMgr.instance().LoadTexture("button_speed up_green_normal",TextureType.DECORATION);
		btnSelect.mystyle.normal.background = texture;
		texture = TextureMgr.instance().LoadTexture("button_speed up_green_down",TextureType.DECORATION);
		btnSelect.mystyle.active.background = texture;
		
		l_star1.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend", TextureType.ICON);
		l_star2.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend", TextureType.ICON);
		l_star3.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend", TextureType.ICON);
		
		// The stars stay hidden until UpdateData works out the prestige.
		l_star1.SetVisible(false);
		l_star2.SetVisible(false);
		l_star3.SetVisible(false);
		
		long time = updateData.startTime;
		long needed = updateData.endTime;
					
		if(element.classType == QueueType.TrainningQueue){
			object data = updateData;
			// The first title shows the total duration, endTime minus startTime, and the quantity
			// for training queues.
			title.txt = updateData.itemName+" ("+(data as Barracks.TrainInfo).quant+") " + _Global.timeFormatStr(needed - time);
		}else{
			title.txt = updateData.itemName+" (" + Datas.getArString("MainChrome.LevelInfo_Title") + updateData.level+") "+_Global.timeFormatStr(needed - time);
		}
		

		
		// A non-empty btnStr or extraBtnStr replaces the default button label and picks the extra
		// button's images, as in UpdateData.
		if(!string.IsNullOrEmpty(updateData.btnStr)) btnSelect.txt = updateData.btnStr;//changeText
		if(!string.IsNullOrEmpty(updateData.extraBtnStr)){
			btnExtra.mystyle.active.background =TextureMgr.instance().LoadTexture("March_down",TextureType.BUTTON);
			if(updateData.extraBtnStr == Datas.getArString("Common.Stop")) btnExtra.mystyle.normal.background = TextureMgr.instance().LoadTexture("March_Stop",TextureType.BUTTON);
			else btnExtra.mystyle.normal.background = TextureMgr.instance().LoadTexture("March_Survey",TextureType.BUTTON);
		}

		// Large screens use a 68-wide extra button and 933 or 865 rows; small screens use 57 and
		// 545 or 490.
		if(KBN._Global.IsLargeResolution()){
			btnExtra.rect.width = 68;
			//add for MarchQueue with two button
			if(element.classType == QueueType.MarchQueue || element.classType == QueueType.ScoutQueue){
				rect.width = 933;
				progressBar.rect.x = btnExtra.rect.width;
				if(title) title.rect.x = btnExtra.rect.width+6;
			}else{
				progressBar.rect.x = 0;
				if(title) title.rect.x = 6;
				rect.width = 865;
			}		
			title.SetFont(FontSize.FONTSIZE_M);
			btnSelect.SetFont(FontSize.FONTSIZE_LL);
			btnSelect.rect.width = 170;
			btnSelect.rect.x = rect.width - btnSelect.rect.width;
		}else{
			btnExtra.rect.width = 57;
			//add for MarchQueue with two button
			if(element.classType == QueueType.MarchQueue || element.classType == QueueType.ScoutQueue){
				rect.width = 545;
				progressBar.rect.x = btnExtra.rect.width;
				if(title) title.rect.x = btnExtra.rect.width+6;
			}else{
				progressBar.rect.x = 0;
				if(title) title.rect.x = 6;
				rect.width = 490;
			}
			title.SetFont(FontSize.FONTSIZE_S);
			btnSelect.SetFont(FontSize.FONTSIZE_L);
			btnSelect.rect.width = 110;
			btnSelect.rect.x = rect.width - btnSelect.rect.width;
		}
		
		// The row is as tall as the extra button is wide, so the extra button comes out square.
		rect.height = btnExtra.rect.width;
		if(btnSelect) btnSelect.rect.x = rect.width - btnSelect.rect.width;
		// The bar fills what is left between its x and the select button. A large march row gives
		// 933 - 170 - 68 = 695.
		progressBar.rect.width = rect.width - btnSelect.rect.width - progressBar.rect.x;
		progressBar.rect.height = rect.height;
		btnSelect.rect.height = rect.height;
		title.rect.height = rect.height;
		btnExtra.rect.height = btnExtra.rect.width;

		// The bar's range runs from 0 to the full duration, which is what Draw's elapsed value is
		// measured against.
		progressBar.Init(updateData,0,updateData.endTime-updateData.startTime);
		
	}
	
	virtual public void changeBackground(Texture2D _background){
		// A null texture leaves the current thumb image in place.
		if(_background) progressBar.thumb.mystyle.normal.background = _background;
	}
	
	//判斷裡面有否 要跳轉到建物選單的 狀況
	protected virtual void buttonHandler(object clickParam){
		// Clicks do nothing unless the element shows the speed-up button.
		if(element.showSpeedUp){
			switch(element.btnAction){
			
			case "RECALL":
				// RECALL and OPENREWARD expect element to be a MarchVO and pass its march and city
				// ids.
				MarchVO myData = element as MarchVO;
				RallyPoint.instance().recall(myData.marchId, myData.marchType, myData.cityId, null);
				break;
			
			case "OPENREWARD":
				MarchVO monData = element as MarchVO;
				March.instance().openSurveyReward(monData, monData.marchId, monData.marchType, monData.cityId, new CompilerGenerated.HashObjectHandler(March.instance().surveyError));
				break;
			
			case "JUMPTOCASAL":
				int cityId = GameMain.instance().getCurCityId();	
				// The castle menu opens on toolbar tab 2 with the palace building's info.
				Building.BuildingInfo buildInfo = Building.instance().buildingInfo(0, Constant.Building.PALACE);
				Hashtable buildTable = new Hashtable();
				buildTable.Add("toolbarIndex", 2);
				buildTable.Add("infor", buildInfo);
				HashObject buildData = new HashObject(buildTable);
				MenuMgr.instance.PushMenu("NewCastleMenu", buildData);

				break;
			default: 
				// Any other action opens the speed-up menu for this element.
				MenuMgr.instance.PushMenu("SpeedUpMenu", element, "trans_pop");
				break;
			}
		}
	}
		
	protected virtual void extraButtonHandler(object clickParam){
		// Clicks do nothing unless the element shows the extra button.
		if(element.showExtraButton){
			
			switch (element.extraBtnAction)
			{
			case "SURVEY":
				MarchVO marchVO = element as MarchVO;
				March.instance().startSurvey(marchVO, marchVO.marchId, marchVO.marchType, marchVO.cityId, new CompilerGenerated.HashObjectHandler(March.instance().surveyError));
				break;
			
			case "CANCEL":
				MarchVO marchVO1 = element as MarchVO;
				// The cancel request is sent only when the user confirms, and the dialog then
				// closes itself.
				ConfirmDialog dialog = MenuMgr.getInstance().getConfirmDialog();
                dialog.setLayout(600, 320);
                dialog.setContentRect(70, 75, 0, 140);
				dialog.setButtonText(Datas.getArString("Common.Confirm"),Datas.getArString("Common.Close_Button"));
				MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("MessagesModal.CancelSurvey"), "", new CompilerGenerated.NoArgHandler(delegate(){
					March.instance().cancelSurvey(marchVO1, marchVO1.marchId, marchVO1.marchType, marchVO1.cityId, null);
					dialog.close();
					}), null);
				break;
			default: 
				break;
			}
		}
	}

	virtual public QueueItem getElement(){
		return element;
	}
	
	virtual public QueueItem clearElement(){
		// This always returns null; willBeRemoved then reports the slot as removable.
		element = null;
		return element;
	}
}
