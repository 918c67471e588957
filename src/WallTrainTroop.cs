/*
 * Shows a submenu for one wall defense unit and lets the player train it. OnPush takes a
 * Walls.TroopInfo and fills its stats, requirements and texts. It sets the slider and the number
 * box to the maximum from Walls.trainMax and lays out the lose and win texts. The slider, the text
 * box and trainNum are kept in step: slider changes write the box, and typed text is clamped to
 * 0..maxTroop and moves the slider. Update recomputes the train time whenever the slider value
 * differs from trainNum. Train sends the slider amount to Walls.trainDefense, UpdateData resets
 * the slider when the maximum may have changed, and the back button pops this submenu from
 * WallMenu.
 */
using UnityEngine;

/// <summary>
///  u created item detail scene
/// </summary>
[System.Serializable]
public class WallTrainTroop : SubMenu {
	public StarRating attack;			// army power [attack]
	public StarRating health;			// army power [health]
	public Label load;				// army might
	public Label owned;				// you own
	public Slider slider;
	public InputText trainCount;				// ui slider number
	public Button btnTrain;
	public Label trainTime;			//train needed time
	public Label icon;
	public Label troopName;			// troopName	
	public Label trainLabel;			// group label
	public Label LimitLabel;			// group label
	public SimpleLabel unitUnlock;


	public RequireContent reqCon;

	/// <summary>
	/// Set in OnPush; UpdateData returns early until it is set.
	/// </summary>
	protected Walls.TroopInfo troopInfo;
	/// <summary>
	/// Upper bound for the slider and for typed counts.
	/// </summary>
	protected int maxTroop;
	protected int lastTab;
	
	/// <summary>
	/// Copy of reqCon.req_ok taken after the requirements are shown.
	/// </summary>
	bool bValide;
	public SimpleLabel description;
	public SimpleLabel propertyBack;
	public SimpleLabel trainAreaBorder;
	public Label win;
	public Label lose;
	public StarRating level;

	public Label l_type;
	public Label l_ribbon;


	override	public	void	Init()
	{		
		string Train = Datas.getArString("Common.Train");
		unitUnlock.txt = Datas.getArString("Common.UnitLocked");

		btnTrain.txt = Train;
		btnTrain.OnClick = this.Train;
		
		trainCount.type = TouchScreenKeyboardType.NumberPad;
		trainCount.filterInputFunc = handlerFilterInputFunc;
		trainCount.inputDoneFunc = handlerInputDoneFunc;
		
		trainCount.Init();
	
		slider.valueChangedFunc = handlerSliderValueChanged;	
		
		reqCon.Init ();
		reqCon.setFrameVisible(false);

		icon.useTile = true;
		// The tile is fetched once here; OnPush changes only its name for each unit.
		icon.tile = TextureMgr.instance ().UnitSpt ().GetTile (null);

		reqCon.scroll.SetResposeAngle (60);

		l_type.useTile = true;
		l_type.drawTileByGraphics = true;
		l_type.tile = TextureMgr.instance ().UnitSpt ().GetTile (null);
		level.Text = string.Empty;

		l_ribbon.useTile = true;
		l_ribbon.tile = TextureMgr.instance().UnitSpt().GetTile("level_system_bg");
		l_ribbon.drawTileByGraphics = true;
		trainAreaBorder.setBackground("square_black",TextureType.DECORATION);
	}
	
	protected virtual void handlerSliderValueChanged(long val)
	{
		trainCount.txt = string.Empty + val;
	}
	
