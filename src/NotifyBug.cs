/*
 * Shows a count badge: it draws its label only while the count is above zero, and otherwise
 * returns 0.
 */
using UnityEngine;

//红色气泡
[System.Serializable]
public class NotifyBug : Label
{
	private int notifyCnt = 0;

	override public int Draw()
	{
		if(notifyCnt <= 0)
		{
			return 0;
		}
		else
		{
			base.Draw();
			return -1;
		}
	}

	virtual public void SetCnt(int cnt)
	{
		notifyCnt = cnt;
		txt = "" + notifyCnt;
	}

	virtual public int GetCnt()
	{
		return notifyCnt;
	}
}
