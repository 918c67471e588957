/*
 * Guides the player through setting up a march from the current city as a stack of screens held in
 * a NavigatorController. OnPush resets the state and loads the general, troop and resource lists,
 * then either shows the type screen or jumps ahead when the parameter already names a target and
 * type. Each Next click runs updateStatusBar, then check2Next validates the top screen, and
 * checkUI pushes the next screen for the march type. When no screen is left, startMarch runs.
 * excuteMarch then sends the request, and on success excuteMarchOK records the march locally,
 * deducts troops and resources, may post an alliance chat reply and closes the menu.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using UnityScript.Lang;

/// <summary>
/// The menu is set as itemDelegate of the type list and all three scroll lists, so their selections
/// arrive in handleItemAction.
/// </summary>
[System.Serializable]
public class MarchMenu : PopMenu, IEventHandler
{

	public NavigatorHead navHead;

	/// <summary>
	/// Created in Init, so Init must run before OnPush or any drawing. Its topUI decides which
	/// checks, titles and labels apply.
	/// </summary>
	protected NavigatorController nc;

	public Label l_bg, l_bg2;
	public Texture2D texture_line;
	public Button btn_next;
	public MarchTypeCon mc_type;
	//
	public ComposedUIObj con_general;
	public ComposedUIObj con_troop;
	public ComposedUIObj con_resource;

	public ScrollList  scroll_general;
	public ScrollList  scroll_troop;
	public ScrollList  scroll_resource;

	public MarchBoostCon mc_boost;
	//
	public ListItem ins_GeneralItem, ins_TroopItem, ins_ResourceItem;
	public Label at_l_troop, tp_l_troop, tp_l_resource, tp_l_resource2, blankTip;
	
	public Label l_mtile;
	
	/// <summary>
	/// Taken from the push parameter. A positive requestId is sent as alRequestId and makes
	/// excuteMarchOK post a chat reply addressed with requestName.
	/// </summary>
	long requestId ;
	string requestName;
	/// <summary>
	/// Filled in excuteMarchOK by indexing with each ResourceVO.id, so those ids must lie in 0..4.
	/// </summary>
	long[] marchresource = new long[5];
	
	/// <summary>
	/// The screen chosen by checkUI; null means the last screen passed and the march starts.
	/// </summary>
	protected UIObject next_con;
	protected Hashtable item_type_data;
	protected GeneralInfoVO item_general_data;
	/// <summary>
	/// max_troop comes from March.getTroopMax. max_resource is the carrying load of the selected
	/// troops. march_time is the estimate shown in l_mtile.
	/// </summary>
	protected long max_troop, max_resource, march_time;
	protected long select_troops, select_resources;
	/// <summary>
	/// Built by excuteMarch and read back by excuteMarchOK for the coordinates, type and kid.
	/// </summary>
	protected Hashtable reqVAR = new Hashtable();
	protected int march_type;
	protected Array troopList;
	protected Array generalList;
	protected Array resourceList;
	
	/// <summary>
	/// fx/fy are the origin city coordinates. tx/ty are re-read from mc_type's input fields on
	/// every updateStatusBar.
	/// </summary>
	protected int fx;
	protected int fy;
	protected int tx, ty;
	/// <summary>
	/// Set by check2Next and shown by checkUI when a check fails.
	/// </summary>
	protected string errorStr;
	
	
	public MarchMenu() : base()
	{
	}

	/// <summary>
	/// Wraps an Action&lt;object[]&gt; as ICallable for the confirm dialog and March.executeMarch
	/// callbacks. Call always returns null.
	/// </summary>
	private class MarchCallable : ICallable
	{
		private System.Action<object[]> action;

		public MarchCallable(System.Action<object[]> action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			action(args);
			return null;
		}
	}

	public override void DrawBackground()
	{
		
		base.DrawBackground();
		drawTexture(texture_line, 45, 105, 490 , 17);
	}

	public override void DrawTitle()
	{
		navHead.Draw();
	}

	public override void DrawItem()
	{
		// The navigator screens are drawn inside a group shifted 10 px. The button and status
		// labels are drawn afterwards, outside it.
		GUI.BeginGroup(new Rect(10 , 0 , 570 , 800)) ;
		nc.DrawItems();
		GUI.EndGroup();
		
		btn_next.Draw();
		at_l_troop.Draw();
		tp_l_troop.Draw();
		tp_l_resource.Draw();
		tp_l_resource2.Draw();
		l_mtile.Draw();

	}

	public override void FixedUpdate()
	{
		nc.u_FixedUpdate();
	}

	public override void Update()
	{
		nc.u_Update();
	}

	//for data and default
	public override void Init()
	{

		base.Init();
		// Pushes and pops on the new controller call pushedFunc/popedFunc, which both refresh the
		// status bar.
		nc = new NavigatorController();
		nc.popedFunc = this.popedFunc;
		nc.pushedFunc = this.pushedFunc;
		nc.soundOn = false;

		navHead.controller = nc;
		navHead.Init();
		mc_type.Init();
		mc_type.t_scroll.itemDelegate = this;
		btn_next.OnClick = new System.Action<object>(nextHandler);
		
		ins_GeneralItem.Init();
		ins_ResourceItem.Init();
		
		scroll_general.Init(ins_GeneralItem);
		scroll_troop.Init(ins_ResourceItem);
		scroll_resource.Init(ins_ResourceItem);
		scroll_general.itemDelegate = this;
		scroll_troop.itemDelegate = this;
		scroll_resource.itemDelegate = this;
		mc_boost.Init();
	}





		
	public override void OnPush(System.Object param)
	{
		int cid = GameMain.instance().getCurCityId();
		Hashtable vo = param as Hashtable;
		
		
		// Puts the lists and boost panel back at x 0 before they are shown again.
		scroll_resource.rect.x = 0;
		scroll_troop.rect.x = 0;
		scroll_general.rect.x = 0;
		mc_boost.rect.x = 0;
		scroll_resource.SetResposeAngle(60);
		scroll_troop.SetResposeAngle(60);
		
		// Computed without a general; calcTroops recomputes it with the chosen knight.
		max_troop = March.instance().getTroopMax(cid, null);
		item_type_data = null;
		select_troops = 0;
		select_resources = 0;
		item_general_data = null;
		
		// Origin coordinates sit at _Global.ap + 2 and + 3. If the city info is missing, fx/fy
		// keep their previous values.
		HashObject cityitem = GameMain.instance().GetCityInfo(cid);
		if (cityitem != null)
		{
			fx = _Global.INT32(cityitem[_Global.ap + 2]);
			fy = _Global.INT32(cityitem[_Global.ap + 3]);
		}
		
		nc.clear();
		// -1 makes check2Next reject the type screen until mc_type.show, the default below or a
		// TYPE_SELECT sets a type.
		march_type = -1;
		mc_type.show(vo);//type can cause march_type to default value
		
		// A positive "res" value is passed to GetTroopListWithOutZero; otherwise the no-argument
		// overload is used.
		if(vo != null && vo["res"] != null && _Global.INT64(vo["res"]) > 0)
			troopList = Barracks.instance().GetTroopListWithOutZero(System.Convert.ToInt64(vo["res"]));
		else
			troopList = Barracks.instance().GetTroopListWithOutZero();
		troopList.Sort(Barracks.TroopInfo.CompareByLevelAndType);
		
		// Without a parameter, requestId becomes 0, so no chat reply is sent.
		if(vo != null)
		{
			requestId = _Global.INT64(vo["requestId"]);
			requestName = vo["requestUser"] as string;
		}else
		{
			requestId = 0;
			requestName = string.Empty;
		}
		
		//leader
		generalList = General.instance().getMarchAbleKinghtList(-1);

		// "resArr" is a comma-separated list, for example "100,0,0,50,0" fills all five slots. Any
		// other count of parts leaves every slot 0.
		long[] resource = new long[5];
		if(vo != null && vo["resArr"] != null)
		{
			Array resources = (vo["resArr"] as string).Split(new char[] {","[0] });
			if(resources.length == resource.Length){
				for(int n= 0;n< resource.Length;n++)
					resource[n] = _Global.INT64(resources[n]);
			}
		}
		
		resourceList = Resource.instance().getTransPortResourceList(cid, resource);
		
		scroll_general.SetData(generalList);
		scroll_troop.SetData(troopList);
		scroll_resource.SetData(resourceList);
		
		scroll_general.ResetPos();
		scroll_troop.ResetPos();
		scroll_resource.ResetPos();
		// With a target and type given, the type screen is skipped. nextHandler reads tx/ty from
		// mc_type's fields, so mc_type.show(vo) must already have filled them.
		if (vo != null && vo["x"] != null && vo["y"] != null && vo["type"] != null){
			//goto target and next
			march_type = _Global.INT32(vo["type"]);
			nextHandler(null);//to nc.push(con_X)
		}else{
			// Otherwise the type screen is shown with its default type preselected.
			nc.push (mc_type) ;
			item_type_data = mc_type.getDefaultTypeData() as Hashtable;//default land
			march_type = System.Convert.ToInt32(item_type_data["type"]);
		}	
		
		
		
		navHead.updateBackButton();
		mc_boost.updateData();
		updateStatusBar();
		
	}

	//for init and net
	public override void OnPopOver(){
		// Empties the lists and containers so the next OnPush rebuilds them.
		scroll_general.Clear();
		scroll_troop.Clear();
		scroll_resource.Clear();
		mc_type.Clear();
		mc_boost.Clear();
		con_general.clearUIObject();
		con_troop.clearUIObject();
		con_resource.clearUIObject();
		
	}

	/// <summary>
	/// The coordinates land in mc_type's fields and become tx/ty at the next updateStatusBar.
	/// </summary>
	public virtual void setXYfromBookMark(string xStr, string yStr){
		mc_type.setXY(xStr, yStr);
	}
	
	protected virtual void nextHandler(System.Object clickParam)
	{
		// Refreshes tx/ty, the selected totals and the limits first, so check2Next validates
		// current values.
		updateStatusBar();
		checkUI (nc.topUI);
	}

	protected virtual void checkUI(UIObject ui)
	{
		
		// Any positive code is a failure. The specific values are not used beyond that test.
		int _check = 0;
		_check = check2Next(ui);
		if(_check > 0)
		{
			ErrorMgr.instance().PushError("", errorStr);
			return;
		}
		
		// Transport/reassign go type, troops, resources, march. Reinforce/attack go type, general,
		// troops, boost, march.
		if(march_type == Constant.MarchType.TRANSPORT || march_type == Constant.MarchType.REASSIGN)
		{
			if (ui == null || ui == mc_type)
				next_con = this.con_troop;
			else if (ui == con_troop)
				next_con = this.con_resource;
			else
				next_con = null;
		}
		else if(march_type == Constant.MarchType.REINFORCE || march_type == Constant.MarchType.ATTACK)
		{
			if (ui == null || ui == mc_type)
				next_con = con_general;
			else if (ui == con_general)
				next_con = con_troop;
			else if (ui == con_troop)
				next_con = mc_boost;
			else
				next_con = null;
		}
		// An empty list is replaced by blankTip carrying a message for that screen.
		ScrollList glist = null;
		bool needInsert = true;
		if (next_con == con_general)
		{
			if (generalList.length == 0)
				blankTip.txt = Datas.getArString("Generals.NoGeneral");
			else
				glist = scroll_general;
		}
		else if (next_con == con_troop)
		{
			if (troopList.length == 0)
				blankTip.txt = Datas.getArString("March.NO_Troop");
			else
				glist = scroll_troop;
		}
		else if (next_con == con_resource)
		{
			if (resourceList.length == 0)
				blankTip.txt = Datas.getArString("March.NO_Resource");
			else
				glist = scroll_resource;
		}
		else
		{
			needInsert = false;
		}
		
		// The container is cleared and refilled each time, so it holds exactly one child.
		if(needInsert)
		{
			((next_con as ComposedUIObj)).clearUIObject();
			if (glist)
				((next_con as ComposedUIObj)).addUIObject(glist);
			else
				((next_con as ComposedUIObj)).addUIObject(blankTip);
		}
		
		// Pushes only when the screen is not already on top, so repeated clicks do not stack
		// duplicates.
		if(next_con != null && nc.topUI != next_con)
		{
			nc.push(next_con);
			navHead.updateBackButton();
			updateStatusBar();
		}
		
		if(next_con == null)
		{
			startMarch();
		}
	}
	
	
	
	protected virtual int check2Next(UIObject cur)
	{
		int _check = 0;
	
		// Both checks run. A coordinate failure overwrites errorStr, so it is reported even when
		// the type is also missing. A 0 on either axis counts as missing.
		if (cur == mc_type)
		{
			if(march_type < 0)
			{
				_check = 1;
				errorStr = Datas.getArString("Error.March_NeedType");
			}
			if(tx == 0 || ty == 0)
			{
				_check = 2;
				errorStr = Datas.getArString("Error.March_NeedXY");
			}
		}
		else if (cur == con_general)
		{
			// A Generals Quarters building is required before the chosen general is checked.
			if(Building.instance().getMaxLevelForType(Constant.Building.GENERALS_QUARTERS, GameMain.instance().getCurCityId()) <= 0)
			{
				_check = 21;
				errorStr = Datas.getArString("March.Need_GeneralsQuarters");
			}
			else if(item_general_data == null)
			{
				_check = 11;
				errorStr = Datas.getArString("Error.March_NeedGeneral");
			}
		}
		else if (cur == con_troop)
		{
			// Accepts 1..max_troop troops; for example 0 or max_troop + 1 gives 21.
			if(select_troops <= 0)
			{
				_check = 21;
				errorStr = Datas.getArString("Error.March_NeedTroops");
			}
			else if(select_troops > max_troop)
			{
				_check = 21;
				errorStr = Datas.getArString("ModalAttack.OverMarch");
			}
		}
		else if (cur == con_resource)
		{
			// Zero resources pass only for reassign. Any amount above the troops' load fails with
			// 23.
			if(select_resources <= 0)
			{
				if(march_type != Constant.MarchType.REASSIGN)
				{
					_check = 22;
					errorStr = Datas.getArString("Error.March_NeedResources");
				}
			}
			else if(select_resources > max_resource)
			{
				_check = 23;
				errorStr = Datas.getArString("Error.March_ResourceLimited");
			}
		}
		
		
		return _check;
	}

	protected virtual void updateStatusBar()
	{
		// Every status label is hidden first; the branch below reveals only the ones for the
		// current screen.
		at_l_troop.SetVisible(false);
		tp_l_resource.SetVisible(false);
		tp_l_resource2.SetVisible(false);
		tp_l_troop.SetVisible(false);
		l_mtile.SetVisible(false);
		
		// On the boost screen the button reads Reinforce or Attack. The title set here is replaced
		// by ModalTitle.March_Now further down.
		if(nc.topUI != mc_boost)
			btn_next.txt = Datas.getArString("Common.Next_Button");
		else
		{
			if (march_type == Constant.MarchType.REINFORCE)
				btn_next.txt = Datas.getArString("Common.Reinforce");
			else if (march_type == Constant.MarchType.ATTACK)
				btn_next.txt = Datas.getArString("Common.Attack");
			navHead.titleTxt = btn_next.txt;
		}
		tx = _Global.INT32(mc_type.p_it_x.txt);
		ty = _Global.INT32(mc_type.p_it_y.txt);
		
		// calcTroops runs first because it produces max_resource, which calcResources compares
		// against.
		calcTroops();
		calcResources();
		Object _top = nc.topUI;
		if ((_top == mc_type)) {
			navHead.titleTxt = Datas.getArString("ModalTitle.March");
		}else if ((_top == con_general)) {
			navHead.titleTxt = Datas.getArString("ModalTitle.Select_General");
		}else if ((_top == con_troop)) {
			navHead.titleTxt = Datas.getArString("ModalTitle.Choose_Troops");
			// Attack/reinforce show only the troop count. Transport/reassign also show resource
			// capacity, which depends on the troops.
			at_l_troop.SetVisible( march_type != Constant.MarchType.TRANSPORT && march_type != Constant.MarchType.REASSIGN);
			tp_l_resource.SetVisible( march_type == Constant.MarchType.TRANSPORT || march_type == Constant.MarchType.REASSIGN);
			tp_l_troop.SetVisible( march_type == Constant.MarchType.TRANSPORT || march_type == Constant.MarchType.REASSIGN);
		}else if ((_top == con_resource)) {

			navHead.titleTxt = Datas.getArString("ModalTitle.Choose_Resources");
			tp_l_resource2.SetVisible(true);
			// The resource screen is the last one for these types, so the button names the action.
			if (march_type == Constant.MarchType.TRANSPORT)
				btn_next.txt = Datas.getArString("Common.Transport");
			else if (march_type == Constant.MarchType.REASSIGN)
				btn_next.txt = Datas.getArString("Common.Reassign");

		}else if ((_top == mc_boost)) {
			navHead.titleTxt = Datas.getArString("ModalTitle.March_Now");
			l_mtile.SetVisible(true);
		}
		
		// Each label reads "selected/max", for example "1.2K/5K" depending on NumSimlify.
		tp_l_troop.txt = at_l_troop.txt = _Global.NumSimlify(select_troops) + "/" + _Global.NumSimlify(max_troop);
		tp_l_resource.txt = tp_l_resource2.txt = _Global.NumSimlify(select_resources) + "/" + _Global.NumSimlify(max_resource);
		l_mtile.txt = _Global.timeFormatStr(march_time);
	}

	/// <summary>
	/// Treats every element as a ResourceVO and sums its selectNum.
	/// </summary>
	protected virtual long calcListSelectNum(Array list)
	{
		int len = list.length;
		int index;
		long num= 0;
		for( index =0; index < len; index++){
			num+=(list[index] as ResourceVO).selectNum;
		}
		return num;
	}
	
	protected virtual void calcResources()
	{
		select_resources = calcListSelectNum(resourceList);
		// Turns the resource labels red when the selection exceeds capacity; otherwise they use a
		// fixed color.
		if (select_resources > max_resource) {
			tp_l_resource.mystyle.normal.textColor = Color.red;
			tp_l_resource2.mystyle.normal.textColor = Color.red;
		}else {
			tp_l_resource.mystyle.normal.textColor = new Color(0.198F, 0.145F, 0.098F, 1);
			tp_l_resource2.mystyle.normal.textColor = new Color(0.198F, 0.145F, 0.098F, 1);
		}
	}

	/// <summary>
	/// Recomputes select_troops, max_resource and march_time, and max_troop when a general is
	/// chosen.
	/// </summary>
	protected virtual void calcTroops()
	{
		int len = troopList.length;
		Barracks.TroopInfo troop = null;
		int minSpeed = 65535;
		int _index;
		int t_type, t_speed, t_attr0;
		select_troops = 0;
		max_resource = 0;
		int cid = GameMain.instance().getCurCityId();
		float _base = Research.instance().bonusForType(Constant.Research.ROADS);
		float _horse = Research.instance().bonusForType(Constant.Research.HORSE);
		// 0.5 per Relief Station level; for example level 4 gives 2.0, tripling speed for
		// non-attack marches.
		float t_bonus = 0.5f * Building.instance().getMaxLevelForType(Constant.Building.RELIEF_STATION, cid);
		Knight k = null;
		System.Collections.Generic.Dictionary<int, double>[] list = null;
		
		// With a general, max_troop uses the knight and the gear report. The report's fifth entry
		// maps troop typeId to a speed factor.
		if(item_general_data != null)
		{
			int id = item_general_data.knightId;
			k = GearManager.Instance().GearKnights.GetKnight(id);
			max_troop = March.instance().getTroopMax(cid, k);
			
			list = GearReport.Instance().Calculate(k.Arms);
			
		}
		
		
		
		for(_index = 0 ; _index < len ; _index++)
		{
			troop = troopList[_index] as Barracks.TroopInfo;
			if(troop.selectNum <= 0)//hack
				continue;
			select_troops += troop.selectNum;
			
			t_type = GDS_Troop.instance().GetAttributeFromAttrType( Constant.TroopType.UNITS,troop.typeId, Constant.TroopAttrType.LOAD);
			// For example, 100 troops with load 20 and a 0.5 weight bonus add 3000.
			max_resource = (long)(max_resource + troop.selectNum * t_type * (1 + Research.instance().bonusForType(Constant.Research.WEIGHT_DIST)));
			t_speed = GDS_Troop.instance().GetAttributeFromAttrType( Constant.TroopType.UNITS,troop.typeId, Constant.TroopAttrType.SPEED);
			t_attr0 = t_speed;
			//horse troopTypeid 7 8
			if(troop.typeId > 6)
				t_speed = (int)(t_speed * (1 + _base + _horse));
			else
				t_speed = (int)(t_speed * (1 + _base));
			
			
			if (k != null && list != null && list.Length > 4)
			{
				var gear = list[4][troop.typeId];
				// The gear factor multiplies the unboosted speed t_attr0 and is added on top.
				t_speed = (int)(t_speed + t_attr0 * gear);
			}
			
			
			
			// The slowest selected troop sets the march speed. With none selected, minSpeed stays
			// 65535.
			if(t_speed < minSpeed)
				minSpeed = t_speed;
			
		}
		if(march_type != Constant.MarchType.ATTACK)
		{
			minSpeed = (int)(minSpeed * (1 + t_bonus));
		}
		
		// The straight-line distance gives march_time = dis*6000/minSpeed, at least 30. For
		// example, a distance of 5 at speed 200 gives 150, and at speed 1000 gives 30.
		int _x = fx - tx;
		int _y = fy - ty;
		double _dis = _x*_x + _y* _y;
		_dis = Mathf.Sqrt((float)_dis);
		march_time = Mathf.Max((int)(_dis * 6000 / minSpeed), 30);
		if(select_troops > max_troop )
		{
			at_l_troop.mystyle.normal.textColor = Color.red;
			tp_l_troop.mystyle.normal.textColor = Color.red;
		}else {
			at_l_troop.mystyle.normal.textColor = new Color(0.198F, 0.145F, 0.098F, 1);
			tp_l_troop.mystyle.normal.textColor = new Color(0.198F, 0.145F, 0.098F, 1);
		}

		
	}
	
	
	/// <summary>
	/// Called by the navigator after a pop, so titles and labels match the new top screen.
	/// </summary>
	public virtual void popedFunc(NavigatorController nc){
		updateStatusBar();
	}
	

	public virtual void pushedFunc(NavigatorController nc){
		updateStatusBar();
	}
	/// <summary>
	/// Only while the general screen is showing, it reloads the list with the current knight id and
	/// re-derives the selection from its flags.
	/// </summary>
	public virtual void updateGeneralExp(){
		if (nc.topUI == con_general )
		{
			int curID = 0;
			if(item_general_data != null) //init as null
				curID = item_general_data.knightId;
			generalList = General.instance().getMarchAbleKinghtList (curID);
			calcSelectedGeneral();
			scroll_general.SetData(generalList);
		}
	}
	
	/// <summary>
	/// The last item flagged selected wins; with none flagged, the result is null.
	/// </summary>
	protected virtual void calcSelectedGeneral(){
		if (generalList == null)
			return;
		
		int len;
		item_general_data = null;
		for (len = 0; len < generalList.length; len++) {
			if ((generalList [len] as GeneralInfoVO).selected) {
				item_general_data = (generalList [len] as GeneralInfoVO);
			}
		}
	}
	
	/// <summary>
	/// TYPE_SELECT expects a Hashtable. The general action passes a GeneralInfoVO, so vo is null
	/// there. Both move the selected flag from the previous item to the new one.
	/// </summary>
	public override void handleItemAction(string action , System.Object param)
	{
		Hashtable vo = param as Hashtable;
		
		if (action == "TYPE_SELECT")
		{
			if(item_type_data != null)
				item_type_data["selected"] = false;
			vo["selected"] = true;
			item_type_data = vo;
			march_type = System.Convert.ToInt32(vo["type"]);
		}
		else if (action == Constant.Action.MARCH_GENERAL_SELECT)
		{
			if(item_general_data != null)
				item_general_data.selected = false;
			item_general_data = param as GeneralInfoVO;
			item_general_data.selected = true;
		}
		else if (action == Constant.Action.MARCH_TROOP_SELECT)
		{
			updateStatusBar();
		}
		else if (action == Constant.Action.MARCH_RESOURCE_SELECT)
		{
			updateStatusBar();
		}
	}



	/// <summary>
	/// An attack that needs a warning shows MarchConfirmDialog, whose callback runs excuteMarch.
	/// Every other case runs it at once.
	/// </summary>
	protected virtual void startMarch()
	{
		bool needWarnUser = false;
		
		HashObject target = MapMemCache.instance().getTileInfoData(tx, ty);
		needWarnUser = RallyPoint.instance().checkMarchWarn(target,troopList);
		
		if (needWarnUser && march_type == Constant.MarchType.ATTACK) {
			int lvl = _Global.INT32(target["tileLevel"]);
			string str = null;
			if (_Global.INT32(target["tileType"].Value) != Constant.TileType.CITY) {
				// The text key is the wild or city prefix plus the tile level, for example
				// "March.newUserWild3".
				str = Datas.getArString ("March.newUserWild" + lvl);
			} else {
				str = Datas.getArString ("March.newUserPict" + lvl);
			}
			MenuMgr.getInstance ().PushMenu ("MarchConfirmDialog", null, "trans_pop");

			MarchConfirmDialog marchConfirmDialog = MenuMgr.getInstance ().getMenu ("MarchConfirmDialog") as MarchConfirmDialog;
			
			if (marchConfirmDialog) {
				marchConfirmDialog.SetContent(str, new MarchCallable(delegate(object[] dataPara) {

					this.excuteMarch();
				}
				));
			}
		} else {
			excuteMarch();
		}
	}
	/// <summary>
	/// Builds the request: u&lt;typeId&gt; for each troop above 0, gold for resource id 0 and
	/// r&lt;id&gt; for the others.
	/// </summary>
	protected virtual void excuteMarch() {
		reqVAR = new Hashtable();
		reqVAR["type"] = "" + march_type;
		reqVAR["xcoord"] = tx + "";
		reqVAR["ycoord"] = ty + "";
		long _value;
		_value = default(long);
		int _index;
		for(_index = 0 ; _index < troopList.length ; _index ++)
		{
			Barracks.TroopInfo troop = troopList[_index] as Barracks.TroopInfo;
			if(troop.selectNum > 0)
				reqVAR["u" + troop.typeId] = "" + troop.selectNum;
		}
		for (_index = 0; _index < resourceList.length; _index++) {
			ResourceVO vo = resourceList[_index] as ResourceVO;
			// For non-transport marches, each resource's selectNum is zeroed, so excuteMarchOK
			// deducts nothing.
			if (march_type == Constant.MarchType.REASSIGN || march_type == Constant.MarchType.TRANSPORT)
				_value = vo.selectNum;
			else
				_value = vo.selectNum = 0;
			
			if (vo.id == 0)
				reqVAR["gold"] = "" + _value;
			else
				reqVAR["r" + vo.id] = "" + _value;
		}
		// kid is sent only for march types other than reassign and transport.
		if(march_type != Constant.MarchType.REASSIGN && march_type != Constant.MarchType.TRANSPORT)
		{
			if(item_general_data != null)
				reqVAR["kid"] = "" + item_general_data.knightId;
		}
		reqVAR["cid"] = ""+GameMain.instance().getCurCityId();
		int marchId = March.instance().getMarchId(GameMain.instance().getCurCityId());
		reqVAR["mid"] = ""+marchId;
		reqVAR["alRequestId"] = "" + requestId ;
		
		// A march id of 0 means no free slot. The message depends on whether the Academy is level
		// 10, and no request is sent.
		if(marchId == 0)
		{
			if (Building.instance().getMaxLevelForType(Constant.Building.ACADEMY, GameMain.instance().getCurCityId()) == 10)
			{
				ErrorMgr.instance().PushError("", Datas.getArString("ModalAttack.MaxMarchLimit"));
			}
			else
			{
				ErrorMgr.instance().PushError("", Datas.getArString("ModalAttack.OverMarch"));
			}
			return;
		}
		
		March.instance().executeMarch(reqVAR, new MarchCallable(delegate(object[] args) {
			excuteMarchOK(args[0] as HashObject);
		}));
		
	}
	/// <summary>
	/// Arrival is the local clock plus the server duration eta - initTS. For example, initTS 1000
	/// and eta 1600 give 600, shown as 10 in chat.
	/// </summary>
	protected virtual void excuteMarchOK(HashObject result){
		long _initTS = GameMain.unixtime();
		long eta = long.Parse((string)result["eta"].Value);
		long _etaTS = eta - long.Parse((string)result["initTS"].Value);
		
		string marchId = (string)result["marchId"].Value;
		string end_x = (string)reqVAR["xcoord"];
		string end_y = (string)reqVAR["ycoord"];
		string tp = reqVAR["type"] + "";
		string kid = "0";
		if(reqVAR["kid"] != null)
			kid = reqVAR["kid"] + "";
		
		string mapId = (string)result["tileId"].Value;
		string mapType = (string)result["tileType"].Value;
		string mapLevel = (string)result["tileLevel"].Value;
		int owner = 0;
		
		HashObject marchData = (HashObject)March.instance().addToSeed(marchId, _initTS, _initTS + _etaTS, end_x, end_y, tp, kid, mapId, mapType, mapLevel, owner);
		
		int i;
		Barracks.TroopInfo ifn = null;
		int _type = _Global.INT32(tp);
		int num = 0;
		for(i = 0 ; i < troopList.length ; i++)
		{
			ifn = troopList[i] as Barracks.TroopInfo;
			
			// Return counts equal the sent counts for transport/reinforce and are 0 otherwise. The
			// sent units are subtracted from the barracks seed.
			marchData["unit" + ifn.typeId + "Count"] = new HashObject("" + ifn.selectNum);
			num = (int)(num + ifn.selectNum);
			
			if(_type == Constant.MarchType.TRANSPORT || _type == Constant.MarchType.REINFORCE)
				marchData["unit" + ifn.typeId + "Return"] = new HashObject("" + ifn.selectNum);
			else
				marchData["unit" + ifn.typeId + "Return"] = new HashObject("0");
			
			//delseed
			Barracks.instance().addUnitsToSeed(ifn.typeId, (int)-ifn.selectNum);
		}
		
		for(i = 0 ; i < resourceList.length ; i++)
		{
			ResourceVO rfn = resourceList[i] as ResourceVO;
			// Records the sent amount per resource id for the chat text and subtracts it from the
			// city.
			marchresource[rfn.id] = rfn.selectNum;
			
			Resource.instance().addToSeed(rfn.id, (int)-rfn.selectNum, GameMain.instance().getCurCityId());
		}

		//update after all done
		Resource.instance().UpdateRecInfo();
		Barracks.instance().UpadateAllTroop();
		
		sendNotification(Constant.Notice.ON_MARCH_OK, null);
		
		March.instance().addSeedMarchObj2Mgr(GameMain.instance().getCurCityId(), marchData);
		
		// Answers an alliance request in chat: troop count for reinforce, resource text for
		// transport, each with minutes to arrival.
		if(requestId > 0)
		{
			string juneMsg = string.Empty;
			if(_type == Constant.MarchType.REINFORCE)
			{
				juneMsg = string.Format(Datas.getArString("Alliance.ReinforceStatus"), 
				                        KBNPlayer.Instance().getName(), requestName, num, _etaTS/60);
				MenuMgr.instance.getChatMenu().sendChat(false, juneMsg, Constant.ChatType.CHAT_ALCRQANSWER);
			}else if(_type == Constant.MarchType.TRANSPORT)
			{
				juneMsg = string.Format(Datas.getArString("Alliance.ResourceStatus"), 
				                        KBNPlayer.Instance().getName(), requestName, 
				                        AllianceRequest.ResString(marchresource), _etaTS/60);
				MenuMgr.instance.getChatMenu().sendChat(false, juneMsg, Constant.ChatType.CHAT_ALCRQANSWER);
			}
		}
		
		close();
		
	}
	
	/// <summary>
	/// Exposes the internal controller so outside code can reach the screen stack.
	/// </summary>
	public override NavigatorController getmyNacigator(){
		return nc;
	}
	
}
