using System;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The sale banners of the seed's chatSalesChrome ([{saleId, image, title, destination}...]), which
/// the main chrome's sale icon shows (the first one). The chat bar's chatSales are ChatNotices.
/// </summary>
public class saleNotices
{
	private static saleNotices singleton;
	private Array notices = new Array();

	public static saleNotices instance()
	{
		if (singleton == null)
			singleton = new saleNotices();
		return singleton;
	}

	public void InitsaleNotices()
	{
		notices = new Array();
		HashObject seed = GameMain.instance().getSeed();
		foreach (HashObject data in _Global.GetObjectValues(seed == null ? null : seed["chatSalesChrome"]))
		{
			saleNotice notice = new saleNotice();
			notice.SaleId = _Global.INT32(data["saleId"]);
			notice.Image = _Global.GetString(data["image"]);
			notice.Title = _Global.GetString(data["title"]);
			notice.Destination = _Global.GetString(data["destination"]);
			notices.Add(notice);
		}
	}

	public Array GetNoticesList()
	{
		return notices;
	}
}
