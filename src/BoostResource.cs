/*
 * Shows a boost panel for one resource type and lets the player pick boost items. ResItem's boost
 * button opens it with a hash holding "recType" and the row's "data". OnPush fills the stat labels
 * and the boost countdown from that data and the seed. It then asks Shop for its data and builds
 * the item rows in SetItems. On resource or boost notifications it reloads the data from Resource,
 * rebuilds the rows and blinks the changed label. The new value is written only when the blink
 * ends, and Update keeps the countdown current.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BoostResource : PopMenu {
	
	public Label seperateLine;
	public Label seperateLine1;
	public ScrollList scrollList;
	public BoostItem boostItem;
	/// <summary>
	/// Resource type taken from "recType" in OnPush; it selects the label layout, the seed bonus
	/// entry, the percentage text and the item list.
	/// </summary>
	private int resourceId;
	public ComposedUIObj composed;
	public Label buff;
	
	/// <summary>
	/// Row hash with "owned", "product", "upkeep" and "cap"; it comes from ResItem on push and from
	/// Resource.getData after notifications.
	/// </summary>
	private Hashtable m_data ;
	public Label label1;
	public Label label2;
	public Label label3;
	public Label label4;
	public Label itemName;
	public Label icon;
	
	/// <summary>
	/// Boost end in unix seconds that the countdown currently shows; after a notification it only
	/// takes the new end once setAnimation or playAnimation applies buffNum.
	/// </summary>
	long buffEndTime;
	/// <summary>
	/// Unix second at which the countdown text was last written.
	/// </summary>
	long lastTime;
	long remainTime;
	
	/// <summary>
	/// A non-null value means a blink is running on that label; ownedNum and buffNum hold the
	/// values written when it ends.
	/// </summary>
	private Label aniOwnedLabel;
	private Label aniBuffLabel;
	private long ownedNum;
	private long buffNum;
	
	private int countForOwned = 0;
	private int countForBuff = 0;
	private float timerOwned = 0;
	private float timerbuff = 0;
	/// <summary>
	/// Seconds per blink step.
	/// </summary>
	private float duration = 0.2f;
	private int maxCount = 8; // 切换闪烁8次
	public override void Init ()
	{
		base.Init();
		title.txt = Datas.getArString("Common.ProductionBoost_Title");
		scrollList.Init(boostItem);
		seperateLine.setBackground("between line", TextureType.DECORATION);
		seperateLine1.setBackground("between line", TextureType.DECORATION);
		buff.Init();
		label1.Init();
		label2.Init();
		label3.Init();
		label4.Init();
		itemName.Init();
		icon.Init();
		seperateLine1.Init();
		seperateLine.Init();
		// Draws these six labels as one group in DrawItem; the icon and the lines are drawn on
		// their own.
		composed.component = new Label[] { itemName, buff, label1, label2, label3, label4};
	}
	
	public override void OnPush (object param)
	{
		base.OnPush(param);
		// A blink cut short when the panel last closed can leave its label hidden, so the label is
		// shown again and the reference is dropped so playAnimation does not resume it.
		if(aniOwnedLabel) {
			aniOwnedLabel.SetVisible(true);
			aniOwnedLabel = null;
		}
		if(aniBuffLabel) {
			aniBuffLabel.SetVisible(true);
			aniBuffLabel = null;
		}
		Hashtable table = param as Hashtable;
		resourceId = (int)table["recType"];
		m_data = (Hashtable)table["data"];
		itemName.txt = Datas.getArString("ResourceName." + _Global.ap + resourceId);

		icon.useTile = true;
		icon.tile = TextureMgr.instance().ElseIconSpt().GetTile("icon_rec"+resourceId);

		// With isInit true the owned label is written and buffEndTime is set at once, with no
		// blink.
		initComponent(resourceId,true);
		// SetItems runs as the callback once shop data is ready, because it looks up item entries
		// through Shop.
		Shop.instance().getShopData(new CompilerGenerated.NoArgHandler(SetItems));
	}
	
	public override void OnPopOver ()
	{
		// Rows are dropped on close and rebuilt by the next OnPush.
		scrollList.Clear();
	}
	
	public override void Update ()
	{
		scrollList.Update();
		if(buffEndTime > GameMain.unixtime()) {
			// Text is rebuilt only once the unix second has moved past lastTime, so at most once
			// per second.
			if((GameMain.unixtime() - lastTime) > 0) {
				remainTime = buffEndTime - GameMain.unixtime();
				if(resourceId == Constant.ResourceType.GOLD)
					buff.txt = "( +100% " +_Global.timeFormatStr(remainTime)  +" )";
				else
					buff.txt = "( +25% " +_Global.timeFormatStr(remainTime)  +" )";
				lastTime = GameMain.unixtime();
			}
		}
		playAnimation();
	}
	
	public override void DrawItem ()
	{
		icon.Draw();
		composed.Draw();
		seperateLine.Draw();
		seperateLine1.Draw();
		scrollList.Draw();
	}
	
	void SetItems() {
		int[] list = null;
		if(resourceId == Constant.ResourceType.GOLD)
			list = new int[]{101,102,1005,1006,1007};
		else if(resourceId == Constant.ResourceType.FOOD)
			list = new int[]{111,112,1015,1016,1017};
		else if(resourceId == Constant.ResourceType.STONE)
			list = new int[]{131,132,1035,1036,1037};
		else if(resourceId == Constant.ResourceType.IRON)
			list = new int[]{141,142,1045,1046,1047};
		else if(resourceId == Constant.ResourceType.LUMBER)
			list = new int[]{121,122,1025,1026,1027};
		Hashtable hashtable = null;
		UnityScript.Lang.Array arr = new UnityScript.Lang.Array();
		int num;
		Hashtable item = null;
		// Each row carries the item ID, the resource type, how many the player holds and the shop
		// product entry, in the order of the list above.
		for (int i = 0; i < list.Length; i++) {
			num = (int)MyItems.instance().countForItem(list[i]);
			item = Shop.instance().getItem(Shop.PRODUCT,list[i]);
			hashtable = new Boo.Lang.Hash {
                {"ID", list[i]},
                {"recType", resourceId},
                {"count", num},
                {"item", item}
            };
			arr.Push(hashtable);
		}
		scrollList.SetData(arr);
	}
	
	/// <summary>
	/// With isInit false, called from handleNotification, the owned label is left as it is and the
	/// boost end goes into buffNum instead of buffEndTime, so the new values appear only after the
	/// blink.
	/// </summary>
	public virtual void initComponent (int type , bool isInit)
	{
		string baseStr = "/" + Datas.getArString("TimeStr.timeHr");
		HashObject seed = GameMain.instance().getSeed();
		ownedNum = _Global.INT64(m_data["owned"]);
		if (type == Constant.ResourceType.FOOD) {
			// Food production shows product plus upkeep; product 300 and upkeep 200 display as 500
			// per hour.
			label1.txt = Datas.getArString("Common.Production") + ": "
				+ _Global.NumFormat(_Global.INT64(m_data["product"]) + _Global.INT64(m_data["upkeep"])) + baseStr;
			label2.txt = Datas.getArString("Common.UpKeep") + ": "
				+ _Global.NumFormat(_Global.INT64(m_data["upkeep"])) + baseStr;
			if(isInit) {
				label3.txt = Datas.getArString("Common.youOwn") + ": " + _Global.NumFormat(_Global.INT64(m_data["owned"]));
			}
			label4.txt = Datas.getArString("Common.Capacity") + ": "
				+ _Global.NumFormat(_Global.INT64(m_data["cap"]));
		}
		else if (type == Constant.ResourceType.STONE || type == Constant.ResourceType.IRON || type == Constant.ResourceType.LUMBER) {
			label1.txt = Datas.getArString("Common.Production") + ": "
				+ _Global.NumFormat(_Global.INT64(m_data["product"])) + baseStr;
			if(isInit) {
				label2.txt = Datas.getArString("Common.youOwn") + ": " + _Global.NumFormat(_Global.INT64(m_data["owned"]));
			}
			label3.txt = Datas.getArString("Common.Capacity") + ": "
				+ _Global.NumFormat(_Global.INT64(m_data["cap"]));
			label4.txt = "";
		}
		else if (type == Constant.ResourceType.GOLD) {
			label1.txt = Datas.getArString("Common.Production") + ": "
				+ _Global.NumFormat(_Global.INT64(m_data["product"])) + baseStr;
			label2.txt = Datas.getArString("Generals.salary") + ": "
				+ _Global.NumFormat(_Global.INT64(m_data["upkeep"])) + baseStr;
			if(isInit) {
				label3.txt = Datas.getArString("Common.youOwn") + ": " + _Global.NumFormat(_Global.INT64(m_data["owned"]));
			}
			label4.txt = "";
		}
		buff.txt = "";
		// Stays 0 for a type not listed below, which hides the buff label.
		long endTime = 0;
		if(type == Constant.ResourceType.GOLD) {
			endTime= _Global.INT64(seed["bonus"]["bC1000"]["bT1001"]);
		}
		else if(type == Constant.ResourceType.FOOD) {
			endTime= _Global.INT64(seed["bonus"]["bC1100"]["bT1101"]);
		}
		else if(type == Constant.ResourceType.LUMBER) {
			endTime= _Global.INT64(seed["bonus"]["bC1200"]["bT1201"]);
		}
		else if(type == Constant.ResourceType.STONE) {
			endTime= _Global.INT64(seed["bonus"]["bC1300"]["bT1301"]);
		}
		else if(type == Constant.ResourceType.IRON) {
			endTime= _Global.INT64(seed["bonus"]["bC1400"]["bT1401"]);
		}
		if(isInit) buffEndTime = endTime;
		else buffNum = endTime;
		// Visibility follows the newly read end time even when isInit is false.
		if(endTime > GameMain.unixtime()) {
			if(isInit) {
				if(type == Constant.ResourceType.GOLD)
					buff.txt = "( +100% " +_Global.timeFormatStr(remainTime)  +" )";		
				else
					buff.txt = "( +25% " +_Global.timeFormatStr(remainTime)  +" )";
			}
			buff.SetVisible(true);
		}
		else{
			buff.SetVisible(false);
		}
	}
	
	public virtual void setAnimation(string type)
	{
		// The owned label follows initComponent's layout: label2 for stone, iron and lumber,
		// label3 for food and gold.
		if(type == Constant.Notice.ADD_RESOURCE) {
			if(resourceId == Constant.ResourceType.STONE || resourceId == Constant.ResourceType.IRON || resourceId == Constant.ResourceType.LUMBER)
				aniOwnedLabel = label2;
			else if(resourceId == Constant.ResourceType.FOOD || resourceId == Constant.ResourceType.GOLD)
				aniOwnedLabel = label3;
			countForOwned = 0;
			timerOwned = 0;
		}else if(type == Constant.Notice.BOSST_RESOURCE) {
			// A buffEndTime of 0 means no boost end was recorded, so the new countdown is shown at
			// once with no blink.
			if(buffEndTime == 0) {
				remainTime = buffNum - GameMain.unixtime();
				if(resourceId == Constant.ResourceType.GOLD)
					buff.txt = "( +100% " +_Global.timeFormatStr(remainTime)  +" )";		
				else
					buff.txt = "( +25% " +_Global.timeFormatStr(remainTime)  +" )";
				buff.SetVisible(true);
				buffEndTime = buffNum;
				aniBuffLabel = null;
			}else {
				aniBuffLabel = buff;
			}
			countForBuff = 0;
			timerbuff = 0;
		}
	}
	
	public virtual void playAnimation()
	{
		// With duration 0.2 and maxCount 8, a step fires each time the timer passes 0.2 × count.
		// Counts 0 to 7 toggle the label (even hides, odd shows) and leave it visible, and counts
		// 8 and 9 only pause. Once the timer passes 1.8 s the count reaches 10, the new owned text
		// is written and the blink ends.
		if(aniOwnedLabel) {
			timerOwned += Time.deltaTime;
			if(timerOwned > duration*countForOwned) {
				if(countForOwned < maxCount) {	
					if(countForOwned%2 > 0) aniOwnedLabel.SetVisible(true);
					else aniOwnedLabel.SetVisible(false);
				}
				countForOwned++;
				if(countForOwned > maxCount + 1) {
					aniOwnedLabel.txt = Datas.getArString("Common.youOwn") +": "+_Global.NumFormat(ownedNum); 
					aniOwnedLabel.SetVisible(true);
					aniOwnedLabel = null;
					countForOwned = 0;
				}
			}
		}		
		// Same timing as the owned blink; at the end buffEndTime takes buffNum so Update counts
		// down to the new end.
		if(aniBuffLabel) {
			timerbuff += Time.deltaTime;
			if(timerbuff > duration*countForBuff) {
				if(countForBuff < maxCount) {	
					if(countForBuff%2 > 0) aniBuffLabel.SetVisible(true);
					else aniBuffLabel.SetVisible(false);
				}
				countForBuff++;
				if(countForBuff > maxCount + 1) {
					remainTime = buffNum - GameMain.unixtime();
					if(resourceId == Constant.ResourceType.GOLD)
						aniBuffLabel.txt = "( +100% " +_Global.timeFormatStr(remainTime)  +" )";		
					else
						aniBuffLabel.txt = "( +25% " +_Global.timeFormatStr(remainTime)  +" )";					
					aniBuffLabel.SetVisible(true);
					countForBuff = 0;
					aniBuffLabel = null;
					buffEndTime = buffNum;
				}
			}
		}
	}
	
	public override void handleNotification (string type, object body)
	{
		// Both notices reload the same data; they differ only in which blink setAnimation starts.
		if (type == Constant.Notice.ADD_RESOURCE) {
			m_data = Resource.instance().getData(resourceId);
			initComponent(resourceId,false);
			SetItems();
		}
		else if (type == Constant.Notice.BOSST_RESOURCE) {
			m_data = Resource.instance().getData(resourceId);
			initComponent(resourceId,false);
			SetItems();
		}
		// Runs after initComponent, so ownedNum and buffNum already hold the new values when the
		// blink starts.
		setAnimation(type);
	}
	
}
