using System;

/// <summary>
/// A sale banner of the main chrome and the leaderboard (chatSalesChrome entries): its id for the
/// BI, picture (activity atlas), title and where a tap leads ("url:..." or a Linker action).
/// </summary>
[Serializable]
public class saleNotice
{
	public int SaleId;
	public string Image;
	public string Title;
	public string Destination;
}
