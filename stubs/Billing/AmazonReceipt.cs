// Stands in for AmazonReceipt, the Amazon in-app purchasing plug-in's receipt of a purchase, made
// from the plug-in's table ("sku", "token").
using System.Collections;

public class AmazonReceipt
{
	public string sku;
	public string token;

	public AmazonReceipt(Hashtable hash)
	{
		sku = hash["sku"] as string;
		token = hash["token"] as string;
	}
}
