using System;
using UnityEngine;

/// <summary>
/// A gem price that may be on sale between startTime and endTime (server time). While the price is
/// cut (isCutSale) the sale price shows; when the sale is also flagged to show (isShowSale) the list
/// price shows struck beside it, with the time left below unless that line was cut.
/// </summary>
[Serializable]
public class SaleComponent : UIObject
{
	public bool isCutSale = false;
	public bool isShowSale = false;

	protected int m_price;
	protected int m_salePrice;
	protected long m_startTime;
	protected long m_endTime;
	protected int m_isShow;
	protected bool m_showTimeLeft = true;

	public void setData(int price, int salePrice, long startTime, long endTime, int isShow)
	{
		setData(price, salePrice, startTime, endTime, isShow, true);
	}

	public void setData(int price, int salePrice, long startTime, long endTime, int isShow, bool showTimeLeft)
	{
		m_price = price;
		m_salePrice = salePrice;
		m_startTime = startTime;
		m_endTime = endTime;
		m_isShow = isShow;
		m_showTimeLeft = showTimeLeft;
		Update();
	}

	public bool gethasCutSale()
	{
		return isCutSale;
	}

	/// <summary>
	/// Drops the time-left line (where there is no room for it).
	/// </summary>
	public void cutTimeLeftLabel()
	{
		m_showTimeLeft = false;
	}

	public override void Update()
	{
		long now = GameMain.unixtime();
		isCutSale = m_salePrice < m_price && now >= m_startTime && now < m_endTime;
		isShowSale = isCutSale && m_isShow == 1;
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		if (!isShowSale)
		{
			GUI.Label(rect, string.Empty + (isCutSale ? m_salePrice : m_price), mystyle);
			return -1;
		}
		float half = rect.width / 2;
		Rect original = new Rect(rect.x, rect.y, half, rect.height);
		GUI.Label(original, string.Empty + m_price, mystyle);
		GUI.DrawTexture(new Rect(original.x, original.center.y, original.width, 2), TextureMgr.instance().LoadTexture("between line", TextureType.DECORATION));
		GUI.Label(new Rect(rect.x + half, rect.y, half, rect.height), string.Empty + m_salePrice, mystyle);
		if (m_showTimeLeft)
			GUI.Label(new Rect(rect.x, rect.yMax, rect.width, rect.height), _Global.timeFormatStr(m_endTime - GameMain.unixtime()), mystyle);
		return -1;
	}
}
