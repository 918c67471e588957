/*
 * Shows the details of one march, given either a MarchVO from the player's march list or an
 * Attack.TileTroopInfo for troops on a wild tile. showMarchInfo keeps whichever object it gets and
 * fills the title. If that object already holds march details in c_marchInfo, they are drawn at
 * once; if not, didShowed asks RallyPoint.viewMarch for them, with updateData as the callback.
 * updateData stores the result on the source object and fills the labels and troop list. It also
 * picks button labels, click params and layout from the march type and status. Update ticks the
 * countdown, and buttonHandler looks up the live march before acting on a click.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class RallyMarchInfo : ComposedUIObj
{
	public Button btn_back;

	public Label l_title;

	public Label l_img;

	public Label l_bg1;

	public Label l_name;

	public Label l_type;

	public Label l_status;

	public Label l_tileType;

	public Label l_owner;

	public Label l_surving;

	public Label l_time;

	public ScrollList scroll_troop;

	public ListItem ins_troopItem;

	public Label seperateLine;

	public Button btn_recall;

	public Button btn_speedup;

	public SimpleLabel line;

	protected NavigatorController nc;

	/// <summary>
	/// Set when the shown item is a MarchVO; the wildTroop path is used otherwise.
	/// </summary>
	protected MarchVO rmvo;

	protected Attack.TileTroopInfo wildTroop;

	protected bool data_loaded;

	/// <summary>
	/// marchId, marchType and fromCityId are copied when the march is shown, so RECALL can send
	/// them without the source object. On the tile path the type is always REINFORCE.
	/// </summary>
	protected int marchId;

	protected int marchType;

	protected int fromCityId;

	private float buttonDefaultWidth;

	private float buttonDefaultRecallX;

	private float buttonDefaultSpeedupX;

	private float buttonSmallWidth;

	private float buttonSmalltHeight;

	/// <summary>
	/// Must run before the view is shown. It wires all three buttons to buttonHandler and sets the
	/// two button widths used by updateData.
	/// </summary>
	public virtual void Init(NavigatorController nc)
	{
		this.nc = nc;
		btn_back.OnClick = new CompilerGenerated.ObjectHandler(buttonHandler);
		scroll_troop.Init(ins_troopItem);
		btn_recall.OnClick = new CompilerGenerated.ObjectHandler(buttonHandler);
		btn_speedup.OnClick = new CompilerGenerated.ObjectHandler(buttonHandler);
		btn_back.clickParam = "BACK";
		btn_recall.clickParam = "RECALL";
		btn_speedup.clickParam = "SPEEDUP";
		btn_recall.txt = Datas.getArString("Common.Recall");
		btn_speedup.txt = Datas.getArString("Common.Speedup");
		buttonDefaultWidth = 260;
		buttonSmallWidth = 180;
		seperateLine.setBackground("between line", TextureType.DECORATION);
		line.setBackground("between line", TextureType.DECORATION);
	}

	/// <summary>
	/// Lets the owning menu swap in the navigator that will later be popped by BACK and by
	/// recall_back.
	/// </summary>
	public virtual void resetNC(NavigatorController nc)
	{
		this.nc = nc;
	}

	/// <summary>
	/// param must be a MarchVO or an Attack.TileTroopInfo. Anything else reaches the tile branch
	/// with a null wildTroop.
	/// </summary>
	public virtual void showMarchInfo(object param)
	{
		rmvo = (param as MarchVO);
		wildTroop = (param as Attack.TileTroopInfo);
		// data_loaded stays false until updateData runs.
		data_loaded = false;
		if (rmvo != null)
		{
			l_title.txt = March.getMarchTypeString(rmvo.marchType) + "(" + rmvo.toXCoord + "," + rmvo.toYCoord + ")";
			marchId = rmvo.marchId;
			marchType = rmvo.marchType;
			fromCityId = rmvo.fromCityId;
			// If details are cached from an earlier view, they are drawn now; didShowed then skips
			// the server fetch.
			if (rmvo.c_marchInfo != null)
			{
				updateData(rmvo.c_marchInfo);
			}
		}
		else
		{
			wildTroop = (param as Attack.TileTroopInfo);
			// Clears the removal flag, which recall_back sets after a recall, so a reopened tile
			// troop is not treated as removed.
			wildTroop.c_willBeRemoved = false;
			marchId = _Global.INT32(wildTroop.marchId);
			marchType = Constant.MarchType.REINFORCE;
			fromCityId = _Global.INT32(wildTroop.fromCityId);
			l_title.txt = March.getMarchTypeString(Constant.MarchType.REINFORCE) + "(" + wildTroop.from + ")";
			// Tile troops always show the general portrait here. The recall and speedup buttons
			// stay hidden until updateData decides which buttons apply.
			l_img.useTile = true;
			TileSprite tileSprite = TextureMgr.instance().GeneralSpt();
			object obj = wildTroop.general;
			if (!(obj is string))
			{
				// The general value is loosely typed, so it is coerced to string before the
				// texture name is built with the source city's sequence.
				obj = RuntimeServices.Coerce(obj, typeof(string));
			}
			l_img.tile = tileSprite.GetTile(General.getGeneralTextureName((string)obj, _Global.INT32(wildTroop.fromCitySequence)));
			btn_recall.SetVisible(false);
			btn_speedup.SetVisible(false);
			if (RuntimeServices.ToBool(wildTroop.c_marchInfo))
			{
				RallyMarchInfo rallyMarchInfo = this;
				object obj2 = wildTroop.c_marchInfo;
				if (!(obj2 is HashObject))
				{
					obj2 = RuntimeServices.Coerce(obj2, typeof(HashObject));
				}
				rallyMarchInfo.updateData((HashObject)obj2);
			}
		}
	}

	/// <summary>
	/// Rewrites the countdown each frame, but only while l_time is visible, which updateData allows
	/// only for an outbound survey.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (rmvo != null && rmvo.c_marchInfo != null)
		{
			if (l_time.isVisible())
			{
				l_time.txt = _Global.timeFormatShortStr(rmvo.timeRemaining, true);
			}
		}
		else if (wildTroop != null && RuntimeServices.ToBool(wildTroop.c_marchInfo) && l_time.isVisible())
		{
			// Tile troops have no timeRemaining, so the time left is surveyEndTime minus the
			// current unix time; for example, an end of 1000 and a current time of 940 show 60.
			long num = GameMain.unixtime();
			l_time.txt = _Global.timeFormatShortStr(wildTroop.surveyEndTime - num, true);
		}
	}

	/// <summary>
	/// Fetches march details only when none are cached; updateData receives the response.
	/// </summary>
	public virtual void didShowed()
	{
		if (rmvo != null)
		{
			if (rmvo.c_marchInfo == null)
			{
				RallyPoint.instance().viewMarch(rmvo.marchId, new CompilerGenerated.HashObjectHandler(updateData));
			}
		}
		else if (!RuntimeServices.ToBool(wildTroop.c_marchInfo))
		{
			RallyPoint.instance().viewMarch(marchId, new CompilerGenerated.HashObjectHandler(updateData));
		}
	}

	protected virtual void updateData(HashObject result)
	{
		// Every march field below is read from the "march" sub-object of the response.
		HashObject hashObject = result["march"];
		data_loaded = true;
		// City order picks the general texture; for tile troops it is replaced by the troop's
		// fromCitySequence.
		int num = GameMain.instance().getCityOrderWithCityId(fromCityId);
		if (rmvo != null)
		{
			// The result is cached on the source object. This lets a later showMarchInfo draw at
			// once and lets Update run the countdown.
			rmvo.c_marchInfo = result;
		}
		if (wildTroop != null)
		{
			wildTroop.c_marchInfo = result;
			num = _Global.INT32(wildTroop.fromCitySequence);
		}
		int num2 = _Global.INT32(hashObject["marchType"]);
		// Transport and reassign marches show a transport icon and "-" instead of a general.
		if (num2 == Constant.MarchType.TRANSPORT || num2 == Constant.MarchType.REASSIGN)
		{
			l_img.useTile = true;
			l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile("icon_transport");
			l_name.txt = Datas.getArString("Common.General") + ": - ";
		}
		else
		{
			l_img.useTile = true;
			Label label = l_img;
			TileSprite tileSprite = TextureMgr.instance().GeneralSpt();
			object obj = hashObject["knightName"].Value;
			if (!(obj is string))
			{
				obj = RuntimeServices.Coerce(obj, typeof(string));
			}
			label.tile = tileSprite.GetTile(General.getGeneralTextureName((string)obj, num));
			Label label2 = l_name;
			string arString = Datas.getArString("Common.General");
			object obj2 = hashObject["knightName"].Value;
			if (!(obj2 is string))
			{
				obj2 = RuntimeServices.Coerce(obj2, typeof(string));
			}
			label2.txt = arString + ": " + General.getKnightShowName((string)obj2, num);
		}
		l_type.txt = Datas.getArString("Common.Type") + ": " + March.getMarchTypeString(_Global.INT32(result["march"]["marchType"]));
		string text = null;
		// An outbound survey shows "Surveying" instead of the usual status string.
		if (num2 == Constant.MarchType.SURVEY && _Global.INT32(hashObject["marchStatus"]) == Constant.MarchStatus.OUTBOUND)
		{
			text = Datas.getArString("Common.Surveying");
		}
		else
		{
			text = March.getMarchStatusString(_Global.INT32(result["march"]["marchStatus"]));
		}
		l_status.txt = Datas.getArString("Common.Status") + ": " + text;
		l_tileType.txt = Datas.getArString("Common.TileType") + ": " + March.getTileTypeString(_Global.INT32(result["march"]["toTileType"]));
		// The owner shown is always the current player's name from the seed, not a field of the
		// march.
		l_owner.txt = Datas.getArString("Common.Owner") + ": " + GameMain.instance().getSeed()["player"]["name"].Value;
		l_surving.txt = Datas.getArString("Common.Surveying");
		// l_surving and l_time start hidden; only the outbound survey branch below shows them.
		l_surving.SetVisible(false);
		l_time.SetVisible(false);
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		int num3 = default(int);
		object obj3 = null;
		// Reads unit0Return through unit(MAXUNITID-1)Return and lists only unit types with a
		// positive count. A march with no returning units gives an empty scroll list.
		for (int num4 = 0; num4 < Constant.MAXUNITID; num4++)
		{
			num3 = _Global.INT32(hashObject["unit" + num4 + "Return"]);
			if (num3 > 0)
			{
				obj3 = Barracks.instance().creatTroopInfo(num4, num3);
				array.push(obj3);
			}
		}
		scroll_troop.SetData(array);
		// Default layout puts two small buttons at the right edge. For example, with rect.x 0 and
		// width 640, recall goes to x 445 and speedup to 445 - 5 - 180 = 260.
		btn_recall.rect.width = buttonSmallWidth;
		btn_recall.rect.x = rect.x + rect.width - 15 - buttonSmallWidth;
		btn_speedup.rect.width = buttonSmallWidth;
		btn_speedup.rect.x = btn_recall.rect.x - 5 - buttonSmallWidth;
		// Speedup is reset to green because earlier calls may have turned it blue for the SURVEY
		// action.
		btn_speedup.changeToGreen();
		int num5 = _Global.INT32(hashObject["marchStatus"]);
		// Survey marches have four button states: outbound gives STOP and SPEEDUP; an unopened
		// reward gives a single centred collect button; returning or situation-changed gives a
		// single centred speedup; otherwise RECALL and SURVEY are shown.
		if (num2 == Constant.MarchType.SURVEY)
		{
			btn_recall.SetVisible(true);
			btn_speedup.SetVisible(true);
			// The live MarchVO from March is looked up to read the reward flags; it may be null.
			MarchVO marchWithCityId = March.instance().getMarchWithCityId(_Global.INT32(hashObject["marchId"].Value), _Global.INT32(hashObject["fromCityId"].Value));
			if (num5 == Constant.MarchStatus.OUTBOUND)
			{
				l_surving.SetVisible(true);
				l_time.SetVisible(true);
				if (rmvo != null)
				{
					l_time.txt = _Global.timeFormatShortStr(rmvo.timeRemaining, true);
				}
				else
				{
					l_time.txt = _Global.timeFormatShortStr(wildTroop.surveyEndTime - GameMain.unixtime(), true);
				}
				btn_recall.clickParam = "STOP";
				btn_speedup.clickParam = "SPEEDUP";
				btn_speedup.txt = Datas.getArString("Common.Speedup");
				btn_recall.txt = Datas.getArString("Common.Stop");
			}
			else if (marchWithCityId != null && !marchWithCityId.isOpenedReward && marchWithCityId.surveyRewardId != 0 && num5 != Constant.MarchStatus.RETURNING && num5 != Constant.MarchStatus.SITUATION_CHANGED)
			{
				btn_speedup.SetVisible(false);
				btn_recall.clickParam = "OPENREWARD";
				btn_recall.txt = Datas.getArString("Common.CollectBtn");
				btn_recall.rect.width = buttonDefaultWidth;
				// A centred single button: with width 640 and button width 260, x is (640 - 260) /
				// 2 = 190.
				btn_recall.rect.x = (rect.width - btn_recall.rect.width) / 2;
			}
			else if (num5 == Constant.MarchStatus.RETURNING || num5 == Constant.MarchStatus.SITUATION_CHANGED)
			{
				btn_recall.SetVisible(false);
				btn_speedup.clickParam = "SPEEDUP";
				btn_speedup.txt = Datas.getArString("Common.Speedup");
				btn_speedup.rect.width = buttonDefaultWidth;
				btn_speedup.rect.x = (rect.width - btn_speedup.rect.width) / 2;
			}
			else
			{
				btn_recall.clickParam = "RECALL";
				btn_recall.txt = Datas.getArString("Common.Recall");
				btn_speedup.changeToBlue();
				btn_speedup.clickParam = "SURVEY";
				btn_speedup.txt = Datas.getArString("Common.SurveyBtn");
				// The SURVEY button is hidden unless surveying is open and the target tile is a
				// conquered wild.
				if (!March.instance().isSurveyOpen() || !WildernessMgr.instance().isConquedWild(_Global.INT32(hashObject["toXCoord"].Value), _Global.INT32(hashObject["toYCoord"].Value)))
				{
					btn_speedup.SetVisible(false);
				}
			}
		}
		else
		{
			// Non-survey marches offer recall only while defending. A defending march gets SURVEY
			// in place of speedup; any other status gets a single centred speedup.
			btn_recall.SetVisible(num5 == Constant.MarchStatus.DEFENDING);
			btn_speedup.SetVisible(true);
			btn_recall.clickParam = "RECALL";
			btn_recall.txt = Datas.getArString("Common.Recall");
			if (num5 == Constant.MarchStatus.DEFENDING)
			{
				btn_speedup.changeToBlue();
				btn_speedup.clickParam = "SURVEY";
				btn_speedup.txt = Datas.getArString("Common.SurveyBtn");
				if (!March.instance().isSurveyOpen() || !WildernessMgr.instance().isConquedWild(_Global.INT32(hashObject["toXCoord"].Value), _Global.INT32(hashObject["toYCoord"].Value)))
				{
					btn_speedup.SetVisible(false);
				}
			}
			else
			{
				btn_speedup.clickParam = "SPEEDUP";
				btn_speedup.txt = Datas.getArString("Common.Speedup");
				btn_speedup.rect.width = buttonDefaultWidth;
				btn_speedup.rect.x = (rect.width - btn_speedup.rect.width) / 2;
			}
		}
	}

	/// <summary>
	/// The march is looked up again on every click because the stored copy may be out of date. If
	/// the march is gone, the whole menu is popped and nothing else happens.
	/// </summary>
	public virtual void buttonHandler(object clickParam)
	{
		MarchVO vo = null;
		if (rmvo != null)
		{
			vo = March.instance().getMarchWithCityId(rmvo.marchId, rmvo.cityId);
		}
		else
		{
			vo = March.instance().getMarchWithCityId(_Global.INT32(wildTroop.marchId), _Global.INT32(wildTroop.fromCityId));
		}
		if (vo == null)
		{
			MenuMgr.instance.PopMenu(string.Empty);
			return;
		}
		object obj = clickParam;
		if (RuntimeServices.EqualityOperator(obj, "STOP"))
		{
			// STOP asks for confirmation first. Only the OK callback cancels the survey, closes
			// the dialog and pops the menu.
			ConfirmDialog confirmDialog = MenuMgr.getInstance().getConfirmDialog();
			confirmDialog.setLayout(600, 320);
			confirmDialog.setContentRect(70, 75, 0, 140);
			confirmDialog.setButtonText(Datas.getArString("Common.Confirm"), Datas.getArString("Common.Close_Button"));
			ICallable ok = new CompilerGenerated.NoArgHandler(delegate
			{
				March.instance().cancelSurvey(vo, vo.marchId, vo.marchType, vo.cityId, null);
				confirmDialog.close();
				MenuMgr.instance.PopMenu(string.Empty);
			});
			MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("MessagesModal.CancelSurvey"), string.Empty, ok, null);
		}
		else if (RuntimeServices.EqualityOperator(obj, "SURVEY"))
		{
			// SURVEY and OPENREWARD send the request with March's surveyError as the error handler
			// and close the menu at once.
			March.instance().startSurvey(vo, vo.marchId, vo.marchType, vo.cityId, new CompilerGenerated.HashObjectHandler(March.instance().surveyError));
			MenuMgr.instance.PopMenu(string.Empty);
		}
		else if (RuntimeServices.EqualityOperator(obj, "OPENREWARD"))
		{
			March.instance().openSurveyReward(vo, vo.marchId, vo.marchType, vo.cityId, new CompilerGenerated.HashObjectHandler(March.instance().surveyError));
			MenuMgr.instance.PopMenu(string.Empty);
		}
		else if (RuntimeServices.EqualityOperator(obj, "BACK"))
		{
			// BACK pops only this view off the navigator and leaves the menu open.
			nc.pop();
		}
		else if (RuntimeServices.EqualityOperator(obj, "SPEEDUP"))
		{
			MenuMgr.instance.PopMenu(string.Empty);
			// SPEEDUP closes the current menu before opening SpeedUpMenu for the live march.
			MenuMgr.instance.PushMenu("SpeedUpMenu", vo, "trans_pop");
		}
		else if (RuntimeServices.EqualityOperator(obj, "RECALL"))
		{
			// The recall uses the copied ids. The cache is cleared so the next view of this march
			// fetches fresh details; recall_back runs when the request finishes.
			RallyPoint.instance().recall(marchId, marchType, fromCityId, new CompilerGenerated.ObjectHandler(recall_back));
			if (rmvo != null)
			{
				rmvo.c_marchInfo = null;
			}
			if (wildTroop != null)
			{
				wildTroop.c_marchInfo = null;
			}
		}
	}

	/// <summary>
	/// Marks a tile troop for removal, which showMarchInfo clears again, then returns to the
	/// previous view.
	/// </summary>
	protected virtual void recall_back(object result)
	{
		if (wildTroop != null)
		{
			wildTroop.c_willBeRemoved = true;
		}
		nc.pop();
	}

	public virtual Attack.TileTroopInfo getTileTroopInfo()
	{
		return wildTroop;
	}

	public virtual void Clear()
	{
		scroll_troop.Clear();
	}
}
