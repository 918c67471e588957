using System;
using UnityEngine;

/// <summary>
/// The battle report in full (ReportObj's arrow): a popup holding a DetailObj, the attackers' and the
/// defenders' troops. OnPush takes ReportObj's Hashtable {data: the report, header: its header}.
/// </summary>
[Serializable]
public class SubEmailDetail : PopMenu
{
	public DetailObj detailObj;

	public override void Init()
	{
		rect = new Rect(20, 80, 600, 800);
		base.Init();
		title.rect = new Rect(0, 20, rect.width, 50);
		title.txt = Datas.getArString("Common.BattleReport");
		btnClose.rect = new Rect(rect.width - 70, 10, 60, 60);
		detailObj.rect = new Rect(20, 90, rect.width - 40, rect.height - 110);
		detailObj.scrollView.rect = new Rect(0, 0, detailObj.rect.width, detailObj.rect.height);
		detailObj.Init();
	}

	public override void OnPush(object param)
	{
		detailObj.setData(param);
	}

	public override void Update()
	{
		detailObj.Update();
	}

	public override void DrawItem()
	{
		detailObj.Draw();
	}
}
