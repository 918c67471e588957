/*
 * Popup that shortens a running queue item (research, building, training, march, wilderness,
 * fortify or scout) with speed-up items, a gem-paid instant finish, or an alliance help request.
 * OnPush stores the QueueItem, maps its queue type to a speed-up action id, asks the shop for data
 * so SetItems can build the item rows, and sets up the progress bar. Each Update recomputes time
 * left from the end time, moves the bar, refreshes the instant-finish price, and pops the menu
 * once time is up and the bar state is zero. Notifications refresh the help button, gem count and
 * item rows, and UpdateItems can flag the menu to close after the bar's completion animation.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class SpeedUpMenu : PopMenu, IEventHandler {
	public Label separateLine1;

	public Label timeTxtLabel;
	public Label timeIconLabel;
	public PercentBar percentBar;
	public Button instantFinishBtn;
	public Button btn_allianeHelp;//alliance help activate - speed up menu

	public Label l_allianceHelpCount;
	public ScrollList listView;
	public SpeedUpItem speedUpItem;

    public Label l_gem_label;
    public Label l_gem;

	/// <summary>
	/// Queue item being sped up; all timing and alliance help state is read from it.
	/// </summary>
	QueueItem speedUpData;
	int typeId;

	/// <summary>
	/// Time left, in seconds, when the instant-finish price was last written; Update rewrites the
	/// price only after more than 60 further seconds pass, e.g. set at 3600, refreshed when time
	/// left reaches 3539.
	/// </summary>
	long onMinAgo;	

	Array data;
	/// <summary>
	/// Set by UpdateItems when the queue is done, so Update closes the menu only after the
	/// completion animation, when the bar state returns to zero.
	/// </summary>
	bool isCloseAfterAnimationFinish = false;

	public SpeedUpMenu(){
		data = new Array();
	}

	public override void Init(){
		base.Init();
		
		listView.Init(speedUpItem);
		title.txt = Datas.getArString("Common.Speedup");
		separateLine1.setBackground("between line", TextureType.DECORATION);
		
		l_gem_label.txt = Datas.getArString("Common.Gems");
        l_gem_label.Init();
        l_gem_label.SetFont();

        // Places the gem count right after the label; Init and SetFont must run first so GetWidth
        // measures the final text.
        l_gem.rect.x = l_gem_label.rect.x + l_gem_label.GetWidth();

	    isCloseAfterAnimationFinish = false;
        btnClose.OnClick = OnCloseClick;
        // Routes row actions from the list back to handleItemAction.
        listView.itemDelegate = this;
	}

	public override void Update(){
		listView.Update();

		long timeLeft = getTimeLeft();
		// Clamped so the timer shows zero rather than a negative value once the end time has
		// passed.
		if (timeLeft < 0) timeLeft = 0;
		timeTxtLabel.txt = _Global.timeFormatStr(timeLeft);
		if(speedUpData.endTime > 0 && timeLeft > 0) {  
			// The bar value is elapsed seconds: with start 1000, end 1600 and 200 left it is 600 -
			// 200 = 400.
			percentBar.update(speedUpData.endTime - speedUpData.startTime - timeLeft);

			if(onMinAgo-timeLeft > 60){
				instantFinishBtn.txt =  SpeedUp.instance().getTotalGemCost((int)timeLeft) + " " + Datas.getArString("SpeedUp.BuyInstantFinish");
				onMinAgo = timeLeft;
			}

			// A wilderness item whose tile became free to survey closes the menu and sends its id
			// with the notice.
			if(speedUpData.classType == QueueType.WildernessQueue && (speedUpData as WildernessVO).tileStatus == Constant.WildernessState.FREETOSURVEY){
				close();
				MenuMgr.getInstance().sendNotification(Constant.Notice.SPEED_WILDER_OK, speedUpData.id);
			}
		} else if(!isCloseAfterAnimationFinish && percentBar.getCurBarState() == 0) 
			MenuMgr.getInstance().PopMenu("SpeedUpMenu");
		
		if(isCloseAfterAnimationFinish && percentBar.getCurBarState()==0) 
			MenuMgr.getInstance().PopMenu("SpeedUpMenu");

		percentBar.Update();

		if((MenuMgr.instance.Chat as ChatMenu).whetherGetChat(false)) 
			(MenuMgr.instance.Chat as ChatMenu).getChat(true);
		
		// Other code sets helpNeedCheck to ask for a refresh; checkAllianceHelp clears it.
		if(speedUpData.helpNeedCheck) checkAllianceHelp();

	}
	
	public override void DrawItem(){
		separateLine1.Draw();
		listView.Draw();
		percentBar.Draw();
		timeIconLabel.Draw();
		timeTxtLabel.Draw();
		instantFinishBtn.Draw();
		btn_allianeHelp.Draw();
		l_allianceHelpCount.Draw();
        l_gem.Draw();
        l_gem_label.Draw();
	}

	public override void OnPush(object p){
		base.OnPush(p);
		
		speedUpData = p as QueueItem;
		
		QueueType qType = speedUpData.classType;
		// typeId is left unchanged if the queue type matches none of these branches.
		if(qType == QueueType.ResearchQueue) typeId = SpeedUp.PLAYER_ACTION_RESEARCH;
		else if(qType == QueueType.BuildingQueue) typeId = SpeedUp.PLAYER_ACTION_CONSTRUCT;
		else if(qType == QueueType.TrainningQueue) typeId = SpeedUp.PLAYER_ACTION_TRAIN;
		else if(qType == QueueType.MarchQueue) typeId = SpeedUp.PLAYER_ACTION_MARCH;
		else if(qType == QueueType.WildernessQueue) typeId = SpeedUp.PLAYER_ACTION_WILDER;
		else if(qType == QueueType.WallTrainingQueue) typeId = SpeedUp.PLAYER_ACTION_FORTIFY;
		else if(qType == QueueType.ScoutQueue) typeId = SpeedUp.PLAYER_ACTION_SCOUT;

		long i = speedUpData.timeRemaining;
		// Seeds the price-refresh reference from the item's remaining time.
		onMinAgo = (long) i;
		
		// SetItems runs as the callback once shop data is available.
		Shop.instance().getShopData(new CompilerGenerated.NoArgHandler(SetItems));
		
		percentBar.Init(
			speedUpData.endTime - speedUpData.startTime - getTimeLeft(),
			speedUpData.endTime - speedUpData.startTime,
			true
		);
		
		checkAllianceHelp();

	    l_gem.txt = Payment.instance().DisplayGems + "";
	}
	
	public override void OnPopOver(){
		listView.Clear();
	}
	
	public override void handleNotification(string type, object body){
		switch(type){
			case Constant.Notice.ALLIANCE_HELP_ARRIVED:
				checkAllianceHelp();
			break;
            case Constant.Notice.GEMS_UPDATED:
                l_gem.txt = Payment.instance().DisplayGems + "";
                break;
            case Constant.Notice.SPEEDUP_ITEMS_UPDATED:
                UpdateItems();
                break;
		}
	}
	
	protected virtual void checkAllianceHelp(){
		// The help UI shows only when the seed's allianceHelp config is not false and the player
		// has alliance diplomacies; the list shrinks to 520 to make room, otherwise it is 600
		// tall.
		if( !object.Equals(Datas.getHashObjectValue(GameMain.instance().getSeed(), "config.allianceHelp"), false) && 
		    GameMain.instance().getSeed()["allianceDiplomacies"] != null) {
			btn_allianeHelp.SetVisible(true);
			l_allianceHelpCount.SetVisible(true);
			listView.rect.height = 520;
			
			// Eligible items get a blue button that opens the request dialog; others get a grey
			// one whose handler only reports a missing alliance.
			if( speedUpData.canUseHelp() ) {
				btn_allianeHelp.changeToBlue();
				btn_allianeHelp.OnClick = handler_AllianceHelp;
			} else {
				btn_allianeHelp.changeToGrey();
				btn_allianeHelp.OnClick = handler_AllianceHelp_NotFit;
			}
		} else {
			btn_allianeHelp.SetVisible(false);
			l_allianceHelpCount.SetVisible(false);
			listView.rect.height = 600;
			btn_allianeHelp.OnClick = handler_AllianceHelp_NotFit;
		}
		
		btn_allianeHelp.txt = Datas.getArString("SpeedUp.Request_Alliance_Help");
		l_allianceHelpCount.txt = "(" + speedUpData.help_cur + "/" + speedUpData.help_max + ")";
		speedUpData.helpNeedCheck = false;
	}

	public override void OnPop(){
        FTEMgr.getInstance().hideFTE(FTEConstant.Step.SPEED_UP_CLICK_INSTANT);
	}
	
	public virtual long getTimeLeft(){
		// Seconds until the end time at the current unix time; negative once it has passed.
		return speedUpData.endTime - GameMain.unixtime();
	}
	
	public virtual void SetItems(){
		data.Clear();
		int itemId;
		long timeLeft = speedUpData.timeRemaining;
		Array itemList = SpeedUp.instance().sortSpeedUpItems(timeLeft);
		
		instantFinishBtn.SetVisible(true);
		instantFinishBtn.txt = SpeedUp.instance().getTotalGemCost((int)timeLeft) + " " + Datas.getArString("SpeedUp.BuyInstantFinish");
		instantFinishBtn.clickParam = new Hash { {"itemType", typeId} };
		// Clicks are ignored while the bar is animating, and the gem cost is recomputed from the
		// current remaining time, not taken from the label.
		instantFinishBtn.OnClick = delegate (object param){
			if(percentBar.getCurBarState()!=0)
				return;
			long timeLeft1 = speedUpData.timeRemaining;
			int gemCost = SpeedUp.instance().getTotalGemCost((int)timeLeft1);
			SpeedUp.instance().useInstantSpeedUp(RuntimeServices.UnboxInt32((param as Hashtable)["itemType"]), gemCost, SpeedUp.instance().getItemListString((int)timeLeft1), speedUpData.id);
		};

		HashObject itemlist = Datas.instance().itemlist();
		HashObject seed = GameMain.instance().getSeed();
		int itemCount = 0;
		Hashtable item = null;
		for(int t=0; t<itemList.length; t++){					
			itemId= RuntimeServices.UnboxInt32(itemList[t]);
			// Ids above BASEITEM_NUM are shifted by STANDERDITEM_COMP_CODE before inventory and
			// shop lookups.
			if(itemId > SpeedUp.BASEITEM_NUM)
				itemId += SpeedUp.STANDERDITEM_COMP_CODE;

			// An item missing from the seed inventory counts as zero owned.
			if( ( seed["items"]["i"+itemId] == null ) )
				itemCount = 0;
			else
				itemCount = _Global.INT32(seed["items"]["i"+itemId]);

			item = Shop.instance().getItem(Shop.SPEEDUP, itemId);
			// Shifted ids with none owned are skipped; base items are listed even at zero, along
			// with their shop entry.
			if (itemId > SpeedUp.STANDERDITEM_COMP_CODE && itemCount == 0)
				continue;
			data.push(new Hash {
				{"itemType", typeId},
				{"itemId", itemId},
				{"itemName", Datas.getArString("itemName."+"i"+itemId)},
				{"itemDesc", Datas.getArString("itemDesc."+"i"+itemId)},
				{"targetId", speedUpData.id},
				{"targetData", speedUpData},
				{"count", itemCount},
				{"item", item}
			});
		}
		listView.SetData(data);
		listView.ResetPos();
	}

	public virtual void UpdateItems(){
		HashObject seed = GameMain.instance().getSeed();
		//remove item which count is zero
		for (int i = 0; i < data.length; i ++) {
			var item = data[i] as Hashtable;
			var itemId = _Global.INT32(item["itemId"]);
			// Ids of 7 or less are never removed, however many are owned.
			if (itemId <= 7)
				continue;
			if (_Global.INT32(seed["items"]["i" + itemId]) == 0) {
				data.Splice(i, 1);
				// Stepping back after Splice rechecks the element that moved into index i.
				i--;
			}
		}

		listView.Update();
		long timeLeft = getTimeLeft();
		// With time left the bar animates to the new elapsed value; otherwise the completion
		// animation plays and Update pops the menu once it ends.
		if(speedUpData.endTime > 0) {  
			if(timeLeft>0) percentBar.updateWithAnimation(speedUpData.endTime - speedUpData.startTime - timeLeft);
			else {
				isCloseAfterAnimationFinish = true;
				percentBar.updateWithCompleteAnimation();
			}
		} else {
			isCloseAfterAnimationFinish = true;
			percentBar.updateWithCompleteAnimation();
		}
	}

	protected virtual void handler_AllianceHelp_NotFit(object param){
		// Shows an error only when the player has no alliance; otherwise the click does nothing.
		if(GameMain.instance().getSeed()["allianceDiplomacies"] == null)
			ErrorMgr.instance().PushError("", Datas.getArString("SpeedUp.Need_Alliance_4_Request_Help"));
	}

	protected virtual void handler_AllianceHelp(object param){
		ConfirmDialog confirm = MenuMgr.getInstance().getConfirmDialog();
		confirm.setDefautLayout();
		confirm.setContentRect(70, 140, 0, 400);
		confirm.setButtonText(Datas.getArString("Common.post"), Datas.getArString("Common.Cancel"));
		// Confirming with Post calls requestHelp; cancelling does nothing here.
		MenuMgr.getInstance().PushConfirmDialog(
			Datas.getArString("SpeedUp.Request_Alliance_Help_Content"), "", 
			new CompilerGenerated.NoArgHandler(requestHelp), null,
			true
		);
	}

	protected virtual void requestHelp(){	
		Alliance.getInstance().reqAllianceHelp(speedUpData, requestOk);
	}
	
	protected virtual void requestOk(HashObject result){
		// On success the item is marked sent, a toast shows, the button and count refresh, and a
		// chat help invite carries the item's level and name.
		if(RuntimeServices.ToBool(result["ok"].Value) ){
			speedUpData.helpSended();
			MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Post_Alliance_Help_OK"));
			checkAllianceHelp();
			
			Hash helpInvitee = new Hash {
				{"dlv", speedUpData.level},
				{"dName", speedUpData.itemName}
			};

            MenuMgr.getInstance().Chat.helpInviterItem(helpInvitee);
		}	
	}

	private void OnCloseClick(){
		MenuMgr.getInstance().PopMenu("SpeedUpMenu");
	}

	public override void handleItemAction(string action, object @params)
	{
		switch(action)
		{
		case Constant.Action.USE_SPEEDUP_ITEM:
		{
			// Speed-up item clicks are blocked while the bar is animating or the menu is waiting
			// to close.
			if(percentBar.GetCurstate()!=0 || isCloseAfterAnimationFinish)
				SpeedUp.instance().CanClickSpeedUpItem = false;
			else
				SpeedUp.instance().CanClickSpeedUpItem = true;


			break;
		}
		
		default:
			break;
		}
		
		
	}
}