	//onpush
	override	public	void	OnPush(object param)
	{
		troopInfo = param as Walls.TroopInfo;
		
		
		attack.Text = Datas.getArString("Common.Attack") + ": ";
		if( troopInfo.attackRate == 0)
			attack.Text += "-";
		attack.Rate = troopInfo.attackRate;
		
		health.Text = Datas.getArString("Common.Life") + ": ";
		if( troopInfo.lifeRate == 0)
			health.Text += "-";
		health.Rate = troopInfo.lifeRate;
		
		load.txt = Datas.getArString("Common.Might") + ":" + troopInfo.might;
		
		// Requirements are recomputed on every push and stored on the TroopInfo before reqCon
		// shows them.
		troopInfo.requirements = Utility.instance().checkreq("f",troopInfo.typeId,1);
		reqCon.showRequire(troopInfo.requirements);

		bValide = reqCon.req_ok;	

		troopName.txt = troopInfo.troopName;	
		trainLabel.txt = Datas.getArString("Common.Train");
		
		
		maxTroop = (int)Walls.instance().trainMax(troopInfo.typeId);

		LimitLabel.txt = Datas.getArString("Common.Limit") + ":" + maxTroop;
		
		// trainNum starts at the maximum and is then read back from the slider, so Update sees no
		// change on the first frame.
		trainNum = maxTroop;
		
		trainCount.txt = string.Empty+maxTroop;
		
		owned.txt = Datas.getArString("Common.youOwn") + "\n" + troopInfo.owned;
			
		
		
		slider.Init(maxTroop);
		slider.SetCurValue(maxTroop);

		string itemIconTileName = "ui_" + troopInfo.typeId;
		
		icon.tile.name = itemIconTileName;		
		
		trainNum = (int)slider.GetCurValue();
		int needTime = (int)Walls.instance().trainTime(troopInfo.typeId, trainNum);
		trainTime.txt = _Global.timeFormatStr(needTime);
		
		btnBack.OnClick = delegate(object parram) {
			WallMenu menu = MenuMgr.getInstance().getMenu("WallMenu") as WallMenu;
			
			if(menu) menu.PopSubMenu();
		};

		description.txt = troopInfo.description;

		// Win text goes below the lose text: with lose at y 300 and height 40, win is placed at
		// 345. Without lose text, win takes lose's original y.
		int ypos = (int)lose.rect.y;
		if( !string.IsNullOrEmpty(Datas.getArString("fortCharacter." + "f"+troopInfo.typeId+"_lose") ))
		{
			lose.txt = Datas.getArString("fortCharacter." + "f"+troopInfo.typeId+"_lose");
			lose.rect.height = lose.GetTxtHeight();
			ypos = (int)(ypos + (lose.rect.height + 5));
			
		}else {
			lose.txt = string.Empty;
		}

		if( !string.IsNullOrEmpty(Datas.getArString("fortCharacter." + "f"+troopInfo.typeId+"_win") ))
		{
			win.txt = Datas.getArString("fortCharacter." + "f"+troopInfo.typeId+"_win");
			win.rect.y = ypos;
			win.rect.height = win.GetTxtHeight();
			
		}else {
			win.txt = string.Empty;
		}
		level.Rate = troopInfo.level;
		l_type.tile.name = "troop_type" + troopInfo.actType;
		// Centres the stars in a 70-wide area starting at x 505: with starWidth 20 and level 2, x
		// = 505 + 15 = 520.
		level.rect.x = 505 + (70 - level.starWidth * troopInfo.level) / 2;
	}


	override	public	void	DrawItem()
	{		
		troopName.Draw();
		description.Draw ();
		btnBack.Draw();
		trainAreaBorder.Draw();
		DrawStats();
		
		// Locked units show the unlock message in place of the training controls.
		if( !troopInfo.bLocked )
			DrawTrainArea();		
		else 
			unitUnlock.Draw();
		icon.Draw();


		l_ribbon.Draw();
		l_type.Draw ();
		level.Draw ();

		reqCon.Draw();
	}
	
	public virtual void DrawStats()
	{
		attack.Draw();
		health.Draw();
		load.Draw();
		lose.Draw ();
		win.Draw ();
	}
	
	public virtual void DrawTrainArea()
	{
		trainLabel.Draw();
		LimitLabel.Draw();
		slider.Draw();
		trainCount.Draw();
		btnTrain.Draw();
		trainTime.Draw();
		
		owned.Draw();
	}
	
	public override void DrawBackground()
	{
		propertyBack.Draw();
	}
	
	/// <summary>
	/// start to train the troop
	/// </summary>
	public virtual void Train (object param)
	{
		// A zero amount sends nothing.
		if (slider.GetCurValue() <= 0)	return;
		
		CYNcallback success = delegate() {
			MenuMgr.instance.OnTrain();
			MenuMgr.instance.UpdateTrainProgress();
		};
		
		Walls.instance().trainDefense (troopInfo.typeId, (int)slider.GetCurValue(), 0, new CallableDelegate(success));
	}
	
	int trainNum;
	override	public	void	Update()
	{
		// Recomputing only when the value changes avoids calling trainTime every frame.
		if( trainNum != slider.GetCurValue() ) {
			trainNum = (int)slider.GetCurValue();
			int needTime = (int)Walls.instance().trainTime(troopInfo.typeId, trainNum);
			trainTime.txt = _Global.timeFormatStr(needTime);		
		}
		
		reqCon.ForceUpdate(true);
		
	}
	public override	void	UpdateData()
	{
		
		if( troopInfo == null )		return ;
		
		maxTroop = (int)Walls.instance().trainMax(troopInfo.typeId);
		slider.Init(maxTroop);
		slider.SetCurValue(maxTroop);
	}


	protected virtual string handlerFilterInputFunc(string oldStr,string newStr)
	{
		// The number parsed from the filtered text is clamped to 0..maxTroop and pushed to the
		// slider. With maxTroop 50, a parsed 120 becomes 50 and the box shows "50"; 0 leaves the
		// box empty and the slider at 0.
		string head = _Global.FilterStringToNumberStr(newStr);
		int count = 0;
		if(  head != string.Empty )	
			count = _Global.INT32(head);
		count = (count > 0)?count:0;
		count = (count <= maxTroop)?count:maxTroop;
		
		slider.SetCurValue(count);
		if( count == 0 )
			return string.Empty;
		else
			return string.Empty+count;
	}
	
	public virtual string handlerInputDoneFunc(string input)
	{
		string head;
		// When no number remains after filtering, the slider and box are both set to 0; otherwise
		// the input is returned unchanged.
		if(_Global.FilterStringToNumberStr (input) == string.Empty) {
			slider.SetCurValue(0);
			trainCount.txt = "0";
			return "0";
		} else {
			head = input;
		}
		return head;
	}

	public virtual void Clear()
	{
		reqCon.Clear ();

	}
}
