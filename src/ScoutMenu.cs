/*
 * Shows a popup for scouting one map tile, whose coordinates arrive as "x" and "y" in a Hashtable
 * parameter. OnPush fills the labels from localized strings and shows the scout time and the
 * instant gem cost. It also wires two buttons that pass the coordinates as strings to the Scout
 * singleton, one with the instant flag set. On success the shared callback plays a sound, closes
 * the menu and, for instant scouts, shows a toast.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class ScoutMenu : PopMenu
{
	public Label contentBg;
	public Label scoutIcon;
	public Label contentTitleLabel;
	public Label contentLabel;
	public Button scoutNowBtn;
	public Label scoutNowLabel;
	public Button scoutBtn;
	public Label scoutLabel;
	public Label scoutInstantlyDesc;
	public ScoutMenu()
	{
	}
	public override void OnPush(object param)
	{
		// The click lambdas capture param2, so a later click reads the coordinates given at push
		// time.
		object param2 = param;
		this.contentBg.setBackground("square_black2", TextureType.DECORATION);
		// Integer coordinates feed the time and cost lookups, while the title and the scout calls
		// use the raw table values.
		int x = _Global.INT32((param2 as System.Collections.Hashtable)["x"]);
		int y = _Global.INT32((param2 as System.Collections.Hashtable)["y"]);
		this.scoutIcon.useTile = true;
		this.scoutIcon.tile = TextureMgr.instance().ResearchSpt().GetTile("timg_6");
		this.title.txt = global::Datas.getArString("Common.Scout") + "(" + (param2 as System.Collections.Hashtable)["x"] + "," + (param2 as System.Collections.Hashtable)["y"] + ")";
		this.contentTitleLabel.txt = global::Datas.getArString("Scout.descriptionTitle");
		this.contentLabel.txt = global::Datas.getArString("Scout.description");
		this.scoutNowBtn.txt = global::Datas.getArString("Scout.ScoutInstantly");
		this.scoutBtn.txt = global::Datas.getArString("Common.Scout");
		this.scoutInstantlyDesc.txt = global::Datas.getArString("Scout.ScoutInstantlyDesc");

		scoutNowBtn.OnClick = (object p) =>
		{
			object seed = GameMain.instance().getSeed();
			// The gem check uses this fixed 2, not the per-tile value shown in scoutNowLabel.
			int num = 2;
			// The scout is sent only when CheckGems returns true; otherwise the click ends here.
			if (Payment.instance().CheckGems(num))
			{
				Scout scout = Scout.instance();
				object obj = (param2 as System.Collections.Hashtable)["x"];
				// Non-string values are coerced to text, so a boxed 12 becomes "12" before being
				// passed to scout.
				if (!(obj is string))
				{
					obj = RuntimeServices.Coerce(obj, typeof(string));
				}
				string xText = (string)obj;
				object obj2 = (param2 as System.Collections.Hashtable)["y"];
				if (!(obj2 is string))
				{
					obj2 = RuntimeServices.Coerce(obj2, typeof(string));
				}
				scout.scout(xText, (string)obj2, true, new Scout.ScoutOkCallbcak(this.scoutOkCallback));
			}
		};
		// Normal scout: it makes the same call as the instant button but with the flag false and
		// no gem check.
		scoutBtn.OnClick = (object p) =>
		{
			Scout scout = Scout.instance();
			object obj = (param2 as System.Collections.Hashtable)["x"];
			if (!(obj is string))
			{
				obj = RuntimeServices.Coerce(obj, typeof(string));
			}
			string xText = (string)obj;
			object obj2 = (param2 as System.Collections.Hashtable)["y"];
			if (!(obj2 is string))
			{
				obj2 = RuntimeServices.Coerce(obj2, typeof(string));
			}
			scout.scout(xText, (string)obj2, false, new Scout.ScoutOkCallbcak(this.scoutOkCallback));
		};

		// The label gets the formatted scout time and the button label gets the bare gem count.
		long scoutTime = Scout.instance().getScoutTime(x, y);
		this.scoutLabel.txt = _Global.timeFormatStr(scoutTime);
		this.scoutNowLabel.txt = string.Empty + Scout.instance().getScoutInstantlyGems(x, y);
	}
	public override void DrawTitle()
	{
		this.title.Draw();
	}
	public override void DrawItem()
	{
		// The background is drawn first so that the widgets after it render on top.
		this.contentBg.Draw();
		this.scoutIcon.Draw();
		this.contentTitleLabel.Draw();
		this.contentLabel.Draw();
		this.scoutNowBtn.Draw();
		this.scoutNowLabel.Draw();
		this.scoutBtn.Draw();
		this.scoutLabel.Draw();
		this.scoutInstantlyDesc.Draw();
	}
	/// <summary>
	/// The instant argument decides whether the toast appears after the menu is popped.
	/// </summary>
	private void scoutOkCallback(bool instant)
	{
		SoundMgr.instance().PlayEffect("start_march", false);
		MenuMgr.instance.PopMenu(string.Empty);
		if (instant)
		{
			MenuMgr.getInstance().PushMessage(global::Datas.getArString("ToastMsg.Instant_Scout"));
		}
	}
}
