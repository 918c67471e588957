/*
 * Popup that lists the rank rewards of one event. OnPush turns each entry under the pushed hash's
 * reward key into an InventoryInfo with an id and a quantity, then gives them to prizeList. If
 * that collection is empty, a not-yet-determined message is shown instead. OnPopOver clears the
 * list, and CloseMenu pops the top menu.
 */
using System;
using Boo.Lang;
using UnityScript.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class EventRankAwardPreviewMenu : PopMenu
{
	public Label bg_Line;
	public Label description;
	public ScrollList prizeList;
	public NewSubItem subItem;
	private Array m_prizeDataList;

	public EventRankAwardPreviewMenu()
	{
		m_prizeDataList = new Array();
	}

	public override void Init()
	{
		base.Init();
		prizeList.Init(subItem);
		title.txt = Datas.getArString("EventCenter.Awards");
		btnClose.OnClick = new Action(CloseMenu);
	}

	public override void DrawItem()
	{
		bg_Line.Draw();
		prizeList.Draw();
		btnClose.Draw();
		description.Draw();
	}

	public override void OnPush(object param)
	{
		HashObject eventData = param as HashObject;
		m_prizeDataList.Clear();
		// With no reward key, neither the description nor the list is set here, so the description
		// keeps its earlier text.
		if (null != eventData["reward"])
		{
			Array rewardList = _Global.GetObjectValues(eventData["reward"]);
			if (rewardList.length > 0)
			{
				string prefixDescr = Datas.getArString("EventCenter.RankRewards");
				// The {0} placeholder takes the rank string; for example, a template "Rank {0}"
				// with rank "3" gives "Rank 3".
				description.txt = prefixDescr.Replace("{0}",(string)eventData["rank"].Value);
				HashObject rewardData = null;
				for (int i = 0; i < rewardList.length; ++i)
				{
					rewardData = rewardList[i] as HashObject;
					InventoryInfo item = new InventoryInfo();
					item.id = _Global.INT32(rewardData["id"]);
					item.quant = _Global.INT32(rewardData["num"]);
					m_prizeDataList.Push(item);
				}
				prizeList.SetData(m_prizeDataList);
			}
			else
			{
				description.txt = Datas.getArString("EventCenter.AwardsNotYetDetermined");
			}
		}
	}

	public override void OnPopOver()
	{
		prizeList.Clear();
	}

	public override void Update()
	{
		prizeList.Update();
	}
	
	public virtual void CloseMenu()
	{
		MenuMgr.instance.PopMenu("");
	}
}
