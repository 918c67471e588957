/*
 * Handles Google Play purchase results on Android. VerifyPayment splits the incoming string into a
 * signature and purchase JSON, pulls a payload out of the JSON, splits that payload into trk and
 * payoutID, and sends everything to the server through UnityNet.GooglePlayBuyProduct. The server's
 * reply reaches VerifyMultiOKFunction, which passes each entry under "multi" to VerifyOKFunction.
 * Confirm judges each receiptData entry, and only accepted entries add hard currency, report the
 * payment to GameMain and are tracked. Fields are keyed by "notificationid" when that key is
 * present, otherwise by "productid".
 */
using System;

using UnityEngine;

[Serializable]
public class GooglePlayPayment
{
	/// <summary>
	/// Server callback for GooglePlayBuyProduct. It counts the keys under "multi" and then reads
	/// entries by keys built as _Global.ap plus 0..n-1, so it expects the entries to be indexed in
	/// that sequential form.
	/// </summary>
	private static void VerifyMultiOKFunction(HashObject hash)
	{
		_Global.Log(("VerifyOKFunction in unity.hash ==  null is " + ((hash as object) == null)));
		if ((hash as object) == null) return;
		_Global.Log(("VerifyOKFunction in unity.hash[multi] ==  null is " + (hash["multi"] == null)));
		if (hash["multi"] == null) return;
		UnityScript.Lang.Array multiItems = _Global.GetObjectKeys(hash["multi"]);
		int itemNum = multiItems.length;
		_Global.Log(("VerifyOKFunction in unity.n = " + itemNum));
		// A missing response, a missing "multi" or zero entries means nothing is verified.
		if (itemNum < 1) return;
		for (var i = 0; i < itemNum; i++)
		{
			_Global.Log(("VerifyOKFunction in unity.i = " + i));
			VerifyOKFunction(hash["multi"][_Global.ap + i]);
		}
	}

	/// <summary>
	/// Adds receiptData.gems to hard currency once Confirm has accepted the entry; a gems value
	/// that does not parse as an int leaves the currency unchanged.
	/// </summary>
	private static void ConfirmGems(HashObject hash)
	{
		if ((hash as object) == null) return;

		if (hash["receiptData"] == null)
		{
			_Global.Log("ConfirmGems hash[receiptData] is null.");
			return;
		}
		if (hash["receiptData"]["gems"] == null)
		{
			_Global.Log("ConfirmGems gems is null.");
			return;
		}
		if (hash["receiptData"]["gems"].Value == null)
		{
			_Global.Log("ConfirmGems hash[receiptData][gems].Value is null.");
			return;
		}

		_Global.Log(("ConfirmGems VerifyOKFunction in unity. gems=" + ((hash["receiptData"]["gems"].Value)).ToString()));

		int gems = 0;
		if (int.TryParse((string)hash["receiptData"]["gems"].Value, out gems))
			Resource.instance().updateHardCurrency(gems);
	}

	/// <summary>
	/// Only entries accepted by Confirm do anything here. Currency is credited before paymentOk and
	/// the reward run, and ad tracking failures are reported to the server instead of stopping the
	/// flow.
	/// </summary>
	private static void VerifyOKFunction(HashObject hash)
	{
		_Global.Log("VerifyOKFunction in unity.");
		if (Confirm(hash))
		{
			ConfirmGems(hash);

			string product = ((hash["receiptData"]["productid"].Value)).ToString();
			GameMain.instance().paymentOk(product);
			GameMain.instance().paymentRewardByVerify(hash);
			try
			{
				double cents = NativeCaller.GetCents(product);
				string names = NativeCaller.GetNames(product);
				_Global.Log(("VerifyOKFunction purchase product=" + product));
				_Global.Log(("VerifyOKFunction purchase cents=" + cents));
				_Global.Log(("VerifyOKFunction purchase names=" + names));
				NativeCaller.AdwordsTrackPurchase(product, names, cents);
			}
			catch (Exception e)
			{
				UnityNet.reportErrorToServer("Adwords_Error", null, null, e.Message, false);
				_Global.Log("Adwords_Error");
			}
			finally
			{
				// Runs whether tracking succeeds or throws, so the screen lock set for the
				// purchase is always released on this path.
				GameMain.instance().LockScreen("false");
			}
		}
	}

