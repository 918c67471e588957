/*
 * Keeps the client-side state for in-app purchases: a lazily created singleton holds the
 * purchasable packages fetched from the server, the current promotional notice, and gem balances
 * read from the game seed. reqPaymentList rebuilds PaymentElement entries from the server
 * response. It then either calls back at once or asks the native store to check products, whose
 * answer returns through setValideProducts to filter the list and fire the stored callback.
 * BuyItem checks the blocked flag and hands a product id to GameMain, and responseToObjectC
 * credits gems when a product id comes back. Gem reads and changes switch to a separate test
 * balance in a test world with positive worldGems.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Payment
{
	[NonSerialized]
	public static int ST_COMMON = 0;

	[NonSerialized]
	public static int ST_POPULAR = 1;

	[NonSerialized]
	public static int ST_VALUABLE = 2;

	[NonSerialized]
	public static int ST_LIMIT = 3;

	/// <summary>
	/// Read by reqNotice: 3 selects activity t3, and any other value selects a running t1/t2 or the
	/// blue light. updateNotice overwrites it with the type of each new notice.
	/// </summary>
	[NonSerialized]
	public static int currentNoticeType = 8;

	/// <summary>
	/// Set by initPayment; reqPaymentList compares product ids against this prefix plus ".tierN".
	/// Until initPayment runs it is empty, so only ids such as ".tier1" would match.
	/// </summary>
	[NonSerialized]
	private static string prefix = string.Empty;

	public BlueLightData blueLightData;

	/// <summary>
	/// Held across the asynchronous purchase; BuyItemOkCallback invokes it without clearing it, and
	/// only resetBuyItemOkCallback or the one-argument BuyItem clear it.
	/// </summary>
	private Boo.Lang.ICallable buyItemOkCallback;

	[NonSerialized]
	private static Payment singleton;

	/// <summary>
	/// Holds PaymentElement objects; cleared and rebuilt on every reqPaymentList response and
	/// pruned in place by filterProducts.
	/// </summary>
	private Array itemList;

	/// <summary>
	/// Stored only when a store check is requested, so that setValideProducts can deliver the
	/// filtered list once the native store answers.
	/// </summary>
	private Boo.Lang.ICallable getListOkCallback;

	/// <summary>
	/// Null until setValideProducts runs. The find methods expect HashObjects carrying
	/// itunes_productid and price, or, on Android, HashObjects whose own Value is the product id.
	/// </summary>
	private Array itunesValideProducts;

	private bool _blocked;

	private HashObject offerInfo;

	/// <summary>
	/// Starts true and is overwritten only when a list response carries "opentapjoy".
	/// </summary>
	private bool tapjoyOpen;

	/// <summary>
	/// Null while no notice is active; updateQueue sets it back to null once the notice's time runs
	/// out.
	/// </summary>
	public Payment.Notice notice;

	public Payment()
	{
		this.blueLightData = new BlueLightData();
		this.itemList = new Array();
		this.tapjoyOpen = true;
	}

	/// <summary>
	/// Creates and initialises the singleton on first use and registers a restart function that
	/// nulls it, so the first call after a restart builds a fresh instance with an empty list.
	/// </summary>
	public static Payment instance()
	{
		if (RuntimeServices.EqualityOperator(Payment.singleton, null))
		{
			Payment.singleton = new Payment();
			Payment.singleton.Init();
			GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(delegate
			{
				Payment payment = null;
				Payment.singleton = null;
				return payment;
			}));
		}
		return Payment.singleton;
	}

	private void Init()
	{
		this.buyItemOkCallback = null;
	}

	/// <summary>
	/// A null argument leaves the previous prefix in place; a non-string value is coerced to string
	/// before it is stored.
	/// </summary>
	public static void initPayment(HashObject data)
	{
		if (!RuntimeServices.EqualityOperator(data, null))
		{
			object obj = data["prefix"].Value;
			if (!(obj is string))
			{
				obj = RuntimeServices.Coerce(obj, typeof(string));
			}
			Payment.prefix = (string)obj;
			_Global.Log(RuntimeServices.op_Addition("prefix of payment:", Payment.prefix));
		}
	}

	public static string URLPrefix()
	{
		return Payment.prefix;
	}

	public static void setCurNoticeType(int type)
	{
		Payment.currentNoticeType = type;
	}

	/// <summary>
	/// In the non-3 branch, t1 is checked before t2 and the first with isRunning equal to 1 wins.
	/// For example, t1 stopped and t2 running gives num 2. With neither running, the seed's
	/// blueLight entry is used.
	/// </summary>
	public virtual void reqNotice()
	{
		HashObject seed = GameMain.instance().getSeed();
		if (Payment.currentNoticeType == 3)
		{
			HashObject hashObject = seed["activity"];
			if (!RuntimeServices.EqualityOperator(hashObject, null))
			{
				// When the seed has no activity entry, hashObject stays null and updateNotice
				// ignores it.
				hashObject = hashObject["t3"];
			}
			this.updateNotice(hashObject);
		}
		else
		{
			int num = 0;
			for (int i = 1; i <= 2; i++)
			{
				HashObject hashObject2 = seed["activity"][RuntimeServices.op_Addition("t", i)];
				if (!RuntimeServices.EqualityOperator(hashObject2, null) && RuntimeServices.EqualityOperator(hashObject2["isRunning"].Value, 1))
				{
					num = i;
					break;
				}
			}
			if (num != 0)
			{
				HashObject data = seed["activity"][RuntimeServices.op_Addition("t", num)];
				this.updateNotice(data);
			}
			else
			{
				this.updateNotice(seed["blueLight"]);
			}
		}
	}

	/// <summary>
	/// Null data leaves the current notice untouched. Otherwise the notice is replaced, its
	/// remaining time is computed, and its type becomes currentNoticeType, which steers the next
	/// reqNotice.
	/// </summary>
	public virtual void updateNotice(HashObject data)
	{
		if (!RuntimeServices.EqualityOperator(data, null))
		{
			this.notice = new Payment.Notice();
			this.notice.mergeDataFrom(data);
			this.notice.calcTime();
			Payment.setCurNoticeType(this.notice.type);
		}
	}

	/// <summary>
	/// A notice is dropped only when calcTime yields a negative value. Type 8 is fixed at 1, and a
	/// fresh notice of any type other than 1, 2, 3 or 8 keeps 0, so neither of those is ever
	/// cleared here.
	/// </summary>
	public virtual void updateQueue()
	{
		if (this.notice != null)
		{
			this.notice.calcTime();
			if (this.notice.timeRemaining < 0L)
			{
				this.notice = null;
				MenuMgr.getInstance().sendNotification(Constant.Notice.PAYMENT_NOTICE_END, null);
			}
		}
	}

	public virtual bool isBlocked()
	{
		return this._blocked;
	}

	public virtual Array getPaymentItems()
	{
		return this.itemList;
	}

	public virtual Array getitunesValideProducts()
	{
		return this.itunesValideProducts;
	}

	/// <summary>
	/// Entry point for the native store's product check. Null products skip filtering, but the
	/// stored list callback still runs (except in the OSX editor) and netBlock is always released.
	/// </summary>
	public virtual void setValideProducts(HashObject products)
	{
		if (!RuntimeServices.EqualityOperator(products, null))
		{
			HashObject h = products["Products"];
			this.itunesValideProducts = _Global.GetObjectValues(h);
			this.filterProducts();
		}
		if (this.getListOkCallback != null)
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
				this.getListOkCallback.Call(new object[] { this.itemList });
			}
		}
		MenuMgr.instance.netBlock = false;
	}

	/// <summary>
	/// Walks backwards so that RemoveAt does not skip the element that shifts into index i.
	/// Elements with no matching store product are removed.
	/// </summary>
	private void filterProducts()
	{
		for (int i = this.itemList.length - 1; i >= 0; i--)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				Payment payment = this;
				object obj = this.itemList[i];
				if (!(obj is Payment.PaymentElement))
				{
					obj = RuntimeServices.Coerce(obj, typeof(Payment.PaymentElement));
				}
				if (!payment.findProductInValideAndroid((Payment.PaymentElement)obj, this.itunesValideProducts))
				{
					this.itemList.RemoveAt(i);
				}
			}
			else
			{
				Payment payment2 = this;
				object obj2 = this.itemList[i];
				if (!(obj2 is Payment.PaymentElement))
				{
					obj2 = RuntimeServices.Coerce(obj2, typeof(Payment.PaymentElement));
				}
				if (!payment2.findProductInValide((Payment.PaymentElement)obj2, this.itunesValideProducts))
				{
					this.itemList.RemoveAt(i);
				}
			}
		}
	}

	private bool hasItemData(HashObject itemDataList, int itemId)
	{
		HashObject hashObject = itemDataList[RuntimeServices.op_Addition("i", itemId)];
		return !RuntimeServices.EqualityOperator(hashObject, null) && !RuntimeServices.EqualityOperator(hashObject["category"], null);
	}

	/// <summary>
	/// Compares against each product's itunes_productid; the first match copies the store's price
	/// string into e.price, which the list display can then use.
	/// </summary>
	private bool findProductInValide(Payment.PaymentElement e, Array valideProducts)
	{
		for (int i = 0; i < valideProducts.length; i++)
		{
			if (RuntimeServices.EqualityOperator(e.itunesProductId, (valideProducts[i] as HashObject)["itunes_productid"].Value))
			{
				object obj = (valideProducts[i] as HashObject)["price"].Value;
				if (!(obj is string))
				{
					obj = RuntimeServices.Coerce(obj, typeof(string));
				}
				string price = (string)obj;
				e.price = price;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Android products match on the HashObject's own Value and carry no price here; Android prices
	/// come from setAndroidPrice instead.
	/// </summary>
	private bool findProductInValideAndroid(Payment.PaymentElement e, Array valideProducts)
	{
		for (int i = 0; i < valideProducts.length; i++)
		{
			if (RuntimeServices.EqualityOperator(e.itunesProductId, (valideProducts[i] as HashObject).Value))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first element whose currency equals the argument and whose category is anything
	/// but -2. The currency value is also what responseToObjectC adds as gems.
	/// getDBProductIdByCurrency is the mirror lookup that returns only category -2.
	/// </summary>
	public virtual Payment.PaymentElement getProductIdByCurrency(int currency)
	{
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.itemList);
		Payment.PaymentElement result;
		while (enumerator.MoveNext())
		{
			object obj = enumerator.Current;
			if (!(obj is Payment.PaymentElement))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Payment.PaymentElement));
			}
			Payment.PaymentElement paymentElement = (Payment.PaymentElement)obj;
			if (paymentElement.currency == currency)
			{
				if (paymentElement.category != -2)
				{
					result = paymentElement;
					return result;
				}
			}
		}
		result = null;
		return result;
	}

	public virtual Payment.PaymentElement getDBProductIdByCurrency(int currency)
	{
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.itemList);
		Payment.PaymentElement result;
		while (enumerator.MoveNext())
		{
			object obj = enumerator.Current;
			if (!(obj is Payment.PaymentElement))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Payment.PaymentElement));
			}
			Payment.PaymentElement paymentElement = (Payment.PaymentElement)obj;
			if (paymentElement.currency == currency)
			{
				if (paymentElement.category == -2)
				{
					result = paymentElement;
					return result;
				}
			}
		}
		result = null;
		return result;
	}

	/// <summary>
	/// Android always reports false, whatever the server's opentapjoy flag was.
	/// </summary>
	public virtual bool isTapjoyOpen()
	{
		bool result = this.tapjoyOpen;
		if (result)
		{
			result = (Application.platform != RuntimePlatform.Android);
		}
		return result;
	}

	/// <summary>
	/// netBlock is applied before the request is sent. On success the list is rebuilt from the
	/// response and then handled according to itunesCheck; errors go straight to errorCallback.
	/// </summary>
	public virtual void reqPaymentList(Boo.Lang.ICallable okCallback, Boo.Lang.ICallable errorCallback, bool netBlock, bool itunesCheck)
	{
		MenuMgr.instance.netBlock = netBlock;
		UnityNet.reqPaymentList((Array)(System.Array)new int[1]
		{
			Datas.instance().tvuid()
		}, new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			this.itemList.clear();
			// Packages are counted from the values and then read back by the key _Global.ap plus
			// index 0..n-1, so the keys must run contiguously from 0.
			HashObject hashObject = result["packageData"]["packages"];
			int num = _Global.GetObjectValues(hashObject).length;
			Payment.PaymentElement paymentElement = null;
			HashObject seed = null;
			// Blocked only when the value equals true; a missing or false value unblocks.
			this._blocked = RuntimeServices.EqualityOperator(result["blocked"].Value, true);
			if (!RuntimeServices.EqualityOperator(result["opentapjoy"], null))
			{
				int value = _Global.INT32(result["opentapjoy"]);
				this.tapjoyOpen = (value == 1);
			}
			for (int i = 0; i < num; i++)
			{
				seed = hashObject[RuntimeServices.op_Addition(_Global.ap, i)];
				paymentElement = new Payment.PaymentElement();
				paymentElement.payoutId = _Global.INT32(seed["payoutid"]);
				paymentElement.currency = _Global.INT32(seed["currency"]);
				// When category is absent it stays 0, and 0 is the only category
				// getPaymentListForShow keeps.
				if (seed["category"] != null)
				{
					paymentElement.category = _Global.INT32(seed["category"].Value);
				}
				if (!RuntimeServices.EqualityOperator(seed["currency_code"], null))
				{
					paymentElement.currencyCode = seed["currency_code"].Value.ToString();
				}
				if (!RuntimeServices.EqualityOperator(seed["cents"], null))
				{
					paymentElement.cents = _Global.INT32(seed["cents"]);
				}
				Payment.PaymentElement paymentElement2 = paymentElement;
				object obj = seed["description"].Value;
				if (!(obj is string))
				{
					obj = RuntimeServices.Coerce(obj, typeof(string));
				}
				paymentElement2.description = (string)obj;
				Payment.PaymentElement paymentElement3 = paymentElement;
				object obj2 = seed["itunes_productid"].Value;
				if (!(obj2 is string))
				{
					obj2 = RuntimeServices.Coerce(obj2, typeof(string));
				}
				paymentElement3.itunesProductId = (string)obj2;
				string itunesProductId = paymentElement.itunesProductId;
				// Assigns bi and icon by tier suffix; with prefix "p", the id "p.tier5" gets bi 11
				// and icon "50g". Ids matching no tier keep bi 0 and a null icon.
				if (itunesProductId == RuntimeServices.op_Addition(Payment.prefix, ".tier1"))
				{
					paymentElement.bi = 18;
					paymentElement.icon = "10g";
				}
				else if (itunesProductId == RuntimeServices.op_Addition(Payment.prefix, ".tier2"))
				{
					paymentElement.bi = 18;
					paymentElement.icon = "20g";
				}
				else if (itunesProductId == RuntimeServices.op_Addition(Payment.prefix, ".tier3a"))
				{
					paymentElement.bi = 18;
					paymentElement.icon = "30g";
				}
				else if (itunesProductId == RuntimeServices.op_Addition(Payment.prefix, ".tier5"))
				{
					paymentElement.bi = 11;
					paymentElement.icon = "50g";
				}
				else if (itunesProductId == RuntimeServices.op_Addition(Payment.prefix, ".tier10"))
				{
					paymentElement.bi = 12;
					paymentElement.icon = "100g";
				}
				else if (itunesProductId == RuntimeServices.op_Addition(Payment.prefix, ".tier20"))
				{
					paymentElement.bi = 13;
					paymentElement.icon = "240g";
				}
				else if (itunesProductId == RuntimeServices.op_Addition(Payment.prefix, ".tier30"))
				{
					paymentElement.bi = 14;
					paymentElement.icon = "375g";
				}
				else if (itunesProductId == RuntimeServices.op_Addition(Payment.prefix, ".tier50"))
				{
					paymentElement.bi = 15;
					paymentElement.icon = "665g";
				}
				else if (itunesProductId == RuntimeServices.op_Addition(Payment.prefix, ".tier60"))
				{
					paymentElement.bi = 16;
					paymentElement.icon = "1600g";
				}
				else if (itunesProductId == RuntimeServices.op_Addition(Payment.prefix, ".tier75"))
				{
					paymentElement.bi = 17;
					paymentElement.icon = "4500g";
				}
				if (!RuntimeServices.EqualityOperator(seed, null))
				{
					if (!RuntimeServices.EqualityOperator(seed["bonus_description"], null))
					{
						// Text is formatted only when bonus_description is non-blank; a formatted
						// result equal to the lookup key itself is cleared to an empty string.
						if (_Global.GetString(seed["bonus_description"]).Trim() != string.Empty)
						{
							paymentElement.bonusDescription = string.Format(Datas.getArString("paymentLabel.BonusDescription"), _Global.GetString(seed["bonus_description"]));
						}
						if (paymentElement.bonusDescription == "paymentLabel.BonusDescription")
						{
							paymentElement.bonusDescription = string.Empty;
						}
					}
				}
				Payment.PaymentElement paymentElement4 = paymentElement;
				object obj3 = seed["bonus_name"].Value;
				if (!(obj3 is string))
				{
					obj3 = RuntimeServices.Coerce(obj3, typeof(string));
				}
				// saleType is the integer parsed from bonus_name after it passes through
				// _Global.FilterStringToNumberStr.
				paymentElement4.saleType = _Global.INT32(_Global.FilterStringToNumberStr((string)obj3));
				this.setAndroidPrice(paymentElement, seed);
				this.itemList.Push(paymentElement);
			}
			// With a store check, the callback is stored. If valid products are already cached
			// (non-Android), filtering and the callback happen at once. Otherwise the native or
			// AmazonPayment check is started and setValideProducts finishes the job later. Without
			// a check, okCallback receives the raw response, not itemList.
			if (itunesCheck)
			{
				this.getListOkCallback = okCallback;
				if (this.itunesValideProducts != null && Application.platform != RuntimePlatform.Android)
				{
					this.filterProducts();
					if (this.getListOkCallback != null)
					{
						this.getListOkCallback.Call(new object[] { this.itemList });
					}
					MenuMgr.instance.netBlock = false;
				}
				else if (Datas.GetPlatform() == Datas.AppStore.Amazon)
				{
					AmazonPayment.getInstance().ItunesCheckPackages();
				}
				else
				{
					NativeCaller.ItunesCheckPackages();
				}
			}
			else if (okCallback != null)
			{
				okCallback.Call(new object[] { result });
			}
		}), errorCallback);
	}

	/// <summary>
	/// Returns the first element with exactly this product id, or null when none is in the list.
	/// </summary>
	public virtual Payment.PaymentElement GetPaymentItem(string ProductID)
	{
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.itemList);
		Payment.PaymentElement result;
		while (enumerator.MoveNext())
		{
			object obj = enumerator.Current;
			if (!(obj is Payment.PaymentElement))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Payment.PaymentElement));
			}
			Payment.PaymentElement paymentElement = (Payment.PaymentElement)obj;
			if (paymentElement.itunesProductId == ProductID)
			{
				result = paymentElement;
				return result;
			}
		}
		result = null;
		return result;
	}

	/// <summary>
	/// Opens the direct purchase dialog only if the requested product survived store filtering into
	/// itemList.
	/// </summary>
	protected virtual void DirectPurchaseGetListOK(HashObject Obj)
	{
		Payment payment = this;
		object obj = Obj["productid"].Value;
		if (!(obj is string))
		{
			obj = RuntimeServices.Coerce(obj, typeof(string));
		}
		if (payment.GetPaymentItem((string)obj) == null)
		{
			return;
		}
		MenuMgr.instance.PushMenu("DirectPurchaseDlg", Obj, "trans_pop");
	}

	/// <summary>
	/// Needs both description and productid. It refreshes the list with a store check and net
	/// block, and its callback ignores the list and re-checks Obj's product id.
	/// </summary>
	public virtual void DirectPurchaseItem(HashObject Obj)
	{
		if (Obj["description"] != null)
		{
			if (Obj["productid"] != null)
			{
				this.reqPaymentList(new CompilerGenerated.ObjectHandler(delegate(object result)
				{
					this.DirectPurchaseGetListOK(Obj);
				}), null, true, true);
			}
		}
	}

	/// <summary>
	/// For Android, it builds the price from cents and a currency sign. For example, cents 499
	/// gives 4.99 and cents 500 gives "5", because double.ToString drops trailing zeros. A cents
	/// value that fails to parse leaves 0.
	/// </summary>
	private void setAndroidPrice(Payment.PaymentElement e, HashObject p)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if (!RuntimeServices.EqualityOperator(p["cents"], null))
			{
				if (!RuntimeServices.EqualityOperator(p["currency_code"], null))
				{
					double num = 0.0;
					string text = string.Empty;
					double.TryParse(p["cents"].Value.ToString(), out num);
					num /= 100.0;
					text = p["currency_code"].Value.ToString();
					text = NativeCaller.GetCurrencySign(text);
					e.price = RuntimeServices.op_Addition(text, num.ToString());
				}
			}
		}
	}

	/// <summary>
	/// msg is a purchased product id. The first matching element adds its currency as gems, and
	/// category 1 also schedules a seed update. The success toast is pushed for any non-empty msg,
	/// even when no element matched.
	/// </summary>
	public virtual void responseToObjectC(string msg)
	{
		if (string.IsNullOrEmpty(msg))
		{
			return;
		}
		for (int i = 0; i < this.itemList.length; i++)
		{
			Payment.PaymentElement paymentElement = this.itemList[i] as Payment.PaymentElement;
			if (msg == (this.itemList[i] as Payment.PaymentElement).itunesProductId)
			{
				if (paymentElement.category == 1)
				{
					GameMain.instance().invokeUpdateSeedInTime(1);
				}
				HashObject seed = GameMain.instance().getSeed();
				this.AddGems(paymentElement.currency);
				// A null currencyCode is sent as an empty string.
				ADXWrapper.SendAdXEvent("Sale", paymentElement.PriceWithoutCurrencySymbol, (!(paymentElement.currencyCode != null)) ? string.Empty : paymentElement.currencyCode);
				break;
			}
		}
		MenuMgr.instance.PushMessage(Datas.getArString("ToastMsg.Payment_OK"));
	}

	/// <summary>
	/// The order matters: rewards and offers are handled first and the notice type is reset to 8.
	/// checkBlueLight may then call updateNotice, which sets the type again.
	/// </summary>
	public virtual void addBeginnerOfferReward(HashObject result)
	{
		Payment payment = this;
		payment.checkBegginerReward(result);
		Payment.setCurNoticeType(8);
		payment.checkBlueLight(result);
	}

	/// <summary>
	/// An empty rewards set returns false at once and skips every activity update below. Otherwise
	/// each reward item is added. The result is true if any of t1..t3 has a non-empty offer.
	/// </summary>
	private bool checkBegginerReward(HashObject result)
	{
		Array objectValues = _Global.GetObjectValues(result["rewards"]);
		if (objectValues.length == 0)
		{
			return false;
		}
		HashObject hashObject = null;
		long itemId = 0L;
		int count = 0;
		for (int i = 0; i < objectValues.length; i++)
		{
			hashObject = (objectValues[i] as HashObject);
			if (hashObject == null)
			{
				continue;
			}
			itemId = _Global.INT64(hashObject["itemId"]);
			count = _Global.INT32(hashObject["count"]);
			MyItems.instance().AddItem((int)itemId, count);
		}
		HashObject seed = GameMain.instance().getSeed();
		HashObject hashObject2 = seed["activity"];
		bool result2 = false;
		int num = MenuMgr.instance.MainChrom.topOfferType;
		for (int j = 1; j <= 3; j++)
		{
			if (!RuntimeServices.EqualityOperator(hashObject2, null))
			{
				if (!RuntimeServices.EqualityOperator(hashObject2[RuntimeServices.op_Addition("t", j)], null))
				{
					if ((seed["activity"][RuntimeServices.op_Addition("t", j)]["offer"] as HashObject).Table.Count != 0)
					{
						HashObject hashObject3 = seed["activity"][RuntimeServices.op_Addition("t", j)]["offer"];
						// An offer stops either when once-only with pricePointType 1 and gems
						// exactly equal to pricePoint, or when pricePointType is 2 and gems reach
						// pricePoint. For example, type 2, pricePoint 500 and 800 gems stops it.
						if ((_Global.INT32(hashObject3["isOnce"].Value) == 1 && _Global.INT32(hashObject3["pricePointType"].Value) == 1 && _Global.INT32(result["gems"].Value) == _Global.INT32(hashObject3["pricePoint"].Value)) || (_Global.INT32(hashObject3["pricePointType"].Value) == 2 && _Global.INT32(result["gems"].Value) >= _Global.INT32(hashObject3["pricePoint"].Value)))
						{
							hashObject2[RuntimeServices.op_Addition("t", j)]["isRunning"].Value = 0;
						}
						result2 = true;
					}
				}
			}
		}
		// Unless payingStatus is 2, a running t1 is stopped and payingStatus becomes 1.
		if (_Global.INT32(seed["activity"]["payingStatus"]) != 2)
		{
			if (seed["activity"]["t1"] != null)
			{
				if (_Global.INT32(seed["activity"]["t1"]["isRunning"].Value) == 1)
				{
					seed["activity"]["t1"]["isRunning"].Value = 0;
					seed["activity"]["payingStatus"].Value = 1;
				}
			}
		}
		// If the slot named by topOfferType has stopped, num moves to the lowest running slot. For
		// example, with t1 stopped and t2 and t3 running, k=2 sets num 2, and at k=3 t2 is running
		// so nothing changes.
		for (int k = 1; k <= 3; k++)
		{
			if (seed["activity"][RuntimeServices.op_Addition("t", num)] != null)
			{
				if (_Global.INT32(seed["activity"][RuntimeServices.op_Addition("t", num)]["isRunning"]) == 0)
				{
					if (seed["activity"][RuntimeServices.op_Addition("t", k)] != null && _Global.INT32(seed["activity"][RuntimeServices.op_Addition("t", k)]["isRunning"]) == 1)
					{
						num = k;
					}
				}
			}
		}
		// num is never written back; topOfferType changes only to 8, and only when the chosen slot
		// is still stopped.
		if (seed["activity"] != null)
		{
			if (seed["activity"][RuntimeServices.op_Addition("t", num)] != null)
			{
				if (_Global.INT32(seed["activity"][RuntimeServices.op_Addition("t", num)]["isRunning"]) == 0)
				{
					MenuMgr.instance.MainChrom.topOfferType = 8;
				}
			}
		}
		return result2;
	}

	/// <summary>
	/// Returns false when the result has no blueLight. A missing seed blueLight is first created
	/// with type 8. A positive chest adds that item, shows the prize menu and returns true without
	/// touching the notice. Otherwise the blue light becomes the current notice.
	/// </summary>
	private bool checkBlueLight(HashObject result)
	{
		HashObject seed = GameMain.instance().getSeed();
		HashObject hashObject = result["blueLight"];
		if (RuntimeServices.EqualityOperator(hashObject, null))
		{
			return false;
		}
		if (RuntimeServices.EqualityOperator(seed["blueLight"], null))
		{
			HashObject hashObject2 = seed;
			string key = "blueLight";
			Hashtable hashtable = new Boo.Lang.Hash();
			hashtable.Add("type", 8);
			hashObject2[key] = new HashObject(hashtable);
		}
		this.blueLightData.updateWithData(hashObject);
		int num = _Global.INT32(hashObject["chest"]);
		if (num > 0)
		{
			MyItems.instance().AddItem(num, 1);
			MenuMgr.instance.PushMenu("BlueLightPrize", hashObject, "trans_pop");
			return true;
		}
		this.updateNotice(hashObject);
		return false;
	}

	/// <summary>
	/// In a test world with positive test gems, it shows a dialog listing real and free gem
	/// balances instead of opening the store. Otherwise it sends the BI value, cancels the
	/// recover-buy observer, and opens the payment menu with the store-filtered list.
	/// </summary>
	public virtual void PushPaymentMenu(int biType)
	{
		if (World.instance().IsTestWorld() && this.TestGems > 0L)
		{
			ConfirmDialog confirmDialog = MenuMgr.instance.getConfirmDialog();
			confirmDialog.setLayout(600, 460);
			confirmDialog.setTitleY(40);
			confirmDialog.setContentRect(70, 140, 0, 360);
			confirmDialog.setDefaultButtonText();
			string text = Datas.getArString("SpeciallWorld.FreeGem_Desc");
			object obj = text;
			string text2 = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(obj, "\n\n"), Datas.getArString("SpeciallWorld.FreeGem_RealGems")), ":"), this.Gems), "\n"), Datas.getArString("SpeciallWorld.FreeGem_FreeGem")), ":");
			long testGems = this.TestGems;
			string message = RuntimeServices.op_Addition(RuntimeServices.op_Addition(text2, testGems), "\n");
			string arString = Datas.getArString("SpeciallWorld.FreeGem_Title");
			MenuMgr.instance.PushConfirmDialog(message, arString, null, null);
			confirmDialog.SetCancelAble(false);
		}
		else
		{
			UnityNet.SendPaymentBI(biType);
			GameMain.instance().cancelrecoverBuyObserver();
			Boo.Lang.ICallable okCallback = new CompilerGenerated.ObjectHandler(delegate(object result)
			{
				if (GameMain.instance().IsReskinPayment())
				{
					MenuMgr.instance.PushMenu("PaymentMenuRS", result, "trans_pop");
				}
				else
				{
					MenuMgr.instance.PushMenu("PaymentMenu", result, "trans_pop");
				}
			});
			Payment.instance().reqPaymentList(okCallback, null, true, true);
		}
	}

	/// <summary>
	/// In a test world with test gems, only TestGems is compared and real gems are not used as a
	/// fallback. For example, Gems 100 against reqire 150 returns false. A shortage opens the
	/// payment menu when Google services are available, and otherwise shows their error dialog.
	/// </summary>
	public virtual bool CheckGems(int reqire)
	{
		if (World.instance().IsTestWorld() && this.TestGems > 0L)
		{
			if (this.TestGems >= reqire)
			{
				return true;
			}
		}
		else if (this.Gems >= reqire)
		{
			return true;
		}
		if (NativeCaller.IsGoogleServiceAvailable())
		{
			MenuMgr.instance.PushPaymentMenu();
		}
		else
		{
			NativeCaller.ShowGoogleErrorDialog();
		}
		return false;
	}

	/// <summary>
	/// Read from the seed on every access, so it reflects the latest seed update.
	/// </summary>
	public virtual long Gems
	{
		get
		{
			HashObject seed = GameMain.instance().getSeed();
			return _Global.INT64(seed["player"]["gems"]);
		}
	}

	public virtual long TestGems
	{
		get
		{
			HashObject seed = GameMain.instance().getSeed();
			return _Global.INT64(seed["player"]["worldGems"]);
		}
	}

	public virtual long DisplayGems
	{
		get
		{
			if (World.instance().IsTestWorld() && this.TestGems > 0L)
			{
				return this.TestGems;
			}
			return this.Gems;
		}
	}

	/// <summary>
	/// Writes the whole new balance, current minus cost and truncated to int, to whichever currency
	/// the test-world rule selects.
	/// </summary>
	public virtual void SubtractGems(int cost)
	{
		if (World.instance().IsTestWorld() && this.TestGems > 0L)
		{
			Resource.instance().updateTestCurrency((int)(this.TestGems - cost));
		}
		else
		{
			Resource.instance().updateHardCurrency((int)(this.Gems - cost));
		}
	}

	/// <summary>
	/// isReal charges real gems even in a test world. Otherwise the test-world rule applies, and an
	/// exhausted test balance switches the main money button style.
	/// </summary>
	public virtual void SubtractGems(int cost, bool isReal)
	{
		if (isReal)
		{
			Resource.instance().updateHardCurrency((int)(this.Gems - cost));
		}
		else
		{
			this.SubtractGems(cost);
			if (this.TestGems <= 0L)
			{
				MenuMgr.instance.MainChrom.SetBtnMoneyStyle(true);
			}
		}
	}

	/// <summary>
	/// Always credits real gems, in test worlds too.
	/// </summary>
	public virtual void AddGems(int cost)
	{
		_Global.Log("$$$$$ final add Gems $$$$$$$$$$");
		Resource.instance().updateHardCurrency((int)(this.Gems + cost));
	}

	/// <summary>
	/// The inverse of the test-world condition used by DisplayGems and SubtractGems.
	/// </summary>
	public virtual bool IsDisplayRealGems()
	{
		bool result;
		if (World.instance().IsTestWorld() && this.TestGems > 0L)
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// When blocked, shows a dialog that cannot be closed. Contact fetches a help URL, opens it and
	/// returns to MainChrom, while cancel returns to MainChrom directly.
	/// </summary>
	public virtual bool CheckBlockAndPopMessage()
	{
		if (this.isBlocked())
		{
			ConfirmDialog confirmDialog = MenuMgr.getInstance().confirmDialog;
			confirmDialog.setLayout(600, 320);
			confirmDialog.setContentRect(70, 75, 0, 140);
			confirmDialog.setDefaultButtonText();
			confirmDialog.setButtonText(Datas.getArString("Settings.ContactUs"), Datas.getArString("Common.Cancel"));
			MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("Payemnt.blockContent"), string.Empty, new CompilerGenerated.NoArgHandler(this.handler_contact), new CompilerGenerated.NoArgHandler(this.handler_close));
			confirmDialog.SetCloseAble(false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears any earlier callback first, because the two-argument overload leaves the stored
	/// callback unchanged when given null.
	/// </summary>
	public virtual void BuyItem(Payment.PaymentElement PayItem)
	{
		this.buyItemOkCallback = null;
		this.BuyItem(PayItem, null);
	}

	/// <summary>
	/// When blocked, nothing is sent and the callback is not stored. A null PayItem still stores a
	/// non-null callback.
	/// </summary>
	public virtual void BuyItem(Payment.PaymentElement PayItem, Boo.Lang.ICallable OkCallback)
	{
		if (this.CheckBlockAndPopMessage())
		{
			return;
		}
		if (!RuntimeServices.EqualityOperator(OkCallback, null))
		{
			this.buyItemOkCallback = OkCallback;
		}
		if (!RuntimeServices.EqualityOperator(PayItem, null))
		{
			UnityNet.SendPaymentBI(PayItem.bi);
			GameMain.instance().buyAppProduct(PayItem.itunesProductId);
		}
	}

	public virtual Boo.Lang.ICallable getBuyItemOkCallback()
	{
		return this.buyItemOkCallback;
	}

	public virtual void BuyItemOkCallback()
	{
		if (this.buyItemOkCallback != null)
		{
			this.buyItemOkCallback.Call(new object[0]);
		}
	}

	public virtual void resetBuyItemOkCallback()
	{
		this.buyItemOkCallback = null;
	}

	private void handler_contact()
	{
		UnityNet.GetHelp(2, new CompilerGenerated.HashObjectHandler(this.GetHlepOk), null);
	}

	private void GetHlepOk(HashObject result)
	{
		Payment payment = this;
		object obj = result["url"].Value;
		if (!(obj is string))
		{
			obj = RuntimeServices.Coerce(obj, typeof(string));
		}
		Application.OpenURL((string)obj);
		payment.handler_close();
	}

	private void handler_close()
	{
		MenuMgr.instance.SwitchMenu("MainChrom", null);
	}

	/// <summary>
	/// Returns a new array holding only category 0 elements; the input array keeps all its
	/// elements.
	/// </summary>
	public virtual Array getPaymentListForShow(Array all)
	{
		Array result = new Array();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(all);
		while (enumerator.MoveNext())
		{
			object obj = enumerator.Current;
			if (!(obj is Payment.PaymentElement))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Payment.PaymentElement));
			}
			Payment.PaymentElement paymentElement = (Payment.PaymentElement)obj;
			if (paymentElement.category == 0)
			{
				result.Add(paymentElement);
				UnityRuntimeServices.Update(enumerator, paymentElement);
			}
		}
		return result;
	}

	/// <summary>
	/// Built by reqPaymentList from one server package. price comes from the store check or, on
	/// Android, from setAndroidPrice.
	/// </summary>
	[Serializable]
	public class PaymentElement
	{
		[NonSerialized]
		public static int NO_BONUS = -1;

		public int payoutId;

		public int cents;

		public int currency;

		public string currencyCode;

		public string description;

		public string itunesProductId;

		public int saleType;

		public string bonusName;

		public string bonusDescription;

		public int chestId;

		/// <summary>
		/// 0 by default and the only category shown in lists. -2 separates getDBProductIdByCurrency
		/// from getProductIdByCurrency, and 1 schedules a seed update on purchase.
		/// </summary>
		public int category;

		public int bi;

		public string price;

		public string icon;

		public bool isTapJoy;

		/// <summary>
		/// Strips everything but digits and dots: "$4.99" gives "4.99", while "1,99 €" gives "199".
		/// A null price gives an empty string.
		/// </summary>
		public virtual string PriceWithoutCurrencySymbol
		{
			get
			{
				if (this.price != null)
				{
					return Regex.Replace(this.price, "[^0-9.]", string.Empty);
				}
				return string.Empty;
			}
		}
	}

	/// <summary>
	/// Built by updateNotice from seed activity or blue-light data; timeRemaining is valid only
	/// after calcTime.
	/// </summary>
	[Serializable]
	public class Notice : BaseVO
	{
		public int NID;

		public string img;

		public string des;

		public long startTime;

		public long endTime;

		public long timeRemaining;

		public int type;

		public int isRunning;

		/// <summary>
		/// A type of 8 forces isRunning to 1 whatever the data says.
		/// </summary>
		public override void mergeDataFrom(object src)
		{
			base.mergeDataFrom(src);
			this.startTime = base.getLong("startTime");
			this.endTime = base.getLong("endTime");
			this.type = base.getInt("type");
			this.isRunning = base.getInt("isRunning");
			int num = this.type;
			if (num == 8)
			{
				this.isRunning = 1;
			}
		}

		/// <summary>
		/// For types 1 to 3, the result is endTime minus GameMain.unixtime(). Type 8 is fixed at 1
		/// so updateQueue never expires it, and other types keep their previous value.
		/// </summary>
		public virtual void calcTime()
		{
			switch (this.type)
			{
			case 1:
			case 2:
			case 3:
				this.timeRemaining = this.endTime - GameMain.unixtime();
				break;
			case 8:
				this.timeRemaining = 1L;
				break;
			}
		}
	}
}
