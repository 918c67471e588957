/*
 * One row of the resource list, showing the owned amount, capacity, hourly production, upkeep or
 * salary and the boost countdown for one resource type. SetRowData fills the texts from the row
 * hash and reads the boost end from the seed. Update recomputes the countdown every frame, and
 * UpdateData re-reads the seed. The button opens BoostResource with this row's type and data.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ResItem : ListItem {
	
	public Label product;
	public Label owned;
	public Label cap;
	Hashtable m_data;
	public Label boostTime;
	/// <summary>
	/// Boost end in unix seconds; 0 or a past time hides boostTime.
	/// </summary>
	long buffEndTime;
	public PercentBar percent;
    public SimpleLabel upkeep;
    public SimpleLabel upkeepContent;
	public Label seperateLine;
	public override void Init ()
	{
		seperateLine.setBackground("between line_list_small",TextureType.DECORATION);
		product.Init();
		owned.Init();
		cap.Init();
		boostTime.Init();
		upkeep.Init();
		upkeepContent.Init();
		btnSelect.txt = Datas.getArString("Common.Boost");
	}
	
	public override int Draw ()
	{
		GUI.BeginGroup(rect);
		title.Draw();
		icon.Draw();
		// Upkeep shows only for food and gold; capacity is hidden for gold, whose row carries a
		// cap of 0.
		if(ID == Constant.ResourceType.FOOD || ID == Constant.ResourceType.GOLD) {
			upkeep.Draw();
			upkeepContent.Draw();
		}		
		owned.Draw();
		if(ID != Constant.ResourceType.GOLD)			
			cap.Draw();	
		product.Draw();
		boostTime.Draw();		
		btnSelect.Draw();
		seperateLine.Draw();		
		GUI.EndGroup();
		return -1;
	}
	
	public override void SetRowData (object data)
	{
		m_data = data as Hashtable;
		// The resource type from the row's "ID", compared against the ResourceType constants
		// below.
		ID = (int)m_data["ID"];		
		string baseStr = "/" + Datas.getArString("TimeStr.timeHr");
		owned.txt = Datas.getArString("Common.youOwn")+": "+_Global.NumFormat(_Global.INT64(m_data["owned"]));
		cap.txt = Datas.getArString("Common.Capacity")+": " +_Global.NumFormat(_Global.INT64(m_data["cap"]));
		if(ID == Constant.ResourceType.FOOD) {
			upkeep.txt = Datas.getArString("Common.UpKeep") + ": ";
			long foodR = _Global.INT64(m_data["product"]) + _Global.INT64(m_data["upkeep"]);
			product.txt = Datas.getArString("Common.Production")+": "+ _Global.NumFormat(foodR) + baseStr;
			// This turns red only when product is negative: product -50 with upkeep 200 gives
			// foodR 150, and 200 > 150.
			if(_Global.INT64(m_data["upkeep"]) > foodR)
				upkeepContent.SetNormalTxtColor(FontColor.Red);
			else
				upkeepContent.SetNormalTxtColor(FontColor.Lavender_L3);
		}
		else if(ID == Constant.ResourceType.GOLD) {
			upkeep.txt = Datas.getArString("Generals.salary") + ": ";
			product.txt = Datas.getArString("Common.Production")+": "+ _Global.NumFormat(_Global.INT64(m_data["product"])) + baseStr;
			// Gold turns red when salary exceeds production.
			if(_Global.INT64(m_data["upkeep"]) > _Global.INT64(m_data["product"]))
				upkeepContent.SetNormalTxtColor(FontColor.Red);
			else
				upkeepContent.SetNormalTxtColor(FontColor.Lavender_L3);
		}
		else {			
			upkeep.txt = Datas.getArString("Common.UpKeep") + ": ";
			product.txt = Datas.getArString("Common.Production")+": "+ _Global.NumFormat(_Global.INT64(m_data["product"])) + baseStr;
		}
		// The font is set before the width is measured, so upkeepContent starts 10 px after the
		// label's drawn width.
		upkeep.SetFont(FontSize.Small,FontType.Bold);
		upkeepContent.rect.x = upkeep.Region.x + upkeep.GetWidth() + 10;		
		upkeepContent.txt = "" + _Global.NumFormat(_Global.INT64(m_data["upkeep"])) + baseStr;
		
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ElseIconSpt().GetTile("icon_rec"+ID);
		// The lambda reads ID and m_data at click time; the keys match what BoostResource.OnPush
		// reads.
		btnSelect.OnClick = new System.Action<object>((param) => {
			Boo.Lang.Hash hash = new Boo.Lang.Hash {
				{"recType", ID},
				{"data", m_data}
			};
			MenuMgr.instance.PushMenu("BoostResource",hash,"trans_zoomComp");
		});

		title.SetFont(FontSize.Middle,FontType.Bold);
		title.txt = Datas.getArString("ResourceName." + _Global.ap + ID);
		InitBuff();
	}
	
	void InitBuff() { //set the buff time.
		HashObject seed = GameMain.instance().getSeed();
		if(ID == Constant.ResourceType.GOLD) {
			buffEndTime = _Global.INT64(seed["bonus"]["bC1000"]["bT1001"]);
		}
		else if(ID == Constant.ResourceType.FOOD) {
			buffEndTime = _Global.INT64(seed["bonus"]["bC1100"]["bT1101"]);
		}
		else if(ID == Constant.ResourceType.LUMBER) {
			buffEndTime = _Global.INT64(seed["bonus"]["bC1200"]["bT1201"]);
		}
		else if(ID == Constant.ResourceType.STONE) {
			buffEndTime = _Global.INT64(seed["bonus"]["bC1300"]["bT1301"]);
		}
		else if(ID == Constant.ResourceType.IRON) {
			buffEndTime = _Global.INT64(seed["bonus"]["bC1400"]["bT1401"]);
		}
		long remainTime = buffEndTime - GameMain.unixtime();
		if(remainTime > 0)
		{			
			if(ID == Constant.ResourceType.GOLD)
				boostTime.txt = "( +100% " +_Global.timeFormatStr(remainTime)  +" )";		
			else
				boostTime.txt = "( +25% " +_Global.timeFormatStr(remainTime)  +" )";
			boostTime.SetVisible(true);
		}
		else
		{
			boostTime.SetVisible(false);
		}
	}
	
	public override void Update ()
	{
		// Recomputed every frame with no per-second limit.
		long remainTime = buffEndTime - GameMain.unixtime();
		if(remainTime > 0)
		{
			if(ID == Constant.ResourceType.GOLD)
				boostTime.txt = "( +100% " +_Global.timeFormatStr(remainTime)  +" )";
			else
				boostTime.txt = "( +25% " +_Global.timeFormatStr(remainTime)  +" )";
			boostTime.SetVisible(true);
		}
		else
		{
			boostTime.SetVisible(false);
		}
	}
	
	public override void UpdateData ()
	{
		InitBuff();
	}
	
}