	/// <summary>
	/// Returns true only when the entry is confirmed and should be rewarded. A missing "productid"
	/// rejects the entry at once, and a missing "gems" always ends in false at the bottom.
	/// </summary>
	private static bool Confirm(HashObject hash)
	{
		string keyData_productid = "";
		if (hash["receiptData"]["productid"] == null)
		{
			return false;
		}

		bool isRecevedV3 = NativeCaller.IsSupportV3();
		// Key choice example: {productid:"x", notificationid:"n"} confirms with "notificationid",
		// giving "n"; {productid:"x"} alone confirms with "productid", giving "x".
		if (hash["receiptData"]["notificationid"] == null && hash["receiptData"]["productid"] != null)
			isRecevedV3 = true;
		else
			isRecevedV3 = false;

		_Global.Log("Confirm isRecevedV3=" + isRecevedV3);

		if (isRecevedV3)
			keyData_productid = "productid";
		else
			keyData_productid = "notificationid";

		if (hash["receiptData"] == null)
		{
			_Global.Log("VerifyOKFunction receiptData is null.");
			return false;
		}

		if (hash["receiptData"]["success"] == null)
		{
			_Global.Log("VerifyOKFunction success0 is null.");
		}
		else if (hash["receiptData"]["success"].Value == null)
		{
			_Global.Log("VerifyOKFunction hash[receiptData][success].Value is null.");
		}
		else
		{
			_Global.Log(("VerifyOKFunction in unity. success=" + ((hash["receiptData"]["success"].Value)).ToString()));
		}

		// Without "success" the entry cannot be judged and is rejected.
		if (hash["receiptData"]["success"] == null)
		{
			return false;
		}

		if (hash["receiptData"]["gems"] == null)
		{
			_Global.Log("gems is null.");
		}
		else if (hash["receiptData"]["gems"].Value == null)
		{
			_Global.Log("hash[receiptData][gems].Value is null.");
		}
		else
		{
			_Global.Log(("VerifyOKFunction in unity. gems=" + ((hash["receiptData"]["gems"].Value)).ToString()));
		}

		if (hash["receiptData"][keyData_productid] == null)
		{
			return false;
		}

		if (hash["receiptData"][keyData_productid] == null)
		{
			_Global.Log("confirmKey is null.");
		}
		else if (hash["receiptData"][keyData_productid].Value == null)
		{
			_Global.Log("hash[receiptData][confirmKey].Value is null.");
		}
		else
		{
			_Global.Log(("VerifyOKFunction in unity. confirmKey=" + ((hash["receiptData"][keyData_productid].Value)).ToString()));
		}

		if (hash["receiptData"][keyData_productid] != null &&
			hash["receiptData"]["success"] != null &&
			hash["receiptData"][keyData_productid].Value != null &&
			hash["receiptData"]["success"].Value != null)
		{

			int success = 0;
			// "success" goes through its string form, so a non-integer value rejects the entry.
			if (!int.TryParse(((hash["receiptData"]["success"].Value)).ToString(), out success))
				return false;

			string confirmKey = (string)hash["receiptData"][keyData_productid].Value;

			_Global.Log(("VerifyOKFunction in unity. success=" + success));
			_Global.Log(("VerifyOKFunction in unity. confirmKey=" + confirmKey));

			// Accepts success codes 1 and 2 when the key is not the literal text "null".
			// NativeCaller.Confirm runs here, before the gems checks below, so an entry can be
			// confirmed natively and still return false.
			if (confirmKey != "null" && (success == 1 || success == 2))
			{
				NativeCaller.Confirm(confirmKey);
				GameMain.instance().LockScreen("false");
			}
			else
			{
				GameMain.instance().paymentErrorWithDlg("012: verify failed.");
				return false;
			}
			_Global.Log(("VerifyOKFunction in unity. hash[receiptData][gems]=" + (hash["receiptData"]["gems"] == null)));
			if (hash["receiptData"]["gems"] != null)
			{
				var serverGems = 0L;
				if (!long.TryParse(((hash["receiptData"]["gems"].Value)).ToString(), out serverGems))
					return false;
				var originalGems = Payment.instance().Gems;
				_Global.Log(("VerifyOKFunction in unity. serverGems=" + serverGems));
				_Global.Log(("VerifyOKFunction in unity. originalGems=" + originalGems));
				_Global.Log(("VerifyOKFunction in unity. hash[category] != null ? " + (hash["category"] != null)));
				if (hash["receiptData"]["category"] != null)
					_Global.Log(("VerifyOKFunction in unity. _Global.INT32(hash[receiptData][category]) != = ? " + _Global.INT32(!object.Equals(hash["receiptData"]["category"], 0))));

				// Category 1 or 2 is accepted without comparing gem totals.
				if (hash["receiptData"]["category"] != null)
				{
					if (_Global.INT32(hash["receiptData"]["category"]) == 1 || _Global.INT32(hash["receiptData"]["category"]) == 2)
						return true;
				}

				// Otherwise the server total must exceed the local total: server 150 against local
				// 100 passes, while 100 against 100 fails and unlocks the screen.
				if (serverGems <= originalGems)
				{
					GameMain.instance().LockScreen("false");
					return false;
				}
				_Global.Log(("VerifyOKFunction in unity. serverGems=" + serverGems));
				return true;
			}
		}
		return false;
	}

