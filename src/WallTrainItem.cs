/*
 * Draws one row of the wall training queue for a single Walls.TrainInfo. SetRowData fills the
 * labels, icon and progress bar and wires the cancel and speed-up buttons. Draw and Update both
 * compare startTime with GameMain.unixtime(): a running entry shows speed-up, progress and time
 * left, while a queued one shows its total time and a waiting message. Cancel calls
 * Walls.removeFortifications and broadcasts CANCEL_TRAINING on success.
 */
using UnityEngine;

/// <summary>
/// wall item in  wall train queue list
/// </summary>
[System.Serializable]
public class WallTrainItem: ListItem {

	public Label trainTime;
	public Label leftTime;	
	protected Walls.TrainInfo troopInfo;
	public Label owned;
	public Label seperateLine;
	public Button btnCancel;
	public ProgressBar progress;
	
	public SimpleLabel  wait;
	

	public override void Init () {
		btnCancel.txt = Datas.getArString("Common.Cancel");
		btnSelect.txt = Datas.getArString("Common.Speedup");
		icon.useTile = true;		
	
		seperateLine.setBackground("between line_list_small",TextureType.DECORATION);
		seperateLine.rect.height = 4;

		progress.setBackground("progress_bar_bottom",TextureType.DECORATION);
	}
	

	public override void SetRowData (object data)
	{
		troopInfo =  data as Walls.TrainInfo;
		title.SetFont(FontSize.de_Content,FontType.Bold);
		title.txt = troopInfo.itemName;
		owned.txt = Datas.getArString("Common.Train") + ":"+ troopInfo.quant; 
		
		// The speed-up click param is the whole TrainInfo, and SpeedUp also passes troopInfo to
		// SpeedUpMenu.
		btnSelect.clickParam = troopInfo;
					
		btnCancel.SetVisible(troopInfo.canCancel);
		
		btnCancel.OnClick = CancelTrain;
		btnSelect.OnClick = SpeedUp;		
		trainTime.txt = _Global.timeFormatStr(troopInfo.needed);

		// Icon tile name built from the item type, for example type 5 gives "ui_5".
		string itemIconTileName = "ui_" + troopInfo.itemType;
		icon.tile =  TextureMgr.instance().UnitSpt().GetTile(itemIconTileName);
		// The bar spans 0 to the total needed time; Update moves it by elapsed time.
		progress.Init( troopInfo,0.0f,  troopInfo.needed);
		description.txt = trainTime.txt;
		wait.txt = Datas.getArString("OpenBarracks.TroopsWaitTraining");
	}
		
	public override int Draw ()
	{
		// Rows drawn before SetRowData draw nothing.
		if ( troopInfo == null )
			return 0;
		
		GUI.BeginGroup(rect);
		
		title.Draw();
		icon.Draw();

		owned.Draw ();
		if(troopInfo.startTime <= GameMain.unixtime())
		{
			btnSelect.Draw();
			progress.Draw();
			
			leftTime.Draw();
		}
		else
		{
			description.Draw();
			wait.Draw();
		}
		
		btnCancel.Draw();		
		seperateLine.Draw();
		
		GUI.EndGroup();
		return -1;
	}
	

	public virtual void CancelTrain (object param)
	{
		CYNcallback cancel = delegate(){
			MenuMgr.getInstance().sendNotification(Constant.Notice.CANCEL_TRAINING,null);
		};		
		// Passes every field of the entry, and the notification callback is wrapped as a
		// CallableDelegate.
		Walls.instance().removeFortifications(troopInfo.id, troopInfo.cityId, troopInfo.itemType, troopInfo.quant, troopInfo.endTime, troopInfo.startTime, troopInfo.needed, new CallableDelegate(cancel));
	}
	

	public virtual void SpeedUp (object param)
	{
		MenuMgr.instance.PushMenu("SpeedUpMenu",troopInfo,"trans_pop");
	}

	public override void Update ()
	{
		if(troopInfo.startTime <= GameMain.unixtime())
		{
			long timeRemaining = troopInfo.timeRemaining;
			leftTime.txt = _Global.timeFormatStr(timeRemaining);
			// Progress is elapsed time: with needed 600 and 150 remaining, the bar shows 450 of
			// 600.
			progress.SetCurValue(troopInfo.needed - troopInfo.timeRemaining);		
		}
	}
}
