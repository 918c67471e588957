/*
 * Gem store menu. OnPush records the product list and the player's gem count, then resetAll
 * rebuilds the scroll view with an optional sale notice on top, one PaymentNewItem per product
 * and, off Android, a TapJoy entry. Rows report selection through handleItemAction, which keeps a
 * single selected row for buyClick to purchase. Payment notifications refresh or remove the notice
 * or close the menu, and OnPopOver empties the list.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PaymentMenu : PopMenu, IEventHandler
{
	public Label lineLabel;
	
	public ScrollView paymentList;
	
	public PaymentNewItem payItem;
	
	public Button btn_buy;
	
	public PaymentNotice payNotice;
	
	public PaymentNotice Offer3Notice;
	
	public BlueLightBar bl;
	
	public TapJoyItem tapJoyItem;
	
	private PaymentNewItem select_item;
	
	public Label l_gems;
	
	protected UIObject cur_notice;
	
	private UnityScript.Lang.Array plist;
	
	private bool isInitnotice;
	
	public override void Init()
	{
		base.Init();
		paymentList.Init();
		payNotice.Init();
		Offer3Notice.Init();
		lineLabel.setBackground("between line", TextureType.DECORATION);
		isInitnotice = true;
		title.txt = Datas.getArString("paymentLabel.MenuTitle");
		float min;
		float max;
		// Places the gem count 5 pixels after the title's minimum text width, so it follows the
		// localized title whatever its length.
		title.mystyle.CalcMinMaxWidth(new GUIContent(title.txt, null, null), out min, out max);
		l_gems.rect.x = title.rect.x + min + 5;
		btn_buy.OnClick = buyClick;
		btnClose.OnClick = delegate (object clickParam) {
			UnityNet.SendPaymentBI(3);
			MenuMgr.instance.PopMenu(string.Empty);
		};
		btn_buy.txt = Datas.getArString("Temple_BuyGoldModal.BuyGold_Button");
	}
	
	public override void OnPush(object param)
	{
		l_gems.txt = Payment.instance().Gems + (string.Empty);
		plist = param as UnityScript.Lang.Array;
		// currentNoticeType decides which notice, if any, is shown. Players at level 4 or below
		// also get a toast about what gems are for.
		resetAll(Payment.currentNoticeType);
		if (GameMain.instance().getPlayerLevel() <= 4)
		{
			string msg = Datas.getArString("ToastMsg.GemsPurpose");
			MenuMgr.instance.PushMessage(msg);
		}
	}
	
	protected virtual void resetAll(int noticetype)
	{
		paymentList.clearUIObject();
		cur_notice = null;
		Payment.instance().reqNotice();
		select_item = null;
		Payment.Notice data = Payment.instance().notice;
		bool show_save_tip = false;
		int i;
		// Types 1 and 2 share payNotice and type 3 uses Offer3Notice. Type 8 shows the blue-light
		// bar only when the seed's activity payingStatus is 2. Any other type shows no notice.
		if (data != null && data.type == noticetype)
		{
			i = data.type;
			if (i == 1 || i == 2)
			{
				cur_notice = payNotice;
				payNotice.Init(Payment.instance().notice);
				if (data.isRunning == 1 && data.timeRemaining >= 86400)
				{
					show_save_tip = true;
				}
			}
			else if (i == 3)
			{
				cur_notice = Offer3Notice;
				Offer3Notice.Init(Payment.instance().notice);
			}
			else if (i == 8)
			{
				HashObject userSeed = GameMain.instance().getSeed();
				if (_Global.INT32(userSeed["activity"]["payingStatus"]) == 2)
				{
					cur_notice = bl;
					bl.Init(Payment.instance().notice);
				}
			}
		}
		if (cur_notice && data != null && data.type == noticetype)
		{
			// The notice is added before the products so it sits at the top of the list.
			paymentList.addUIObject(cur_notice);
		}
		PaymentNewItem temp_item = null;
		// The template starts deselected. The first product reuses the template itself and later
		// products are clones of it, so the template carries the first row's data.
		payItem.SetSelected(false);
		UnityScript.Lang.Array plist_to_show = Payment.instance().getPaymentListForShow(plist);
		foreach (Payment.PaymentElement element in plist_to_show)
		{
			if (temp_item == null)
			{
				temp_item = payItem;
			}
			else
			{
				temp_item = (PaymentNewItem)Instantiate(payItem);
			}
			temp_item.handlerDelegate = this;
			temp_item.Init();
			temp_item.SetRowData(element);
			paymentList.addUIObject(temp_item);
			if (element.itunesProductId == "com.privetor.kocmobile.tier20")
			{
				// This product starts selected. SetSelected(true) calls back into
				// handleItemAction, so it becomes select_item and can be bought without a click.
				temp_item.SetSelected(true);
			}
		}
		if (Application.platform != RuntimePlatform.Android)
		{
			if (Payment.instance().isTapjoyOpen())
			{
				tapJoyItem.Init();
				paymentList.addUIObject(tapJoyItem);
			}
		}
		paymentList.AutoLayout();
		paymentList.MoveToTop();
	}
	
	protected virtual void updateNotice()
	{
		resetAll(Payment.currentNoticeType);
	}
	
	protected virtual void removeNotice()
	{
		if (cur_notice)
		{
			paymentList.removeUIObject(cur_notice);
		}
		// Lays the remaining rows out again so no gap is left where the notice was.
		paymentList.AutoLayout();
		paymentList.MoveToTop();
	}
	
	public override void handleNotification(string type, object body)
	{
		string text = type;
		if (text == Constant.Notice.PAYMENT_NOTICE_END)
		{
			removeNotice();
		}
		else if (text == Constant.Notice.PAYMENT_NOTICE_UPDATE)
		{
			updateNotice();
		}
		else if (text == Constant.Notice.PAYMENT_CLOSE)
		{
			close();
		}
	}
	
	public virtual void buyClick(object clickParam)
	{
		// When payment is blocked, Payment shows its own message and the method stops here.
		// Without a selected row, the click does nothing.
		if (Payment.instance().CheckBlockAndPopMessage())
		{
			return;
		}
		if (null != select_item)
		{
			Payment.PaymentElement element = select_item.getData();
			MenuMgr.getInstance().PopMenu(string.Empty);
			Payment.instance().BuyItem(element);
		}
	}
	
	public override void handleItemAction(string action, object data)
	{
		// Deselects the previous row so only one stays highlighted. Data that is not a
		// PaymentNewItem leaves select_item null.
		if (select_item && select_item != data)
		{
			select_item.SetSelected(false);
		}
		select_item = data as PaymentNewItem;
	}
	
	public override void FixedUpdate()
	{
	}
	
	public override void Update()
	{
		paymentList.Update();
	}
	
	public override void DrawTitle()
	{
		title.Draw();
		l_gems.Draw();
	}
	
	public override void DrawItem()
	{
		lineLabel.Draw();
		// The list and buy button are drawn 20 pixels in from each side.
		GUI.BeginGroup(new Rect(20, 0, rect.width - 40, rect.height));
		paymentList.Draw();
		btn_buy.Draw();
		GUI.EndGroup();
	}
	
	public override void OnPop()
	{
		base.OnPop();
		MenuMgr.instance.floatMessage.forceFinish();
	}
	
	public override void OnPopOver()
	{
		paymentList.clearUIObject();
	}
}