	public static void VerifyPayment(string information)
	{
		if (Application.platform != RuntimePlatform.Android) return;
		string split = "@=>@";
		_Global.Log(("VerifyPayment information"+information));
		int index = information.IndexOf(split);
		if (index == -1) return;

		string signature = string.Empty;
		string data = string.Empty;
		string trk = string.Empty;
		string payoutID = string.Empty;
		_Global.Log(("VerifyPayment index="+index));
		// A separator at position 0 means an empty signature, and such input is dropped.
		if(index != 0)
		{
			signature = information.Substring(0, index);

			data = information.Substring(index + split.Length);
			if (data != null)
				_Global.Log(("VerifyPayment in unity. data=" + data));
			else
				_Global.Log("VerifyPayment in unity. data=null");

			_Global.Log(("VerifyPayment in unity. signature=" + signature));
			_Global.Log(("VerifyPayment in unity. data=" + data));
			if (data != null && data != string.Empty)
			{
				// The extracted payload has the form "trk@=>@payoutID" and is split by GetTrk and
				// GetPayoutID.
				string infor = ParseData(data);
				
				_Global.Log(("VerifyPayment in unity. infor=" + infor));
				
				trk = GetTrk(infor);
				_Global.Log(("VerifyPayment in unity. trk=" + trk));

				payoutID = GetPayoutID(infor);
				_Global.Log(("VerifyPayment in unity. payoutID=" + payoutID));
				UnityNet.GooglePlayBuyProduct(data, signature, trk, payoutID, VerifyMultiOKFunction, null);
			}
		}
	}

	/// <summary>
	/// Returns the developerPayload string from the purchase JSON, or null when the JSON has
	/// neither "orders" nor "orderId".
	/// </summary>
	private static string ParseData(string data)
	{
		JSONParse jp = new JSONParse();
		HashObject hash =  (HashObject)jp.Parse(data); 

		string information = string.Empty;
		if(hash["orders"] == null && hash["orderId"] == null)
		{
			return null;
		}
		bool isRecevedV3Data = NativeCaller.IsSupportV3();
		// Top-level "orderId" without "orders" marks the single-purchase form, whose payload sits
		// at the top level. A null payload value there becomes an empty string.
		if(hash["orders"] == null && hash["orderId"] != null)
			isRecevedV3Data = true;
		else
			isRecevedV3Data = false;
		
		_Global.Log("ParseData isRecevedV3="+isRecevedV3Data);
		if(isRecevedV3Data)
		{
			if(hash["developerPayload"] == null)
				_Global.Log(("hash[developerPayload] =" + (hash["developerPayload"]==null)) + string.Empty);
			information = (string)(hash["developerPayload"].Value);
			if(information == null)
				information = string.Empty;
			
			return information;
		}		
		// In the orders form only the first order, keyed _Global.ap + "0", is read. If any level
		// is missing, the payload stays empty.
		if(hash["orders"] != null)
			if(hash["orders"][_Global.ap + "0"]!=null)
				if(hash["orders"][_Global.ap + "0"]["developerPayload"] != null)
					information = (string)(hash["orders"][_Global.ap + "0"]["developerPayload"].Value);

		// Diagnostic logging only; it does not change the returned payload.
		if(hash!= null)
		{
			_Global.Log(("hash[orders] =" + (hash["orders"]==null)) + string.Empty);
			if(hash["orders"]!=null)
			{			
				_Global.Log(("hash[orders][_Global.ap + 0] =" + (hash["orders"][_Global.ap + "0"]==null)) + string.Empty);
				if(hash["orders"][_Global.ap + 0]!=null)
				_Global.Log(("hash[orders][_Global.ap + 0][developerPayload] =" + (hash["orders"][_Global.ap + "0"]["developerPayload"]==null)) + string.Empty);
			}	
		}
		
		if(information != null)
			_Global.Log(("information =" + information) + string.Empty);

		return information;
	}
	
	private static string GetPayoutID(string data)
	{
		int index = data.IndexOf("@=>@");
		if(index != -1)
			return data.Substring(index+"@=>@".Length);
		return string.Empty;
	}

	private static string GetTrk(string data)
	{
		int index = data.IndexOf("@=>@");
		if(index != -1)
			return data.Substring(0, index);
		return string.Empty;
	}

}
