/*
 * Handles Amazon in-app purchases: it keeps the product ids and tracking id from the game server's
 * package list, asks the store for item data, starts purchases, and verifies receipts with the
 * game server. Each receipt sent for verification is first saved as a record in
 * AmazonPaymentRecorder, and the record is deleted once the server answers. Pending records can
 * then be sent again by recoverPayment, together with orders the server lists. SetProductPackages
 * should run first, since later calls read gameServerProductIds and externalTrkid.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class AmazonPayment
{
	[System.NonSerialized]
	static private AmazonPayment instance;
	
	private string externalTrkid;
	private string[] gameServerProductIds;
	
	// Public Methods
  	static public AmazonPayment getInstance()
	{
    	if(instance == null)
			instance = new AmazonPayment();
    	return instance;
  	}
	
	public virtual void SetProductPackages(string JSONPackages)
	{
		// Each failed check returns silently and keeps the earlier state.
		if( JSONPackages == null )
		{
			return;
		}
		var hashData = new JSONParse().Parse(JSONPackages);
		if( !object.Equals(hashData["ok"].Value, true) )
		{
			return;
		}
		var packageData = hashData["packageData"];
		if( packageData == null )
		{
			return;
		}
		// This is set before packages is checked, so a reply with packageData but no packages
		// still updates the tracking id.
		externalTrkid = packageData["externalTrkid"].Value.ToString();
		var packages = packageData["packages"];
		if( packages == null )
		{
			return;
		}
		var datas = _Global.GetObjectValues(packages);
		var idList = new UnityScript.Lang.Array();
		// Gathers each package's itunes_productid in the order GetObjectValues yields them,
		// replacing any earlier array.
		foreach (HashObject data in datas)
		{
			idList.Add(data["itunes_productid"].Value);
		}
		gameServerProductIds = (string[])idList.ToBuiltin(typeof(string));
	}
	
	public virtual void ItunesCheckPackages()
	{
		// The listener is started before the request so the store's replies have a receiver.
		AmazonIAPEventListener.getInstance().startListen();
        AmazonIAP.initiateItemDataRequest(gameServerProductIds);
	}
	
	public virtual void BuyAppProduct (string pid)
	{
		_Global.Log("Buy product:" + pid);
        AmazonIAP.initiatePurchaseRequest(pid);
		// In the editor, a fixed consumable receipt for user "1" goes straight into verification.
		if(Application.isEditor)
		{
			System.Collections.Hashtable hash = new System.Collections.Hashtable();
			hash.Add("type", "consumable");
			hash.Add("token", "345");
			hash.Add("sku", "123");
			AmazonReceipt receipt = new AmazonReceipt(hash);
			GameMain.instance().AmazonVerifyPayment("1", receipt);
		}
	}
	
	public virtual void VerifyPayment(string userId, AmazonReceipt receipt )
	{
		var paymentInstance = Payment.instance();
		var payment = paymentInstance.GetPaymentItem(receipt.sku);
		// A sku that Payment does not know is dropped without a record.
		if( payment == null ){
			return;
		}
		var recorder = new AmazonPaymentRecorderItem();
		recorder.payoutId = payment.payoutId.ToString();
		recorder.cents = payment.cents.ToString();
		recorder.currency = payment.currencyCode;
		recorder.amazonUserId = userId.ToString();
		// In debug builds the current ticks are appended, so repeated test purchases get distinct
		// tokens and transaction ids.
		recorder.token = (BuildSetting.DEBUG_MODE==1)?receipt.token.ToString()+System.DateTime.Now.Ticks:receipt.token.ToString();
		recorder.sku = receipt.sku;
		// The server echoes this MD5 of token, user id and sku back, and it is used as the key to
		// delete the local record.
		recorder.transactionId = UnityNet.getMD5Hash(recorder.token + recorder.amazonUserId + recorder.sku);
		AmazonPaymentRecorder.getInstance().addRecord(recorder);
		VerifyToServer(recorder);
	}
	private void VerifyToServer( AmazonPaymentRecorderItem recorder )
	{
		var form = new WWWForm();
		form.AddField("transactionid", recorder.transactionId );
		form.AddField("sku", recorder.sku );
		form.AddField("type", "verifyamazon");
		form.AddField("payoutid", recorder.payoutId);
		form.AddField("cents", recorder.cents);
		form.AddField("currency", recorder.currency );
		form.AddField("amazonuserid", recorder.amazonUserId);
		form.AddField("purchasetoken", recorder.token);
		form.AddField("externalTrkid", externalTrkid );
		// Replies go to VerifyOKFunction or VerifyErrorFunction.
		UnityNet.AmazonVerifyProduct( form, VerifyOKFunction, VerifyErrorFunction );
	}
	private void VerifyOKFunction( HashObject hash )
	{
		string productId = null;
		// The record is deleted whatever the success code is.
		AmazonPaymentRecorder.getInstance().delRecord((string)hash["receiptData"]["transactionId"].Value);
		var success = _Global.INT32 (hash["receiptData"]["success"]);
		// Code 1 grants the product and reward, code 2 reports success with an empty product id,
		// and any other code shows the error dialog.
		switch( success )
		{
		case 1:
			productId = hash["receiptData"]["productid"].Value.ToString();
			GameMain.instance().paymentOk(productId);
			GameMain.instance().paymentRewardByVerify(hash);
			break;
		case 2:
			GameMain.instance().paymentOk(string.Empty);
			break;
		default:
			GameMain.instance().paymentErrorWithDlg("012");
			break;
		}
	}
	/// <summary>
	/// The record stays stored here, so recoverPayment can send it again.
	/// </summary>
	private void VerifyErrorFunction( string msg, string errorCode )
	{
		GameMain.instance().paymentErrorWithDlg("012");
	}
	
	public virtual void recoverPayment()
	{
		UnityNet.reqAmazonOrderList(null, amazonOrderListOk, amazonOrderListError);
		ItunesCheckPackages();
	}
	
	private void amazonOrderListOk( HashObject result )
	{
		var dataResult = result["data"];
		var datas = _Global.GetObjectValues(dataResult);
		HashObject data = null;
		var localRecords = AmazonPaymentRecorder.getInstance().getRecords();
		if( localRecords != null )
		{
			for( int i = 0; i < localRecords.Length; i++ )
			{
				// The scan runs backwards so that RemoveAt does not skip entries. For example,
				// with local records A and B and server orders B and C, A and B are resent from
				// local data, and then C is resent.
				for( var di = datas.length-1; di >=0; di-- )
				{
					data = datas[di] as HashObject;
					if( data == null )
					{
						continue;
					}
					
					if( localRecords[i].transactionId == data["transactionId"].Value.ToString() )
					{
						datas.RemoveAt(di);
						break;
					}
				}
				VerifyToServer(localRecords[i] as AmazonPaymentRecorderItem);
			}
		}
		// Server orders left without a local record are resent with only transactionId filled in.
		for( int i = 0; i < datas.length; i++ )
		{
			data = datas[i] as HashObject;
			if( data == null )
			{
				continue;
			}
			var recorder = new AmazonPaymentRecorderItem();
			recorder.transactionId = data["transactionId"].Value.ToString();
			VerifyToServer(recorder);
		}
	}
	private void amazonOrderListError( string errorMsg, string errorCode)
	{
		// If the order list can't be fetched, every local record is resent.
		var localRecords = AmazonPaymentRecorder.getInstance().getRecords();
		if( localRecords != null )
		{
			for( int i = 0; i < localRecords.Length; i++ )
			{
				VerifyToServer(localRecords[i] as AmazonPaymentRecorderItem);
			}
		}
	}
}

[System.Serializable]
public class AmazonPaymentRecorderItem
{
	public string transactionId;
	public string payoutId;
	public string amazonUserId;
	public string token;
	public string cents;
	public string currency;
	public string sku;
	
	/// <summary>
	/// Every field starts empty, so none is null when it is serialized or posted.
	/// </summary>
	public AmazonPaymentRecorderItem()
	{
		transactionId = string.Empty;
		payoutId = string.Empty;
		amazonUserId = string.Empty;
		token = string.Empty;
		cents = string.Empty;
		currency = string.Empty;
		sku = string.Empty;
	}
}
