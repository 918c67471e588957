/*
 * Drives a stone picker where an arc of five slots selects a stone type, and the stones of that
 * type from GearManager are sorted, padded with blank entries and shown in a scroll list. Init
 * must run first, because it builds the slot-to-type table that SetStoneType and OnTouchEnd read.
 * A touch on the arc goes through OnTouchEnd to SetStoneType and then OnSelect, while the list is
 * refilled only by UpdateCurrent.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class GearStoneSelect
{
	int mCurrentType;
	/// <summary>
	/// Maps arc slot index to stone type, with slot 4 for All; OnTouchEnd reads it by index and
	/// SetStoneType searches it for the slot of a type.
	/// </summary>
	int[] mArcIndexToCategory;
	
	public ArcSelectControl arcSelectControl;
	public ScrollList stonesView;
	public Comparison<InventoryInfo> sortFunction;
	public ICallable OnSelect;
	
	/// <summary>
	/// Set through Reset and consumed by the next UpdateCurrent, which scrolls the list back to the
	/// start once.
	/// </summary>
	bool willToTop = false;
	bool disableInput = false;
	
	
	public virtual void Init()
	{
		InitArcIndexToCategory();
		InitArcControl();
		willToTop = false;
	}
	
	void InitArcIndexToCategory()
	{
		int size = 5;
		mArcIndexToCategory = new int[size];
		mArcIndexToCategory[3] = Constant.StoneType.Red;
		mArcIndexToCategory[1] = Constant.StoneType.Blue;
		mArcIndexToCategory[2] = Constant.StoneType.Green;
		mArcIndexToCategory[0] = Constant.StoneType.Grey;
		mArcIndexToCategory[4] = Constant.StoneType.All;
	}
	
	public virtual void UpdateCurrent()
	{
		UnityScript.Lang.Array stones = GearManager.Instance().GetStonesByType(mCurrentType);
		if (stonesView == null)
			return;
		// Sorting runs before padding, so the blank entries always end up after the real stones.
		if (null != sortFunction)
			stones.Sort((x, y) => sortFunction((InventoryInfo)x, (InventoryInfo)y));
		// Pads to at least five entries, or to one blank past the stones: 2 stones get 3 blanks (5
		// in all), while 7 stones get 1 blank (8 in all).
		int count;
		if (stones.length > 4)
			count = stones.length + 1;
		else
			count = 5;
		for (int i = stones.length; i < count; i++)
		{
			InventoryInfo info = new InventoryInfo();
			info.id = Constant.Gear.InValidStoneID;
			// set blank item for filter
			stones[i] = info;
		}
		
		if (willToTop)
		{
			stonesView.ResetPos();
			willToTop = false;
		}
		stonesView.SetData(stones);
		stonesView.Update();
	}
	
	public virtual int CurrentType
	{
		get { return mCurrentType; }
	}
	
	public virtual object Reset
	{
		set { willToTop = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(value); }
	}
	
	public virtual void SetStoneType(int type)
	{
		mCurrentType = type;
		// If no slot holds the type, mCurrentType still changes but the arc keeps its current
		// highlight.
		for (int i = 0; i < mArcIndexToCategory.Length; i++)
		{
			if (mArcIndexToCategory[i] == type)
			{
				arcSelectControl.SetCurrentItem(i);
				break;
			}
		}
	}
	
	void OnTouchEnd(int index)
	{
		int type = mArcIndexToCategory[index];
		// A touch on the type already selected does nothing; OnSelect receives the slot index, not
		// the stone type.
		if (type == mCurrentType)
			return;
		SetStoneType(type);
		if (null != OnSelect)
			OnSelect.Call(new object[] { index });
	}
	
	void InitArcControl()
	{
		arcSelectControl.Init();
		arcSelectControl.OnTouchEnd = OnTouchEnd;
		arcSelectControl.SPT = TextureMgr.instance().ItemSpt();
		arcSelectControl.UseTile = true;
	}
	
	public virtual void Update()
	{
		arcSelectControl.Update();
	}
	
	public virtual void Draw()
	{
		// Recomputed on every Draw, so input stays blocked while NewFteMgr reports IsDoingFte even
		// when DisableInput is false.
		arcSelectControl.DisableInput = NewFteMgr.Instance().IsDoingFte || disableInput;
		arcSelectControl.Draw();
	}
	
	public virtual object DisableInput
	{
		set { disableInput = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(value); }
	}
	
	public virtual void OnPopOver()
	{
		// Once stonesView is cleared, later UpdateCurrent calls still fetch the stones but return
		// before touching any view.
		stonesView = null;
		arcSelectControl.OnPopOver();
		GearItems.Instance().DestroyBackStoneItem();
	}
	
	public virtual void Stop()
	{
		arcSelectControl.Stop();
	}
}
