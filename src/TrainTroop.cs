/*
 * CallbackCallable wraps a plain Action as a Boo ICallable for the barracks and dialog callbacks;
 * Call ignores its arguments and returns null. TrainTroop is the submenu for one troop type. Tab 0
 * trains up to trainMax units and tab 1 dismisses up to the owned count. The slider and the count
 * box are kept in step: slider changes write the text, and typed text is filtered, clamped and
 * written back to the slider. Update recomputes the training time only when the slider value has
 * changed. Train and DisMiss act on the slider value and do nothing when it is zero.
 */
using System;

internal class CallbackCallable : Boo.Lang.ICallable
{
	private readonly Action callback;

	public CallbackCallable(Action callback)
	{
		this.callback = callback;
	}

	public object Call(object[] args)
	{
		// A null callback is allowed; Call then does nothing.
		if (callback != null)
		{
			callback();
		}
		return null;
	}
}

[Serializable]
public class TrainTroop : SubMenu
{
	public StarRating 	attack;		//	攻击力
	public StarRating 	health;		//	生命
	public Label 		load;		//	运载
	public Label 		speed;		//	速度
	public Label 		owned;
	public Slider slider;
	public InputText trainCnt;
	public Button btnTrain;
	public Label trainTime;
	public Label icon;
	public Label troopName;
	public SimpleLabel description;
	public SimpleLabel propertyBack;
	public SimpleLabel trainAreaBack;
	public SimpleLabel reconBack;
	public SimpleLabel unitUnlock;
	public RequireContent reqCon;
	public ToolBar tab;
	public Label win;
	public Label lose;
	public Label upkeepTitle;
	public Label upkeep;
	public Label might;
	public StarRating level;
	public Label		l_type=null;
	public Label		l_ribbon=null;	//	飘带背景
	
	protected Barracks.TroopInfo troopInfo;
	protected int maxTroop;
	protected int selectedTab;
	protected int lastTab;
	/// <summary>
	/// Whether all requirements were met when the troop was opened. Without it the train controls
	/// are replaced by the locked message, except on the dismiss tab.
	/// </summary>
	private bool bValide;
	/// <summary>
	/// The slider value for which trainTime was last computed, compared in Update to spot changes.
	/// </summary>
	private long trainNum;
	
	public override void Init()
	{
		string text = Datas.getArString("Common.Train");
		string text2 = Datas.getArString("Common.Dismiss");
		this.tab.toolbarStrings = new String[2] { text, text2};
		this.unitUnlock.txt = Datas.getArString("Common.UnitLocked");
		this.upkeepTitle.txt = Datas.getArString("Common.UpKeep")+": ";
		this.upkeep.rect.x = this.upkeepTitle.rect.x + this.upkeepTitle.GetWidth() + 10;
		this.btnTrain.txt = text;
		this.btnTrain.OnClick = new Action<object>(Train);
		this.reqCon.setMaxShowNum(4);
		this.reqCon.Init();
		this.reqCon.setFrameVisible(false);
		this.tab.Init();
		if (UnityEngine.RuntimePlatform.Android == UnityEngine.Application.platform)
		{
			// On Android the input field is not hidden.
			this.trainCnt.hidInput = false;
		}
		this.trainCnt.type = UnityEngine.TouchScreenKeyboardType.NumbersAndPunctuation;
		this.trainCnt.filterInputFunc = this.handlerFilterInputFunc;
		this.trainCnt.inputDoneFunc = this.handlerInputDoneFunc;
		this.trainCnt.Init();
		this.slider.valueChangedFunc = this.handlerSliderValueChanged;
		this.icon.useTile = true;
		
		this.reqCon.scroll.SetResposeAngle(60f);
		this.tab.indexChangedFunc = this.ChangeTab;
		
		l_type.useTile = true;
		l_type.drawTileByGraphics = true;
		// Placeholder tile; OnPush sets the real one through TileName from the troop's actType.
		l_type.tile = TextureMgr.instance().UnitSpt().GetTile(null);
		level.Text			=	String.Empty;

		l_ribbon.useTile = true;
		l_ribbon.tile	=	TextureMgr.instance().UnitSpt().GetTile("level_system_bg");
		l_ribbon.drawTileByGraphics = true;
		this.troopInfo = null;
	}
	
