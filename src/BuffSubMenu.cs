/*
 * Shows one buff's details: icon, description, a countdown to its end time, and a scroll view of
 * items that grant it. setData takes a Hashtable with endTime, des, type, id, icon and items keys
 * and lays out the page. It then fills the scroll view with one BuffSubMenuItem copy per item,
 * with blank spacers between them. For combat buffs with id 261 or 271, setData and
 * DrawPermonentLevelUp read three bonus entries from the game seed to build the bonus text and two
 * timer rows. Update ticks the main countdown, and resetSubmenuPage reloads the same type and id
 * from BuffAndAlert.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

[Serializable]
public class BuffSubMenu : UIObject
{
	public Button btnBack; //back button
	public Label icon;
	public Label description;
	
	public Label timeIcon;
	public Label timeLabel;
	public Label levelDesc;
	
	public BuffSubMenuItem item;
	
	public ComposedUIObj timeComponent;
	
	public Label timeLabel1;
	public Label timeIcon1;
	public Label levelDesc1;
	
	public ComposedUIObj timeComponent1;
	
	public Label permonentUpDesc;
	public Label permonentUpNum;
	
	public Label BuffDescription;
	
	public ScrollView scrollView;
	
	public Label blankErea;
	
	public Label line2;
	
	/// <summary>
	/// Record passed to setData. Draw reads its type and id every frame, so setData must run before
	/// the first Draw.
	/// </summary>
	Hashtable data = null;
	/// <summary>
	/// curTimer holds the last unix time read; oldTimer holds the time at which Update last
	/// refreshed the label.
	/// </summary>
	long curTimer = 0;
	long oldTimer = 0;
	
	/// <summary>
	/// True while endTimer is still ahead of the current time; Update stops ticking once it is
	/// false.
	/// </summary>
	bool updateTimer;
	long endTimer;
	
	int[] attackItems;
	int[] defenceItems;
	
	int buyItemId;
	
	bool isClickBtn1;
	
	public BuffSubMenu(){
		attackItems = new int []{261, 262, 281, 291 };
		defenceItems = new int []{271, 272, 301, 311 };
	}
	
	public override void Init ()
	{
		btnBack.Init();
		btnBack.OnClick = handleBack;
		icon.Init();
		description.Init();
		timeIcon.Init();
		timeLabel.Init();
		timeIcon1.Init();
		timeLabel1.Init();
		levelDesc.Init();
		levelDesc1.Init();
		permonentUpDesc.Init();
		permonentUpNum.Init();
		BuffDescription.Init();
		
		item.Init();
		
		scrollView.Init();
		// Builds each timer row from its label, icon and level text, so later code can show, hide
		// and place the row as a whole.
		timeComponent.component = new Label[]{timeLabel, timeIcon, levelDesc};
		timeComponent1.component = new Label[]{timeLabel1, timeIcon1, levelDesc1};
		
		line2.setBackground("between line", TextureType.DECORATION );
		
		timeLabel.setBackground("square_black2", TextureType.DECORATION );
		timeLabel1.setBackground("square_black2", TextureType.DECORATION );
		permonentUpDesc.setBackground("square_black2", TextureType.DECORATION );
	}
	
	public virtual void setData (object _para)
	{
		data = (Hashtable)_para;
		curTimer = GameMain.unixtime();
		endTimer = Convert.ToInt64(data["endTime"]);
		
		// Default layout; the combat branch below moves the timer row and the scroll view further
		// down.
		timeComponent.rect.y = 180;
		timeComponent1.SetVisible(false);

		// An end time at or before now hides the countdown and keeps Update from ticking it.
		if(endTimer > curTimer){
			updateTimer = true;
			timeComponent.SetVisible(true);
		}else{
			updateTimer = false;
			timeComponent.SetVisible(false);
		}
		
		scrollView.rect.y = 283;
		
		scrollView.rect.height = 500;

		description.txt = (string)data["des"];
		
		if(RuntimeServices.EqualityOperator(data["type"], Constant.BuffType.BUFF_TYPE_COMBAT)){
			levelDesc.SetVisible(true);
			timeComponent.rect.y = 203;
			
			int bonusValue = 0;
			
			HashObject seed = GameMain.instance().getSeed();
			if(RuntimeServices.EqualityOperator(data["id"], 261)){
				long _endTime1 = _Global.INT64(seed["bonus"]["bC2600"]["bT2601"]) - curTimer;
				long _endTime2 = _Global.INT64(seed["bonus"]["bC2600"]["bT2602"]) - curTimer;
				// Example: the first timer is active, the second has expired and the stored bonus
				// is 10, giving 20 + 0 + 10 = 30. The text then shows 30, and the shorter offsets
				// below apply.
				if(_endTime1 > 0) bonusValue += 20;
				if(_endTime2 > 0) bonusValue += 100;
				
				bonusValue += _Global.INT32(seed["bonus"]["bC2600"]["bT2603"].Value);
				description.txt = bonusValue <= 0 ? Datas.getArString("BuffDescription.IncreaseAttack") : Datas.getArString("BuffDescription.IncreaseAttackBy", (Array)new int[]{bonusValue});
			}else if(RuntimeServices.EqualityOperator(data["id"], 271)){
				long _endTime1 = _Global.INT64(seed["bonus"]["bC2700"]["bT2701"]) - curTimer;
				long _endTime2 = _Global.INT64(seed["bonus"]["bC2700"]["bT2702"]) - curTimer;
				if(_endTime1 > 0) bonusValue += 20;
				if(_endTime2 > 0) bonusValue += 100;
				
				bonusValue += _Global.INT32(seed["bonus"]["bC2700"]["bT2703"].Value);
				description.txt = bonusValue <= 0 ? Datas.getArString("BuffDescription.IncreaseDefense") : Datas.getArString("BuffDescription.IncreaseDefenseBy", (Array)new int[]{bonusValue});
			}
			
			// A total of at least 120, for example 20 + 100 with both timers active, puts the
			// scroll view at 389 and the combo text at 310. Otherwise they go to 350 and 262.
			scrollView.rect.y = bonusValue < 120 ? 350 : 389;
			BuffDescription.rect.y = bonusValue < 120 ? 262 : 310;
			scrollView.rect.height = 480;
		}else{
			levelDesc.SetVisible(false);
		}
		
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ElseIconSpt().GetTile((string)data["icon"]);
	
		permonentUpDesc.txt = Datas.getArString("BuffDescription.AttackPermanent");
		
		BuffDescription.txt = Datas.getArString("BuffDescription.ComboDesc");
		scrollView.clearUIObject();
		// Each entry is cast to BuffItem and given to a fresh copy of the item template.
		Array _items = data["items"] as Array;
		BuffSubMenuItem i = null;
		for(int index = 0; index < _items.length; index++){
			i = Instantiate(item) as BuffSubMenuItem;
			i.Init();
			i.setData( _items[index] as BuffItem);
			scrollView.addUIObject(i);
			// Spacers go only between entries, so n items add n - 1 references to the same
			// blankErea object.
			if(index != _items.length - 1) scrollView.addUIObject(blankErea);
		}

		// Keeps the divider 20 pixels above the scroll view, wherever the branches above placed
		// it.
		line2.rect.y = scrollView.rect.y - 20;
		scrollView.AutoLayout();
	}
	
	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		btnBack.Draw();
		icon.Draw();
		line2.Draw();
		description.Draw();
		DrawPermonentLevelUp();
		scrollView.Draw();
		timeComponent.Draw();
		timeComponent1.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	/// <summary>
	/// Runs every frame from Draw. It recomputes both timed bonuses against curTimer and updates
	/// their timer rows. It shows the permanent +N% line only when the stored bonus is positive.
	/// </summary>
	void DrawPermonentLevelUp(){
		if(RuntimeServices.EqualityOperator(data["type"], Constant.BuffType.BUFF_TYPE_COMBAT)){
			BuffDescription.SetVisible(true);
			HashObject seed = GameMain.instance().getSeed();
			if(RuntimeServices.EqualityOperator(data["id"], 261)){
				long _endTime1 = _Global.INT64(seed["bonus"]["bC2600"]["bT2601"]) - curTimer;
				long _endTime2 = _Global.INT64(seed["bonus"]["bC2600"]["bT2602"]) - curTimer;
				timeComponent.SetVisible(_endTime1 > 0);
				timeComponent1.SetVisible(_endTime2 > 0);
				// The second timer row sits lower while the first timer has not expired, and moves
				// up into the first row's place once it has.
				timeComponent1.rect.y = _endTime1 >= 0 ? 285:233;
				if(_endTime1 > 0) timeLabel.txt = _Global.timeFormatStr(_endTime1);
				if(_endTime2 > 0) timeLabel1.txt = _Global.timeFormatStr(_endTime2);
				
				int bonus = _Global.INT32(seed["bonus"]["bC2600"]["bT2603"]);
				if(bonus > 0){
					permonentUpDesc.SetVisible(true);
					permonentUpNum.SetVisible(true);
					permonentUpNum.txt = "+" + bonus + "%";
				}else{
					permonentUpDesc.SetVisible(false);
					permonentUpNum.SetVisible(false);	
				}
			}else if(RuntimeServices.EqualityOperator(data["id"], 271)){
				long _endTime1 = _Global.INT64(seed["bonus"]["bC2700"]["bT2701"]) - curTimer;
				long _endTime2 = _Global.INT64(seed["bonus"]["bC2700"]["bT2702"]) - curTimer;
				timeComponent.SetVisible(_endTime1 > 0);
				timeComponent1.SetVisible(_endTime2 > 0);
				timeComponent1.rect.y = _endTime1 >= 0 ? 255:203;
				if(_endTime1 > 0) timeLabel.txt = _Global.timeFormatStr(_endTime1);
				if(_endTime2 > 0) timeLabel1.txt = _Global.timeFormatStr(_endTime2);
				
				int bonus = _Global.INT32(seed["bonus"]["bC2700"]["bT2703"]);
				if(bonus > 0){
					permonentUpDesc.SetVisible(true);
					permonentUpNum.SetVisible(true);
					permonentUpNum.txt = "+" + bonus + "%";
				}else{
					permonentUpDesc.SetVisible(false);
					permonentUpNum.SetVisible(false);	
				}
			}
			permonentUpDesc.Draw();
			permonentUpNum.Draw();
		}else {
			BuffDescription.SetVisible(false);
		}
		
		BuffDescription.Draw();
	}
	
	public override void Update ()
	{
		scrollView.Update();
		if(!updateTimer) return;
		
		curTimer = GameMain.unixtime();
		// Continues only when unix time has moved past the last refresh, so the label changes at
		// most once per new time value.
		if(curTimer - oldTimer > 0) oldTimer = curTimer;
		else return;
	
		// When the end is reached, the row is hidden and ticking stops until setData runs again.
		if(endTimer - curTimer > 0) {
			timeLabel.txt = _Global.timeFormatStr(endTimer - curTimer);
		}else {
			updateTimer = false;
			timeComponent.SetVisible(false);
		}
	}
	
	public virtual void resetSubmenuPage(){
		// Refetches by the current type and id, so the page reflects the new buff state.
		object _subbuffdata = BuffAndAlert.instance().getSubMenuInfor(Convert.ToInt32(data["type"]), Convert.ToInt32(data["id"]));	
		setData(_subbuffdata);
	}
	
	public virtual void handleBack ()
	{
		BuffMenu _buffMenu = MenuMgr.getInstance().getMenu("BuffMenu") as BuffMenu;
		// Passing true rebuilds the buff list on return.
		if(_buffMenu != null) _buffMenu.popSubMenu(true);
	}
	
	public override void OnPopOver ()
	{
		scrollView.clearUIObject();
	}
}
