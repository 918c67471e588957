/*
 * Shows one event as a list row whose labels and text change with time: before the start, while
 * running, during the reward window, and after the window ends. SetRowData keeps the row's hash
 * and reads the name, the image tile name and the three boundary times. Update compares the
 * current unix time with those times every frame, then sets visibility and text from the hash's
 * viewDetail, prize, status and rewardType values. Init must run before SetRowData, because
 * SetRowData renames the icon.tile that Init assigns. Clicking the row passes the stored hash to
 * the item handler.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class EventCenterItem : FullClickItem
{
	public Label eventName;
	public Label eventTime;
	public Label timeDescription;
	public Label Eventdescription;
	public Label l_bg;
	public Label l_bg_light;
	public Label l_bg_Cup;
	public Label lTimeicon;
	public Label lNew;
	public Label prizeIcon;
	
	/// <summary>
	/// Hash passed to SetRowData; Update and ViewDetail read it again on every call rather than
	/// caching its flags.
	/// </summary>
	private HashObject m_data;
	/// <summary>
	/// Update tests the start, end and reward-end times in that order, so the row is in the first
	/// phase whose boundary is still in the future.
	/// </summary>
	private long m_startTime;
	private long m_endTime;
	private long m_rewardEndTime;
	private TileSprite PRIZESPT;
	
	public EventCenterItem()
	{
	}

	public override void Init()
	{
		base.Init();
		lNew.setBackground("Event_New", TextureType.DECORATION);
		l_bg.setBackground("Event_tiao", TextureType.DECORATION);
		// A tile object is created here so that SetRowData can later set its name to the event
		// image.
		icon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
		icon.useTile = true;
		prizeIcon.setBackground("Beginners-offer_gamble", TextureType.ICON_ELSE);
		PRIZESPT = TextureMgr.instance().ElseIconSpt();
		btnSelect.OnClick = new Action(ViewDetail);
		// Everything starts hidden until the first Update picks a phase.
		setAllComponentVisible(false);
	}

	public override int Draw()
	{
		// Child rects are positioned relative to this row's rect.
		GUI.BeginGroup(rect);
		l_bg.Draw();
		l_bg_light.Draw();
		btnSelect.Draw();
		eventName.Draw();
		eventTime.Draw();
		timeDescription.Draw();
		icon.Draw();
		title.Draw();
		lTimeicon.Draw();
		l_bg_Cup.Draw();
		lNew.Draw();
		prizeIcon.Draw();
		GUI.EndGroup();
		return 0;
	}

	/// <summary>
	/// For example, with start 1000, end 2000, reward end 3000 and the current time 1500, the
	/// second branch runs and eventTime formats the 500 seconds left until the end.
	/// </summary>
	public override void Update()
	{
		l_bg.Update();
		l_bg_light.Update();
		long curTime = GameMain.unixtime();
		if (curTime < m_startTime)
		{
			eventName.SetVisible(true);
			l_bg.SetVisible(true);
			icon.SetVisible(true);
			lTimeicon.SetVisible(true);
			l_bg_Cup.SetVisible(false);
			lNew.SetVisible(true);
			l_bg_light.SetVisible(true);

			// Before the start, the detail button appears only when the event's viewDetail value
			// allows it.
			if(_Global.GetString(m_data["viewDetail"]) == Constant.EventCenter.CANVIEWDETAIL)
				btnSelect.SetVisible(true);
			else
				btnSelect.SetVisible(false);
			prizeIcon.SetVisible(false);
			timeDescription.txt = Datas.getArString("EventCenter.StartsIn");
			eventTime.txt = _Global.timeFormatShortStr(m_startTime - curTime, true);
			eventTime.SetVisible(true);
			timeDescription.SetVisible(true);
		}
		else if (curTime < m_endTime)
		{
			eventName.SetVisible(true);
			l_bg.SetVisible(true);
			icon.SetVisible(true);
			lTimeicon.SetVisible(true);
			l_bg_Cup.SetVisible(false);
			lNew.SetVisible(false);
			l_bg_light.SetVisible(false);
			prizeIcon.SetVisible(false);
			btnSelect.SetVisible(true);
			timeDescription.txt = Datas.getArString("EventCenter.EndsIn");
			eventTime.txt = _Global.timeFormatShortStr(m_endTime - curTime, true);
			eventTime.SetVisible(true);
			timeDescription.SetVisible(true);
		}
		else if (curTime < m_rewardEndTime)
		{

			// In the reward window, prize picks one of three layouts; for any other prize value,
			// lTimeicon, l_bg_Cup, prizeIcon, eventTime and timeDescription keep the state they
			// had before.
			eventName.SetVisible(true);
			l_bg.SetVisible(true);
			icon.SetVisible(true);
			lNew.SetVisible(false);
			l_bg_light.SetVisible(false);
			btnSelect.SetVisible(true);
			if (_Global.GetString(m_data["prize"]) == Constant.EventCenter.PrizeStatus.NOPRIZE)
			{
				// With no prize, status chooses between the no-prize text and the still-processing
				// text.
				if (_Global.GetString(m_data["status"]) == Constant.EventCenter.PRIZEOPEN)
					timeDescription.txt = Datas.getArString("EventCenter.NoPrize");
				else
					timeDescription.txt = Datas.getArString("EventCenter.ProcessingResults");
				lTimeicon.SetVisible(false);
				l_bg_Cup.SetVisible(false);
				prizeIcon.SetVisible(false);
				eventTime.SetVisible(false);
				timeDescription.SetVisible(true);
			}
			else if (_Global.GetString(m_data["prize"]) == Constant.EventCenter.PrizeStatus.PRIZE)
			{
				lTimeicon.SetVisible(false);
				l_bg_Cup.SetVisible(true);
				prizeIcon.SetVisible(true);		
				// Here the countdown runs to the end of the reward window, not to the event end.
				eventTime.txt = _Global.timeFormatShortStr(m_rewardEndTime - curTime, true);
				eventTime.SetVisible(true);
				timeDescription.SetVisible(true);
				// Both certain-prize reward types show the won-prize text; the random types and
				// any unrecognised type show the won-slot text.
				if(_Global.GetString(m_data["rewardType"]) == Constant.EventCenter.RewardType.RANK_CERTAINPRIZE
					||_Global.GetString(m_data["rewardType"]) == Constant.EventCenter.RewardType.NORANK_CERTAINPRIZE)
				{
					timeDescription.txt = Datas.getArString("EventCenter.WonPrize");
				}
				else if(_Global.GetString(m_data["rewardType"]) ==  Constant.EventCenter.RewardType.RANK_RANDOMPRIZE
					||_Global.GetString(m_data["rewardType"]) ==  Constant.EventCenter.RewardType.NORANK_RANDOMPRIZE )
				{
					timeDescription.txt = Datas.getArString("EventCenter.WonSlot");
				}
				else
				{
					timeDescription.txt = Datas.getArString("EventCenter.WonSlot");
				}
			}
			else if (_Global.GetString(m_data["prize"]) == Constant.EventCenter.PrizeStatus.HAVEGOTPRIZE)
			{
				lTimeicon.SetVisible(false);
				l_bg_Cup.SetVisible(false);
				prizeIcon.SetVisible(false);
				timeDescription.txt = Datas.getArString("EventCenter.AlreadyClaimed");
				eventTime.SetVisible(false);
				timeDescription.SetVisible(true);
			}
		}
		else
		{
			// Once the reward window has passed, the row hides fully, including its button, so it
			// can no longer be clicked.
			setAllComponentVisible(false);
		}
	}

	public virtual void setAllComponentVisible(bool bVisible)
	{
		eventName.SetVisible(bVisible);
		eventTime.SetVisible(bVisible);
		timeDescription.SetVisible(bVisible);
		Eventdescription.SetVisible(bVisible);
		l_bg.SetVisible(bVisible);
		icon.SetVisible(bVisible);
		l_bg_light.SetVisible(bVisible);
		l_bg_Cup.SetVisible(bVisible);
		lTimeicon.SetVisible(bVisible);
		lNew.SetVisible(bVisible);
		prizeIcon.SetVisible(bVisible);
		btnSelect.SetVisible(bVisible);
	}

	public override void SetRowData(object _data)
	{		
		// Name and image are read through Value and cast to string, while the times go through
		// INT64.
		m_data = _data as HashObject;
		eventName.txt = (string)m_data["name"].Value;
		icon.tile.name = (string)m_data["image"].Value;	
		m_startTime = _Global.INT64(m_data["startTime"]);
		m_endTime = _Global.INT64(m_data["endTime"]);
		m_rewardEndTime = _Global.INT64(m_data["rewardEndTime"]);
	}
	
	protected virtual void ViewDetail()
	{
		// The receiving menu reads eventId from this same hash to request the detail.
		if(handlerDelegate != null)
		    handlerDelegate.handleItemAction("eventcenter_item_next", m_data);
	}
}
