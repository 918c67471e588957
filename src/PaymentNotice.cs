/*
 * Sale banner shown at the top of the store list. Init picks the sale image by notice type, takes
 * the title from the player's seed activity entry for that type, and stretches a button over the
 * image. Draw refreshes the countdown text every frame, and onClick opens the beginner offer menu.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PaymentNotice : UIObject
{
	public Label l_bg;
	
	public Label l_img;
	
	public Label l_title;
	
	public Label l_des;
	
	public Label l_time;
	
	public Button btn_all;
	
	private Payment.Notice notice;
	
	public virtual void Init(Payment.Notice notice)
	{
		this.notice = notice;
		btn_all.OnClick = onClick;
		l_img.useTile = true;
		// Type 1 uses payment_sale, and every other type uses payment_sale2.
		if (notice.type != 1)
		{
			l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile("payment_sale2");
		}
		else
		{
			l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile("payment_sale");
		}
		l_img.SetRectWHFromTile();
		HashObject userSeed = GameMain.instance().getSeed();
		// The title is overwritten only when activity entry "t" plus the type exists and its
		// isRunning equals 1. Otherwise the previous text stays.
		if (userSeed["activity"] != null && userSeed["activity"][System.String.Concat("t", notice.type)] != null && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(userSeed["activity"][System.String.Concat("t", notice.type)]["isRunning"].Value, 1))
		{
			HashObject offer = userSeed["activity"][System.String.Concat("t", notice.type)]["offer"];
			object bannerDesc = offer["bannerDesc"].Value;
			string text = bannerDesc as string;
			if (null == text)
			{
				text = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(bannerDesc, typeof(string));
			}
			l_title.txt = text;
		}
		btn_all.rect = l_img.rect;
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		l_img.Draw();
		DrawDefaultBtn();
		l_title.Draw();
		l_des.Draw();
		if (null != notice)
		{
			// Below 259200 remaining, the formatted time and the title are shown. Otherwise a
			// generic limited-time text replaces the countdown and the title is hidden.
			if (notice.timeRemaining < 259200)
			{
				l_time.txt = _Global.timeFormatShortStr(notice.timeRemaining, true);
				l_title.SetVisible(true);
			}
			else
			{
				l_time.txt = Datas.getArString("Common.LimitedTime");
				l_title.SetVisible(false);
			}
		}
		l_time.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public virtual void DrawDefaultBtn()
	{
		Color oldColor = GUI.color;
		// Draws the button as a 40%-opaque black overlay, then restores the previous color so
		// later labels are not tinted.
		GUI.color = new Color(0, 0, 0, 0.4f);
		btn_all.Draw();
		GUI.color = oldColor;
	}
	
	public virtual void onClick(object clickParam)
	{
		UnityNet.SendPaymentBI(10);
		int currentNoticeType = Payment.currentNoticeType;
		// Notice type 3 opens the second offer page, and any other type opens the first.
		if (currentNoticeType == 3)
		{
			MenuMgr.getInstance().PushMenu("BeginnerOffer", MenuMgr.instance.MainChrom.offer2, "trans_pop");
		}
		else
		{
			MenuMgr.getInstance().PushMenu("BeginnerOffer", MenuMgr.instance.MainChrom.offer1, "trans_pop");
		}
	}
	
	public virtual void SetScrollPos(int pos, int listHeight)
	{
		if (rect.y - (float)pos < 0 || rect.y + rect.height - (float)pos > listHeight)
		{
			l_img.drawTileByGraphics = false;
		}
		else
		{
			l_img.drawTileByGraphics = true;
		}
	}
}
