/*
 * Shows one event's details after the owning menu passes in its navigator through Init and then
 * hands event, detail and ranking data to showDetailInfo. Update then works out each frame, from
 * the current unix time, which phase the event is in and switches the time text, boss coordinates,
 * flag and prize button to match. The prize button goes through buttonHandler, either to a server
 * claim that opens the award popup or to the slot popup fed with the spins left. The help button
 * opens a rules popup. Pager clicks request a ranking page whose reply comes back through
 * setRankList. All of these read m_data and m_detailInfo, so showDetailInfo has to run first.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Detail view of one event: times, boss coordinates, prize button, rules and a paged leaderboard.
/// </summary>
[Serializable]
public class EventInfo : ComposedUIObj
{
	public Button btn_Prize;
	public Button btn_Help;
	public Label eventName;
	public Label eventTime;
	public Label timeDescription;
	public Label Eventdescription;
	public Label coordinate;
	public Label icon;
	public Label l_Line;
	public Label l_ClickTip;
	public ScrollList rankList;
	public ListItem rankItem;
	public Label bgRankList;
	public Label bgRankTitle;
	public Label titleRank;
	public Label titleName;
	public Label titleScore;
	public Label tipsOnLeaderboard;
	public Label myRank;
	public Label myName;
	public Label myScore;
	public Label bgMyRankMsg;
	public Label bgFlag;
	public Input2Page ec_Btn4Page;

	/// <summary>
	/// Navigator given by Init and swapped by resetNC before each push.
	/// </summary>
	protected NavigatorController nc;
	
	/// <summary>
	/// Event row data with name, times, prize, status, rewardType and eventId.
	/// </summary>
	private HashObject m_data;
	/// <summary>
	/// Server detail reply; slotTimes, ranking and eventId are read from it.
	/// </summary>
	private HashObject m_detailInfo;
	private long m_startTime;
	private long m_endTime;
	private long m_rewardEndTime;
	
	public EventInfo()
	{
	}

	public virtual void Init(NavigatorController nc)
	{
		this.nc = nc;
		bgMyRankMsg.setBackground("Event_mytiao", TextureType.DECORATION);
		bgFlag.setBackground("icon_map_view_flag_yellow_0",TextureType.ICON_ELSE);
		l_Line.setBackground("between line", TextureType.DECORATION);
		l_ClickTip.txt = Datas.getArString("EventCenter.CheckRewards");
		// A placeholder tile lets showDetailInfo change only the tile name later.
		icon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
		icon.useTile = true;
		// Both buttons share one handler; the clickParam strings set below tell them apart and
		// must match the literals tested in buttonHandler.
		btn_Prize.OnClick = new Action<object>(buttonHandler);
		btn_Help.OnClick = new Action<object>(buttonHandler);
		rankList.Init(rankItem);
		btn_Prize.clickParam = "PRIZE";
		btn_Help.clickParam = "HELP";
		ec_Btn4Page.Init();
		ec_Btn4Page.pageChangedHandler = ec_gotoPage;
	}

	public override void Update()
	{
		rankList.Update();
		long curTime = GameMain.unixtime();
		// Phases are tested in order. With start 1000, end 2000 and rewardEnd 3000, a time of 2500
		// falls in the reward window.
		if (curTime < m_startTime)
		{
			timeDescription.txt = Datas.getArString("EventCenter.StartsIn");
			eventTime.txt = _Global.timeFormatShortStr(m_startTime - curTime, true);
			eventTime.SetVisible(true);
			coordinate.SetVisible(false);
			btn_Prize.SetVisible(false);
			bgFlag.SetVisible(false);
		}
		else if (curTime < m_endTime)
		{
			timeDescription.txt = Datas.getArString("EventCenter.EndsIn");
			eventTime.txt = _Global.timeFormatShortStr(m_endTime - curTime, true);
			eventTime.SetVisible(true);
			btn_Prize.SetVisible(false);
			bgFlag.SetVisible(false);
			// Boss coordinates are shown only for ranked certain-prize events while running.
			if(_Global.GetString(m_data["rewardType"]) == Constant.EventCenter.RewardType.RANK_CERTAINPRIZE)
			{
				
				// A zero x or y is taken as no known boss location and hides the label.
				int coordX = (int)GameMain.instance().getBossCoord(_Global.GetString(m_data["eventId"])).x;
				// getBossCoord is called once per axis for the check and again to build the text,
				// so the label prints the uncast x and y.
				int coordY =  (int)GameMain.instance().getBossCoord(_Global.GetString(m_data["eventId"])).y;
				if(coordX == 0 || coordY == 0)
					coordinate.SetVisible(false);
				else
				{
					coordinate.txt = Datas.getArString("Common.Coordinates") + ": " + 
												GameMain.instance().getBossCoord(_Global.GetString(m_data["eventId"])).x 
												+ "," 
												+ GameMain.instance().getBossCoord(_Global.GetString(m_data["eventId"])).y;
				coordinate.SetVisible(true);
				}
			}
			else 
				coordinate.SetVisible(false);
		}
		else if (curTime < m_rewardEndTime)
		{
			// A prize value matching none of the three statuses leaves text and button as the last
			// frame set them.
			coordinate.SetVisible(false);
			 if (_Global.GetString(m_data["prize"]) == Constant.EventCenter.PrizeStatus.NOPRIZE)
			{
				eventTime.SetVisible(false);
				btn_Prize.SetVisible(false);
				if(_Global.GetString(m_data["status"]) == Constant.EventCenter.PRIZEOPEN)
					timeDescription.txt = Datas.getArString("EventCenter.NoPrize");
				else
					timeDescription.txt = Datas.getArString("EventCenter.ProcessingResults");
			}
			else if (_Global.GetString(m_data["prize"]) == Constant.EventCenter.PrizeStatus.PRIZE)
			{
				// Counts down to the end of the claim window. With rewardEnd 3000 and a time of
				// 2950, 50 is formatted.
				eventTime.txt = _Global.timeFormatShortStr(m_rewardEndTime - curTime, true);
				eventTime.SetVisible(true);
				// Only the ranked types show the flag; other types keep whatever flag visibility
				// showRank left.
				if(_Global.GetString(m_data["rewardType"]) ==  Constant.EventCenter.RewardType.RANK_CERTAINPRIZE
					|| _Global.GetString(m_data["rewardType"]) ==  Constant.EventCenter.RewardType.RANK_RANDOMPRIZE)
					bgFlag.SetVisible(true);
				if(_Global.GetString(m_data["rewardType"]) == Constant.EventCenter.RewardType.RANK_CERTAINPRIZE
					||_Global.GetString(m_data["rewardType"]) == Constant.EventCenter.RewardType.NORANK_CERTAINPRIZE)
				{
					timeDescription.txt = Datas.getArString("EventCenter.WonPrize");
					btn_Prize.txt = Datas.getArString("EventCenter.ClaimBtn");
					btn_Prize.SetVisible(true);
				}
				else if(_Global.GetString(m_data["rewardType"]) ==  Constant.EventCenter.RewardType.RANK_RANDOMPRIZE
					||_Global.GetString(m_data["rewardType"]) ==  Constant.EventCenter.RewardType.NORANK_RANDOMPRIZE )
				{
					// Slot spins left come from the detail data; at zero the event is marked
					// claimed in the shared event store so the list row changes too.
					if (_Global.INT32(m_detailInfo["slotTimes"]) > 0)
					{
						// Spins left are shown in brackets. For example, slotTimes 3 gives the
						// PlaySlot text followed by "(3)".
						btn_Prize.txt = Datas.getArString("EventCenter.PlaySlot") + "(" + _Global.GetString(m_detailInfo["slotTimes"]) + ")";
						btn_Prize.SetVisible(true);
						timeDescription.txt = Datas.getArString("EventCenter.WonSlot");
					}
					else
					{
						// This runs on every frame that finds zero spins, not just once.
						EventCenter.getInstance().setEventItemPrizeInfo(_Global.GetString(m_data["eventId"]),Constant.EventCenter.PrizeStatus.HAVEGOTPRIZE);
						btn_Prize.SetVisible(false);
						timeDescription.txt = Datas.getArString("EventCenter.AlreadyClaimed");
					}
				}
			} 
			else if (_Global.GetString(m_data["prize"]) == Constant.EventCenter.PrizeStatus.HAVEGOTPRIZE)
			{
				timeDescription.txt = Datas.getArString("EventCenter.AlreadyClaimed");
				eventTime.SetVisible(false);
				btn_Prize.SetVisible(false);
			}
		}
		else
		{
			// This also hides the help button and the whole rank block; only showDetailInfo and
			// showRank make them visible again.
			setAllComponentVisible(false);
		}
	}
	
	/// <summary>
	/// The menu calls this before each push, so the view always holds the navigator it was pushed
	/// on.
	/// </summary>
	public virtual void resetNC(NavigatorController nc)
	{
		this.nc = nc;
	}
	
	/// <summary>
	/// Must run before Update, since Update reads m_data and the times set here.
	/// </summary>
	public virtual void showDetailInfo(HashObject data, HashObject info, Array rankDataList)
	{
		// Update, the buttons and paging all read these two objects, so they are stored before
		// anything below uses them.
		m_data = data;
		m_detailInfo = info;
		m_startTime = _Global.INT64(m_data["startTime"]);
		m_endTime = _Global.INT64(m_data["endTime"]);
		m_rewardEndTime = _Global.INT64(m_data["rewardEndTime"]);
		
		eventName.txt = (string)m_data["name"].Value;
		Eventdescription.txt = (string)m_data["desc1"].Value;
		icon.TileName = (string)m_data["image"].Value;
		
		icon.SetVisible(true);
		eventName.SetVisible(true);
		Eventdescription.SetVisible(true);
		timeDescription.SetVisible(true);
		l_Line.SetVisible(true);
  		btn_Help.SetVisible(true);
		// Rank and prize parts depend on m_data and m_detailInfo, so they are set after them.
		showRank(rankDataList);
		showPrizeMsg();
		btn_Help.SetVisible(true);
	}

	/// <summary>
	/// Parameters other than the two set in Init do nothing.
	/// </summary>
	public virtual void buttonHandler(object clickParam)
	{
		// Click parameters are the strings set in Init.
		if (clickParam == "PRIZE")
		{
			reqGetPrize();
		} 
		else if (clickParam == "HELP")
		{
			OpenHelpMenu();
		} 
	}
	
	public virtual void setPage(int cur, int total)
	{
		// Forwards current and total page to the pager.
		ec_Btn4Page.setPages(cur, total);
	}
	
	/// <summary>
	/// Reply handler for ec_gotoPage. The pager is updated even when no rows arrive, and a null
	/// list keeps the old rows.
	/// </summary>
	public virtual void setRankList(int cur, int total, Array listData)
	{
		setPage(cur, total);
		if (null != listData)
		{
			rankList.SetData(listData);
			rankList.ResetPos();
		}
	}
	
	
	
	/// <summary>
	/// Also covers the rank block, pager and flag through setRankComponentVisible.
	/// </summary>
	public virtual void setAllComponentVisible(bool bVisible)
	{
		btn_Prize.SetVisible(bVisible);
		btn_Help.SetVisible(bVisible);
		eventName.SetVisible(bVisible);
		eventTime.SetVisible(bVisible);
		timeDescription.SetVisible(bVisible);
		Eventdescription.SetVisible(bVisible);
		coordinate.SetVisible(bVisible);
		icon.SetVisible(bVisible);
		l_Line.SetVisible(bVisible);
		setRankComponentVisible(bVisible);
	}
	
	/// <summary>
	/// Rank widgets are shown only for ranked reward types that have ranking data; else the whole
	/// block is hidden.
	/// </summary>
	public virtual void showRank(Array listData)
	{
		// A null list empties the rows so a previous event's ranking is not shown.
		if (null != listData)
		{
			rankList.SetData(listData);
			rankList.ResetPos();
		}
		else
		{
			rankList.ClearData();
		}
		if(_Global.GetString(m_data["rewardType"]) == Constant.EventCenter.RewardType.RANK_CERTAINPRIZE
			||_Global.GetString(m_data["rewardType"]) == Constant.EventCenter.RewardType.RANK_RANDOMPRIZE)
		{
			if (null != m_detailInfo["ranking"])
			{
				// The player's own rank, name and score come from ranking.myScore in the detail
				// reply.
				myRank.txt = _Global.GetString(m_detailInfo["ranking"]["myScore"]["rank"]);
				myName.txt = (string)m_detailInfo["ranking"]["myScore"]["name"].Value;
				myScore.txt = _Global.GetString(m_detailInfo["ranking"]["myScore"]["score"].Value);	
				titleRank.txt = Datas.getArString("EventCenter.EventRank");
				titleName.txt = Datas.getArString("EventCenter.RankName");
				// The score column title comes from the event's own scoreName.
				titleScore.txt= _Global.GetString(m_data["scoreName"]);		
				
				// Time of the last leaderboard refresh, shown as hour and minute.
				long lastTime = _Global.INT64(m_detailInfo["ranking"]["lastUpdateTime"]);
				tipsOnLeaderboard.txt = Datas.getArString ("Leaderboard.tipPre") + " " + _Global.HourTime24WithoutSecond(lastTime);
				setRankComponentVisible(true);
			}
			else
			{				
				setRankComponentVisible(false);			
			}
		}
		else
		{
			setRankComponentVisible(false);
		}
	}
	
	public virtual void showPrizeMsg()
	{
		// Sets the button before the first Update; Update then recomputes it each frame during the
		// reward window.
		if (_Global.GetString(m_data["prize"].Value) == Constant.EventCenter.PrizeStatus.NOPRIZE)
		{
			btn_Prize.SetVisible(false);
		}
		else if (_Global.GetString(m_data["prize"]) == Constant.EventCenter.PrizeStatus.PRIZE)
		{
			if(_Global.GetString(m_data["rewardType"]) == Constant.EventCenter.RewardType.RANK_CERTAINPRIZE
				||_Global.GetString(m_data["rewardType"]) == Constant.EventCenter.RewardType.NORANK_CERTAINPRIZE)
			{
				btn_Prize.txt = Datas.getArString("EventCenter.ClaimBtn");
			}
			else if(_Global.GetString(m_data["rewardType"]) ==  Constant.EventCenter.RewardType.RANK_RANDOMPRIZE
				||_Global.GetString(m_data["rewardType"]) ==  Constant.EventCenter.RewardType.NORANK_RANDOMPRIZE )
			{
				// Uses the same spins-left format as Update.
				btn_Prize.txt = Datas.getArString("EventCenter.PlaySlot") + "(" + _Global.GetString(m_detailInfo["slotTimes"]) + ")";
			}
			btn_Prize.SetVisible(true);
		}
		else if (_Global.GetString(m_data["prize"]) == Constant.EventCenter.PrizeStatus.HAVEGOTPRIZE)
		{
			btn_Prize.SetVisible(false);
		}
	}
	
	/// <summary>
	/// A certain prize reads its eventId from the row data, while a random prize reads it from the
	/// detail data.
	/// </summary>
	private void reqGetPrize()
	{
		// Certain prizes are claimed from the server; random prizes open the slot popup with the
		// remaining spins.
		if(_Global.GetString(m_data["rewardType"]) == Constant.EventCenter.RewardType.RANK_CERTAINPRIZE
			||_Global.GetString(m_data["rewardType"]) == Constant.EventCenter.RewardType.NORANK_CERTAINPRIZE)
		{
			EventCenter.getInstance().reqGetPrize(_Global.GetString(m_data["eventId"].Value), RealGetPrize);
		}
		else if(_Global.GetString(m_data["rewardType"]) ==  Constant.EventCenter.RewardType.RANK_RANDOMPRIZE
			||_Global.GetString(m_data["rewardType"]) ==  Constant.EventCenter.RewardType.NORANK_RANDOMPRIZE )
		{
			int times = _Global.INT32(m_detailInfo["slotTimes"]);
			string eventId = _Global.GetString(m_detailInfo["eventId"]);
			RandomPrize(eventId,times);
		}
	}
	
	private void RandomPrize(string eventId, int times)
	{
		// Event id and spin count are handed to the slot provider before the popup is pushed.
		SlotMachineProvider.Instance().SetEventID(eventId);
		SlotMachineProvider.Instance().SetTimes(times);
		MenuMgr.getInstance().PushMenu("LotteryPopupMenu", null, "trans_pop");
	}
	
	private void RealGetPrize(Array prizeData)
	{
		// Server claim callback; the returned prize data becomes the award popup's parameter.
		MenuMgr.getInstance().PushMenu("EventAwardMenu", prizeData, "trans_pop");
	}

	private void OpenHelpMenu()
	{
		// The event's desc2 text is passed to the rules popup as its parameter.
		MenuMgr.getInstance().PushMenu("EventRulesMenu", m_data["desc2"].Value,"trans_pop");
	}
	
	/// <summary>
	/// Page requests reply through setRankList, which updates the pager and the rows.
	/// </summary>
	private void ec_gotoPage(int page)
	{		
		// The event id comes from the detail data, and the reply is routed to setRankList.
		EventCenter.getInstance().reqGetPageOfRanking(page, _Global.GetString(m_detailInfo["eventId"].Value),setRankList);
	}
	
	/// <summary>
	/// The flag and pager are in this group, so hiding the ranking hides them too.
	/// </summary>
	private void setRankComponentVisible(bool bVisible)
	{
		myRank.SetVisible(bVisible);
		myName.SetVisible(bVisible);
		myScore.SetVisible(bVisible);
		bgMyRankMsg.SetVisible(bVisible);
		bgFlag.SetVisible(bVisible);
		ec_Btn4Page.setAllComponentVisible(bVisible);
		bgRankList.SetVisible(bVisible);
		bgRankTitle.SetVisible(bVisible);
		titleRank.SetVisible(bVisible);
		titleName.SetVisible(bVisible);
		titleScore.SetVisible(bVisible);
		rankList.SetVisible(bVisible);
		tipsOnLeaderboard.SetVisible(bVisible);
		// The reward hint is hidden with the ranking, as it belongs to it.
		l_ClickTip.SetVisible(bVisible);
	}
	
	public virtual void Clear()
	{
		// Only the rank rows are cleared; the menu calls this when it is popped over.
		rankList.Clear();
	}
}
