/*
 * Confirmation popup for buying one payment item. OnPush reads description, product name and
 * product id from a HashObject, and SetPaymentItem fills the title, price and icon. The confirm
 * button buys the item, while close and cancel send an analytics report. Every button path pops
 * the menu first and acts only once a payment item has been set.
 */
using System;
using UnityEngine;

[Serializable]
public class DirectPurchaseDlg : PopMenu
{
	public Label contentBg;
	
	public Label contentIcon;
	
	public Label contentText;
	
	public Label contentMoney;
	
	public Button btnY;
	
	public Button btnN;
	
	public Label seperateLine;
	
	public Payment.PaymentElement _PayItem;
	
	public override void Init()
	{
		base.Init();
		// The handlers are bound here, so Init must run before any click.
		btnClose.OnClick = OnClose;
		btnY.OnClick = OnY;
		btnN.OnClick = OnN;
		setDefaultButtonText();
	}
	
	public override int Draw()
	{
		base.Draw();
		return 0;
	}
	
	public override void DrawItem()
	{
		title.Draw();
		btnClose.Draw();
		contentBg.Draw();
		contentIcon.Draw();
		contentText.Draw();
		contentMoney.Draw();
		btnY.Draw();
	}
	
	public virtual void setDefautLayout()
	{
		setDefaultButtonText();
	}
	
	public virtual void setDefaultButtonText()
	{
		setButtonText(Datas.getArString("paymentLabel.purchase"), Datas.getArString("MessagesModal.BegProtectionLaterButton"));
	}
	
	public virtual void setButtonText(string confirmTxt, string cancelTxt)
	{
		btnY.txt = confirmTxt;
		btnN.txt = cancelTxt;
	}
	
	public virtual void SetCloseAble(bool b)
	{
		btnClose.SetVisible(b);
	}
	
	public virtual void SetPaymentItem(string Description, string ProductName, Payment.PaymentElement PayItem)
	{
		_PayItem = PayItem;
		contentText.txt = ProductName;
		title.txt = Description;
		contentMoney.txt = PayItem.price;
		contentIcon.useTile = true;
		contentIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile(PayItem.icon);
		contentIcon.SetRectWHFromTile();
	}
	
	public override void OnPush(object param)
	{
		// The close button is shown again on every push. A null param leaves the previous item in
		// place.
		SetCloseAble(true);
		if (param == null)
		{
			return;
		}
		HashObject dataObj = param as HashObject;
		// description and productname are text keys that are localized here, and productid selects
		// the payment element.
		SetPaymentItem(Datas.getArString((string)dataObj["description"].Value), Datas.getArString((string)dataObj["productname"].Value), Payment.instance().GetPaymentItem((string)dataObj["productid"].Value));
	}

	protected void OnClose(object param)
	{
		if (_PayItem != null)
		{
			MenuMgr.getInstance().PopMenu(string.Empty);
			setDefautLayout();
			// Restores the default button texts for the next push, then reports the item's bi
			// value minus one.
			UnityNet.SendPaymentBI(_PayItem.bi - 1);
		}
	}
	
	protected void OnY(object param)
	{
		if (_PayItem != null)
		{
			MenuMgr.getInstance().PopMenu(string.Empty);
			Payment.instance().BuyItem(_PayItem);
		}
	}
	
	protected void OnN(object param)
	{
		OnClose(param);
	}
	
	public override void OnPopOver()
	{
		setDefaultButtonText();
	}
}
