/*
 * Draws one row of the troop-movement list for a MarchVO. SetRowData calls Init and then fills the
 * icon, action, status and target coordinates. Draw renders the row inside its rect and, unless
 * the march is defending, adds the remaining time to the status each frame. A click on the row or
 * on the view button sends "view", which is passed to handlerDelegate as RALLY_ITEM_NEXT with the
 * march.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class RallyMoveItem : FullClickItem
{
	public Label l_img;

	public Label l_status;

	public Label l_action;

	public Label l_corxy;

	public Button btn_view;

	public Texture2D bg_line;

	public float bgY;

	protected MarchVO rmVO;

	public RallyMoveItem()
	{
		bgY = 120;
	}

	public override void Awake()
	{
		base.Awake();
	}

	public override void Init()
	{
		base.Init();
		btnDefault.OnClick = new CompilerGenerated.ObjectHandler(buttonHandler);
		btn_view.OnClick = new CompilerGenerated.ObjectHandler(buttonHandler);
		// The row and the view button share the same click param, so they behave the same.
		btnDefault.clickParam = (btn_view.clickParam = "view");
	}

	public override int Draw()
	{
		GUI.BeginGroup(rect);
		DrawDefaultBtn();
		line.Draw();
		// Defending marches keep the plain status from SetRowData; any other march shows status
		// plus time left, such as "Surveying(...)" for an outbound survey.
		if (rmVO != null && rmVO.marchStatus != Constant.MarchStatus.DEFENDING)
		{
			string text = null;
			if (rmVO.marchType == Constant.MarchType.SURVEY && rmVO.marchStatus == Constant.MarchStatus.OUTBOUND)
			{
				text = Datas.getArString("Common.Surveying");
			}
			else
			{
				text = rmVO.marchStatusStr;
			}
			l_status.txt = text + "(" + _Global.timeFormatStr(rmVO.timeRemaining) + ")";
		}
		l_img.Draw();
		l_action.Draw();
		l_status.Draw();
		l_corxy.Draw();
		btn_view.Draw();
		GUI.EndGroup();
		return 0;
	}

	public override void SetRowData(object data)
	{
		// Init runs on every SetRowData, so a reused row is wired again before its data changes.
		Init();
		rmVO = (data as MarchVO);
		if (rmVO.marchType == Constant.MarchType.TRANSPORT || rmVO.marchType == Constant.MarchType.REASSIGN)
		{
			l_img.useTile = true;
			l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile("icon_transport");
		}
		else
		{
			l_img.useTile = true;
			// The general texture uses the current city's order, not the march's source city.
			l_img.tile = TextureMgr.instance().GeneralSpt().GetTile(General.getGeneralTextureName(rmVO.knightName, GameMain.instance().getCurCityOrder()));
		}
		l_action.txt = rmVO.marchTypeStr;
		if (rmVO.marchType == Constant.MarchType.SURVEY && rmVO.marchStatus == Constant.MarchStatus.OUTBOUND)
		{
			l_status.txt = Datas.getArString("Common.Surveying");
		}
		else
		{
			l_status.txt = rmVO.marchStatusStr;
		}
		l_corxy.txt = "(" + rmVO.toXCoord + "," + rmVO.toYCoord + ")";
	}

	protected virtual void buttonHandler(object clickParam)
	{
		object obj = clickParam;
		if (RuntimeServices.EqualityOperator(obj, "view"))
		{
			// With no handlerDelegate, clicking a row does nothing.
			if (handlerDelegate != null)
			{
				handlerDelegate.handleItemAction("RALLY_ITEM_NEXT", rmVO);
			}
		}
		else if (RuntimeServices.EqualityOperator(obj, "recall"))
		{
			// "recall" recalls the march without a callback and closes the menu; "speed" opens
			// SpeedUpMenu for this march.
			RallyPoint.instance().recall(rmVO.marchId, rmVO.marchType, rmVO.cityId, null);
			MenuMgr.instance.PopMenu(string.Empty);
		}
		else if (RuntimeServices.EqualityOperator(obj, "speed"))
		{
			MenuMgr.instance.PushMenu("SpeedUpMenu", rmVO, "trans_pop");
		}
	}
}
