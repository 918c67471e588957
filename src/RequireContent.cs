/*
 * Shows a building's requirements as a header and a scroll list of rows, and computes req_ok for
 * callers. showRequire sets req_ok, sizes the panel for at most MAX_SHOW rows and loads the rows.
 * Update scrolls the list only when there are enough rows to need it.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class RequireContent : UIObject
{
	public Label l_bg;
	public Label l_needTitle;
	public Label l_needNum;
	public Label l_have;
	public RequireItem requireItem;
	public ScrollList scroll;
	/// <summary>
	/// True when every requirement checked is ok; CreatBuilding reads it right after showRequire.
	/// </summary>
	public bool req_ok = false;
	public SimpleLabel sbg_1;
	public SimpleLabel sbg_2;
	private int MAX_SHOW = 5;
	protected int sn;

	public override void Init()
	{
		requireItem.Init();
		sbg_1.rect.width = rect.width - sbg_1.rect.x * 2;
		sbg_2.rect.width = rect.width - sbg_2.rect.x * 2;

		// The extra row is for the header; resetPos later sets rowPerPage again.
		scroll.rowPerPage = 1 + MAX_SHOW; //增加header
		scroll.Init(requireItem);

		l_needTitle.txt = Datas.getArString("Common.Type");
		l_needNum.txt = Datas.getArString("Common.Required");
		l_have.txt = Datas.getArString("Common.youOwn");
	}

	public virtual void setMaxShowNum(int maxNum)
	{
		MAX_SHOW = maxNum;
	}

	public virtual void setFrameVisible(bool enable)
	{
		l_bg.SetVisible(enable);
	}

	/// <summary>
	/// 渲染函数
	/// </summary>
	public override int Draw()
	{
		if (!visible)
		{
			return 0;
		}

		GUI.BeginGroup(rect);

		sbg_1.Draw();
		sbg_2.Draw();
		l_needTitle.Draw();
		l_needNum.Draw();
		l_have.Draw();
		scroll.Draw();

		GUI.EndGroup();

		return 0;
	}

	public virtual void showRequire(UnityScript.Lang.Array requirements)
	{
		showRequire(requirements, false);
	}
	public virtual void showRequire(UnityScript.Lang.Array requirements, bool autoSize)
	{
		// A null array leaves req_ok and the rows from the last call unchanged; an empty one gives
		// req_ok true and zero rows.
		if (requirements == null) return;
		sn = requirements.length;
		req_ok = true;

		bool needShowInstantLabel = true;
		int i;
		for (i = 0; i < sn; i++)
		{
			Requirement tmpReq = requirements[i] as Requirement;
			// An entry whose ok is neither true nor the string "true" makes req_ok false and ends
			// the scan.
			if (tmpReq.ok != needShowInstantLabel && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(tmpReq.ok, "true"))
			{
				req_ok = false;
				break;
			}
		}


		resetPos(autoSize);

		scroll.Clear();
		scroll.SetData(requirements);
		scroll.ResetPos();
	}

	public virtual void ForceUpdate(bool force)
	{
		if (force) scroll.Update();
	}

	public override void Update()
	{
		// Scrolling only matters once the rows reach MAX_SHOW.
		if (sn > MAX_SHOW - 1) scroll.Update();
	}

	/// <summary>
	/// Visible rows are at most MAX_SHOW: MAX_SHOW 5, 7 requirements, row height 40, scroll y 30
	/// give height 30 + 5*40 + 15 = 245.
	/// </summary>
	private void resetPos(bool autoSize)
	{
		int tmpSn = sn;
		if (sn > MAX_SHOW && !autoSize) tmpSn = MAX_SHOW;

		if (tmpSn > MAX_SHOW)
		{
			rect.height = scroll.rect.y + MAX_SHOW * requireItem.rect.height + 15;
			scroll.rect.height = MAX_SHOW * requireItem.rect.height;
			scroll.rowPerPage = MAX_SHOW;
		}
		else
		{
			rect.height = scroll.rect.y + tmpSn * requireItem.rect.height + 15;
			scroll.rect.height = tmpSn * requireItem.rect.height;
			scroll.rowPerPage = tmpSn;
		}
		sbg_1.rect.height = rect.height;
	}

	public virtual void Clear()
	{
		scroll.Clear();
	}
}
