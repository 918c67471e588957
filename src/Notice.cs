using System;

/// <summary>
/// A sale notice of the chat bar (the seed's chatSales): SaleId, Title, Detail, Image (a tile name),
/// Destination (where a click leads), shown from StartTime to EndTime (unix seconds, 0 = open);
/// Urgent ones also show in the main screen's notice bar.
/// </summary>
[Serializable]
public class Notice
{
	public int SaleId;
	public string Title = string.Empty;
	public string Detail = string.Empty;
	public string Image = string.Empty;
	public string Destination = string.Empty;
	public bool Urgent;
	public long StartTime;
	public long EndTime;

	public Notice(HashObject data)
	{
		SaleId = _Global.INT32(data["saleId"]);
		Title = _Global.GetString(data["title"]);
		Detail = _Global.GetString(data["detail"]);
		Image = _Global.GetString(data["image"]);
		Destination = _Global.GetString(data["destination"]);
		Urgent = _Global.GetBoolean(data["urgent"]);
		StartTime = _Global.INT64(data["startTime"]);
		EndTime = _Global.INT64(data["endTime"]);
	}

	public bool IsRunning(long now)
	{
		return StartTime <= now && (EndTime == 0 || now < EndTime);
	}
}
