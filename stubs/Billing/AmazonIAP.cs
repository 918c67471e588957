// Stands in for AmazonIAP, the Amazon in-app purchasing plug-in. It answers unpaid: the item data
// request gives no product list (GameMain.valideProducts("v2")), a purchase is answered as cancelled
// by the player (GameMain.paymentCancel()), both on the next frame, as the plug-in's events come.
// A paid purchase reaches the game only when a test reports it itself, as the plug-in's listener
// would: GameMain.instance().AmazonVerifyPayment(userId, new AmazonReceipt(hash)).
public static class AmazonIAP
{
	public static void initiateItemDataRequest(string[] skus)
	{
		NativeCaller.Later(delegate { GameMain.instance().valideProducts("v2"); });
	}

	public static void initiatePurchaseRequest(string sku)
	{
		NativeCaller.Later(delegate { GameMain.instance().paymentCancel(); });
	}
}
