// Stands in for the store part of NativeCaller, the device's bridge to Google Play billing (the
// rest of NativeCaller is stubs/Device/NativeCaller.cs). It answers unpaid: a purchase is answered
// as cancelled by the player, the store knows no product list and has no purchase pending. A paid
// purchase reaches the game only when a test reports it itself, as the store would:
// GameMain.instance().VerifyPayment("<signature>@=>@<purchase data>"), which the server verifies.
using System.Globalization;

public partial class NativeCaller
{
	public static void BuyAppProduct(string productId)
	{
		Later(delegate { GameMain.instance().paymentCancel(); });
	}

	/// <summary>
	/// The store's product check: "v2", the store gives no product list.
	/// </summary>
	public static void ItunesCheckPackages()
	{
		Later(delegate { GameMain.instance().valideProducts("v2"); });
	}

	public static void GetPurchase()
	{
	}

	public static void Confirm(string confirmKey)
	{
	}

	public static bool IsSupportV3()
	{
		return false;
	}

	public static double GetCents(string product)
	{
		return 0;
	}

	public static string GetNames(string product)
	{
		return string.Empty;
	}

	/// <summary>
	/// The symbol of a currency code ("USD" -> "$"), the code itself when none is known.
	/// </summary>
	public static string GetCurrencySign(string currencyCode)
	{
		foreach (CultureInfo c in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
		{
			RegionInfo region = new RegionInfo(c.Name);
			if (region.ISOCurrencySymbol == currencyCode)
				return region.CurrencySymbol;
		}
		return currencyCode;
	}
}
