using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The arm list of the equipment and upgrade screens: the arc chooses the category (arc index i is
/// ArmType i + 1), UpdateCurrent fills weaponsView with the weaponry's arms of that category that
/// ArmsType allows (or what GearListDelegate gives), sorted by sortFunction. Counterpart of the
/// first commit's GearStoneSelect for stones.
/// </summary>
[Serializable]
public class GearArmSelect
{
	public enum ArmsState
	{
		// Arms no knight wears.
		NotArmed,
		// Arms no knight wears, not locked and not the arm being upgraded.
		UnlockedNotArmedNotCurrentArms
	}

	public ArcSelectControl arcSelectControl;
	public ScrollList weaponsView;
	public Comparison<Arm> sortFunction;
	public Action<int> OnSelect;
	public Func<List<Arm>> GearListDelegate;
	public ArmsState ArmsType;
	// Marks the arms the current knight cannot wear.
	public bool ShowRedRect;

	private int mCurrentType = Constant.ArmType.Sword;
	private bool willToTop;
	private bool disableInput;

	public virtual void Init()
	{
		arcSelectControl.Init();
		arcSelectControl.Items = GearSysHelpUtils.NullEquipImageNames;
		arcSelectControl.SPT = TextureMgr.instance().GetGearSpt();
		arcSelectControl.UseTile = true;
		arcSelectControl.OnTouchEnd = OnTouchEnd;
		willToTop = false;
		SetArmType(Constant.ArmType.Sword);
	}

	public virtual int CurrentType
	{
		get { return mCurrentType; }
	}

	// One-shot: the next UpdateCurrent scrolls the list back to the top.
	public virtual bool Reset
	{
		set { willToTop = value; }
	}

	public virtual bool DisableInput
	{
		set { disableInput = value; }
	}

	public virtual void SetArmType(int type)
	{
		mCurrentType = type;
		arcSelectControl.SetCurrentItem(type - 1);
	}

	private void OnTouchEnd(int index)
	{
		if (index + 1 == mCurrentType)
			return;
		SetArmType(index + 1);
		UpdateCurrent();
		if (OnSelect != null)
			OnSelect(index);
	}

	private bool IsShown(Arm arm)
	{
		if (arm.Category != mCurrentType || arm.KnightID != 0)
			return false;
		if (ArmsType == ArmsState.UnlockedNotArmedNotCurrentArms)
			return !arm.Locked && arm != GearData.Instance().CurrentArm;
		return true;
	}

	public virtual void UpdateCurrent()
	{
		if (weaponsView == null)
			return;
		List<Arm> arms;
		if (GearListDelegate != null)
			arms = GearListDelegate();
		else
		{
			arms = new List<Arm>();
			foreach (Arm arm in GearManager.Instance().GearWeaponry.GetArms())
				if (IsShown(arm))
					arms.Add(arm);
		}
		if (sortFunction != null)
			arms.Sort(sortFunction);
		Knight knight = GearData.Instance().CurrentKnight;
		foreach (Arm arm in arms)
			arm.Tag.isRed = ShowRedRect && !GearManager.Instance().CanPutArm(arm, knight);
		if (willToTop)
		{
			weaponsView.ResetPos();
			willToTop = false;
		}
		weaponsView.SetData(arms);
		weaponsView.Update();
	}

	public virtual void Update()
	{
		arcSelectControl.Update();
	}

	public virtual void Draw()
	{
		// No choosing while the tutorial runs.
		arcSelectControl.DisableInput = NewFteMgr.Instance().IsDoingFte || disableInput;
		arcSelectControl.Draw();
	}

	public virtual void OnPopOver()
	{
		weaponsView = null;
		arcSelectControl.OnPopOver();
	}

	public virtual void Stop()
	{
		arcSelectControl.Stop();
	}
}
