/*
 * Holds the sort direction for treasure stone inventory items and hands out matching comparison
 * delegates. A toggle button flips between ascending and descending, swaps its textures and raises
 * OnSortChanged with no arguments. Each comparer orders items by id % 100 first and by id / 100
 * second, with nulls first when ascending. The Fte variants also move items with a positive
 * belongFteId ahead of those with a negative one, whatever the direction.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class StoneSort
{
	public Button sequenceButton;

	private Comparison<InventoryInfo> mCurrentSortFunction;

	private bool mIsAcc;

	public ICallable OnSortChanged;

	public StoneSort()
	{
		mCurrentSortFunction = SortAcc;
	}

	public virtual void Init()
	{
		sequenceButton.Init();
		sequenceButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("Sequence_button_high", TextureType.BUTTON);
		sequenceButton.mystyle.active.background = TextureMgr.instance().LoadTexture("Sequence_button_high_down", TextureType.BUTTON);
		mCurrentSortFunction = SortAcc;
		sequenceButton.SetZOrder(2000);
		sequenceButton.SetName("seq");
		GestureManager.Instance().RegistTouchable(sequenceButton);
		// Init resets the direction to ascending, matching the "high" textures loaded above.
		mIsAcc = true;
	}

	public virtual Comparison<InventoryInfo> SortFunction
	{
		get
		{
			// The getter also overwrites mCurrentSortFunction. Since this is never null inside an
			// instance member, it returns SortDesByFte or SortAccByFte.
			if (!mIsAcc)
			{
				if (this != null)
				{
					mCurrentSortFunction = SortDesByFte;
				}
				else
				{
					mCurrentSortFunction = SortDes;
				}
			}
			else if (this != null)
			{
				mCurrentSortFunction = SortAccByFte;
			}
			else
			{
				mCurrentSortFunction = SortAcc;
			}

			return mCurrentSortFunction;
		}
	}

	public virtual void OnSequenceClick()
	{
		// Each click flips the direction; listeners must read the new comparer themselves, because
		// OnSortChanged is called with an empty argument array.
		mIsAcc = !mIsAcc;
		if (!mIsAcc)
		{
			mCurrentSortFunction = SortDes;
			sequenceButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("Sequence_button_Low", TextureType.BUTTON);
			sequenceButton.mystyle.active.background = TextureMgr.instance().LoadTexture("Sequence_button_Low_down", TextureType.BUTTON);
		}
		else
		{
			sequenceButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("Sequence_button_high", TextureType.BUTTON);
			sequenceButton.mystyle.active.background = TextureMgr.instance().LoadTexture("Sequence_button_high_down", TextureType.BUTTON);
			mCurrentSortFunction = SortAcc;
		}
		if (OnSortChanged != null)
		{
			OnSortChanged.Call(new object[0]);
		}
	}

	private int SortAcc(InventoryInfo item1, InventoryInfo item2)
	{
		StoneSort stoneSort = this;
		return stoneSort.Sort(item1, item2, -1);
	}

	private int SortDes(InventoryInfo item1, InventoryInfo item2)
	{
		StoneSort stoneSort = this;
		return stoneSort.Sort(item1, item2, 1);
	}

	/// <summary>
	/// direction is -1 for ascending and 1 for descending; a result of direction puts item1 first
	/// when ascending. For example, ids 305 and 112 compare 5 against 12, which gives -1 ascending,
	/// so 305 comes first.
	/// </summary>
	private int Sort(InventoryInfo item1, InventoryInfo item2, int direction)
	{
		int num;
		// A null item1 returns direction, so nulls sort to the front when ascending and to the
		// back when descending.
		if (item1 == null)
		{
			num = direction;
		}
		else if (item2 == null)
		{
			num = -1 * direction;
		}
		else
		{
			int num2 = item1.id % 100;
			int num3 = item2.id % 100;
			if (num2 < num3)
			{
				num = direction;
			}
			else if (num2 > num3)
			{
				num = -1 * direction;
			}
			else
			{
				// Only items whose last two digits are equal get here; they are ordered by the
				// rest of the id, and equal ids return 0.
				num2 = item1.id / 100;
				num3 = item2.id / 100;
				if (num2 < num3)
				{
					num = direction;
				}
				else if (num2 > num3)
				{
					num = -1 * direction;
				}
				else
				{
					num = 0;
				}
			}
		}
		return num;
	}

	public virtual void Draw()
	{
		sequenceButton.Draw();
	}

	private bool IsUseFteSort()
	{
		bool result = false;
		UnityScript.Lang.Array list = MyItems.instance().GetList(MyItems.Category.TreasureItem);
		for (int i = 0; i < list.Count; i++)
		{
			InventoryInfo inventoryInfo = list[i] as InventoryInfo;
			if (inventoryInfo.belongFteId > 0)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	private int SortAccByFte(InventoryInfo item1, InventoryInfo item2)
	{
		StoneSort stoneSort = this;
		return stoneSort.SortByFte(item1, item2, -1);
	}

	private int SortDesByFte(InventoryInfo item1, InventoryInfo item2)
	{
		StoneSort stoneSort = this;
		return stoneSort.SortByFte(item1, item2, 1);
	}

	private int SortByFte(InventoryInfo item1, InventoryInfo item2, int direction)
	{
		int num;

		if (item1 == null)
		{
			num = direction;
		}
		else if (item2 == null)
		{
			num = -1 * direction;
		}
		else if (item1.belongFteId > 0 && item2.belongFteId < 0)
		{
			num = -1;
		}
		else if (item1.belongFteId < 0 && item2.belongFteId > 0)
		{
			num = 1;
		}
		else
		{
			int num2 = item1.id % 100;
			int num3 = item2.id % 100;
			if (num2 < num3)
			{
				num = direction;
			}
			else if (num2 > num3)
			{
				num = -1 * direction;
			}
			else
			{
				num2 = item1.id / 100;
				num3 = item2.id / 100;
				if (num2 < num3)
				{
					num = direction;
				}
				else if (num2 > num3)
				{
					num = -1 * direction;
				}
				else
				{
					num = 0;
				}
			}
		}
		return num;
	}
}
