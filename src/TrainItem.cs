/*
 * Shows one row of the training queue, bound to a Barracks.TrainInfo by SetRowData. A row whose
 * startTime is still in the future is waiting: it draws the train time and wait text instead of
 * the speed-up button, progress bar and remaining time. Update refreshes the remaining time and
 * progress only once training has started. Cancelling calls removeTraining with the row's fields
 * and, in its callback, broadcasts CANCEL_TRAINING, which makes BarrackMenu re-check troop
 * requirements.
 */
using System;

[Serializable]
public class TrainItem : ListItem
{
	public Label		trainTime	=	null	;
	public Label		leftTime	=	null	;
	protected Barracks.TrainInfo		troopInfo	=	null	;
	public Label		owned;
	public Label		seperateLine;
	public Button		btnCancel	;
	public ProgressBar progress;
public SimpleLabel wait= null;
	protected bool		bWait		=	true	;
	
	public override void Init()
	{
		btnCancel.txt = Datas.getArString("Common.Cancel");
		btnSelect.txt = Datas.getArString("Common.Speedup");
		seperateLine.setBackground("between line_list_small", TextureType.DECORATION);
		progress.setBackground("progress_bar_bottom", TextureType.DECORATION);
		btnCancel.setBorder(30, 0, 30, 0);
		btnSelect.setBorder(30, 0, 30, 0);
		icon.useTile = true;
	}
	
	public override void SetRowData(object data)
	{
		troopInfo = (data as Barracks.TrainInfo);
		this.title.SetFont(FontSize.FONTSIZE_NOTICE, FontType.BOLD);
		this.title.txt = this.troopInfo.itemName;
		this.owned.txt = Datas.getArString("Common.Train")+":" + troopInfo.quant;
		btnSelect.clickParam = troopInfo;
		btnSelect.OnClick = new Action<object>((System.Object param) => {});
		btnCancel.SetVisible(this.troopInfo.canCancel);
		btnCancel.OnClick = new Action<object>(this.CancelTrain);
		btnSelect.OnClick = new Action<object>(this.SpeedUp);
		bWait = (troopInfo.startTime > GameMain.unixtime());
		trainTime.txt = _Global.timeFormatStr(troopInfo.needed);
		string name = "ui_" + troopInfo.itemType;
		icon.tile = TextureMgr.instance().UnitSpt().GetTile(name);
		// The bar's range runs from 0 to the total seconds needed, and Update moves it by the
		// elapsed time.
		progress.Init(troopInfo, 0, (float)troopInfo.needed);
		// The waiting layout draws description, so it shows the total train time.
		description.txt = trainTime.txt;
		wait.txt=Datas.getArString("OpenBarracks.TroopsWaitTraining");
	}
	
	public override int Draw()
	{
		// Rows without bound data draw nothing.
		if (troopInfo == null)	return 0;
		
		UnityEngine.GUI.BeginGroup(rect);
		title.Draw();
		icon.Draw();
		this.owned.Draw();
		if (troopInfo.startTime <= GameMain.unixtime())
		{
			btnSelect.Draw();
			this.progress.Draw();
			this.leftTime.Draw();
		}
		else 
		{
			this.description.Draw();
			this.wait.Draw();
		}
		btnCancel.Draw();
		seperateLine.Draw();
		UnityEngine.GUI.EndGroup();
		return -1;
	}
	
	public virtual void CancelTrain(object param)
	{
		// Every identifying field of the entry is passed back to Barracks. Only the callback tells
		// other menus that the queue changed.
		Barracks.instance().removeTraining(this.troopInfo.id, this.troopInfo.cityId, this.troopInfo.itemType, this.troopInfo.quant, this.troopInfo.endTime, this.troopInfo.startTime, this.troopInfo.needed, new CallbackCallable(delegate
		{
			MenuMgr.getInstance().sendNotification(Constant.Notice.CANCEL_TRAINING, null);
		}));
	}
	
	public virtual void SpeedUp(object param)
	{
		MenuMgr.instance.PushMenu("SpeedUpMenu", this.troopInfo, "trans_pop");
	}
	
	public override void Update()
	{
		if (troopInfo.startTime <= GameMain.unixtime())
		{
			long timeleft = this.troopInfo.timeRemaining;
			this.leftTime.txt = _Global.timeFormatStr(timeleft);
			// Progress is elapsed seconds: with needed 600 and timeRemaining 150 the bar sits at
			// 450 of 600.
			this.progress.SetCurValue((float)(troopInfo.needed - troopInfo.timeRemaining));
		}
	}
}