	public override void OnPush(object param)
	{
		this.troopInfo = (param as Barracks.TroopInfo);
		this.attack.Text = Datas.getArString("Common.Attack")+": ";
		if (troopInfo.attackRate == 0)
			attack.Text += "-";
		this.attack.Rate = troopInfo.attackRate;
		this.health.Text = Datas.getArString("Common.Life")+": ";
		if (troopInfo.lifeRate == 0)
			health.Text += "-";
		this.health.Rate = troopInfo.lifeRate;
		this.load.txt = Datas.getArString("Common.Load")+": " +troopInfo.load;
		this.speed.txt = Datas.getArString("Common.Speed")+": " + troopInfo.speed;
		this.might.txt = Datas.getArString("Common.Might")+": " + troopInfo.might;
		this.upkeep.txt = "" + troopInfo.upkeep;
		troopInfo.requirements = Utility.instance().checkreq("u", troopInfo.typeId, 1);
		this.reqCon.showRequire(troopInfo.requirements);
		bValide = reqCon.req_ok;
		
		this.troopName.txt = troopInfo.troopName;
		// The train tab opens at the maximum trainable count, with the slider and text both set to
		// it.
		maxTroop = Barracks.instance().trainMax(troopInfo.typeId);
		trainNum = maxTroop;
		this.trainCnt.txt = ""+ maxTroop;
		this.owned.txt = Datas.getArString("Common.youOwn") + "\n" + this.troopInfo.owned;
		this.slider.Init(maxTroop);
		this.slider.SetCurValue(maxTroop);
		string name = "ui_" + this.troopInfo.typeId;
		this.icon.tile = TextureMgr.instance().UnitSpt().GetTile(name);
		
		// The training time is computed for the slider's actual value, which may differ from
		// maxTroop if the slider adjusts it.
		trainNum = this.slider.GetCurValue();
		int needed = (int)(Barracks.instance().trainTime(troopInfo.typeId, (int)trainNum));
		this.trainTime.txt = _Global.timeFormatStr(needed);
		// Back goes through the BarrackMenu instance so that its PopSubMenu override resets its
		// detail state.
		this.btnBack.OnClick = new Action<object>(delegate(object parram)
		{
			BarrackMenu barrackMenu = MenuMgr.getInstance().getMenu("BarrackMenu") as BarrackMenu;
			if(barrackMenu)	barrackMenu.PopSubMenu();
		});
		tab.SelectTab(0);
		trainTime.SetVisible(true);
		btnTrain.OnClick = new Action<object>(Train);
		this.btnTrain.txt = Datas.getArString("Common.Train");
		this.slider.Init(maxTroop);
		this.slider.SetCurValue(maxTroop);
		this.trainCnt.txt = ""+ maxTroop;
		this.description.txt = troopInfo.description;
		// win is stacked 5 pixels below lose when a lose text exists. For example, lose at y 300
		// with a text height of 40 puts win at y 345. Without a lose text, win takes lose's y.
		int num = (int)this.lose.rect.y;
		if (Datas.IsExistString("UnitCharacter.u" + this.troopInfo.typeId + "_lose"))
		{
			this.lose.txt = Datas.getArString("UnitCharacter.u" + this.troopInfo.typeId + "_lose");
			this.lose.rect.height = (float)this.lose.GetTxtHeight();
			num += (int)(this.lose.rect.height + 5);
		}
		else
		{
			this.lose.txt = string.Empty;
		}
		if (Datas.IsExistString("UnitCharacter.u" + this.troopInfo.typeId + "_win"))
		{
			this.win.txt = Datas.getArString("UnitCharacter.u" + this.troopInfo.typeId + "_win");
			this.win.rect.y = num;
			this.win.rect.height = (float)this.win.GetTxtHeight();
		}
		else
		{
			this.win.txt = string.Empty;
		}
		level.Rate			=	troopInfo.level;

		l_type.TileName = "troop_type" + troopInfo.actType;
		// Centres the stars in a 70-pixel area starting at x 505. For example, starWidth 14 and
		// level 3 give 505 + (70 - 42) / 2 = 519.
		level.rect.x		=	505 + (70 - level.starWidth * troopInfo.level) / 2;
	}
	
