/*
 * Shows the popup listing the player's cities and the requirements for new ones. OnPush asks
 * CityQueue to re-check the new-city requirements and then fills the list from CityQueue.Cities. A
 * NEWCITY_REQUIREMENT notification refills the list the same way. Popping the menu clears the
 * list.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Cities : PopMenu {
	//CONST--------
	public ScrollList cityList;
	public NewcityItem cityItem;
	public Label titleLine;
	
	//DATA---------
	public double flashtimeBase;
	
	// Use this for initialization
	public override void Init () {
		base.Init();
		
		cityList.Init(cityItem);
		titleLine.setBackground("between line", TextureType.DECORATION);
		title.txt = Datas.getArString("AdditionalCity.AddCityPopupTitle");
		
		btnClose.OnClick = new Action(() => { MenuMgr.instance.PopMenu(""); });
	}
	
	public override void OnPush (object param) {
		// Starts the clock at the current unix time in seconds. Update then adds each frame's
		// deltaTime to it, so it keeps a running time with a fractional part between pushes.
		flashtimeBase = Convert.ToDouble(GameMain.unixtime());
		CityQueue.instance().CheckNewCtiyRequirement();//notify CityItem to change its status

		cityList.SetData( CityQueue.instance().Cities );
	}
	
	public override void OnPopOver(){
		cityList.Clear();	
	}
	
	public override void DrawItem () {
		titleLine.Draw();
		cityList.Draw();
	}
	
	public override void Update () {
		cityList.UpdateData();
		updateTimeBase();//cause of NewcityItem
	}
	
	//-----------------------
	public override void handleNotification(string type, object body){
		switch(type) {
		case Constant.Notice.NEWCITY_REQUIREMENT:
			cityList.SetData( CityQueue.instance().Cities );
			break;
		}
	}
	
	public virtual void updateTimeBase(){
		flashtimeBase += Time.deltaTime;
	}
	
}
