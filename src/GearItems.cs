using System;
using UnityEngine;

/// <summary>
/// The gear screens' shared parts: the menus (GearMenu, ArmMenu, GearReportPopMenu) hand over their
/// prefab parts before Init; the items draw with them and are made here from the two templates.
/// </summary>
[Serializable]
public class GearItems
{
	[NonSerialized]
	private static GearItems sInstance = new GearItems();

	public static GearItems Instance()
	{
		return sInstance;
	}

	public GearScrollViewItem item;
	public Button backgroundButton;
	public Label weaponImage;
	public StoneItem stoneItem;
	public StarLevel star;
	public Label number;
	public FlashLabel flash;

	// The empty slots of a knight, by slot (category - 1); made by InitBlankItems.
	public GearScrollViewItem[] BlankArmItem;
	// The last stone copy made for a drag.
	private StoneItem backStoneItem;

	public virtual void Init()
	{
		backgroundButton.Init();
		star.Init();
		number.Init();
		flash.Init();
	}

	private GearScrollViewItem CreateArmItem(Arm arm, GearScrollViewItem.ItemType type)
	{
		GearScrollViewItem armItem = (GearScrollViewItem)UnityEngine.Object.Instantiate(item);
		armItem.Init();
		armItem.tagItem = new GearScrollViewItem.Tag();
		armItem.tagItem.type = type;
		armItem.TheArm = arm;
		armItem.SetVisible(true);
		return armItem;
	}

	public virtual GearScrollViewItem CreateKnightArmItem(Arm arm)
	{
		return CreateArmItem(arm, GearScrollViewItem.ItemType.Knight);
	}

	public virtual GearScrollViewItem CreateMoveArmItem(Arm arm)
	{
		return CreateArmItem(arm, GearScrollViewItem.ItemType.Move);
	}

	public virtual void InitBlankItems()
	{
		BlankArmItem = new GearScrollViewItem[Constant.Gear.ArmCategoryNumber];
		for (int i = 0; i < BlankArmItem.Length; i++)
		{
			BlankArmItem[i] = CreateArmItem(null, GearScrollViewItem.ItemType.Blank);
			BlankArmItem[i].SetBlank(i + 1);
		}
	}

	public virtual StoneItem CreateMoveStoneItem(int id, int count)
	{
		backStoneItem = (StoneItem)UnityEngine.Object.Instantiate(stoneItem);
		backStoneItem.Init();
		backStoneItem.tagItem = new StoneItem.Tag();
		backStoneItem.tagItem.type = StoneItem.ItemType.Move;
		backStoneItem.SetStone(id, count);
		backStoneItem.SetVisible(true);
		return backStoneItem;
	}

	public virtual void DestroyBackStoneItem()
	{
		UIObject.TryDestroy(backStoneItem);
		backStoneItem = null;
	}

	/// <summary>
	/// A menu of the gear screens closes; the items still alive are their owners' business.
	/// </summary>
	public virtual void OnPopOver()
	{
		DestroyBackStoneItem();
	}
}