	public override void DrawItem()
	{
		this.troopName.Draw();
		this.description.Draw();
		this.btnBack.Draw();
		this.trainAreaBack.Draw();
		
		DrawStats();
		DrawTab();
		DrawTrainArea();
		this.icon.Draw();
		l_ribbon.Draw();
		l_type.Draw();
		level.Draw();
		// Requirements are shown on the train tab, and on both tabs for a locked troop.
		if (this.tab.selectedIndex == 0 || troopInfo.bLocked)
		{
			this.reqCon.Draw();
		}

	}
	
	public virtual void DrawTab()
	{
		this.selectedTab = this.tab.Draw();
	}
	
	public virtual void ChangeTab()
	{
		if (this.tab.selectedIndex == 0)
		{
			this.btnTrain.OnClick = new Action<object>(this.Train);
			this.btnTrain.txt = Datas.getArString("Common.Train");
			this.slider.Init(maxTroop);
			this.slider.SetCurValue(maxTroop);
			this.trainCnt.txt = ""+ maxTroop;
			this.trainTime.SetVisible (true);
		}
		else
		{
			btnTrain.OnClick = new Action<object>(this.DisMiss);
			this.btnTrain.txt = Datas.getArString("Common.Dismiss");
			this.slider.Init (troopInfo.owned);
			this.slider.SetCurValue (0);
			trainCnt.txt = "0";
			this.trainTime.SetVisible (false);
		}
	}
	
	public virtual void DrawStats()
	{
		this.attack.Draw();
		this.health.Draw();
		this.load.Draw();
		this.speed.Draw();
		this.upkeepTitle.Draw();
		this.upkeep.Draw();
		this.might.Draw();
		this.lose.Draw();
		this.win.Draw();
	}
	
	public virtual void DrawTrainArea()
	{
		// The dismiss tab always allows the slider, because dismissing owned units does not depend
		// on the train requirements.
		if (bValide || this.tab.selectedIndex == 1)
		{
			this.slider.Draw();
			this.trainCnt.Draw();
			this.btnTrain.Draw();
			if (this.tab.selectedIndex == 0)
				this.trainTime.Draw();
			this.owned.Draw();
		}
		else
		{
			this.unitUnlock.Draw();
		}
	}
	
	public override void Update()
	{
		// Training time is requested from Barracks only when the slider moved, not every frame.
		if (this.trainNum != this.slider.GetCurValue())
		{
			trainNum = this.slider.GetCurValue();
			int needed = (int)(Barracks.instance().trainTime(troopInfo.typeId, (int)trainNum));
			this.trainTime.txt = _Global.timeFormatStr(needed);
		}
		// Requirement content is refreshed every frame.
		this.reqCon.ForceUpdate(true);
	}
	
	public override void DrawBackground()
	{
		this.propertyBack.Draw();
	}
	
	public virtual void Train(object param)
	{
		if (this.slider.GetCurValue() <= 0)
		{
			return;
		}
		Boo.Lang.ICallable callback = new CallbackCallable(delegate
		{
			MenuMgr.instance.OnTrain();
			MenuMgr.instance.UpdateTrainProgress();
		});
		Barracks.instance().trainUnit(this.troopInfo.typeId, (int)this.slider.GetCurValue(), 0, callback);
	}
	
