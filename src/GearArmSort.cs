/*
 * Keeps the order, ascending or descending, for a list of arms, and the button that flips it.
 * SortFunction builds a new Comparison<Arm> on each read. It picks between Sort and SortByFte,
 * with a direction of -1 or 1, from the mIsAcc flag and from whether any arm held by GearManager
 * has a belongFteId above zero. OnSequenceClick flips the flag, swaps the button textures and
 * raises OnSortChanged, so a listener can read SortFunction again and re-sort. Init must run
 * before Draw or a click, because it loads the button's textures and registers it with
 * GestureManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Boo.Lang.Runtime;

#pragma warning disable 109

[System.Serializable]
public class GearArmSort
{
	#region Member
	
	public Button sequenceButton;
	/// <summary>
	/// Last comparison built. The constructor, Init and OnSequenceClick set it, but every read of
	/// SortFunction replaces it before returning it.
	/// </summary>
	Comparison<Arm> mCurrentSortFunction;
	/// <summary>
	/// True for the order that puts lower star levels first. Init resets it to true.
	/// </summary>
	bool mIsAcc;
	
	#endregion
	
	#region Event Functions
	
	/// <summary>
	/// Called with no arguments after each toggle, only when it has been assigned.
	/// </summary>
	public Boo.Lang.ICallable OnSortChanged;
	
	#endregion
	
	public GearArmSort()
	{
		mCurrentSortFunction = (Arm item1, Arm item2) => {
			return SortAcc(item1, item2);
		};			
	}
	
	#region Callback Functions
	
	public virtual void Init()
	{
		sequenceButton.Init();
		sequenceButton.mystyle.normal.background
			= TextureMgr.instance().LoadTexture("Sequence_button_high",TextureType.BUTTON);
		sequenceButton.mystyle.active.background
			= TextureMgr.instance().LoadTexture("Sequence_button_high_down",TextureType.BUTTON);
		sequenceButton.SetZOrder(2000);
		sequenceButton.SetName("seq");
		// RemoveTouchable releases this registration, so call it before the button is dropped.
		GestureManager.Instance().RegistTouchable(sequenceButton);
		
		mCurrentSortFunction = (Arm item1, Arm item2) => {
			return SortAcc(item1, item2);
		};
		
		mIsAcc = true;
	}
	
	public virtual void RemoveTouchable()
	{
		GestureManager.Instance().RemoveTouchable(sequenceButton);
	}
	
	/// <summary>
	/// Rebuilt on every read, so a change in the arms' belongFteId values takes effect on the next
	/// read without a click. Each read also scans the whole arm list through IsUseFteSort.
	/// </summary>
	public virtual Comparison<Arm> SortFunction
	{
		get
		{
			if(mIsAcc)
			{
				if(IsUseFteSort())
				{
					mCurrentSortFunction = (Arm item1, Arm item2) => {
						return SortAccByFte(item1, item2);
					};				
				}	
				else
				{
					mCurrentSortFunction = (Arm item1, Arm item2) => {
						return SortAcc(item1, item2);
					};
				}	
			}
			else
			{
				if(IsUseFteSort())
				{
					mCurrentSortFunction = (Arm item1, Arm item2) => {
						return SortDesByFte(item1, item2);
					};				
				}
				else
				{
					mCurrentSortFunction = (Arm item1, Arm item2) => {
						return SortDes(item1, item2);
					};
				}
			}
				
			return mCurrentSortFunction;	
		}
	}

	public virtual void OnSequenceClick()
	{
		// Each click flips between the two orders, and the textures below show which one is
		// active.
		mIsAcc = !mIsAcc;
		if(mIsAcc)
		{
			sequenceButton.mystyle.normal.background
				= TextureMgr.instance().LoadTexture("Sequence_button_high",TextureType.BUTTON);
			sequenceButton.mystyle.active.background
				= TextureMgr.instance().LoadTexture("Sequence_button_high_down",TextureType.BUTTON);
			mCurrentSortFunction = (Arm item1, Arm item2) => {
				return SortAcc(item1, item2);
			};
		}
		else
		{
			sequenceButton.mystyle.normal.background
				= TextureMgr.instance().LoadTexture("Sequence_button_Low",TextureType.BUTTON);
			sequenceButton.mystyle.active.background
				= TextureMgr.instance().LoadTexture("Sequence_button_Low_down",TextureType.BUTTON);
			mCurrentSortFunction = (Arm item1, Arm item2) => {
				return SortDes(item1, item2);
			};	
		}
		// Listeners that read SortFunction after this get a comparison recomputed from mIsAcc,
		// which includes the FTE variant when it applies.
		if(!RuntimeServices.EqualityOperator(OnSortChanged, null))
			OnSortChanged.Call(new object[0]);
	}
	
	int SortAcc(Arm item1, Arm item2)
	{
		return Sort(item1, item2, -1);
	}

	int SortDes(Arm item1, Arm item2)
	{	
		return Sort(item1, item2, 1);
	}
	
	/// <summary>
	/// Orders by star level, then by the pure rarity looked up from GDSID, then by skill rarity,
	/// then by GDSID. Each step returns direction when arm1's value is lower. A negative result
	/// puts arm1 first, so with direction -1 (SortAcc) star 3 against star 5 gives -1 and the
	/// star-3 arm leads, while SortDes with 1 puts the star-5 arm first. A null arm1 yields
	/// direction, so nulls lead in SortAcc and trail in SortDes.
	/// </summary>
	int Sort(Arm arm1, Arm arm2, int direction)
	{
		if(RuntimeServices.EqualityOperator(arm1, null))
			return direction;
		else if(RuntimeServices.EqualityOperator(arm2, null))
			return -1 * direction;
		else if(arm1.StarLevel < arm2.StarLevel)
			return direction;
		else if(arm1.StarLevel > arm2.StarLevel)
			return -1 * direction;
		else
		{
			var pureRare1 = GearManager.Instance().GetPureArmRare(arm1.GDSID);
			var pureRare2 = GearManager.Instance().GetPureArmRare(arm2.GDSID);
			if(pureRare1 < pureRare2)
				return direction;
			else if(pureRare1 > pureRare2)
				return -1 * direction;
			else
			{
				int skillRare1 = 0;
				int skillRare2 = 0;
				skillRare1 = GearManager.Instance().GetPureArmSkillRare(arm1);				
				skillRare2 = GearManager.Instance().GetPureArmSkillRare(arm2);				
				
				// 스킬레어 높은 순으로 정렬
				if (skillRare1 < skillRare2)
					return direction;
				else if (skillRare1 > skillRare2)
					return -1 * direction;
				// sameGDS 일때는 GDSID로 정렬 : 월드맵에서 새로 받은 무기 업데이트될 때, 배열 순서가 바뀌는 문제로 넣어 주었음
				else
				{
					// Final tie-break, following the same direction as the steps above. Only arms
					// that share a GDSID compare as 0.
					int gdsid1 = arm1.GDSID;
					int gdsid2 = arm2.GDSID;
					if(gdsid1 < gdsid2)
						return direction;
					else if(gdsid1 > gdsid2)
						return -1 * direction;
					else
						return 0;
				}
			}
		}
	}
	
	
	public virtual void Draw()
	{
		sequenceButton.Draw();
	}

	/// <summary>
	/// True as soon as any arm from GearManager's weaponry has a belongFteId above zero. An empty
	/// list gives false.
	/// </summary>
	bool IsUseFteSort()
	{
		bool isUse = false;
		List<Arm> armList = GearManager.Instance().GearWeaponry.GetArms();
	
		for(int i =0;i < armList.Count; i++)
		{
			if(armList[i].belongFteId > 0)
			{
				isUse = true;
				break;
			}
		}

		return isUse;
	}
	
	int SortAccByFte(Arm item1, Arm item2)
	{
		return SortByFte(item1, item2, -1);
	}	
	
	int SortDesByFte(Arm item1, Arm item2)
	{
		return SortByFte(item1, item2, 1);
	}
	
	/// <summary>
	/// Works like Sort, but first an arm with belongFteId above zero goes ahead of one with a
	/// negative value, whatever the direction. If either value is zero, that step is skipped. Ties
	/// then fall to star level, total rarity from GetTotalArmRare and GDSID, each flipping with
	/// direction.
	/// </summary>
	int SortByFte(Arm arm1, Arm arm2, int direction)
	{

		if(RuntimeServices.EqualityOperator(arm1, null))
			return direction;
		else if(RuntimeServices.EqualityOperator(arm2, null))
			return -1 * direction;
		else if(arm1.belongFteId > 0 && arm2.belongFteId < 0)
			return -1;
		else if(arm2.belongFteId > 0 && arm1.belongFteId < 0)
			return 1;
		else if(arm1.StarLevel < arm2.StarLevel)
			return direction;
		else if(arm1.StarLevel > arm2.StarLevel)
			return -1 * direction;
		else
		{
			var totalRare1 = GearManager.Instance().GetTotalArmRare(arm1);
			var totalRare2 = GearManager.Instance().GetTotalArmRare(arm2);
			if(totalRare1 < totalRare2)
				return direction;
			else if(totalRare1 > totalRare2)
				return -1 * direction;
			else
			{
				int gdsid1 = arm1.GDSID;
				int gdsid2 = arm2.GDSID;
				if(gdsid1 < gdsid2)
					return direction;
				else if(gdsid1 > gdsid2)
					return -1 * direction;
				else
					return 0;
			}
		}
	}
	
	#endregion
	
	/// <summary>
	/// Drops the button reference. Draw, Init and OnSequenceClick dereference sequenceButton, so
	/// they need a new button assigned first.
	/// </summary>
	public virtual void OnPopOver()
	{
		sequenceButton = null;
	}
	
}

#pragma warning restore 109