	public virtual void DisMiss(object param)
	{
		if (this.slider.GetCurValue() <= 0)
		{
			return;
		}
		ConfirmDialog confirmDialog = PushCustomDialog(Datas.getArString("MessagesModal.DismissTroops"), string.Empty, new CallbackCallable(Confirm_Dismiss), null);
		confirmDialog.setButtonText(Datas.getArString("Common.Dismiss"), Datas.getArString("Common.Cancel"));
	}
	
	public override void UpdateData()
	{
		if (troopInfo == null)
		{
			return;
		}
		if (tab.selectedIndex == 0)
		{
			maxTroop = Barracks.instance().trainMax(troopInfo.typeId);
			btnTrain.OnClick = new Action<object>(this.Train);
			slider.Init(maxTroop);
			// The recomputed maximum becomes the slider range, but the previously chosen count is
			// kept instead of being reset to the new maximum.
			slider.SetCurValue(trainNum);
			trainCnt.txt = "" + trainNum;
		}
		else
		{
			btnTrain.OnClick = new Action<object>(this.DisMiss);
			slider.Init (troopInfo.owned);
			slider.SetCurValue (0);
			trainCnt.txt = "0";
			this.owned.txt = "" + this.troopInfo.owned;
		}
	}
	protected virtual void handlerSliderValueChanged(long val)
	{
		this.trainCnt.txt = "" + val;
	}
	
	protected virtual string handlerFilterInputFunc(string oldStr, string newStr)
	{
		// The limit is maxTroop on the train tab and the owned count on the dismiss tab.
		int max = this.maxTroop;
		if (tab.selectedIndex != 0)
		{
			max = this.troopInfo.owned;
		}
		string str = _Global.FilterStringToNumberStr(newStr);
		int num = 0;
		if (str != string.Empty)
		{
			try
			{
				num = _Global.INT32(str);
			}
			catch (OverflowException)
			{
				// Digits too large for an int fall back to the current limit.
				num = max;
			}
		}
		num = ((num <= 0) ? 0 : num);
		// For example, with a limit of 500, typing 9999 sets the slider to 500 and the box to
		// "500". A result of 0 leaves the box empty while the slider goes to 0.
		num = ((num < max) ? num : max);
		this.slider.SetCurValue(num);
		return (num == 0) ? string.Empty : ("" + num);
	}
	
	public virtual string handlerInputDoneFunc(string input)
	{
		string result;
		// Input with no digits when editing ends resets both the slider and the box to 0.
		if (_Global.FilterStringToNumberStr(input) == string.Empty)
		{
			this.slider.SetCurValue(0L);
			this.trainCnt.txt = "0";
			result = "0";
		}
		else
		{
			result = input;
		}
		return result;
	}
	
	protected virtual ConfirmDialog PushCustomDialog(string content, string title, Boo.Lang.ICallable okFun, Boo.Lang.ICallable cancelFun)
	{
		// The shared dialog is laid out before PushConfirmDialog shows it, and it is returned so
		// that the caller can relabel its buttons.
		ConfirmDialog confirmDialog = MenuMgr.getInstance().getConfirmDialog();
		confirmDialog.setLayout(600, 320);
		confirmDialog.setContentRect(70, 75, 0, 140);
		confirmDialog.setDefaultButtonText();
		MenuMgr.getInstance().PushConfirmDialog(content, title, okFun, cancelFun);
		return confirmDialog;
	}
	
	protected virtual void Confirm_Dismiss()
	{
		// The dialog is popped first, and the dismiss count is the slider value at the moment of
		// confirming.
		MenuMgr.getInstance().PopMenu(string.Empty);
		Barracks.instance().dismissDo(this.troopInfo.typeId, (int)this.slider.GetCurValue());
	}
	
	public virtual void Clear()
	{
		this.reqCon.Clear();
	}
}
